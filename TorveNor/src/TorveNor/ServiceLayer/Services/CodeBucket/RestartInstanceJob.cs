/*
 * Restarts an instance by asking the host instance over a NetTcpBinding channel to the URL in the
 * settings. Only three instance types are accepted; any other type throws before a connection is
 * made.
 */
using System;
using System.ServiceModel;
using TorveNor.ServiceLayer.Utilities;

namespace TorveNor.ServiceLayer.Services.CodeBucket
{
    /// <summary>
    /// Restarts an instance of this server: the control instance is restarted by the host instance.
    /// </summary>
    public static class RestartInstanceJob
    {
        private static readonly Log log = new Log("Server");

        public static void RestartInstanceOnCurrentServer(InstanceType instanceType, string instanceId)
        {
            // Only ControlInstance, Unmanaged and Resource pass.
            if (instanceType != InstanceType.ControlInstance && instanceType != InstanceType.Unmanaged && instanceType != InstanceType.Resource)
                throw new InvalidOperationException(string.Format("instance '{0}' of type {1} is not restarted by the host instance", instanceId, instanceType));

            log.LogWarn(null, "asking the host instance to restart '{0}'", instanceId);
            var factory = new ChannelFactory<IHostInstanceCommunicationService>(new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetHostInstanceCommunicationUrl());
            try
            {
                // The channel comes from the factory and is used for this single call.
                factory.CreateChannel().RestartControlInstance();
            }
            finally
            {
                // The factory is closed in finally, so it is closed even when the call throws.
                factory.Close();
            }
        }
    }
}
