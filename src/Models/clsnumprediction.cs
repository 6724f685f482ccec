/*
 * Plain record of an id, a paragraph string and a prediction string.
 */
namespace torsaTro.Models
{
   public class clsnumprediction
    {
        public string id { get; set; }
        public string paragraph { get; set; }
        public string prediction { get; set; }
    }
}
