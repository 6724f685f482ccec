/*
 * Account fields for a user, added on top of the token, user id and email that clsValidateUser
 * fills in.
 */
using RestSharp;

namespace torsaTro.Models
{
    public class BasicUserDetails: clsValidateUser
    {
      
       
        public string Name { get; set; }
        public string Email { get; set; }
        public string password { get; set; }

     

        public string Phone { get; set; }

       

    }
}
