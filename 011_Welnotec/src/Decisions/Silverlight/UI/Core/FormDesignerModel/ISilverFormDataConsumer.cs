/*
 * Marker interface that extends IDataConsumer and adds no members of its own.
 */
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.CoreSteps;

using TorveNor.Design.Flow.Service;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface ISilverFormDataConsumer : IDataConsumer
    {
    }
}
