/*
 * Runs the shop as a separate process for the tests and drives it over HTTP. Browser helpers turn
 * each response into a string, the redirect path or else the status code, so tests compare
 * outcomes with one equality. Site.Sql reads the copied database through sqlite3, and Dispose
 * kills the process group and removes the copy and its log.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace OnlineShoppingWebsite.Tests
{
    // The site started with the README's start command, on free ports, from a copy of src/ with a fresh database.
    public class Site : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N"));
        public readonly Uri Address = new Uri("http://127.0.0.1:" + FreePort());
        public readonly Browser Admin;
        /// <summary>
        /// The setsid process; as it opens a new session, its Id is also the process group id that
        /// Dispose kills.
        /// </summary>
        private readonly Process process;

        public Site()
        {
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(repo, "start")))
            {
                // TrimEnd drops BaseDirectory's trailing slash, as GetDirectoryName of "/a/b/"
                // gives "/a/b" and the walk would not climb.
                repo = Path.GetDirectoryName(repo.TrimEnd('/'));
            }
            // Root does not exist yet, so cp -r creates it as the copy of src; exec lets start
            // take over the shell's process.
            process = Process.Start(new ProcessStartInfo("setsid", "bash -c \"cp -r '" + repo + "/src' '" + Root + "' && rm -f '" + Root + "/App_Data/Database1.sqlite' && ROOT='" + Root
                + "' PORT=" + Address.Port + " FCGI_PORT=" + FreePort() + " exec '" + repo + "/start' > '" + Root + ".log' 2>&1\"") { UseShellExecute = false });
            Admin = new Browser(this);
            // After 180 one-second tries the constructor logs in whether or not the site answered.
            for (int i = 0; i < 180 && !IsUp(); i++)
            {
                Thread.Sleep(1000);
            }
            Admin.Login("admin", "admin");
        }

        // Adds a product through the admin's form, with an image or with none chosen; answers where the site goes next.
        public string AddProduct(string name, string category, string quantity = "10", bool image = true)
        {
            var form = new MultipartFormDataContent();
            form.Add(new StringContent(Admin.Token("/Admin/addProduct")), "__RequestVerificationToken");
            form.Add(new StringContent(name), "productName");
            // Price is always 5; the cart tests rely on it, so 2 pens and 3 inks give Total: 25.
            form.Add(new StringContent("5"), "price");
            form.Add(new StringContent(quantity), "quantity");
            form.Add(new StringContent("Acme"), "companyName");
            form.Add(new StringContent(category), "category");
            var file = new ByteArrayContent(new byte[] { 1, 2, 3 });
            // The header is set by hand so the filename can be empty, as when no file is chosen;
            // the three bytes are sent either way.
            file.Headers.Add("Content-Disposition", "form-data; name=\"image\"; filename=\"" + (image ? name + ".png" : "") + "\"");
            form.Add(file);
            return Admin.Where(Admin.Client.PostAsync("/Admin/add", form).Result);
        }

        public int Id(string product)
        {
            return int.Parse(Regex.Match(Admin.Page("/Admin/index"), "update/(\\d+)\">" + product + "<").Groups[1].Value);
        }

        public string Sql(string query)
        {
            // sqlite3 prints each row on a line with columns joined by '|', which the tests match,
            // such as "Mug|6"; queries quote strings with single quotes, as the whole query sits
            // in double quotes.
            var sqlite = Process.Start(new ProcessStartInfo("sqlite3", "'" + Root + "/App_Data/Database1.sqlite' \"" + query + "\"") { UseShellExecute = false, RedirectStandardOutput = true });
            return sqlite.StandardOutput.ReadToEnd();
        }

        public void Dispose()
        {
            // The negative id makes kill signal every process in the group; WaitForExit waits for
            // kill only.
            Process.Start("kill", "-- -" + process.Id).WaitForExit();
            Directory.Delete(Root, true);
            File.Delete(Root + ".log");
        }

        private bool IsUp()
        {
            try
            {
                return Admin.Get("/").StatusCode == HttpStatusCode.OK;
            }
            catch (AggregateException)
            {
                return false;
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    // One visitor with its own cookies; redirects are not followed, so tests see where the site sends it.
    public class Browser
    {
        public readonly HttpClient Client;

        public Browser(Site site)
        {
            Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() }) { BaseAddress = site.Address };
        }

        public HttpResponseMessage Get(string path)
        {
            return Client.GetAsync(path).Result;
        }

        public string Go(string path)
        {
            return Where(Get(path));
        }

        public string Page(string path)
        {
            return Get(path).Content.ReadAsStringAsync().Result;
        }

        public string Token(string path)
        {
            // Fetching the page also stores the matching anti-forgery cookie in this Browser's
            // jar; a page with no token field gives an empty string.
            return Regex.Match(Page(path), "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
        }

        // Posts name, value, name, value... as a form; answers where the site goes next, or the status code.
        public string Post(string path, params string[] fields)
        {
            var pairs = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2)
            {
                // Fields go in pairs, so an odd count makes fields[i + 1] throw.
                pairs.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            }
            return Where(Client.PostAsync(path, new FormUrlEncodedContent(pairs)).Result);
        }

        public string Where(HttpResponseMessage response)
        {
            // Location may be relative, so it is resolved against BaseAddress and cut to its path;
            // a 500 with no Location gives "500".
            return response.Headers.Location == null ? ((int)response.StatusCode).ToString() : new Uri(Client.BaseAddress, response.Headers.Location).AbsolutePath;
        }

        public string Login(string username, string password)
        {
            // One endpoint serves clients and the administrator; the path it redirects to tells
            // which one logged in.
            return Post("/Home/loginClient", "__RequestVerificationToken", Token("/Home/login"), "username", username, "password", password);
        }

        public string Register(string username, string password)
        {
            return Post("/Home/RegisterClient", "__RequestVerificationToken", Token("/Home/Register"), "username", username, "password", password, "email", username + "@example.com", "creditCardNo", "4111111111111111");
        }
    }
}
