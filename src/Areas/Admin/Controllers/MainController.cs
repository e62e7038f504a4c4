/*
 * Serves the admin start page, only to users in the Admin role.
 */
using System.Web.Mvc;

namespace Synoro.Areas.Admin.Controllers
{
    [Authorize(Roles = "Admin")]
    public class MainController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
    }
}
