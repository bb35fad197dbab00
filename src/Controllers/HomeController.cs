/*
 * Public pages plus login and registration. Login hashes the submitted password with Client.hash
 * and looks for a matching client first, then a matching admin. A client gets the session id, a
 * zero total and an empty cart, while an admin gets Session["admin"]. Registration goes through
 * the injected IHomeRepository, which stores the same hash, while product, category and username
 * lookups query the cx context directly.
 */
using OnlineShoppingWebsite.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace OnlineShoppingWebsite.Controllers
{
    public class HomeController : Controller
    {
        IHomeRepository repo;
        Database1Entities3 cx = new Database1Entities3(); //WebContext 'cx'

        //Constructor injection
        public HomeController(IHomeRepository home)
        {
            repo = home;
        }

        // GET: Home
        public ActionResult Index()
        {  
            return View(cx.Products.ToList());
        }

        //search a product
        public JsonResult search()
        {
            // Only products whose name equals the search value exactly are returned, serialized as
            // JSON and allowed for GET requests.
            string name = Request["search"]; //It matches the anchor <a href = .............. search=<>>
            List<Product> c = cx.Products.Where(x => x.productName.Equals(name)).ToList();
            return Json(c, JsonRequestBehavior.AllowGet);
           
        }

        public ViewResult Contact()
        {
           
            return View(); 
        }
        public ViewResult login()
        {
          
           
            return View();
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult loginClient()
        {

            if (ModelState.IsValid)
            {
                string name = Request["username"];
                // The hash is salted with the user name, so the same name and password always
                // produce the same string, which can then be compared in the queries below.
                string pwd = Models.Client.hash(name, Request["password"]);  

                // Both counts are taken up front, so a name and password that match a client win
                // over an admin with the same pair.
                int c = cx.Clients.Where(x => x.username.Equals(name) && x.password.Equals(pwd)).Count();
                int c3 = cx.Admins.Where(x => x.Username.Equals(name) && x.Password.Equals(pwd)).Count();

                if (c != 0) //user found
                {
                    var c2 = from x in cx.Clients where x.username.Equals(name) && x.password.Equals(pwd) select new { x.Id };
                    int ids = 0;
                   
                    // Keeps the last matching id; if there are duplicates, only that one goes into
                    // the session.
                    foreach (var x in c2)
                    {
                        ids = x.Id;
                    }

                    // all users have a session and total and cart
                    Session["session"] = ids;                     
                    // ClientController reads these three keys: session grants access, and total
                    // and cart hold the basket.
                    Session["total"] = 0; //total balance for the cart 
                    Session["cart"] = new List<Product>(); //  A cart contains products 
                                                            // cart is instance of a class (container)

                    //Then redirect to page
                    return Redirect("/Client/index");
                }
                else if (c3 != 0)
                {
                    //redirected to admin
                    var c2 = from x in cx.Admins where x.Username.Equals(name) && x.Password.Equals(pwd) select new { x.Id };
                    int ids = 0;
                    foreach (var x in c2)
                    {
                        ids = x.Id;
                    }
                    // The admin pages check for this entry before showing anything.
                    Session["admin"] = ids;
                    return Redirect("/Admin/index");
                }
                else
                {
                    // Unknown credentials return to the home page without any message.
                    return Redirect("/Home/index");

                }
            }
            else
            {
              
                return Redirect("/Home/index");
            }
        }

        public ViewResult Client()
        {
            return View();
        }

        public ViewResult Register()
        {
            return View();
        }

        public ViewResult Cart()
        {
            return View();
        }

        [ValidateAntiForgeryToken]
        public ActionResult RegisterClient(Client c)
        {
            if (ModelState.IsValid)
            {
                // The repository replaces the plain password with the Client.hash value before
                // saving, which matches what loginClient compares.
                repo.registerClient(c);
                //redirect to login
                return RedirectToAction("index");
            }
            else
            {
                return Redirect("Register");
            }
        }
        
        public JsonResult CheckUserName()
        {
            var userName = Request["username"]; //username is text box java-script

            // Username<string> , ID<int>
            List<Client> c = cx.Clients.Where(x => x.username.Equals(userName)).ToList();
            // res becomes true when any client already uses this name and stays false otherwise;
            // it is returned as JSON.
            bool res = false;
            foreach(Client cl in c)
            {
                if (cl.username.Equals(userName))
                {
                    res = true;
                    break;
                }
            }
           
            return Json(res, JsonRequestBehavior.AllowGet);

        }

        public ActionResult category(int id)
        {
            // Uses the same category-name lookup as ClientController.category, but without a
            // session check.
            var c2 = from x in cx.Categories where x.Id == id select new { x.category1 };
            string cat = "";
            foreach(var x in c2)
            {
                cat = x.category1;
            }
            List<Product> c = cx.Products.Where(x => x.category.Equals(cat)).ToList();
            return View(c);
        }

        public ViewResult Error()
        {
            return View();
        }
    }
}
