using System.Configuration;
using Microsoft.EntityFrameworkCore;

namespace OnlineShoppingWebsite.Models
{
    /// <summary>
    /// The shop's data context: EF Core on SQLite, opened with the Database1Entities3 connection string.
    /// </summary>
    public class Database1Entities3 : DbContext
    {
        public DbSet<Product> Products { get; set; }
        public DbSet<Client> Clients { get; set; }
        public DbSet<Admin> Admins { get; set; }
        public DbSet<Category> Categories { get; set; }
        public DbSet<Cart> Carts { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            options.UseSqlite(ConfigurationManager.ConnectionStrings["Database1Entities3"].ConnectionString);
        }
    }
}
