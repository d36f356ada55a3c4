// Stand-in for the Steamworks library: only the members MainWindow calls. It is the store check and
// stays in force: this program is never started by the store here, so RestartAppIfNecessary answers
// true (MainWindow closes at once) and Init answers false.
namespace Steamworks
{
    public struct AppId_t
    {
        /// <summary>
        /// No store is asked, so the id itself is not kept.
        /// </summary>
        public static explicit operator AppId_t(uint value)
        {
            return new AppId_t();
        }
    }

    public static class SteamAPI
    {
        /// <summary>
        /// True when the process was not started by the store and must end so the store can start it.
        /// </summary>
        public static bool RestartAppIfNecessary(AppId_t appId)
        {
            return true;
        }

        /// <summary>
        /// False: no store client is running to connect to.
        /// </summary>
        public static bool Init()
        {
            return false;
        }
    }
}
