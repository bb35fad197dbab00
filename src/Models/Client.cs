using System.ComponentModel.DataAnnotations;
using System.Web;
using System.Web.Mvc;

namespace OnlineShoppingWebsite.Models
{
    public class Client
    {

        public int  Id { get; set; }
        [Required(ErrorMessage = "UserName is empty or Incorrect")]
        public string username { get; set; }

        [Required(ErrorMessage = "Password is empty or Incorrect")]
        [DataType(DataType.Password)]
        public string password { get; set; }

        [DataType(DataType.EmailAddress)]
        [Required(ErrorMessage = "Email is empty")]
        public string email { get; set; }

        [DataType(DataType.CreditCard)]
        [Required(ErrorMessage = "Credit Card Number is empty)")]
        public int creditCardNo { get; set; }
    }
}
