using System.ServiceModel;

namespace TorveNor.ServiceLayer.Services.ServerManagement
{
    /// <summary>
    /// Calls the control instance's communication service on the loopback.
    /// </summary>
    public static class ControlInstanceCommunicationProxy
    {
        public static void NotifyUserInstanceStarted(string instanceId)
        {
            var factory = new ChannelFactory<IControlInstanceCommunicationService>(new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetControlInstanceCommunicationUrl());
            try
            {
                factory.CreateChannel().NotifyUserInstanceStarted(instanceId);
            }
            finally
            {
                factory.Close();
            }
        }
    }
}
