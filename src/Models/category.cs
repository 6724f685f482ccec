/*
 * Pairs an image string with a display name, with no behaviour.
 */
namespace torsaTro.Models
{
  public class category
    {
        public string img { get; set; }
        public string name { get; set; }
    }
}
