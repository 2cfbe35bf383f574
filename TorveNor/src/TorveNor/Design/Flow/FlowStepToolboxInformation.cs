namespace TorveNor.Design.Flow
{
    /// <summary>A step a factory offers in the flow designer's toolbox, created later by its id.</summary>
    public class FlowStepToolboxInformation
    {
        public FlowStepToolboxInformation(string name, string[] categories, string stepId)
        {
            Name = name;
            Categories = categories;
            StepId = stepId;
        }

        public string Name { get; private set; }
        public string[] Categories { get; private set; }
        public string StepId { get; private set; }
    }
}
