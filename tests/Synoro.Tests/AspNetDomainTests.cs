/*
 * Host creates the ASP.NET domain and returns a proxy to a new instance of this class inside it.
 * Because the class derives from MarshalByRefObject, the tests call LogOn and Backup through that
 * proxy, so both run in that domain and only their string results come back. Each result folds
 * what the test checks into one string.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using Synoro.Areas.Admin.Controllers;
using Synoro.Controllers;
using Synoro.Models;
using Xunit;

namespace Synoro.Tests
{
    /// <summary>
    /// Jobs that need ASP.NET's own domain: the login reads the forms credentials as ASP.NET does, and
    /// a restore restarts the application. The domain runs over this project's folder and its Web.config.
    /// </summary>
    public class AspNetDomainTests : MarshalByRefObject
    {
        static AspNetDomainTests Host()
        {
            return (AspNetDomainTests)ApplicationHost.CreateApplicationHost(typeof(AspNetDomainTests), "/", AppDomain.CurrentDomain.BaseDirectory + "/..");
        }

        [Fact]
        public void LogOnSignsInTheConfiguredPairOnly()
        {
            var host = Host();
            // A wrong password gives back the log-on view and sets no cookie, while the right pair
            // redirects to the default URL and sets one cookie.
            Assert.Equal("ViewResult 0", host.LogOn("admin", "wrong"));
            Assert.Equal("/Admin 1", host.LogOn("admin", "synoro"));
        }

        public string LogOn(string UserName, string Password)
        {
            // A fresh HttpContext gives the controller a Request to read ReturnUrl from and a
            // Response whose cookies can be counted.
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Account/LogOn", "", new StringWriter()));
            var controller = new AccountController();
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), new RouteData(), controller);
            var result = controller.LogOn(UserName, Password);
            var redirect = result as RedirectResult;
            // The answer is the redirect URL, or else the result type's name, followed by the
            // number of response cookies.
            return (redirect == null ? result.GetType().Name : redirect.Url) + " " + HttpContext.Current.Response.Cookies.Count;
        }

        [Fact]
        public void BackupThenRestoreBringsTheDataBack()
        {
            var page = AdminTests.NewPage();
            var host = Host();
            // The test expects action "1" to make the backup, "3" to redirect to Main/Index and
            // leave the data alone, and "2" to restore.
            host.Backup("1");
            using (var db = new Db())
            {
                db.ActionPages.Find(page).Title = "Changed";
                db.SaveChanges();
            }
            Assert.Equal("Index Main", host.Backup("3"));
            Assert.Equal("Changed", new Db().ActionPages.Find(page).Title);
            // The restore then unloads the ASP.NET domain, as a restart does.
            host.Backup("2");
            // The restore has brought back the title saved before the change.
            Assert.Equal("Page", new Db().ActionPages.Find(page).Title);
        }

        public string Backup(string action)
        {
            var result = (RedirectToRouteResult)new BackupController().Index(action);
            return result.RouteValues["action"] + " " + result.RouteValues["controller"];
        }
    }
}
