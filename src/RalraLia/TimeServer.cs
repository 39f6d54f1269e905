using System;

namespace RalraLia
{
    /// <summary>
    /// Source of "server" time for free spins and offline gold. No time server is configured for
    /// this game, so the machine clock is the reference and it is always available.
    /// </summary>
    public class TimeServer : Singleton<TimeServer>
    {
        public bool IsServerTime
        {
            get { return true; }
        }

        public DateTime CurrentDateTime
        {
            get { return DateTime.Now; }
        }
    }
}
