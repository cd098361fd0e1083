// Stand-in for the view-session library (Awesome.Iiko.ViewSession) that shows plugin windows in
// the host; no registry serves it and no UI toolkit runs here, so there is no session to hold.
namespace Awesome.Iiko.ViewSession
{
    public static class ViewSession
    {
        public static void Initialize()
        {
        }

        public static void Shutdown()
        {
        }
    }
}
