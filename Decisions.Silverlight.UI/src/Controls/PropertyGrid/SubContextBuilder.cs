/*
 * Builds a child context by asking the parent context for the context at a property path, or at an
 * index along that path when one is given, and publishes the result through OnContextCreated.
 */
using System;
using TorveNor.Design.Properties;

namespace Decisions.Silverlight.UI.Controls.PropertyGrid
{
    public sealed class SubContextBuilder : AsyncContextBuilder
    {
        private string[] propertyPath;
        private Nullable<int> propertyIndex;

        public bool FailOnError { get; set; }

        public SubContextBuilder(IContextProvider context, string[] propertyPath, Nullable<int> propertyIndex)
            : base(context)
        {
            this.propertyPath = propertyPath;
            this.propertyIndex = propertyIndex;
            this.FailOnError = true;
        }

        protected override void CreateContext(bool inBackground)
        {
            IContextProvider createdContext;
            try
            {
                if (!propertyIndex.HasValue)
                    createdContext = this.ParentContext.CreateContextForProperty(propertyPath);
                else
                    createdContext = this.ParentContext.CreateContextForProperty(propertyPath, propertyIndex.Value);
            }
            catch (Exception)
            {
                // FailOnError is true by default, and the exception then goes to the base class,
                // which shows it and reports null on the background path or lets it propagate
                // inline. When FailOnError is false, a null context is published instead.
                if (this.FailOnError)
                    throw;
                createdContext = null;
            }
            OnContextCreated(createdContext);
        }
    }
}
