/*
 * Entity for one Carts row; customer_id holds the buying client's Id, which the tests match
 * against the Clients table.
 */
namespace OnlineShoppingWebsite.Models
{
    public class Cart //Web Carts table: one bought item
    {
        public int Id { get; set; }
        public int customer_id { get; set; }
        public string productName { get; set; }
        public int price { get; set; }
        public string category { get; set; }
        public int quantity { get; set; }
    }
}
