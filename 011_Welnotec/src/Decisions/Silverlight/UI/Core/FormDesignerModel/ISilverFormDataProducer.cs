/*
 * Marker interface that extends IDataProducer with no members of its own.
 */
using TorveNor.Design.Flow.Mapping;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface ISilverFormDataProducer : IDataProducer
    {
    }
}
