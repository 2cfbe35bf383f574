/*
 * Reaches the control instance through short-lived WCF channels. Every public method hands a
 * lambda to Call, which builds a factory for the URL taken from the global settings, runs the
 * lambda on a new channel and closes the factory even when the call throws. Methods that return
 * results capture them in a local variable set inside the lambda.
 */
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
            Call(service => service.NotifyUserInstanceStarted(instanceId));
        }

        public static void SetUserInstanceStatus(string instanceId, InstanceStatus status, string message)
        {
            Call(service => service.SetUserInstanceStatus(instanceId, status, message));
        }

        public static string[] GetModulesForCurrentInstance()
        {
            string[] modules = null;
            // The result is assigned inside the lambda because Call returns nothing; if the remote
            // call throws, the exception propagates and no value is returned.
            Call(service => modules = service.GetModulesForCurrentInstance(Settings.InstanceSettings.InstanceId));
            return modules;
        }

        public static string GetInfrastructureAdminEmail()
        {
            string email = null;
            Call(service => email = service.GetInfrastructureAdminEmail());
            return email;
        }

        private static void Call(System.Action<IControlInstanceCommunicationService> call)
        {
            // A new factory is built on every call, using a TCP binding with security mode None
            // and the address from GetControlInstanceCommunicationUrl.
            var factory = new ChannelFactory<IControlInstanceCommunicationService>(new NetTcpBinding(SecurityMode.None), Settings.GetSettings().GetControlInstanceCommunicationUrl());
            try
            {
                call(factory.CreateChannel());
            }
            finally
            {
                // Closing the factory in finally also closes the channel it created, so no channel
                // outlives the call.
                factory.Close();
            }
        }
    }
}
