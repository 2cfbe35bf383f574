/*
 * Contract for components that build a name-to-value dictionary of asynchronous data for a given
 * outcome path.
 */
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Runtime;
using System;
using System.Collections.Generic;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface ISilverFormAsyncDataProducer
    {
        Dictionary<string, Object> ProduceAsyncData(string outcomePath);
        
    }
}
