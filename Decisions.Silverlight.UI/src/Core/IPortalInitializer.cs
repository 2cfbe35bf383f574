/*
 * Portal start-up step that runs with a background worker for showing messages.
 */
using Decisions.Silverlight.UI.Workers;

namespace Decisions.Silverlight.UI.Core
{
    public interface IPortalInitializer
    {
        void Run(IBackgroundWorker worker);
    }
}
