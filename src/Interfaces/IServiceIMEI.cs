/*
 * Declares one method that returns the device IMEI as a string.
 */
namespace torsaTro.Interfaces
{
    public interface IServiceIMEI
    {
        string getImei();
    }
}
