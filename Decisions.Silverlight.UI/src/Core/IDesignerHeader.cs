/*
 * Designer header initialized from a background worker and an element registration, and reporting
 * a requested minimum height.
 */
using Decisions.Silverlight.UI.Workers;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace Decisions.Silverlight.UI.Core
{
    public interface IDesignerHeader
    {
        void Initialize(IBackgroundWorker worker, ElementRegistration registration);
        int RequestedMinHeight { get; }
    }
}
