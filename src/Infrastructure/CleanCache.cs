using System.Web;

namespace Synoro.Infrastructure
{
    public static class CleanCache
    {
        public static void RestartApplication()
        {
            HttpRuntime.UnloadAppDomain();
        }
    }
}
