using System.Web.Mvc;
using System.Web.Routing;

namespace OnlineShoppingWebsite
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            // Action names in lower case, as the controllers redirect to them and the views are named (file names are case-sensitive here)
            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "index", id = UrlParameter.Optional }
            );
        }
    }
}
