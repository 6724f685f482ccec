/*
 * Record keyed by catid and tid, with two groups of six language text fields, t-prefixed and
 * r-prefixed. Its catid matches the field of the same name in CatRem.
 */
namespace torsaTro.Models
{
  public  class clsTopicRem
    {
        public string catid { get; set; }
        public string tid { get; set; }
        public string thindi { get; set; }
        public string tmarathi { get; set; }
        public string tenglish { get; set; }
        public string tpunjabi { get; set; }
        public string tkannada { get; set; }
        public string ttamil { get; set; }
        //Remedieds
        public string rHindi { get; set; }
        public string rMarathi { get; set; }
        public string rEnglish { get; set; }
        public string rPunjabi { get; set; }
        public string rKannada { get; set; }
        public string rTamil { get; set; }
    }
}
