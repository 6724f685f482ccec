/*
 * A plain record whose properties are all settable and unchecked, so the caller fills them before
 * the report is serialized. Besides device facts, it carries the exception message, app key, page
 * name and time of the error.
 */
using System;

namespace torsaTro.Models
{
    /// <summary>
    /// Device description sent with an exception report (loginregister/SaveException).
    /// </summary>
    public class clsDeviceDetails
    {
        public string Name { get; set; }
        public string Model { get; set; }
        public string Manufacturer { get; set; }
        public string Version { get; set; }
        public string Platform { get; set; }
        public string Idiom { get; set; }
        public string DeviceType { get; set; }
        public string ExceptionMsg { get; set; }
        public string appKey { get; set; }
        public string exceptionPage { get; set; }
        public DateTime errorDate { get; set; }
    }
}
