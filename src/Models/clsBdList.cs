/*
 * Empty class with no members, carrying no data or behaviour.
 */
namespace torsaTro.Models
{
    class clsBdList
    {
    }
}
