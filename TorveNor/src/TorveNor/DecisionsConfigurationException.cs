using System;

namespace TorveNor
{
    /// <summary>
    /// The server's configuration keeps it from starting or working.
    /// </summary>
    [Serializable]
    public class DecisionsConfigurationException : Exception
    {
        public DecisionsConfigurationException(string message) : base(message) { }
    }
}
