/*
 * Lists the kinds of designed elements in configuration storage; ElementTypeFilter and the tree
 * calls of IConfigurationStorageService select registrations by these values.
 */
namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
    /// <summary>Kinds of designed elements a picker can offer.</summary>
    public enum ElementType
    {
        /// <summary>
        /// No member has an explicit number, so each takes its position from 0, and inserting one
        /// shifts the values of all that follow.
        /// </summary>
        Flow,
        Report,
        Page,
        S1Report,
        RuntimeFlow,
        Rule,
        RuleBinding,
        GlobalConstant,
        TimerEvent,
        StartEvent,
        CaseEvent,
        StepEvent,
        TimeoutEvent,
        Activity,
        Subprocess,
        Flowchart,
        Interactive,
        ServiceProvider,
        Integration,
        DataType,
        Stage,
        Event,
        Widget,
        DecisionFlow,
        BRMSPackage,
        Component,
        Type,
        ServicesFlow,
        TestFlow
    }
}
