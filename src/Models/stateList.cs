/*
 * Wraps a single State name string, with no other members or behaviour.
 */
namespace torsaTro.Models
{
  public  class stateList
    {
        public string State { get; set; }
    }
}
