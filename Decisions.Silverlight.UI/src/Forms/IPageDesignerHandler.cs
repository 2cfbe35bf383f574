/*
 * Page designer handler; unlike the form designer handler, its Initialize takes only designer
 * information, with no flow run flag and no ids.
 */
using Decisions.Silverlight.UI.Contexts;
using Decisions.Silverlight.UI.Controls.MiniWizard;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Tree;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Actions.Common;

namespace Decisions.Silverlight.UI.Forms
{
    public interface IPageDesignerHandler : IDesignerHandler
    {
        void Initialize(DesignerInformation info);
    }
}
