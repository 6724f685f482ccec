/*
 * Describes one subscription plan through plain settable properties: id, name, duration, price,
 * discount, status flag, description and image.
 */
namespace torsaTro.Models
{
   public  class SubscriptionPlans
    {
        public string Plan_Id { get; set; }
        public string Plan_Name { get; set; }
        public int Duration { get; set; }
        public double Price { get; set; }
        public bool Status { get; set; }
        public int Discount { get; set; }
        public string Description { get; set; }
        public string Img { get; set; }
    }
}
