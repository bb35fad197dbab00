/*
 * Pages for a logged-in client, gated on Session["session"], which login sets to the client's id
 * along with Session["total"] and Session["cart"]. The cart lives only in the session: addToCart
 * appends products with the requested quantity and adds to the running total, and Cart shows both.
 * The buy action writes one Cart row per item, lowers the stock, and then resets the cart and the
 * total.
 */
using OnlineShoppingWebsite.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace OnlineShoppingWebsite.Controllers
{
    public class ClientController : Controller
    {

        Database1Entities3 db = new Database1Entities3(); //WebContext 'db'
        // GET: Client
        public ActionResult Index()
        {
            if (Session["session"] != null)
            {
                return View(db.Products.ToList());
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }
        public ActionResult Client()
        {
            if (Session["session"] != null)
            {
                return View();
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }
        public ActionResult search()
        {
            if (Session["session"] != null)
            {
                return View();
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }
        public ActionResult Contact()
        {
            if (Session["session"] != null)
            {
                return View();
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }
        public ActionResult Cart()
        {
            if (Session["session"] != null)
            {
                ViewBag.total = Session["total"];            
                return View((List<Product>)Session["cart"]);
            }
            else
            {      
                return Redirect("/Home/Error");
            }
        }

        [HttpPost]
        public ActionResult addToCart(int id)
        {
            if (Session["session"] != null)
            {
                // int.Parse throws on a missing or non-numeric quantity, and a zero or negative
                // amount leaves the cart unchanged.
                int q = int.Parse(Request["quantity"]);
                if (q < 1)
                {
                    return Redirect("/Client/Cart");
                }
                // First throws when no product has this id.
                var p = (from x in db.Products where x.Id == id select x).First();
                // The fetched product's quantity is overwritten with the amount ordered. This
                // action never saves the context, so stock is not changed until buy runs.
                p.quantity = q;
                List<Product> l = (List<Product>)Session["cart"];
                l.Add(p);
                Session["cart"] = l;
                int t = (int)Session["total"];
                // For example, a price of 20 with a quantity of 3 adds 60 to the total.
                t += p.price * q;
                Session["total"] = t;
                return Redirect("/Client/Cart");
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }
        public ActionResult Logout()
        {
            if (Session["session"] != null)
            {
                Session.Clear();
                return Redirect("/Home/index");
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }

        public ActionResult category(int id)
        {
            if (Session["session"] != null)
            {
                // Keeps the name of the last matching category. With no match, cat stays empty and
                // products are filtered by an empty category string.
                var c2 = from x in db.Categories where x.Id == id select new { x.category1 };
                string cat = "";
                foreach (var x in c2)
                {
                    cat = x.category1;
                }
                List<Product> p = db.Products.Where(x => x.category.Equals(cat)).ToList();
                return View(p);
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }

        public ActionResult buynow(int id)
        {
            if (Session["session"] != null)
            {

                // Find returns null for an unknown id, and the view receives that null.
                Product p = db.Products.Find(id);
                return View(p);
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult buy()
        {
            if (Session["session"] == null)
            {
                return Redirect("/Home/Error");
            }
            List<Product> l = (List<Product>)Session["cart"];
            // Adds one Cart row per item, each carrying the client id from the session and saved
            // one at a time.
            foreach(var x in l)
            {
                Cart c1 = new Cart();
                c1.customer_id = (int)Session["session"];
                c1.productName = x.productName;
                c1.price = x.price;
                c1.category = x.category;
                c1.quantity = x.quantity;
                db.Carts.Add(c1);
                db.SaveChanges();
            }
            // The Cart rows are written first; then each product's stock drops by the quantity
            // bought, so a stock of 10 minus 3 leaves 7.
            foreach(var x in l)
            {
                Product p = db.Products.Find(x.Id);
                p.quantity = p.quantity - x.quantity;
                db.SaveChanges();
            }
            // Resetting both keys lets the next addToCart start from an empty list and a zero
            // total.
            Session["cart"] = new List<Product>(); // the bought cart is emptied
            Session["total"] = 0;

            return Redirect("/Client/index");
        } 

    }
    
}
