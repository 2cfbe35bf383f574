using System;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// On a service operation whose first argument is the caller's user context: the call runs as that
    /// user (registered in UserContextHolder; the host's CleanUserContextOnExitBehavior clears it).
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RegisterUserAttribute : Attribute, IOperationBehavior, IParameterInspector
    {
        public void ApplyDispatchBehavior(OperationDescription operationDescription, DispatchOperation dispatchOperation)
        {
            dispatchOperation.ParameterInspectors.Add(this);
        }

        public void AddBindingParameters(OperationDescription operationDescription, BindingParameterCollection bindingParameters) { }

        public void ApplyClientBehavior(OperationDescription operationDescription, ClientOperation clientOperation) { }

        public void Validate(OperationDescription operationDescription) { }

        public object BeforeCall(string operationName, object[] inputs)
        {
            AbstractUserContext userContext = inputs.Length > 0 ? inputs[0] as AbstractUserContext : null;
            if (userContext != null)
                UserContextHolder.Register(userContext);
            return null;
        }

        public void AfterCall(string operationName, object[] outputs, object returnValue, object correlationState) { }
    }
}
