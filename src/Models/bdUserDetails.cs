/*
 * Plain record of user identity strings: a secret key, user id, Id, client id, token and email,
 * with no logic or checks.
 */
using torsaTro.Gen_Classes;

namespace torsaTro.Models
{
  class bdUserDetails
    {
        public string apisecretkey { get; set; }
        public string Userid { get; set; }
        public string Id { get; set; }
        public string clientid { get; set; }
        public string Token { get; set; }

        public string email { get; set; }
    }
}
