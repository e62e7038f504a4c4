using System.Web.Mvc;
using System.Web.Security;

namespace Synoro.Controllers
{
    public class AccountController : Controller
    {
        public ActionResult LogOn()
        {
            return View();
        }

        [HttpPost]
        public ActionResult LogOn(string UserName, string Password)
        {
            // The users and their passwords are the forms credentials in Web.config.
            if (FormsAuthentication.Authenticate(UserName, Password))
            {
                // Mono's RedirectFromLoginPage ignores defaultUrl, so the redirect is made here.
                FormsAuthentication.SetAuthCookie(UserName, false);
                return Redirect(Request["ReturnUrl"] ?? FormsAuthentication.DefaultUrl);
            }
            ViewBag.Message = "The user name or password is wrong.";
            return View();
        }
    }
}
