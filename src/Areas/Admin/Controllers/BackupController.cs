/*
 * Admin-only page whose form posts an action code: "1" runs a database backup; "2" restores the
 * database and then restarts the application. Any other value does nothing, and each post
 * redirects to Main's Index.
 */
using System.Web.Mvc;
using Synoro.Models;
using Synoro.Infrastructure;

namespace Synoro.Areas.Admin.Controllers
{
    [Authorize(Roles = "Admin")]    
    public class BackupController : BaseAdminController
    {
         public ActionResult Index()
        {
            return View();
        }

         [HttpPost]
        public ActionResult Index(string action)
        { 

          if (action == "1")
            {         
                DbBackup.Backup();           
            }
         else if (action == "2")
            {
                DbBackup.Restore(); 
                CleanCache.RestartApplication();                
            }

            return RedirectToAction("Index", "Main");
        }
    }
}
