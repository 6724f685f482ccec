/*
 * A plain record of five string properties, so numeric-looking fields such as rashino need parsing
 * before any arithmetic.
 */
namespace torsaTro.AstroClasses
{
    public class nakbyname
    {
        public string ID { get; set; }
        public string rashino { get; set; }
        public string gender { get; set; }
        public string nakshatrano { get; set; }
        public string  engcharacter { get; set; }
    }

}
