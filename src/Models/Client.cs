/*
 * Client account entity with validation rules for the registration form, plus the password hashing
 * used on both registration and login.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Security.Cryptography;
using System.Text;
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
        public long creditCardNo { get; set; }

        /// <summary>
        /// The stored form of a password: PBKDF2 salted with the user name, so a login still finds it by query.
        /// </summary>
        public static string hash(string username, string password)
        {
            // A null password yields null rather than throwing.
            if (password == null)
            {
                return null;
            }
            // Uses PBKDF2 with 10000 iterations, salted with a fixed prefix plus the user name, so
            // equal inputs always give the same hash.
            using (var pbkdf2 = new Rfc2898DeriveBytes(password, Encoding.UTF8.GetBytes("OnlineShoppingWebsite:" + username), 10000))
            {
                // The 32 derived bytes become a 44-character Base64 string.
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }
    }
}
