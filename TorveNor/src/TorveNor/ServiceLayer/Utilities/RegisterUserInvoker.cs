using System;
using System.ServiceModel.Dispatcher;

namespace TorveNor.ServiceLayer.Utilities
{
    /// <summary>
    /// Invokes a [RegisterUser] operation with its first argument, when a user context, registered as the thread's
    /// user for the call (Mono's dispatcher calls no parameter inspectors, but does call the operation's invoker).
    /// </summary>
    internal class RegisterUserInvoker : IOperationInvoker
    {
        private readonly IOperationInvoker invoker;

        public RegisterUserInvoker(IOperationInvoker invoker)
        {
            this.invoker = invoker;
        }

        public bool IsSynchronous => invoker.IsSynchronous;

        public object[] AllocateInputs()
        {
            return invoker.AllocateInputs();
        }

        /// <summary>Runs the operation as the user context it is given, then restores the thread's previous one.</summary>
        public object Invoke(object instance, object[] inputs, out object[] outputs)
        {
            AbstractUserContext userContext = inputs.Length > 0 ? inputs[0] as AbstractUserContext : null;
            if (userContext == null) return invoker.Invoke(instance, inputs, out outputs);
            using (UserContextHolder.Register(userContext))
                return invoker.Invoke(instance, inputs, out outputs);
        }

        public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
        {
            return invoker.InvokeBegin(instance, inputs, callback, state);
        }

        public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
        {
            return invoker.InvokeEnd(instance, out outputs, result);
        }
    }
}
