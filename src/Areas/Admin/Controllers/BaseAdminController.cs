/*
 * Gives each admin controller a database context of its own, created with the controller and
 * disposed with it.
 */
using System.Web.Mvc;
using Synoro.Models;

namespace Synoro.Areas.Admin.Controllers
{
    public class BaseAdminController : Controller
    {
        protected Db _db = new Db();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _db.Dispose();
            base.Dispose(disposing);
        }
    }
}
