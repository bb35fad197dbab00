/*
 * Writes admin product changes, each call in its own short-lived context. The update method
 * attaches the posted, untracked product as Modified, so SaveChanges writes all of its columns by
 * Id.
 */
using Microsoft.EntityFrameworkCore;
using System.Web;

namespace OnlineShoppingWebsite.Models
{
    public class AdminRepository:IAdminRepository
    {


        public void add(Product p)
        {
            using (Database1Entities3 cx = new Database1Entities3())
            {
                cx.Products.Add(p);
                cx.SaveChanges();
            }
        }

        public void update(Product p)
        {
            using (Database1Entities3 cx = new Database1Entities3())
            {
                cx.Entry(p).State = EntityState.Modified; //set state of use
                cx.SaveChanges();
            }
        }
    }
}
