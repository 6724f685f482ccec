/*
 * Supplies a fixed set of seven sample torsatro records built from literal values, with no input,
 * no shared state and no required call order.
 */
using System.Collections.Generic;
using torsaTro.Models;

namespace torsaTro
{
    /// <summary>
    /// Holds no fields, so its only behaviour comes from the static Get method.
    /// </summary>
    class datatatic
    {
        /// <summary>
        /// Returns the records in Userid order "1" through "7"; every value, numbers and dates
        /// included, is a string, so leading zeros such as Month "05" are kept.
        /// </summary>
        public static IEnumerable<torsatro> Get()
        {
            // A new List is built on every call, so a caller that casts and changes the result
            // leaves later calls unaffected.
            return new List<torsatro>
            {
              new torsatro{Userid="1", Name="Demo User 1", PhotoUrl="Source/p1.jpg", Email="demo_user1@mail.example", Phone="1234131332",Country="India", Date="29", Month="02", Year="1993", Place="Delhi"},
              new torsatro{Userid="2", Name="Demo User 2", PhotoUrl="p2.jpg", Email="demo_user2@mail.example", Phone="5550000002",Country="India", Date="30", Month="06", Year="1995", Place="Delhi"},
              new torsatro{Userid="3", Name="Demo User 3", PhotoUrl="p3.jpg", Email="demo_user3@mail.example", Phone="5550000003",Country="India", Date="12", Month="05", Year="1998", Place="Delhi"},
              new torsatro{Userid="4", Name="Demo User 4", PhotoUrl="p1.jpg", Email="demo_user4@mail.example", Phone="5550000004",Country="India", Date="15", Month="08", Year="1995", Place="Delhi"},
              new torsatro{Userid="5", Name="Demo User 5", PhotoUrl="p2.jpg", Email="demo_user5@mail.example", Phone="5550000005",Country="India", Date="03", Month="10", Year="1999", Place="Delhi"},
              new torsatro{Userid="6", Name="Demo User 6", PhotoUrl="p3.jpg", Email="demo_user6@mail.example", Phone="5550000006",Country="India", Date="26", Month="12", Year="2001", Place="Delhi"},
              new torsatro{Userid="7", Name="Demo User 7", PhotoUrl="p2.jpg", Email="demo_user7@mail.example", Phone="5550000007",Country="India", Date="13", Month="04", Year="2003", Place="Delhi"}
            };
        }
    }
}
