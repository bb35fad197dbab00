/*
 * Admin account entity. Login compares Username and Password against Client.hash output, so stored
 * passwords must be in that form.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace OnlineShoppingWebsite.Models
{
    public class Admin
    {
        public int Id { get; set; }
        [Required(ErrorMessage = "UserName is empty or Incorrect")]
        public string Username { get; set; }

        [Required(ErrorMessage = "Password is empty or Incorect")]
        [DataType(DataType.Password)]
        public string Password { get; set; }
    }
}
