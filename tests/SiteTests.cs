/*
 * Runs the site's checks against one Site that xUnit creates for the class and passes to every
 * test's constructor, so all tests share one process and one database. As rows persist from test
 * to test, each test adds its own product names and registers its own usernames. Tests act only
 * through Browser, comparing redirect paths or status codes, page HTML and, through Site.Sql,
 * stored rows, while the logged-in site.Admin sets up products.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace OnlineShoppingWebsite.Tests
{
    // One site for all tests: the start and the data first, then the visitor, client and admin jobs.
    public class SiteTests : IClassFixture<Site>
    {
        private readonly Site site;

        public SiteTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void HomePageListsProductsUnderTheLayout()
        {
            string page = new Browser(site).Page("/Home/index");
            Assert.Contains("<th>Name</th><th>Price</th>", page);
            Assert.Contains("href=\"/Home/login\"", page);
        }

        [Fact]
        public void AdminPagesNeedTheAdminLogin()
        {
            Assert.Equal("/Home/Error", new Browser(site).Go("/Admin/index"));
        }

        // Visitor pages

        [Fact]
        public void RegisteredClientLogsIn()
        {
            var visitor = new Browser(site);
            // CheckUserName answers whether the name is taken: "false" before ann registers and
            // "true" after.
            Assert.Equal("false", visitor.Page("/Home/CheckUserName?username=ann"));
            Assert.Equal("/", visitor.Register("ann", "secret"));
            Assert.Equal("true", visitor.Page("/Home/CheckUserName?username=ann"));
            string stored = site.Sql("select password, creditCardNo from Clients where username = 'ann'");
            // The password is not stored as typed, while the card number is, as the second column
            // after sqlite3's '|' separator.
            Assert.DoesNotContain("secret", stored);
            Assert.Contains("|4111111111111111", stored);
            Assert.Equal("/Client/index", visitor.Login("ann", "secret"));
            Assert.Contains("Total: 0", visitor.Page("/Client/Cart"));
        }

        [Fact]
        public void RegisterWithAnEmptyFieldGoesBack()
        {
            var visitor = new Browser(site);
            Assert.Equal("/Home/Register", visitor.Register("ben", ""));
            Assert.Equal("false", visitor.Page("/Home/CheckUserName?username=ben"));
        }

        [Theory]
        [InlineData("admin", "/Admin/index")]
        [InlineData("wrong", "/Home/index")]
        public void LoginGoesByAccount(string password, string next)
        {
            // The administrator logs in through the client login form; a wrong password goes back
            // to the home page, not to the error page.
            Assert.Equal(next, new Browser(site).Login("admin", password));
        }

        [Fact]
        public void LoginWithoutTokenIsRefused()
        {
            var visitor = new Browser(site);
            // Loading the login page sets the anti-forgery cookie, so only the form token is
            // missing, and that alone makes the post fail with 500.
            visitor.Page("/Home/login");
            Assert.Equal("500", visitor.Post("/Home/loginClient", "username", "admin", "password", "admin"));
            Assert.Equal("/Home/Error", visitor.Go("/Admin/index"));
        }

        [Fact]
        public void CategoryPageListsOnlyItsProducts()
        {
            site.AddProduct("Novel", "Books");
            site.AddProduct("Shirt", "Clothes");
            site.AddProduct("Poem", "Books");
            // The assertions rely on category Id 2 holding the Books products in the fresh
            // database.
            string page = new Browser(site).Page("/Home/category/2");
            Assert.Contains("Novel", page);
            Assert.DoesNotContain("Shirt", page);
            Assert.Equal(page, new Browser(site).Page("/Category/Index/2"));
        }

        [Fact]
        public void PlainPagesAskToLogIn()
        {
            var visitor = new Browser(site);
            Assert.Contains("<h2>Contact</h2>", visitor.Page("/Home/Contact"));
            Assert.Contains("<h2>Error</h2>", visitor.Page("/Home/Error"));
            Assert.Contains("href=\"/Home/login\">log in", visitor.Page("/Home/Client"));
            // Page reads the body whatever the status, so these only check that a login link is
            // shown.
            Assert.Contains("href=\"/Home/login\">log in", visitor.Page("/Home/Cart"));
        }

        // Client shopping

        private Browser LoggedIn(string username)
        {
            var client = new Browser(site);
            // Results are not checked; the shared database makes each username usable once, so
            // callers pass a new one.
            client.Register(username, "pw");
            client.Login(username, "pw");
            return client;
        }

        [Fact]
        public void ClientPagesNeedASessionUntilLogout()
        {
            var client = new Browser(site);
            Assert.Equal("/Home/Error", client.Go("/Client/index"));
            // The token from the login page gets the post past the anti-forgery check, so the
            // redirect shows the missing session rather than a missing token.
            Assert.Equal("/Home/Error", client.Post("/Client/buy", "__RequestVerificationToken", client.Token("/Home/login")));
            client = LoggedIn("carl");
            foreach (string page in new[] { "index", "Client", "Contact", "search", "category/1" })
            {
                Assert.Equal("200", client.Go("/Client/" + page));
            }
            Assert.Equal("/Home/index", client.Go("/Client/Logout"));
            Assert.Equal("/Home/Error", client.Go("/Client/index"));
        }

        [Fact]
        public void CartHoldsItemsAndTotal()
        {
            site.AddProduct("Pen", "Books");
            site.AddProduct("Ink", "Books");
            var client = LoggedIn("dora");
            Assert.Contains("/Client/addToCart/" + site.Id("Pen"), client.Page("/Client/buynow/" + site.Id("Pen")));
            // No token is sent, and adding to the cart still redirects to the cart.
            Assert.Equal("/Client/Cart", client.Post("/Client/addToCart/" + site.Id("Pen"), "quantity", "2"));
            client.Post("/Client/addToCart/" + site.Id("Ink"), "quantity", "3");
            string cart = client.Page("/Client/Cart");
            Assert.Contains("<td>Pen</td><td>2</td><td>5</td>", cart);
            Assert.Contains("<td>Ink</td><td>3</td><td>5</td>", cart);
            // Every product from AddProduct costs 5, so the total is 2 * 5 + 3 * 5 = 25; cells
            // read name, quantity, price.
            Assert.Contains("Total: 25", cart);
        }

        [Fact]
        public void BuyRecordsTheCartAndLowersStock()
        {
            site.AddProduct("Mug", "Clothes", "10");
            var client = LoggedIn("eve");
            client.Post("/Client/addToCart/" + site.Id("Mug"), "quantity", "4");
            Assert.Equal("/Client/index", client.Post("/Client/buy", "__RequestVerificationToken", client.Token("/Client/Cart")));
            Assert.Contains("Total: 0", client.Page("/Client/Cart"));
            // eve's Id is read from the "Id|username" lines, then matched as customer_id of the
            // recorded row.
            string id = Regex.Match(site.Sql("select Id, username from Clients"), "(\\d+)\\|eve").Groups[1].Value;
            Assert.Contains(id + "|Mug|4", site.Sql("select customer_id, productName, quantity from Carts"));
            Assert.Contains("Mug|6", site.Sql("select productName, quantity from Products"));
        }

        [Fact]
        public void SearchFindsProductsByName()
        {
            site.AddProduct("Kettle", "Electronics");
            var visitor = new Browser(site);
            Assert.Contains("\"productName\":\"Kettle\"", visitor.Page("/Home/search?search=Kettle"));
            // Search answers a JSON array of matching products, and "[]" when none match.
            Assert.Equal("[]", visitor.Page("/Home/search?search=Nothing"));
        }

        // Admin pages

        [Fact]
        public void AddedProductIsStoredWithItsImage()
        {
            Assert.Equal("/Admin/index", site.AddProduct("Clock", "Electronics"));
            // The upload is saved under Root, the copy the site runs from, as Images/<name>.png
            // and is shown on the home page.
            Assert.True(File.Exists(Path.Combine(site.Root, "Images", "Clock.png")));
            Assert.Contains("<img src=\"/Images/Clock.png\"", new Browser(site).Page("/"));
            Assert.Equal("/Admin/index", site.AddProduct("Lamp", "Electronics", image: false));
            Assert.Contains("<td>Lamp</td>", new Browser(site).Page("/"));
        }

        [Fact]
        public void EmptyRequiredFieldAddsNothing()
        {
            // An empty category sends the admin back to the form and stores nothing.
            Assert.Equal("/Admin/addProduct", site.AddProduct("Ghost", ""));
            Assert.DoesNotContain("Ghost", site.Admin.Page("/Admin/index"));
        }

        [Fact]
        public void UpdateChangesValuesAndKeepsTheImage()
        {
            site.AddProduct("Fan", "Electronics");
            string id = site.Id("Fan").ToString();
            // The hidden imagepath is read from the update form so the full post can send it back
            // unchanged.
            string image = Regex.Match(site.Admin.Page("/Admin/update/" + id), "name=\"imagepath\" value=\"([^\"]*)\"").Groups[1].Value;
            string token = site.Admin.Token("/Admin/update/" + id);
            Assert.Equal("500", site.Admin.Post("/Admin/updateInfo", "Id", id, "productName", "Fan2"));
            Assert.Equal("/Admin/index", site.Admin.Post("/Admin/updateInfo", "__RequestVerificationToken", token, "Id", id, "imagepath", image, "productName", "Fan2", "price", "7", "quantity", "3", "companyName", "Acme", "category", "Electronics"));
            // The row holds the new values with the image path kept in its "~/Images/" form.
            Assert.Contains("Fan2|7|3|~/Images/Fan.png", site.Sql("select productName, price, quantity, imagepath from Products"));
            // The same token serves another post; an empty name sends the admin back to that
            // product's update form.
            Assert.Equal("/Admin/update/" + id, site.Admin.Post("/Admin/updateInfo", "__RequestVerificationToken", token, "Id", id, "productName", "", "price", "7", "quantity", "3", "companyName", "Acme", "category", "Electronics"));
            Assert.Equal("404", site.Admin.Go("/Admin/update/9999"));
        }

        [Fact]
        public void LogoutEndsTheAdminSession()
        {
            // A Browser of its own logs in, so the logout here leaves site.Admin's session for the
            // other tests.
            var admin = new Browser(site);
            admin.Login("admin", "admin");
            Assert.Equal("200", admin.Go("/Admin/addProduct"));
            Assert.Equal("/Home/index", admin.Go("/Admin/logout"));
            Assert.Equal("/Home/Error", admin.Go("/Admin/index"));
        }
    }
}
