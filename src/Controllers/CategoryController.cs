/*
 * Lists the products of one category without any session check. The category id is first turned
 * into its name, and products are then matched by that name string.
 */
using OnlineShoppingWebsite.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace OnlineShoppingWebsite.Controllers
{
    public class CategoryController : Controller
    {
        // GET: Category
        Database1Entities3 db = new Database1Entities3(); //WebContext 'db'
        public ActionResult Index(int id)
        {
            string cat = db.Categories.Where(x => x.Id == id).Select(x => x.category1).FirstOrDefault();
            List<Product> c = db.Products.Where(x => x.category.Equals(cat)).ToList();
            return View(c);
        }
    }
}
