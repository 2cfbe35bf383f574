using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// On a service operation whose first argument is the caller's user context: the call runs as that
    /// user (registered in UserContextHolder by the operation's <see cref="RegisterUserInvoker"/> for the call).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RegisterUserAttribute : Attribute, IOperationBehavior
    {
        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.Invoker = new RegisterUserInvoker(dispatchOperation.Invoker);
        }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters) { }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation) { }

        public void Validate(OperationDescription operationDescription) { }
    }
}
