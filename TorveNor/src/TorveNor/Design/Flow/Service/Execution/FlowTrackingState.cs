using System;
using TorveNor.Data.ORMapper;

namespace TorveNor.Design.Flow.Service.Execution
{
    /// <summary>
    /// A running flow, known by its tracking id: the step it waits at, its data and the form steps
    /// it reached (step tracking id to step id), each written by the ObjectGraphSerializer.
    /// </summary>
    [ORMEntity]
    public class FlowTrackingState : BaseORMEntity
    {
        [ORMPrimaryKeyField]
        public string FlowTrackingId { get; set; }

        [ORMField]
        public string FlowId { get; set; }

        /// <summary>The folder the flow runs for: the FolderId it was started with.</summary>
        [ORMField]
        public string FolderId { get; set; }

        [ORMField]
        public string CurrentStepId { get; set; }

        [ORMField]
        public string StepTrackingId { get; set; }

        [ORMField]
        public bool IsDone { get; set; }

        [ORMField]
        public byte[] FlowData { get; set; }

        [ORMField]
        public byte[] TrackedSteps { get; set; }

        [ORMField]
        public byte[] ResultData { get; set; }

        [ORMField]
        public DateTime LastChanged { get; set; }

        public override void BeforeSave()
        {
            LastChanged = DateTime.Now;
        }
    }
}
