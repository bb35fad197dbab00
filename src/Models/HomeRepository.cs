using System.Web;

namespace OnlineShoppingWebsite.Models
{
    public class HomeRepository : IHomeRepository //class implements the method registerClient of the interface
    {
        //Called by Controller
        public void registerClient(Client c)
        {
                using (Database1Entities3 cx = new Database1Entities3()) //Web Context name 'cx'
            {
                // Hashing must happen before Add, so the plain password is never saved.
                c.password = Client.hash(c.username, c.password);
                cx.Clients.Add(c);

                //save
                cx.SaveChanges();
            }
        }
    }
}
