/*
 * Bundles what a quick-add item receives when it runs: a required silver context and an optional
 * callback that takes a form component.
 */
using System;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Contexts;
using TorveNor.ServiceLayer.Utilities;

namespace Decisions.Silverlight.UI.Forms
{
    public class FormQuickAddContext
    {

        public FormQuickAddContext(ISilverContext context, Action<ISilverFormComponent> addComponentAction)
        {
            if (context == null)
                throw new ArgumentNullException("context");

            this.SilverContext = context;
            // The callback may be null, since only the context is checked.
            this.AddComponentAction = addComponentAction;
        }

        public Action<ISilverFormComponent> AddComponentAction { get; protected set; }
        public ISilverContext SilverContext { get; private set; }
    }
}
