/*
 * Form designer handler whose Initialize also takes a flow run flag, a session id and a step id.
 */
using Decisions.Silverlight.UI.Contexts;

namespace Decisions.Silverlight.UI.Forms
{
    public interface IFormDesignerHandler : IDesignerHandler
    {
        void Initialize(DesignerInformation info, bool isRanFromFlow, string flowSessionId, string flowStepId);
    }
}
