/*
 * Contracts that form components implement to take part in form data flow. Producers return
 * name-to-value dictionaries for a given outcome path, and the Ex variants add overloads that take
 * several paths and return one dictionary per path; consumers take such a dictionary in
 * ConsumeData. Other contracts report runtime validation issues, provided events, possible outcome
 * names and rules to run on value change.
 */
using System.Collections.Generic;
using Decisions.Silverlight.UI.Forms;
using TorveNor;
using TorveNor.Design.Flow.Mapping;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    public interface IRuntimeValidationProvider
    {
        ValidationIssue[] GetRuntimeValidationIssues();
    }

    public interface IRuntimeValidationRulesProvider
    {
        string[] RunCustomRulesOnValueChange { get; }
    }

    public interface ISilverFormAsyncDataProducer
    {
        Dictionary<string, object> ProduceAsyncData(string outcomePath);
    }

    public interface ISilverFormAsyncDataProducerEx : ISilverFormAsyncDataProducer
    {
        /// <summary>
        /// Batch form of ProduceAsyncData, answering several outcome paths in one call.
        /// </summary>
        Dictionary<string, Dictionary<string, object>> ProduceAsyncData(string[] outcomePaths);
    }

    public interface ISilverFormDataConsumer : IDataConsumer
    {
        void ConsumeData(IDictionary<string, object> data);
        object ConsumeDataReturnValue { get; set; }
    }

    public interface ISilverFormDataProducer : IDataProducer
    {
        Dictionary<string, object> ProduceData(string outcomePath);
        string[] RequiredOnOutputs { get; }
        string[] OptionalOnOutputs { get; }
    }

    public interface ISilverFormDataProducerEx : ISilverFormDataProducer
    {
        Dictionary<string, Dictionary<string, object>> ProduceData(string[] outcomePaths);
    }

    public interface ISilverFormEventsProvider : IFormComponent
    {
        SilverFormEvent[] ProvidedEvents { get; }
    }

    public interface ISilverFormOutcomePathProvider
    {
        string[] PossibleOutcomeNames { get; }
    }

    public interface ISilverFormRuleDataProducer : ISilverFormDataProducer
    {
        /// <summary>
        /// Kept apart from ProduceData, so a producer can return a different data set for rule
        /// evaluation than for outcomes.
        /// </summary>
        Dictionary<string, object> ProduceDataForRules(string outcomePath);
    }

    public interface ISilverFormRuleDataProducerEx : ISilverFormDataProducerEx
    {
        Dictionary<string, Dictionary<string, object>> ProduceDataForRules(string[] outcomePaths);
    }

    public interface ISilverFormSubmittableDataProducer
    {
        void Submit();
    }
}
