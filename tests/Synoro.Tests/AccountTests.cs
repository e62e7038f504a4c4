using System;
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using Synoro.Controllers;
using Xunit;

namespace Synoro.Tests
{
    public class AccountTests : MarshalByRefObject
    {
        [Fact]
        public void LogOnSignsInTheConfiguredPairOnly()
        {
            // The login reads the forms credentials as ASP.NET does, so it runs in an ASP.NET domain
            // over this project's folder and its Web.config.
            var host = (AccountTests)ApplicationHost.CreateApplicationHost(typeof(AccountTests), "/", AppDomain.CurrentDomain.BaseDirectory + "/..");
            Assert.Equal("ViewResult 0", host.LogOn("admin", "wrong"));
            Assert.Equal("/Admin 1", host.LogOn("admin", "synoro"));
        }

        public string LogOn(string UserName, string Password)
        {
            HttpContext.Current = new HttpContext(new SimpleWorkerRequest("Account/LogOn", "", new StringWriter()));
            var controller = new AccountController();
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(HttpContext.Current), new RouteData(), controller);
            var result = controller.LogOn(UserName, Password);
            var redirect = result as RedirectResult;
            return (redirect == null ? result.GetType().Name : redirect.Url) + " " + HttpContext.Current.Response.Cookies.Count;
        }
    }
}
