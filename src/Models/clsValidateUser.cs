/*
 * Base for request objects: each new instance copies the current token, user id and email from
 * clsGen.
 */
using torsaTro.Gen_Classes;
namespace torsaTro.Models
{
   public class clsValidateUser
    {
       
       public string Token  = clsGen.Token;
       public string Userid = clsGen.userid;
     public string   email = clsGen.email;

    }
}
