// Stand-in of the game's server (the cloud functions behind the Parse backend), written for this
// project; it is not the real server.
using System;

namespace GameServer
{
    /// <summary>
    /// Thrown by a function to refuse a request; its message is the reason sent back as "ret"
    /// (for example "MoneyNotEnough").
    /// </summary>
    internal sealed class Refusal : Exception
    {
        public Refusal(string reason) : base(reason)
        {
        }
    }
}
