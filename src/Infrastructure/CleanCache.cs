using System.Threading.Tasks;
using System.Web;

namespace Synoro.Infrastructure
{
    public static class CleanCache
    {
        public static void RestartApplication()
        {
            // Unloading aborts the requests still running, so this one is given a second to answer.
            Task.Delay(1000).ContinueWith(t => HttpRuntime.UnloadAppDomain());
        }
    }
}
