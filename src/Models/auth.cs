/*
 * Pairs a secret key with an API key as two plain string properties.
 */
namespace torsaTro.Models
{
   public class auth
    {
        public string  secretKey{ get; set; }
        public string apiKey { get; set; }
    }
}
