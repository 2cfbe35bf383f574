using System;

namespace TorveNor.ServiceLayer
{
    /// <summary>
    /// What an instance is started with; passed by value into the instance's AppDomain.
    /// </summary>
    [Serializable]
    public class InstanceParameters
    {
        public string DatabaseConnectString { get; set; }
    }
}
