/*
 * Form description exposing outbound scenario names, input data and per-outcome output data; it is
 * also told when an outcome is renamed.
 */
using TorveNor.Design.Flow.Mapping;


namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface ISilverForm
    {
        string[] OutboundScenarioNames { get; }
        DataDescription[] InputData { get; }
        OutcomeScenarioData[] OutputData { get; }

        void OutcomeNameChanged(string oldName, string newName);
    }
}
