/*
 * Plain record for a category: an id and six name strings, one per language suffix, with no logic
 * or checks of its own.
 */
namespace torsaTro.Models
{
   public class CatRem
    {
        public string catid { get; set; }
        public string catEng { get; set; }
        public string catHin { get; set; }
        public string catMar { get; set; }
        public string catPun { get; set; }
        public string catTamil { get; set; }
        public string catKannada { get; set; }
    }
}
