using System.Collections.Generic;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    /// <summary>
    /// Marker interface for form data producers that need to run async, in UI mode.  When data producers run in API, they
    /// are not given a callback function that fires when the producer is complete, so if the producer
    /// asynchronously gathers data when it produces, it will be confused and try to use default values.
    /// This marker interface indicates to Form.cs that a data producer needs to be ran outside of the linear
    /// execution path.  Since it will be running async in the method call, it's the component's responsibility to
    /// store the async data and submit it back to the Form when it's done.
    /// The UI Form scenario resolution UI will call it separately from the outcome resolution function.
    /// </summary>
    public interface ISilverFormAsyncDataProducer
    {
        /// <summary>
        /// Runs outside the linear produce path. The implementer must submit the collected data
        /// back to the Form when it is done.
        /// </summary>
        Dictionary<string, object> ProduceAsyncData(string outcomePath);
    }
}
