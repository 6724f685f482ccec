/*
 * Plain record of a name, location, details text and image URL, with no behaviour.
 */
namespace torsaTro.Models
{
  class Monkey
    {
        public string Name { get; set; }
        public string Location { get; set; }
        public string Details { get; set; }
        
        public string ImageUrl { get; set; }
    }
}
