/*
 * Starts the application: registers the areas, maps a default route that lands on the log-on page,
 * and starts a timer that calls SendMail.SendSingle.
 */
using System.Threading;
using System.Web.Mvc;
using System.Web.Routing;
using Synoro.Infrastructure;

namespace Synoro
{
    public class MvcApplication : System.Web.HttpApplication
    {
        // Sends the mail queue, one message every few seconds.
        static Timer mailTimer;

        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Account", action = "LogOn", id = UrlParameter.Optional });
            // The first call comes five seconds after start and then every five seconds; the
            // static field keeps a reference, since an unreferenced timer can be collected and
            // stop firing.
            mailTimer = new Timer(state => SendMail.SendSingle(), null, 5000, 5000);
        }
    }
}
