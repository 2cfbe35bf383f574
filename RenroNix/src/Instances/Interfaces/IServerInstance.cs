using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using System;

namespace RenroNix.Instances.Interfaces
{
    //interface for a server that holds an InitializableHost, that knows how to host an instance. That is, handle
    //  restarts, shutdowns, etc.
    internal interface IServerInstance
    {
        /// <summary>
        /// Starts hosting the instance held in Environment.
        /// </summary>
        void Start();

        InitializableHost Environment { get; }
        InstanceType InstanceType { get; }
    }
}
