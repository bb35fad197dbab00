/*
 * Holds one catalog item and its validation rules: the Required attributes attach an error message
 * to each missing field. Callers either pass id, name, price and quantity to the constructor,
 * which blanks the other text fields, or start from the empty constructor and set properties one
 * by one.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.DynamicData;
using System.Web.Helpers;
using System.Web.UI.WebControls;
using System.Web;

namespace OnlineShoppingWebsite.Models
{
    public class Product
    {
        public int Id { get; set; }
        [Required(ErrorMessage="Product Name is empty or Incorrect")]
        public string productName { get; set; }
        [Required(ErrorMessage = "Price is empty or Incorrect")]
        public int price { get; set; }
        [Required(ErrorMessage = "Quantity is empty or Incorrect")]
        public int quantity { get; set; }
        [Required(ErrorMessage = "Company Name is empty or Incorrect")]
        public string companyName { get; set; }
        [Required(ErrorMessage = "Category is empty or Incorrect")]
        public string category { get; set; }
        /// <summary>
        /// Unlike the other text fields, this path has no Required attribute, so an empty or null
        /// value passes validation.
        /// </summary>
        public string imagepath { get; set; }
        public Product(int id, string name, int price, int quantity)
        {
            this.Id = id;
            this.productName = name;
            this.price = price;
            this.quantity = quantity;
            // Empty strings still fail Required, so an item built here is invalid until category
            // and company are filled in.
            this.category = "";
            this.imagepath = "";
            this.companyName = "";
        }

        /// <summary>
        /// Leaves every string null and every number zero, so each Required string field fails
        /// until it is set.
        /// </summary>
        public Product() { }
    }
}
