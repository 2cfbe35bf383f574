/*
 * Runs a designed form on the server side of an MVC page: it walks the form's component tree,
 * registers the data producers and consumers it finds, and uses them to gather form data, evaluate
 * rules, validate an outcome path and submit it. A posted FormCollection supplies the flow and
 * step tracking ids and the posted component values, which are copied onto producers before their
 * data is read. CheckRulesToBeRun picks the rules affected by a component event or by form start
 * and runs their handlers on the gathered data, while the internal Update methods take rule
 * results back into cached issue, visibility and form data state. SelectPath validates the chosen
 * outcome against required data, runtime validation and custom rules, and calls the form service
 * only when no issue remains. Everything meant for the page is collected in FormIssues, keyed by
 * component id, and the lazily built caches hold until ClearCaches resets them.
 */
#region Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Execution;
using TorveNor.Design.Form;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Utilities;
using System.Web.Mvc;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Helpers.Welnotec.Designers.Forms.Runtime;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;

#endregion
namespace ZalvoVia.Mvc.Host.Helpers
{
    /// <summary>
    /// Represents a form run surface
    /// </summary>
    public class BaseFormRunSurface
    {
        /// <summary>
        /// Cached current flow instance tracking id
        /// </summary>
        public string flowTrackingId;
        /// <summary>
        /// Cached current flow stepTrackingId tracking id
        /// </summary>
        string stepTrackingId;
        /// <summary>
        /// Gets the input data requested by the top-level surface
        /// </summary>
        public FormInputDataDescription[] InputData { get; set; }

        FormCollection formCollection;

        /// <summary>
        /// Assigning a collection also caches the flow and step tracking ids and sets the form
        /// instance id on FormIssues, so submitting and running rules depend on it being assigned
        /// first. Assigning null makes the first indexer call throw a NullReferenceException before
        /// anything else changes.
        /// </summary>
        public FormCollection FormCollection
        {
            get
            {
                return this.formCollection;
            }
            set
            {
                this.formCollection = value;
                // These hidden field names must match the ones the page posts; a missing field
                // gives null here, and that null reaches the rule runner and the form service
                // unchanged.
                this.flowTrackingId = value["_flowTrackingId"];
                this.stepTrackingId = value["_flowStepTrackingId"];
                this.FormIssues.FormInstanceId = value["_instanceId"];
                
            }
        }
        /// <summary>
        /// The designed form model: it supplies the root component, the input data descriptions and
        /// every rule list read here. Replacing it after construction does not register the new
        /// model's producers or consumers.
        /// </summary>
        public SilverlightPageViewModel FormObject { get; set; }

        /// <summary>
        /// Nothing in this class adds entries; its contents are handed to every rule run as the
        /// "___postbackButtons" form data value.
        /// </summary>
        public List<string> postbackButtonsHistory = new List<string>();
        /// <summary>
        /// The constructor is the only place in this class that fills the producer and consumer
        /// lists, so those lists match the component tree as it stood at construction. InputData is
        /// read from the model once here.
        /// </summary>
        public BaseFormRunSurface(SilverlightPageViewModel root)
        {
            this.FormObject = root;
            this.InputData = this.FormObject.InputData;
            this.postbackButtonsHistory = new List<string>();
            // A component may be added to both lists when it implements both interfaces.
            foreach (var component in GetComponents())
            {
                AddAsConsumerOrProducer(component);
            }
        }

        /// <summary>
        /// Leaves FormObject, InputData and the producer and consumer lists unset or empty;
        /// GetComponents and every rule or path method read FormObject, so it must be assigned
        /// before any of them is called.
        /// </summary>
        public BaseFormRunSurface()
        {

        }

        /// <summary>
        /// Same effect as assigning the FormCollection property, including the cached tracking ids.
        /// </summary>
        public void UpdateFormCollection(FormCollection formCollection)
        {
            this.FormCollection = formCollection;
        }

        /// <summary>
        /// The stored form data; it is written through the CurrentFormData setter, changed in place
        /// by UpdateDataFlowsData and emptied in place by ClearCaches.
        /// </summary>
        private Dictionary<string, object> currentFormData = null;
        /// <summary>
        /// A key-by-key copy of the dictionary last given to the CurrentFormData setter, so later
        /// in-place changes to the stored data do not reach it.
        /// </summary>
        private Dictionary<string, object> initialFormData = null;

        /// <summary>
        /// Cached data consumers
        /// </summary>
        private List<ISilverFormDataConsumer> consumers = new List<ISilverFormDataConsumer>();
        /// <summary>
        /// Cached data producers
        /// </summary>
        public List<ISilverFormDataProducer> producers = new List<ISilverFormDataProducer>();
        /// <summary>
        /// Cached component issues
        /// </summary>
        private Dictionary<string, ValidationIssue[]> componentIssues = null;

        /// <summary>
        /// Collects everything reported back to the page: custom validation messages and visibility
        /// or enabled state per component id, the consumer return values from data flows, the form
        /// instance id and the submitted flag.
        /// </summary>
        public FormIssues FormIssues = new FormIssues();
        /// <summary>
        /// Cached custom rules by name
        /// </summary>
        private Dictionary<string, FormCustomRule> customRulesByName = null;
        /// <summary>
        /// Cached component custom rules
        /// </summary>
        private Dictionary<string, List<string>> customRuleComponents = null;
        /// <summary>
        /// Cached custom rule issues
        /// </summary>
        private Dictionary<string, ValidationIssue[]> customRuleIssues = null;
        /// <summary>
        /// Cached custom rule setted issues
        /// </summary>
        private Dictionary<string, ValidationIssue[]> componentRuleIssues = null;

        /// <summary>
        /// Maps a visibility rule name to the rule and its last known result; every rule starts as
        /// true when the cache is built, so components count as shown and enabled until a rule
        /// reports false.
        /// </summary>
        internal Dictionary<string, Tuple<FormVisibilityRule, bool>> visibilityRulesCache = null;
        /// <summary>
        /// Maps a component name to the names of the show/hide rules applied to it.
        /// </summary>
        internal Dictionary<string, List<string>> componentVisibilityRules = null;
        /// <summary>
        /// Maps a component name to the names of the enable/disable rules applied to it.
        /// </summary>
        internal Dictionary<string, List<string>> componentEnableRules = null;

        /// <summary>
        /// Adds the given component as producer and/or consumer
        /// </summary>
        private void AddAsConsumerOrProducer(SilverFormComponentBase component)
        {
            // Type tests rather than a single branch, so a component implementing both interfaces
            // ends up in both lists.
            if (component is ISilverFormDataConsumer)
                this.consumers.Add((ISilverFormDataConsumer)component);

            if (component is ISilverFormDataProducer)
                this.producers.Add((ISilverFormDataProducer)component);
        }
        /// <summary>
        /// Gets all the conponents (Also inner containers' components) which are on this surface
        /// </summary>
        public IEnumerable<SilverFormComponentBase> GetComponents()
        {
            // Depth-first walk with an explicit stack. Children are pushed in order and therefore
            // come out in reverse, and a container is yielded before its children. For a root with
            // children A and B where A holds A1, the order is root, B, A, A1. The walk is lazy and
            // starts again on every enumeration, so it reflects the tree at the time of reading.
            System.Collections.Generic.Stack<Decisions.Silverlight.UI.Forms.SilverFormComponentBase> stack = new System.Collections.Generic.Stack<SilverFormComponentBase>();

            if (this.FormObject.Root != null)
                stack.Push(this.FormObject.Root);

            while (stack.Count > 0)
            {
                var child = stack.Pop();

                if (child == null)
                    continue;

                // Yielded before its children are pushed, so a caller that stops early never
                // causes the rest of the tree to be walked.
                yield return child;

                if (child is IFormContainer)
                {
                    SilverFormComponentBase container;
                    foreach (var component in ((IFormContainer)child).Children)
                    {
                        // A child of a container that is not a SilverFormComponentBase makes this
                        // cast throw InvalidCastException during enumeration.
                        container = (SilverFormComponentBase)component;
                        stack.Push(container);
                    }
                }
            }
        }
        /// <summary>
        /// Runs rules which should run on start-up (A special rule kind which not anything involved, running with empty data)
        /// </summary>
        public void RunStartupValidation()
        {
            // Only startup paths that some outcome provider on the form can actually produce are
            // kept; a configured name that no button offers is dropped.
            var pathsOnStart = (this.FormObject.RunOutcomeRulesAtStartup ?? new string[0])
                                .Intersect(this.GetOutcomePaths()).ToArray();

            // With no startup path left, no validation runs and the cached component issues stay
            // untouched.
            if (pathsOnStart == null || pathsOnStart.Length == 0)
                return;

            UpdateComponentsValidation(this.producers.OfType<SilverFormComponentBase>(), pathsOnStart);
        }
        /// <summary>
        /// Cached outcome paths
        /// </summary>
        private string[] cachedOutcomePaths = null;

        /// <summary>
        /// Built once from every outcome path provider in the tree, with null name lists treated as
        /// empty and duplicates removed; the cache stays until ClearCaches, so providers added
        /// later are not seen.
        /// </summary>
        public string[] GetOutcomePaths()
        {
            if (cachedOutcomePaths == null)
            {
                cachedOutcomePaths = this.GetComponents().OfType<ISilverFormOutcomePathProvider>()
                                                    .Select(pp => pp.PossibleOutcomeNames ?? new string[0])
                                                        .ExpandLists().Distinct().ToArray();
            }

            return cachedOutcomePaths;
        }
        /// <summary>
        /// Checks which rules will be executed
        /// </summary>
        /// <param name="componentId">Changed component ID is componentId not empty, selects rules for that component. Expanded check for this case.</param>
        public BaseFormRunSurface CheckRulesToBeRun(string componentId , SilverFormEvent[] events, bool runAll = false)
        {
            // After a successful submit the surface refuses further rule runs and returns null
            // instead of itself, so callers must check for null.
            if (this.IsFormSumbit) 
                return null;

            SilverFormComponentBase rootComponent = this.FormObject.Root;

            // The consumer return values collected by UpdateDataFlowsData are per rule pass, so
            // they are emptied before the new pass begins.
            FormIssues.ConsumeDataExecutionList.Clear();
            var rulesToRun = new List<IFormRule>();
            if(!runAll)
            {
                SilverFormComponentBase component = null;
                // The id is matched on ComponentId's string form; a non-empty id with no match
                // leaves component null, so only rules reached through an empty trigger set can
                // follow.
                if (!string.IsNullOrEmpty(componentId))
                    component = rootComponent.GetChildren<SilverFormComponentBase>().FirstOrDefault(c => c.ComponentId.ToString() == componentId);

                var producer = component as ISilverFormDataProducer;

                // Custom rules that the component names for value changes are taken first, by rule
                // name, whatever triggers or inputs they declare.
                if (component is IRuntimeValidationRulesProvider)
                {
                    var ruleNames = ((IRuntimeValidationRulesProvider)component).RunCustomRulesOnValueChange ?? new string[0];
                    FormCustomRule[] rulesOnValueChange = (FormObject.CustomRules ?? new FormCustomRule[0])
                                                            .Where(r => r != null && ruleNames.Contains(r.RuleName)).ToArray();

                    rulesToRun.AddRange(rulesOnValueChange);
                }

                // Every rule kind is checked the same way through IFormRule, so a visibility rule,
                // data flow or outcome rule group can be triggered by the same component events as
                // a custom rule.
                var allRules = new List<IFormRule>();
                allRules.AddRange(FormObject.CustomRules ?? new FormCustomRule[0]);
                allRules.AddRange(FormObject.VisibilityRules ?? new FormVisibilityRule[0]);
                allRules.AddRange(FormObject.DataFlows ?? new FormDataFlow[0]);
                allRules.AddRange(FormObject.OutcomeRuleGroups ?? new FormOutcomeRuleGroup[0]);

                // Output data names of the changed producer, used to find rules that read that
                // data. They are only gathered when the component is a producer and at least one
                // event has ValueChanged set. For a producer whose scenarios output Email and
                // Phone, the names are Email and Phone.
                var outcomeDataNames = producer == null || (events ?? new SilverFormEvent[0]).All(ev => !ev.ValueChanged) ? new string[0]
                                            : (producer.OutcomeScenarios ?? new OutcomeScenarioData[0]).Select(os => os.OutputData ?? new DataDescription[0])
                                                                                                        .ExpandLists().Where(dd => dd != null && !string.IsNullOrWhiteSpace(dd.Name))
                                                                                                        .Select(dd => dd.Name).Distinct().ToArray();

                // Trigger keys take the form "ComponentName : EventName", plus the bare component
                // name. For a component named Email with Click and Value Changed events the keys
                // are "Email : Click", "Email : Value Changed" and "Email".
                var eventKeys = component == null || string.IsNullOrWhiteSpace(component.ComponentName) ? new string[0]
                                        : (events ?? new SilverFormEvent[0]).Select(e => string.Format("{0} : {1}", component.ComponentName, e.Name))
                                            .Union(new string[] { component.ComponentName }).ToArray();

                foreach (IFormRule rule in allRules)
                {
                    // Rules without a RuleId are never picked here, and the Contains check keeps a
                    // rule already chosen above, or met earlier in this loop, from being added
                    // twice.
                    if (rule == null || string.IsNullOrWhiteSpace(rule.RuleId) || rulesToRun.Contains(rule))
                        continue;

                    var didBreak = false;
                    // A trigger match wins outright; otherwise the rule is picked when it has a
                    // Form input marked RunOnValueChanged whose FormDataName is one of the changed
                    // producer's output names, for example an input reading Phone when Phone is
                    // among the names above.
                    if ((rule.Triggers ?? new string[0]).Any(t => eventKeys.Contains(t)))
                        didBreak = true;
                    else if ((rule.RuleInputs ?? new FormCustomRuleInput[0])
                                .Any(r => r != null && r.InputType == FormCustomRuleInputType.Form && r.RunOnValueChanged
                                                        && outcomeDataNames.Contains(r.FormDataName)))
                        didBreak = true;

                    if (didBreak)
                        rulesToRun.Add(rule);
                }
            }
            else
            {
                // Form-start mode ignores componentId and events and picks rules by their startup
                // settings alone.
                var outcomePathsAtLoad = this.GetOutcomePaths();
                var pathsOnStart = (this.FormObject.RunOutcomeRulesAtStartup ?? new string[0])
                                .Intersect(outcomePathsAtLoad).ToArray();


                // Custom rules marked to run when the form is shown are always included in this
                // mode.
                FormCustomRule[] rulesOnValueChange = (FormObject.CustomRules ?? new FormCustomRule[0]).Where(r=> r.ProcessOnFormShow).ToArray();

                if(pathsOnStart != null && pathsOnStart.Length >0)
                {
                    // When startup outcome paths exist, custom rules for all outcomes or for one
                    // of those paths join, and Distinct removes rules already picked because they
                    // run on form show.
                    rulesOnValueChange = rulesOnValueChange.Concat((FormObject.CustomRules ?? new FormCustomRule[0]).Where(r =>
                                r.ProcessOnAllOutcomes || (r.ProcessForOutcomes ?? new string[0]).Any(o => pathsOnStart.Contains(o))))
                                .Distinct()
                                .ToArray();
                }
                    

                rulesToRun.AddRange(rulesOnValueChange??new FormCustomRule[0]);
                // Every visibility rule runs at form start, so the visibility cache can receive a
                // result for each of them.
                rulesToRun.AddRange(FormObject.VisibilityRules ?? new FormVisibilityRule[0]);

                // Only data flows flagged to run at startup are included; outcome rule groups are
                // never picked in this mode.
                rulesToRun.AddRange((FormObject.DataFlows ?? new FormDataFlow[0])
                                    .Where(df => df != null && df.RunAtStartup));
            }

            // One handler per chosen rule, from the factory; the handlers carry the inputs the
            // rules declare.
            IFormRuleHandler[] handlers = rulesToRun.Select(r => FormRuleHandlerFactory.GetHandler(r))
                                        .ToArray();

            // Inputs shared by several handlers are merged using the input comparer, so each piece
            // of form data is asked for once.
            FormCustomRuleInput[] formInputs = handlers.Select(h => h.Inputs)
                            .Where(i => i != null && i.Length > 0)
                            .ExpandLists()
                            .Distinct(new FormCustomRuleInputDataComparer())
                            .ToArray();

            // The names of form data that the rules read directly; other input types need no
            // producer data.
            string[] requiredFormData = formInputs.Where(i => i.InputType == FormCustomRuleInputType.Form)
                                                .Select(i => i.FormDataName).ToArray();

            // Only producers whose scenarios output one of the required names are asked for data;
            // with no Form input at all this stays null, and ProcessFormRules then falls back to
            // every producer. When names are required but no producer outputs them, the array is
            // empty and no producer data is gathered.
            ISilverFormDataProducer[] involvedProducers = (requiredFormData.Length == 0) ? null 
                                : producers.Where(p => p.OutcomeScenarios?.Any(o => o.OutputData?.Any(d => requiredFormData.Contains(d.Name))??false)??false)
                                                .ToArray();
                                                

            // The surface itself is passed so the rule results are applied to this same instance.
            ProcessFormRules(involvedProducers, handlers, this);
            return this;
        }
        /// <summary>
        /// Real part of the rule processing - locked because handlers may involve something threaded
        /// </summary>
        /// <param name="involvedProducers">The producers we need data from</param>
        /// <param name="handlers">Rule handlers</param>
        /// <param name="baseFormRunSurface">The surface the rule results are applied to</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        private void ProcessFormRules(ISilverFormDataProducer[] involvedProducers, IFormRuleHandler[] handlers, BaseFormRunSurface baseFormRunSurface)
        {
            // With no rule chosen, no form data is gathered and no handler runs.
            if (handlers == null || handlers.Length == 0)
                return;

            // Rule runs take all current form data as the base and ask producers for their
            // rule-specific data where they offer it.
            Dictionary<string, object> formData = GetFormData((involvedProducers ?? producers.ToArray()), true, true);

            // Added after the producer data, so a producer value under the same key is replaced.
            formData["___postbackButtons"] = baseFormRunSurface.postbackButtonsHistory == null ? new string[0] 
                                                    : baseFormRunSurface.postbackButtonsHistory.ToArray();

            // Rules are run first with the flow tracking id and the gathered data, and only then
            // are their results processed onto the surface; processing before running would have
            // no results to apply.
            FormRuleHandlerFactory.RunRules(handlers, baseFormRunSurface.flowTrackingId, formData);
            FormRuleHandlerFactory.ProcessRules(handlers, baseFormRunSurface);
        }
        /// <summary>
        /// Gets all the form data including initial data
        /// </summary>
        public Dictionary<String, Object> CurrentFormData
        {
            // Reading builds a dictionary again from the stored data through ToDataPairArray and
            // ToDictionary, with a null store read as empty.
            get { return (this.currentFormData ?? new Dictionary<String, Object>()).ToDataPairArray().ToDictionary(); }
            set
            {
                this.currentFormData = value;
                if (value == null)
                    this.initialFormData = null;
                else
                {
                    // The initial copy is taken pair by pair, so later changes to the dictionary
                    // passed in do not alter it, while the stored current data is that very
                    // dictionary.
                    this.initialFormData = new Dictionary<string, object>();
                    foreach (var pair in value)
                        this.initialFormData[pair.Key] = pair.Value;
                }
            }
        }
        /// <summary>
        /// Sets IO (If this surface is a parent of another one) data
        /// </summary>
        public void SetIncomeData()
        {
            // Each consumer receives the same wrapper over one read of the current form data.
            var data = new FormDataDictionary(this.CurrentFormData);

            foreach (var component in this.GetComponents())
            {
                var consumer = component as ISilverFormDataConsumer;

                if (consumer == null)
                    continue;

                // Consumers are found by walking the tree again rather than through the cached
                // consumer list, so the call covers consumers present now.
                consumer.ConsumeData(data);
            }
        }
        /// <summary>
        /// Gets overall form data
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, object> GetFormData(IEnumerable<ISilverFormDataProducer> involvedProducers = null, bool useAllInputData = false, bool forRules = false)
        {
            string[] paths = null;
            // Unlike GetOutcomePaths this is computed afresh on each call, with duplicates removed
            // using culture-sensitive string comparison.
            paths = this.GetComponents().OfType<ISilverFormOutcomePathProvider>().Select(pp => pp.PossibleOutcomeNames)
                      .ExpandLists().Distinct(StringComparer.CurrentCulture).ToArray();

            return GetFormData(paths, involvedProducers, useAllInputData, forRules);
        }
        /// <summary>
        /// Gets all producer data in outcome paths
        /// </summary>
        protected Dictionary<string, object> GetFormData(string[] paths, IEnumerable<Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormDataProducer> involvedProducers = null
                                            , bool useAllInputData = false, bool forRules = false)
        {
            Dictionary<string, object> currentData = this.CurrentFormData ?? new Dictionary<string, object>();
            Dictionary<string, object> data;
            
            // With all input data the current form data is the starting dictionary; otherwise only
            // input descriptions belonging to one of the requested paths are kept.
            if (useAllInputData)
                data = currentData;
            else
            {
                data = new Dictionary<string, object>();
                // A description is kept when any of its OutputScenarios equals one of the paths; a
                // null path list keeps none. Two kept descriptions with the same Name make
                // Dictionary.Add throw.
                foreach (var fidd in this.InputData ?? new FormInputDataDescription[0])
                {
                    if (fidd == null || !(paths ?? new string[0]).Any(p=> (fidd.OutputScenarios ?? new string[0]).Contains(p)))
                        continue;

                    // Input data that is described but has no current value is still added, with a
                    // null value, so the key is always present.
                    object value = currentData.ContainsKey(fidd.Name) ? currentData[fidd.Name] : null;

                    if (currentData != null)
                        data.Add(fidd.Name, value);

                }
            }

            FormDataDictionary formData = new FormDataDictionary(data);

            // With no producers given, every registered producer contributes, in registration
            // order; a later producer's value replaces an earlier one under the same key.
            foreach (var producer in involvedProducers ?? this.producers)
            {
                // The posted value for the component, keyed by its ComponentId, is copied onto the
                // component before it produces data, so produced data reflects what the user
                // submitted.
                if (FormCollection != null && FormCollection[((SilverFormComponentBase)producer).ComponentId.ToString()] != null)
                {
                    ((SilverFormComponentBase)producer).ValueObject = FormCollection[((SilverFormComponentBase)producer).ComponentId.ToString()];
                }

                Dictionary<string, Dictionary<string, object>> producerData = null;

                // Extended producers answer for all paths in one call; the others are asked path
                // by path.
                if (producer is ISilverFormDataProducerEx)
                {
                    producerData = GetDataFromProducerEx((ISilverFormDataProducerEx)producer, paths ?? new string[0], forRules);
                }
                else
                {
                    producerData = GetDataFromProducer(producer, paths ?? new string[0], forRules);
                }

               // Synchronous data is merged first, so a producer's async value for the same key
               // replaces its synchronous one.
               UpdateFormData(formData, producerData);

                // Async data is gathered per producer after its synchronous data; a producer that
                // is not async leaves producerData as it was, and merging that again writes the
                // same values.
                if (producer is ISilverFormAsyncDataProducerEx)
                {
                    producerData = ((ISilverFormAsyncDataProducerEx)producer).ProduceAsyncData(paths ?? new string[0]);
                }
                else if (producer is ISilverFormAsyncDataProducer)
                {
                    producerData = new Dictionary<string, Dictionary<string, object>>();
                    foreach (var path in paths ?? new string[0])
                    {
                        var pathData = ((ISilverFormAsyncDataProducer)producer).ProduceAsyncData(path);
                        if (pathData != null)
                            producerData[path] = pathData;
                    }
                }

                UpdateFormData(formData, producerData);
            }

            // The dictionary returned is data, the one the FormDataDictionary was built over.
            return data;
        }
        /// <summary>
        /// Updates form data (overwriten with the last assigned one)
        /// </summary>
        private static void UpdateFormData(FormDataDictionary formData, Dictionary<string, Dictionary<string, object>> producerData)
        {
            if (producerData != null)
            {
                // Path grouping is flattened: values from every path land in one set of keys, and
                // when two paths give the same key, the one reached last in the enumeration wins.
                // Null path entries and blank keys are skipped.
                foreach (var values in producerData.Values)
                {
                    if (values == null)
                        continue;

                    foreach (var pair in values)
                    {
                        if (string.IsNullOrWhiteSpace(pair.Key))
                            continue;

                        formData[pair.Key] = pair.Value;
                    }
                }
            }
        }
        /// <summary>
        /// Gets data from the given producer
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> GetDataFromProducer(ISilverFormDataProducer producer, string[] paths, bool forRules = false)
        {
            Dictionary<string, Dictionary<string, object>> data = null;

            data = new Dictionary<string, Dictionary<string, object>>();
            foreach (var path in paths ?? new string[0])
            {
                // For rule runs, a producer that offers rule-specific data is asked for that
                // instead of its normal data; a path for which the producer gives null is left out
                // of the result.
                var new_data = (forRules && producer is ISilverFormRuleDataProducer) ? ((ISilverFormRuleDataProducer)producer).ProduceDataForRules(path) 
                                : producer.ProduceData(path);
                                
                if (new_data != null)
                    data[path] = new_data;
            }

            return data;
        }
        /// <summary>
        /// Gets currentFormData from the given producer
        /// </summary>
        private Dictionary<string, Dictionary<string, object>> GetDataFromProducerEx(ISilverFormDataProducerEx producer, string[] paths, bool forRules = false)
        {
            Dictionary<string, Dictionary<string, object>> data = null;
            // The extended producer returns data for all paths at once, keyed by path; its result,
            // null included, is passed on unchanged.
            data = (forRules && producer is ISilverFormRuleDataProducerEx) ? ((ISilverFormRuleDataProducerEx)producer).ProduceDataForRules(paths)
                                 : producer.ProduceData(paths);

            return data;
        }
        /// <summary>
        /// Returns the overall event set for validation using custom rules
        /// </summary>
        public static SilverFormEvent[] GetFormEvents(string[] events)
        {
            List<SilverFormEvent> eventList = new List<SilverFormEvent>();
            // Event names are matched exactly; unknown names are skipped, and a null array makes
            // the foreach throw a NullReferenceException.
            foreach (string e in events)
            {
                switch (e)
                {
                    case "Enter":
                        {
                            // Enter is the only event created with false as its second argument;
                            // every other known event passes true.
                            eventList.Add(new SilverFormEvent("Enter", false));
                        } break;
                    case "Click":
                        {
                            eventList.Add(new SilverFormEvent("Click", true));
                        } break;
                    case "Clear":
                        {
                            eventList.Add(new SilverFormEvent("Clear", true));
                        } break;
                    case "Exit":
                        {
                            eventList.Add(new SilverFormEvent("Exit", true));
                        } break;
                    case "Stopped Typing":
                        {
                            eventList.Add(new SilverFormEvent("Stopped Typing", true));
                        } break;
                    case "Value Changed":
                        {
                            eventList.Add(new SilverFormEvent("Value Changed", true));
                        } break;
                    case "Selection Changed":
                        {
                            eventList.Add(new SilverFormEvent("Selection Changed", true));
                        } break;
                    case "Row Added":
                        {
                            eventList.Add(new SilverFormEvent("Row Added", true));
                        } break;
                    case "Row Removed":
                        {
                            eventList.Add(new SilverFormEvent("Row Removed", true));
                        } break;
                }
            }

            return eventList.ToArray();
        }
        /// <summary>
        /// Updates validation if required
        /// </summary>
        internal void UpdateValidationRules(Tuple<string, ValidationIssue[]>[] issues)
        {
            if (issues == null || issues.Length == 0)
                return;

            // The lookups from rule name to rule and from control name to rule names are built on
            // the first call and kept until ClearCaches, so later changes to the model's custom
            // rules are not seen. A duplicate rule name keeps the last rule.
            if (this.customRulesByName == null)
            {
                this.customRulesByName = new Dictionary<string, FormCustomRule>();
                this.customRuleComponents = new Dictionary<string, List<string>>();

                foreach (var rule in this.FormObject.CustomRules ?? new FormCustomRule[0])
                {
                    if (rule == null || string.IsNullOrWhiteSpace(rule.RuleName))
                        continue;

                    this.customRulesByName[rule.RuleName] = rule;
                    foreach (var crn in rule.ApplyToControls ?? new string[0])
                    {
                        if (string.IsNullOrWhiteSpace(crn))
                            continue;

                        if (!this.customRuleComponents.ContainsKey(crn))
                            this.customRuleComponents[crn] = new List<string>();

                        if (!this.customRuleComponents[crn].Contains(rule.RuleName))
                            this.customRuleComponents[crn].Add(rule.RuleName);
                    }
                }

                this.customRuleIssues = new Dictionary<string, ValidationIssue[]>();
                this.componentRuleIssues = new Dictionary<string, ValidationIssue[]>();
            }

            HashSet<string> componentsToUpdate = new HashSet<string>();
            foreach (var notification in issues)
            {
                // Results for unnamed or unknown rules are ignored.
                if (notification == null || string.IsNullOrWhiteSpace(notification.Item1) 
                        || !this.customRulesByName.ContainsKey(notification.Item1))
                    continue;

                var rule = this.customRulesByName[notification.Item1];

                // An empty result for a rule that never reported issues changes nothing; for a
                // rule that did, the empty array is stored so its earlier issues are cleared from
                // its controls below.
                if ((notification.Item2 == null || notification.Item2.Length == 0)
                        && !this.customRuleIssues.ContainsKey(rule.RuleName))
                    continue;

                // The rule's latest issues replace its earlier ones, and each control the rule
                // applies to is marked for rebuilding.
                this.customRuleIssues[rule.RuleName] = notification.Item2;
                foreach (var crn in rule.ApplyToControls ?? new string[0])
                {
                    if (string.IsNullOrWhiteSpace(crn))
                        continue;

                    componentsToUpdate.Add(crn);
                }
            }

            if (componentsToUpdate.Count > 0)
            {
                Dictionary<string, SilverFormComponentBase> components = new Dictionary<string, SilverFormComponentBase>();
                // Components are looked up by name; when two components share a name, the one
                // walked last is used.
                foreach (var c in this.GetComponents())
                {
                    if (c == null || string.IsNullOrWhiteSpace(c.ComponentName))
                        continue;

                    components[c.ComponentName] = c;
                }

                var validatedComponents = new List<SilverFormComponentBase>();
                foreach (var cname in componentsToUpdate)
                {
                    if (!components.ContainsKey(cname))
                        continue;

                    if (string.IsNullOrWhiteSpace(cname) || !this.customRuleComponents.ContainsKey(cname) 
                            || this.customRuleComponents[cname] == null)
                        continue;

                    var comp = components[cname];

                    // A component's rule issues are rebuilt from every rule applied to it, not
                    // only the one that reported. With rules R1 and R2 on control A, a new result
                    // for R1 gives A the issues of R1 plus the cached issues of R2.
                    List<ValidationIssue> reasons = new List<ValidationIssue>();
                    foreach (var rname in this.customRuleComponents[cname])
                    {
                        if (string.IsNullOrWhiteSpace(rname) || !this.customRuleIssues.ContainsKey(rname))
                            continue;

                        reasons.AddRange(this.customRuleIssues[rname] ?? new ValidationIssue[0]);
                    }

                    // Each issue is cloned with the component set as its Source, so the cached
                    // per-rule issues keep their own source. An empty rebuild removes the
                    // component's entry.
                    if (reasons.Count == 0 && this.componentRuleIssues.ContainsKey(cname))
                        this.componentRuleIssues.Remove(cname);
                    else if (reasons.Count > 0)
                        this.componentRuleIssues[cname] = reasons.Select(vi => { var c = vi.Clone(); c.Source = comp; return c; }).Distinct().ToArray();

                    // Components are refreshed even when their issues did not change.
                    validatedComponents.Add(comp);
                }

                if (validatedComponents.Count > 0)
                {
                    foreach (var vc in validatedComponents)
                        RefreshValidationUI(vc);
                }
            }
        }
        /// <summary>
        /// Updates visibility rules if required
        /// </summary>
        /// <param name="results"></param>
        internal void UpdateVisibilityRules(Tuple<string, bool>[] results)
        {
            if (results == null || results.Length == 0)
                return;

            // Only rules with both a name and an id are considered; with none, results are dropped
            // before any cache is built.
            var rules = (this.FormObject.VisibilityRules ?? new FormVisibilityRule[0]).Where(r => r != null && !string.IsNullOrWhiteSpace(r.RuleName)
                                && !string.IsNullOrWhiteSpace(r.RuleId)).ToArray();

            if (rules == null || rules.Length == 0)
                return;

            // Built once: each rule starts as true, and its controls are filed under the enable
            // map or, for every other behavior, the visibility map. A rule name met twice keeps
            // its first rule.
            if (this.visibilityRulesCache == null)
            {
                this.visibilityRulesCache = new Dictionary<string, Tuple<FormVisibilityRule, bool>>();
                this.componentVisibilityRules = new Dictionary<string, List<string>>();
                this.componentEnableRules = new Dictionary<string, List<string>>();

                foreach (var rule in rules)
                {
                    if (this.visibilityRulesCache.ContainsKey(rule.RuleName))
                        continue;

                    this.visibilityRulesCache[rule.RuleName] = new Tuple<FormVisibilityRule, bool>(rule, true);

                    var collection = (rule.Behavior == FormVisibilityRuleType.EnableDisable) ?
                                this.componentEnableRules : this.componentVisibilityRules;

                    foreach (var cname in rule.ApplyToControls ?? new string[0])
                    {
                        if (string.IsNullOrWhiteSpace(cname))
                            continue;

                        if (!collection.ContainsKey(cname))
                            collection[cname] = new List<string>();

                        if (!collection[cname].Contains(rule.RuleName))
                            collection[cname].Add(rule.RuleName);
                    }
                }
            }

            var cToUpdate = new HashSet<string>();
            foreach (var result in results)
            {
                // Results for rule names not in the cache are ignored.
                if (!this.visibilityRulesCache.ContainsKey(result.Item1))
                    continue;

                var cached = this.visibilityRulesCache[result.Item1];

                // An unchanged result touches no component, so components are only updated when a
                // rule's outcome flips.
                if (cached.Item2 == result.Item2)
                    continue;

                this.visibilityRulesCache[result.Item1] = new Tuple<FormVisibilityRule, bool>(cached.Item1, result.Item2);
                foreach (var cname in cached.Item1.ApplyToControls ?? new string[0])
                {
                    if (string.IsNullOrWhiteSpace(cname))
                        continue;

                    cToUpdate.Add(cname);
                }
            }

            if (cToUpdate.Count == 0 && cToUpdate.Count == 0)
                return;

            Dictionary<string, SilverFormComponentBase> components = new Dictionary<string, SilverFormComponentBase>();
            foreach (var c in this.GetComponents())
            {
                if (c == null || string.IsNullOrWhiteSpace(c.ComponentName))
                    continue;

                components[c.ComponentName] = c;
            }

            // Both maps are checked for each touched component, so one result can change its
            // visibility and its enabled state in the same pass.
            foreach (var cname in cToUpdate)
            {
                if (string.IsNullOrWhiteSpace(cname) || !components.ContainsKey(cname))
                    continue;

                if (this.componentVisibilityRules.ContainsKey(cname))
                {
                    // A component is shown only when every visibility rule on it is currently
                    // true. With V1 false and V2 true on one component, it is hidden.
                    var visible = this.componentVisibilityRules[cname]
                                    .Where(r => this.visibilityRulesCache.ContainsKey(r)).Select(r => this.visibilityRulesCache[r].Item2)
                                    .All(b => b);

                    this.SetComponentVisibility(components[cname], visible);

                    // Refreshed after the visibility change because a hidden component shows no
                    // issues, and one shown again gets its cached issues back.
                    this.RefreshValidationUI(components[cname]);
                }

                if (this.componentEnableRules.ContainsKey(cname))
                {
                    // Enabled uses the same all-true rule over the enable/disable rules on the
                    // component.
                    var enabled = this.componentEnableRules[cname]
                                   .Where(r => this.visibilityRulesCache.ContainsKey(r)).Select(r => this.visibilityRulesCache[r].Item2)
                                   .All(b => b);

                    this.SetComponentEnabledState(components[cname], enabled);
                }
            }
        }

        /// <summary>
        /// Only the visibility flag is changed here; the FormIssues entry for the component is then
        /// replaced whole, with the enable/disable fields set to false.
        /// </summary>
        private void SetComponentVisibility(SilverFormComponentBase component, bool visibility)
        {
            if (component.IsComponentVisible && !visibility)
            {
                component.IsComponentVisible = false;
            }
            else if (!(component.IsComponentVisible) && visibility)
            {
                component.IsComponentVisible = true;
            }
            // The entry is keyed by the component id string; because it is replaced whole, when a
            // component has both rule kinds the entry written by the later call is the one left.
            if (!this.FormIssues.VisibilityIssueses.ContainsKey(component.ComponentId.ToString()))
            {
                this.FormIssues.VisibilityIssueses.Add(component.ComponentId.ToString(), new VisibilityIssues
                {
                    EnableDisableControl = false,
                    EnableDisableResult = false,
                    ShowHideControl = true,                                                                
                    ShowHideResult = component.IsComponentVisible
                });
            }
            else
            {
                this.FormIssues.VisibilityIssueses[component.ComponentId.ToString()] = new VisibilityIssues
                {
                    EnableDisableControl = false,
                    EnableDisableResult = false,
                    ShowHideControl = true,                                                                
                    ShowHideResult = component.IsComponentVisible
                };
            }
        }

        /// <summary>
        /// Mirrors SetComponentVisibility for the enabled flag, writing an enable/disable entry
        /// with the show/hide fields set to false.
        /// </summary>
        private void SetComponentEnabledState(SilverFormComponentBase component, bool enabled)
        {
            if (component.IsEnabled && !enabled)
            {
                component.IsEnabled = false;
                // Disabling passes an empty issue list, which removes the component's custom
                // validation messages.
                this.ShowValidationAdorner(component, new ValidationIssue[0]);
            }
            else if (!(component.IsEnabled) && enabled)
            {
                component.IsEnabled = true;
            }

            if (!this.FormIssues.VisibilityIssueses.ContainsKey(component.ComponentId.ToString()))
            {
                this.FormIssues.VisibilityIssueses.Add(component.ComponentId.ToString(), new VisibilityIssues
                {
                    EnableDisableControl = true,
                    EnableDisableResult = component.IsEnabled,
                    ShowHideControl = false,                                                                
                    ShowHideResult = false
                });
            }
            else
            {
                this.FormIssues.VisibilityIssueses[component.ComponentId.ToString()] = new VisibilityIssues
                {
                    EnableDisableControl = true,
                    EnableDisableResult = component.IsEnabled,
                    ShowHideControl = false,                                                                
                    ShowHideResult = false
                };
            }
        }
        //Data Flows

        internal void UpdateDataFlowsData(Tuple<string, object>[] results)
        {
            // The stored dictionary is changed directly, so it must be non-null before data flow
            // results arrive; the marker key itself is not treated as changed data.
            currentFormData["__fromDataFlows"] = true;
            var changedData = new HashSet<string>();
            foreach (var result in results ?? new Tuple<string, object>[0])
            {
                if (result == null || string.IsNullOrWhiteSpace(result.Item1))
                    continue;

                // A null result removes an existing value; a null for a missing key changes
                // nothing and is not recorded as a change.
                if (currentFormData.ContainsKey(result.Item1) && result.Item2 == null)
                {
                    currentFormData.Remove(result.Item1);
                    changedData.Add(result.Item1);
                }
                else if (result.Item2 != null)
                {
                    currentFormData[result.Item1] = result.Item2;
                    changedData.Add(result.Item1);
                }  
            }

            // Only consumers whose input data names one of the changed keys are told; each then
            // receives the full current form data, not just the changed part.
            var changeConsumers = this.consumers.Where(c => c != null && ((c.InputData??new DataDescription[0]).Any(dd => dd != null && changedData.Contains(dd.Name))))
                                        .ToArray();

            if(changeConsumers != null && changeConsumers.Length > 0)
            {
                foreach (var c in changeConsumers)
                {
                    c.ConsumeData(this.CurrentFormData);

                    // One execution entry is kept per component id within a rules pass: an
                    // existing entry gets the new return value, otherwise one is added.
                    if ( FormIssues.ConsumeDataExecutionList.Any(t => t.ComponentId == ((SilverFormComponentBase)c).ComponentId.ToString()))
                    {
                        var consumeDataExecutionList = FormIssues.ConsumeDataExecutionList.FirstOrDefault(t => t.ComponentId == ((SilverFormComponentBase)c).ComponentId.ToString());

                        if (consumeDataExecutionList != null)
                            consumeDataExecutionList.ConsumeDataParameter = c.ConsumeDataReturnValue;
                    }
                    else {

                        this.FormIssues.ConsumeDataExecutionList.Add(new ConsumeDataExecutionList
                        {
                            ComponentId = ((SilverFormComponentBase)c).ComponentId.ToString(),
                            ConsumeDataParameter = c.ConsumeDataReturnValue
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Selects the path and runs validation considering issues on the path, components, custom rules and required form data which produced by the component being not visible.
        /// </summary>
        /// <param name="outcomeName">The outcome path which has been selected.</param>
        public void SelectPath(string outcomeName, bool runValidation = true)
        {
            ISilverFormDataProducer[] involvedProducers = null;
            // Producers with a scenario for this exit point are the ones whose validation is
            // rerun.
            involvedProducers = this.producers.Where(p => p != null && p.OutcomeScenarios != null
                                       && p.OutcomeScenarios.Any(s => s != null && s.ExitPointName == outcomeName))
                                       .ToArray();


            IRuntimeValidationProvider[] componentsToRunValidation = null;
            // Components required on this output that can validate themselves at runtime.
            componentsToRunValidation = this.producers.Where(p => p.RequiredOnOutputs != null && p.RequiredOnOutputs.Contains(outcomeName))
                                    .OfType<IRuntimeValidationProvider>().ToArray();

            // The data to submit is gathered here, for this path only, before the rules below run,
            // and this same dictionary is what gets submitted.
            var formData = this.GetFormData(new string[] { outcomeName });

            // Without validation, or with nothing tied to this path, the form is submitted at
            // once.
            if (!runValidation || ((involvedProducers == null || involvedProducers.Length == 0)
                                            && (componentsToRunValidation == null || componentsToRunValidation.Length == 0)))
            {
                this.SelectPath(outcomeName, formData);
                return;
            }

            // Old issues of the involved components are cleared first so the new checks start from
            // nothing.
            foreach (var component in involvedProducers.OfType<SilverFormComponentBase>())
            {
                this.ClearValidation(component);
            }

            // Required-data and runtime issues for this path are recomputed and cached per
            // component name.
            this.UpdateComponentsValidation(involvedProducers.OfType<SilverFormComponentBase>(), new string[] { outcomeName });

            // Custom rules for all outcomes or for this outcome are run; the array is never null,
            // and an empty one gives no handlers.
            var rules = (this.FormObject.CustomRules ?? new FormCustomRule[0]).Where(r => r != null && (r.ProcessOnAllOutcomes || (r.ProcessForOutcomes ?? new string[0]).Contains(outcomeName))).ToArray();
            if (rules != null)
            {
                var ruleFormData = GetFormData(new string[] { outcomeName }, null, true, true);

                IFormRuleHandler[] handlers = rules.Select(r => FormRuleHandlerFactory.GetHandler(r)).ToArray();

                // The tracking id is read from the posted collection here, so FormCollection must
                // have been assigned.
                FormRuleHandlerFactory.RunRules(handlers, FormCollection["_flowTrackingId"], ruleFormData);
                FormRuleHandlerFactory.ProcessRules(handlers, this);
            }

            var componentNames = new string[0];
            // Only issues of involved components that are currently visible can block the submit.
            componentNames = involvedProducers.OfType<SilverFormComponentBase>().Where(c => c.IsComponentVisible)
                                    .Select(x => x.ComponentName)
                                        .Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().ToArray();

            // Starts from the cached data and runtime issues of those visible components.
            ValidationIssue[] componentIssuesOnOutcomePath = this.componentIssues == null ? new ValidationIssue[0] 
                                                : this.componentIssues.Where(pair => componentNames.Contains(pair.Key)).Select(pair => pair.Value)
                                                    .ExpandLists().Distinct()
                                                        .ToArray();
            // Issues set on those components by custom rules are joined to them.
            if (this.componentRuleIssues != null)
            {
                componentIssuesOnOutcomePath = this.componentRuleIssues.Where(pair => componentNames.Contains(pair.Key))
                                .Select(pair => pair.Value).ExpandLists().Concat(componentIssuesOnOutcomePath).Distinct().ToArray();
            }

            // Rule issues not tied to any control count as form-level and are added when the rule
            // covers this outcome.
            if (this.customRuleIssues != null)
            {
                List<ValidationIssue> customRuleIssues = new List<ValidationIssue>();

                foreach (var pair in this.customRuleIssues)
                {
                    var rule = (this.FormObject.CustomRules ?? new FormCustomRule[0]).FirstOrDefault(r => r.RuleName == pair.Key);
                    // A rule is matched by name; a rule with controls is skipped here because its
                    // issues already reached its components above.
                    if (rule != null && (rule.ApplyToControls == null || rule.ApplyToControls.Length == 0) 
                                    && (rule.ProcessOnAllOutcomes || (rule.ProcessForOutcomes??new string[0]).Contains(outcomeName)))
                    {
                        customRuleIssues.AddRange(pair.Value ?? new ValidationIssue[0]);
                    }
                }

                if (customRuleIssues.Count > 0)
                {
                    customRuleIssues.AddRange(componentIssuesOnOutcomePath ?? new ValidationIssue[0]);
                    componentIssuesOnOutcomePath = customRuleIssues.ToArray();
                }
            }

            var componentIssuesOnComponent = new List<ValidationIssue>();
            // Runtime issues of components required on this output are added again regardless of
            // visibility, so a hidden required component can still block the submit.
            foreach (var p in this.producers.OfType<IRuntimeValidationProvider>())
            {
                var producer = (ISilverFormDataProducer)p;
                if ((producer.RequiredOnOutputs ?? new string[0]).Contains(outcomeName))
                {
                    componentIssuesOnComponent.AddRange(p.GetRuntimeValidationIssues() ?? new ValidationIssue[0]);
                }
            }

            if (componentIssuesOnComponent.Count > 0)
            {
                componentIssuesOnComponent.AddRange(componentIssuesOnOutcomePath ?? new ValidationIssue[0]);
                componentIssuesOnOutcomePath = componentIssuesOnComponent.ToArray();
            }

            // Any issue left stops the submit and shows the issues on this path's outcome
            // components.
            if (componentIssuesOnOutcomePath != null && componentIssuesOnOutcomePath.Length > 0)
            {
                this.ShowPathValidationIssues(outcomeName, componentIssuesOnOutcomePath);

            }
            else
            {
                // None left: what a refused submit showed on the path's buttons is cleared.
                this.ShowPathValidationIssues(outcomeName, componentIssuesOnOutcomePath);
                this.SelectPath(outcomeName, formData);
            }
        }
        /// <summary>
        /// Attempts to select the given path on the surface with the given data
        /// </summary>
        public void SelectPath(string outcomePath, Dictionary<string, object> data)
        {
            // On success the returned instruction is stored and the surface counts as submitted;
            // if the call throws, no instruction is stored, it stays unsubmitted and the error
            // goes to the caller.
            try
            {
                // The tracking ids cached by the FormCollection setter identify the flow and step,
                // and the data is sent as an array of data pairs under the current user context.
                FormServiceClient client = new FormServiceClient();
                FlowExecutionStateInstruction result = client.ProcessForm(ZalvoVia.Security.ContextHolder.GetCurrentUserContext(), this.flowTrackingId, this.stepTrackingId, outcomePath, data.ToDataPairArray());
                this.SubmitInstruction = result;
                this.IsFormSumbit = true;
                this.FormIssues.IsFormSumbit = true;
            }
            catch (Exception )
            {
                throw;
            }
        }
        /// <summary>
        /// Runs validation for the given producers and updates UI
        /// </summary>
        /// <param name="components">Specified components</param>
        private void UpdateComponentsValidation(IEnumerable<SilverFormComponentBase> components, string[] paths)
        {
            foreach (var component in components ?? new SilverFormComponentBase[0])
            {
                if (component == null || string.IsNullOrWhiteSpace(component.ComponentName))
                    continue;

                UpdateComponentValidation(component, paths);
            }
        }
        /// <summary>
        /// Runs validation for the given component and display the result issues for the current outcome paths
        /// </summary>
        private void UpdateComponentValidation(SilverFormComponentBase component, string[] paths)
        {
            if (component == null || string.IsNullOrWhiteSpace(component.ComponentName))
                return;

            // Issues from every given path are gathered for the component; components that are not
            // producers get none.
            List<ValidationIssue> issues = new List<ValidationIssue>();
            foreach (var path in paths ?? new string[0])
            {
                if (component is ISilverFormDataProducer)
                    issues.AddRange(this.GetComponentIssues((ISilverFormDataProducer)component, path) ?? new ValidationIssue[0]);
            }

            if (this.componentIssues == null)
                this.componentIssues = new Dictionary<string, ValidationIssue[]>();

            // Duplicates are removed before caching; an empty result removes the component's entry
            // rather than storing an empty array.
            var cached = issues.Distinct().ToArray();

            if (this.componentIssues.ContainsKey(component.ComponentName) && cached.Length == 0)
                this.componentIssues.Remove(component.ComponentName);
            else if (cached.Length > 0)
                this.componentIssues[component.ComponentName] = cached;

            this.RefreshValidationUI(component);
        }
        /// <summary>
        /// Gets the overall issues for the given component for the given outcome path
        /// </summary>
        private IEnumerable<ValidationIssue> GetComponentIssues(ISilverFormDataProducer producer, string outcomePath)
        {
            // The posted value is copied onto the component first so validation checks what the
            // user submitted.
            if (FormCollection != null && FormCollection[((SilverFormComponentBase)producer).ComponentId.ToString()] != null)
            {
                ((SilverFormComponentBase)producer).ValueObject = FormCollection[((SilverFormComponentBase)producer).ComponentId.ToString()];
            }

            var dataIssues = GetDataValidationIssues(producer, outcomePath);
            var customIssues = GetCustomValidationIssues(producer, outcomePath);

            return dataIssues.Concat(customIssues).Distinct();
        }
        /// <summary>
        /// Gets the overall data validation issues for the given component for the given outcome path
        /// </summary>
        private IEnumerable<ValidationIssue> GetDataValidationIssues(ISilverFormDataProducer producer, string outcomePath)
        {
            // Without a scenario for this exit point the producer has nothing to supply for the
            // path, so no issue is raised.
            var scenario = (producer.OutcomeScenarios ?? new OutcomeScenarioData[0]).FirstOrDefault(s => s.ExitPointName == outcomePath);
            if (scenario == null)
                return new ValidationIssue[0];

            var issues = new List<ValidationIssue>();

            Dictionary<string, object> data = null;
            // Each output data description not allowed to be null is checked against the
            // producer's data for the path.
            data = producer.ProduceData(outcomePath);

            if (data == null)
                data = new Dictionary<string, object>();

            if (producer is ISilverFormAsyncDataProducer)
            {
                //We add the data into that pairs because IsNull throws validation error, so if the data is produced while
                //form loads, everything will be OK.
                foreach (var pair in ((ISilverFormAsyncDataProducer)producer).ProduceAsyncData(outcomePath) ?? new Dictionary<string, object>())
                {
                    data[pair.Key] = pair.Value;
                }
            }

            // For each non-nullable output whose value is missing or null an issue is raised; an
            // output named Email gives the reason "'Email' must be specified".
            foreach (var dataDesc in scenario.OutputData ?? new DataDescription[0])
            {
                if (!dataDesc.CanBeNull && (!data.ContainsKey(dataDesc.Name) || data[dataDesc.Name] == null))
                {
                    string reason = string.Format("'{0}' must be specified", dataDesc.Name ?? "");
                    issues.Add(new ValidationIssue(producer, reason, ""));
                }
            }

            return issues.AsEnumerable();
        }
        /// <summary>
        /// Gets the overall custom validation issues for the given component for the given outcome path
        /// </summary>
        private IEnumerable<ValidationIssue> GetCustomValidationIssues(ISilverFormDataProducer producer, string outcomePath)
        {
            // Runtime validation counts only for components that provide it and are required on
            // this output.
            if (producer == null || !(producer is IRuntimeValidationProvider))
                return new ValidationIssue[0];
            else if (producer.RequiredOnOutputs == null || !producer.RequiredOnOutputs.Contains(outcomePath))
                return new ValidationIssue[0];
            else
                return ((IRuntimeValidationProvider)producer).GetRuntimeValidationIssues();
        }
        /// <summary>
        /// Clears validation for the given component
        /// </summary>
        private void ClearValidation(SilverFormComponentBase component)
        {
            if (component == null || string.IsNullOrWhiteSpace(component.ComponentName))
                return;

            bool isCleared = false;

            // Both the data issues and the rule issues of the component are removed.
            if (this.componentIssues != null && this.componentIssues.ContainsKey(component.ComponentName))
            {
                this.componentIssues.Remove(component.ComponentName);
                isCleared = true;
            }

            if (this.componentRuleIssues != null && this.componentRuleIssues.ContainsKey(component.ComponentName))
            {
                this.componentRuleIssues.Remove(component.ComponentName);
                isCleared = true;
            }

            // The UI is refreshed only when something was actually removed.
            if (isCleared)
                RefreshValidationUI(component);
        }
        /// <summary>
        /// Displays the given validation issues on the outcome paths components
        /// </summary>
        private void ShowPathValidationIssues(string outcomePath, ValidationIssue[] issues)
        {
            // Every outcome provider in the tree is updated: those offering this path get the
            // issues and all others get an empty list, which clears issues left from another path.
            var outcomeProviders = this.GetComponents().OfType<ISilverFormOutcomePathProvider>();
            foreach (var provider in outcomeProviders)
            {
                if (provider == null)
                    continue;

                var comp = provider as SilverFormComponentBase;
                if (comp == null)
                    continue;

                if ((provider.PossibleOutcomeNames ?? new string[0]).Contains(outcomePath))
                {
                    this.DisplayComponentValidation(comp, issues);
                }
                else
                {
                    this.DisplayComponentValidation(comp, new ValidationIssue[0]);
                }
            }
        }
        /// <summary>
        /// Refreshes validation UI content for the specified component
        /// </summary>
        private void RefreshValidationUI(SilverFormComponentBase component)
        {
            if (component == null || string.IsNullOrWhiteSpace(component.ComponentName))
                return;

            ValidationIssue[] issues = null;

            // A hidden component always gets an empty list, which removes its messages; a visible
            // one shows its data issues followed by its rule issues.
            if (component.IsComponentVisible)
            {
                issues = (this.componentIssues != null && this.componentIssues.ContainsKey(component.ComponentName))
                        ? this.componentIssues[component.ComponentName] : null;

                if (this.componentRuleIssues != null && this.componentRuleIssues.ContainsKey(component.ComponentName))
                {
                    issues = (issues ?? new ValidationIssue[0]).Concat(this.componentRuleIssues[component.ComponentName] ?? new ValidationIssue[0]).ToArray();
                }
            }

            DisplayComponentValidation(component, issues ?? new ValidationIssue[0]);
        }

        private void DisplayComponentValidation(SilverFormComponentBase comp, ValidationIssue[] issues)
        {
            if (comp == null) throw new ArgumentNullException("comp");

            Dictionary<string, ValidationIssue> dataSinks = new Dictionary<string, ValidationIssue>();
            // Issues are keyed by their reason text, so two issues with the same reason show once,
            // the later one kept; null issues and blank reasons are dropped.
            foreach (var vi in issues ?? new ValidationIssue[0])
            {
                if (vi == null || String.IsNullOrWhiteSpace(vi.Reason))
                    continue;

                dataSinks[vi.Reason] = vi;
            }

            issues = dataSinks.Values.ToArray();

            this.ShowValidationAdorner(comp, issues);
        }

        private void ShowValidationAdorner(SilverFormComponentBase comp, ValidationIssue[] issues)
        {
            // An empty list or a hidden component removes the component's messages; otherwise they
            // are replaced whole, each issue's reason becoming the message and its level the break
            // level.
            if (ArrayUtilities.IsEmpty(issues) || !comp.IsComponentVisible)
            {
                if (this.FormIssues.CustomValidations.ContainsKey(comp.ComponentId.ToString()))
                {
                    this.FormIssues.CustomValidations.Remove(comp.ComponentId.ToString());
                }
            }
            else
            {

                if (!this.FormIssues.CustomValidations.ContainsKey(comp.ComponentId.ToString()))
                {
                    this.FormIssues.CustomValidations.Add(comp.ComponentId.ToString(), issues.Select(t => new CustomValidation
                    {
                        Message = t.Reason,
                        BreakLevel = t.Level
                    })
                    .ToArray());
                }
                else
                {
                    this.FormIssues.CustomValidations[comp.ComponentId.ToString()] = issues.Select(t => new CustomValidation
                    {
                        Message = t.Reason,
                        BreakLevel = t.Level
                    })
                    .ToArray();
                }

                
            }
        }


        /// <summary>
        /// Clears all cached rule, validation and form data
        /// </summary>
        protected void ClearCaches()
        {
            // Resetting the lazy caches makes the next calls rebuild them from the form model.
            cachedOutcomePaths = null;
            visibilityRulesCache = null;
            componentVisibilityRules = null;
            componentEnableRules = null;
            componentIssues = null;
            customRulesByName = null;
            customRuleComponents = null;
            customRuleIssues = null;
            componentRuleIssues = null;
            // The producer and consumer lists are emptied, and the constructor is the only place
            // in this class that fills them.
            if (this.producers != null)
                this.producers.Clear();
            if (this.consumers != null)
                this.consumers.Clear();
            // The stored form data is emptied in place, so anyone holding the same dictionary sees
            // it empty too.
            if (this.currentFormData != null)
                this.currentFormData.Clear();
            if (this.initialFormData != null)
                this.initialFormData.Clear();
        }
        /// <summary>
        /// Set only after the form service returns; once true, CheckRulesToBeRun returns null.
        /// </summary>
        public bool IsFormSumbit = false;

        /// <summary>
        /// The instruction the form service returned for the submitted path; it stays null until a
        /// submit succeeds.
        /// </summary>
        public FlowExecutionStateInstruction SubmitInstruction = null;
    }
}
