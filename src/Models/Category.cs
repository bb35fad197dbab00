/*
 * A category row; category1 is the name that Product.category is matched against.
 */
using System.Web;

namespace OnlineShoppingWebsite.Models
{
    public class Category //Web Category table
    {
        public int Id { get; set; }
        public string category1 { get; set; }
    }
}
