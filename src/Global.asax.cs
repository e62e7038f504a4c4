using System.Web.Mvc;
using System.Web.Routing;

namespace Synoro
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Account", action = "LogOn", id = UrlParameter.Optional });
        }
    }
}
