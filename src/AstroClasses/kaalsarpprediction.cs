/*
 * Holds one prediction record: two integer house fields, a name and three description strings, all
 * as settable public properties.
 */
using Newtonsoft.Json; 

namespace torsaTro.AstroClasses
{
    public class kaalsarpprediction
    {
        public int rahuhosue { get; set; }
        public int ketuhouse { get; set; }
        public string kaalsarpname { get; set; }
        public string descriptioengn { get; set; }
        public string descriptiohin { get; set; }
        public string descriptioemar { get; set; }
    } 
}
