using System;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// The parameters of the running instance (only its database connection is written here so far).
    /// </summary>
    [Serializable]
    public class InstanceParameters
    {
        public string DatabaseConnectString { get; set; }
    }
}
