/*
 * Admin pages for products. Each action first checks Session["Admin"] and sends callers without it
 * to /Home/Error. Listing products and loading the update form read straight from a fresh
 * Database1Entities3 context, while saving new or edited products goes through the injected
 * IAdminRepository. The add action stores uploaded images under ~/Images before validation, then
 * either inserts the product or returns to the form.
 */
using OnlineShoppingWebsite.Models;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace OnlineShoppingWebsite.Controllers
{
    public class AdminController : Controller
    {
        // GET: Admin

        IAdminRepository repo;

        //Constructor injection
        public AdminController(IAdminRepository admin)
        {
            repo = admin;
        }


        public ActionResult addProduct()
        {
            return View();
        }

        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult add(Product p)
        {
            if (Session["Admin"] != null)
            {

                // The absolute Images folder path gets exactly one trailing separator, so the
                // StartsWith test below cannot match a sibling folder whose name only begins with
                // Images.
                string imagesDir = Path.GetFullPath(Server.MapPath("~/Images")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                for (int i = 0; i < Request.Files.Count; i++)
                {
                    var file = Request.Files[i]; //save the file with the name

                    // GetFileName drops any client-side directory: for example, C:\pics\cat.png
                    // becomes cat.png, which gives an imagepath of ~/Images/cat.png.
                    string fileName = Path.GetFileName(file.FileName);
                    string fullPath = Path.GetFullPath(Path.Combine(imagesDir, fileName));
                    // Skips inputs where no file was chosen and any name that would resolve
                    // outside the Images folder. When several files are sent, the last one saved
                    // sets imagepath.
                    if (fileName == "" || !fullPath.StartsWith(imagesDir, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    file.SaveAs(fullPath);
                    p.imagepath = "~/Images/" + fileName; //this is the path 

                }
                // The files are already on disk when validation runs; an invalid model only
                // redirects back to the form.
                if (ModelState.IsValid)
                {
                    repo.add(p); // controller call the repo to add a product on the database (Model)
                    return Redirect("/Admin/index");
                }
                else
                {
                    return Redirect("/Admin/addProduct");
                }
                
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }

        public ActionResult index()
        {
            if (Session["Admin"] != null)
            {
                using (Database1Entities3 cx = new Database1Entities3())
                {
                    return View(cx.Products.ToList());
                }
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }

        public ActionResult update(int id)
        {
            if (Session["Admin"] != null)
            {
                using (Database1Entities3 cx = new Database1Entities3())
                {
                    // An unknown id gives a 404 instead of an empty edit form.
                    Product p = cx.Products.Find(id); //Find method is used to search for a instance of product into the database
                    if (p == null)
                    {
                        return HttpNotFound();
                    }
                    return View(p); //view the page where the admin want to update the info of product 
                }
            }
            else
            {
                return Redirect("/Home/Error");
            }
        }


        [HttpPost, ValidateAntiForgeryToken]
        public ActionResult updateInfo(Product p)
        {
            if (Session["Admin"] != null)
            {
                if (ModelState.IsValid)
                {
                    repo.update(p);
                    return Redirect("/Admin/index");
                }
                else
                {

                    // An invalid edit goes back to the edit form for the same id.
                    return Redirect("/Admin/update/" + p.Id);
                }
            }
            else
            {
                return Redirect("/Home/Error");
            }

        }

        public ActionResult logout()
        {
            if (Session["Admin"] != null)
            {
                // Clears every session value, not only the admin key.
                Session.Clear(); //clears all session
            }
            return Redirect("/Home/index");
        }
    }
}
