/*
 * Handles component events posted from the browser for a running form, and holds helpers that turn
 * posted form fields into flow data. RaiseEvents finds the form's cached run surface and records
 * clicks on postback components. When a data-producing component fires, it asks every
 * data-dependent component whether its calculation should rerun, and returns the components that
 * should as JSON. GetProduceData maps the posted fields of a component's outcome scenarios to
 * DataPair values. GetInputData and InternalRun build the inputs for a visibility rule and run it,
 * keeping any failure away from the form.
 */
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using TorveNor;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Data.ORMapper;
using Newtonsoft.Json;
using System.Text;
using System.Web.Script.Serialization;
using ZalvoVia.Mvc.Host.Models;
using TorveNor.ServiceLayer.Utilities;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class FormController : Controller
    {

        #region Helpers
        /// <summary>
        /// Builds one DataPair per output name of the scenarios, or only for the output named
        /// dataName when one is given. For each name, the posted fields are read under fixed keys:
        /// "&lt;Name&gt;" for the raw value, plus "_&lt;Name&gt;_converter",
        /// "_&lt;Name&gt;_DynamicEditingContext" and "_&lt;Name&gt;_type".
        /// </summary>
        private Dictionary<String, DataPair> GetProduceData(FormCollection FormCollectiondata, OutcomeScenarioData[] scenario, string dataName)
        {
            Dictionary<String, DataPair> result = new Dictionary<string, DataPair>();
            foreach (OutcomeScenarioData s in scenario)
            {
                DataDescription[] OutputData = null;
                if (dataName != null)
                {
                    OutputData = s.OutputData.Where((DataDescription d) => { return d.Name == dataName; }).ToArray();
                }
                else
                {
                    OutputData = s.OutputData;
                }
                foreach (DataDescription dataDesc in OutputData)
                {
                    string converterType = FormCollectiondata[string.Format("_{0}_converter", dataDesc.Name)];
                    IFormValueConverter converter = null;
                    if (!String.IsNullOrWhiteSpace(converterType))
                    {
                        Type converters = TypeUtilities.FindTypeByFullName(converterType, true);
                        if (converters == null) throw new Exception(String.Format("Type converter '{1}' for '{0}' not found.", dataDesc.Name, converterType));
                        // A converter type that is found but does not implement
                        // IFormValueConverter is ignored, and the value falls through to the later
                        // branches. A name that resolves to no type throws.
                        if (typeof(IFormValueConverter).IsAssignableFrom(converters))
                        {
                            converter = Activator.CreateInstance(converters) as IFormValueConverter;
                        }
                    }
                    string dynamicContext = FormCollectiondata[string.Format("_{0}_DynamicEditingContext", dataDesc.Name)];
                    Object dynamicObject = null;
                    if (!String.IsNullOrWhiteSpace(dynamicContext))
                    {
                        // An object registered for the editing context replaces the posted value
                        // entirely.
                        dynamicObject = DynamicObjectContextProvider.GetRegisteredObject(dynamicContext);
                    }

                    object value = FormCollectiondata[dataDesc.Name];
                    // A name with no posted field, no converter and no dynamic object produces no
                    // pair. A converter, if present, still runs when the posted value is null.
                    if (value == null && converter == null && dynamicObject == null)
                    {
                        continue;
                    }


                    // Precedence: the dynamic object first, then the converter, then the
                    // "_<Name>_type" conversion. With none of these, the raw posted string is
                    // kept.
                    if (dynamicObject != null)
                    {
                        value = dynamicObject;
                    }
                    else
                        if (converter != null)
                        {
                            value = converter.Convert(value as string, dataDesc.Type);
                        }
                        else
                        {
                            string type = FormCollectiondata[string.Format("_{0}_type", dataDesc.Name)];
                            if (!String.IsNullOrWhiteSpace(type))
                            {
                                Type itemType = TypeUtilities.FindTypeByFullName(type, true);
                                if (itemType == null) throw new Exception(String.Format("Type '{1}' for '{0}' not found.", dataDesc.Name, type));
                                // For a string[] type, the posted text is read as a JSON array
                                // such as ["a","b"]. Any other type goes through
                                // Convert.ChangeType, so "_Age_type" = "System.Int32" with "Age" =
                                // "42" yields 42, and text that does not parse throws.
                                if (itemType == typeof(string[]))
                                {
                                    // We're working with an array... Easiest way to do this is with a Deserialize inside JavaScriptSerializer
                                    value = new JavaScriptSerializer().Deserialize(value as string, itemType);
                                }
                                else
                                {
                                    value = Convert.ChangeType(value, itemType);
                                }
                            }
                        }
                    // Pairs are keyed by data name, so when several scenarios share a name, only
                    // the first scenario's value is kept.
                    if (!result.ContainsKey(dataDesc.Name))
                    {
                        result.Add(dataDesc.Name, new DataPair(dataDesc.Name, value));
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Builds one DataPair per rule input, in input order, named by the input's IName. Form
        /// inputs read rawData under FormDataName, and InputData inputs read it under
        /// FormInputName. An empty name or an absent key gives false rather than null. inputs must
        /// not be null.
        /// </summary>
        protected static DataPair[] GetInputData(IDictionary<String, object> rawData, FormCustomRuleInput[] inputs)
        {
            List<DataPair> inputData = new List<DataPair>();
            foreach (FormCustomRuleInput input in inputs)
            {
                DataPair pair = null;
                if (input.InputType == FormCustomRuleInputType.Form)
                {
                    if (!string.IsNullOrWhiteSpace(input.FormDataName) && rawData.ContainsKey(input.FormDataName))
                    {
                        pair = new DataPair { Name = input.IName, OutputValue = rawData[input.FormDataName] };
                    }
                    else
                    {
                        pair = new DataPair { Name = input.IName, OutputValue = false };
                    }
                }
                else if (input.InputType == FormCustomRuleInputType.InputData)
                {
                    if (!string.IsNullOrWhiteSpace(input.FormInputName) && rawData.ContainsKey(input.FormInputName))
                    {
                        pair = new DataPair { Name = input.IName, OutputValue = rawData[input.FormInputName] };
                    }
                    else
                    {
                        pair = new DataPair { Name = input.IName, OutputValue = false };
                    }
                }
                // Inputs of any other type still get a pair with no value, so the array always has
                // one entry per input.
                pair = pair ?? new DataPair { Name = input.IName };
                inputData.Add(pair);
            }

            return inputData.ToArray();
        }
        /// <summary>
        /// Runs one visibility rule through the form service with the current user context, and
        /// returns the rule's name paired with the result. If the call throws, the result is null.
        /// </summary>
        protected Tuple<String, bool?> InternalRun(IDictionary<String, object> rawData, String flowTrackingId, FormVisibilityRule rule)
        {
            DataPair[] data = GetInputData(rawData, rule.RuleInputs);
            bool? value = null;
            try
            {
                if (data != null)
                {
                    value = ServiceHolder.FormService.RunRuleOrFlow(ContextHolder.GetCurrentUserContext(), flowTrackingId, rule.RuleId, data);
                }
            }
            catch (Exception)
            {
                // no response in this case.
                // this makes it so that, if there is an error reported by the flow, the rule won't impact the form that called it.
            }

            return new Tuple<String, bool?>(rule.RuleName, value);

        }
        #endregion

        /// <summary>
        /// Expects the posted fields "_formId", "_flowTrackingId", "Events" and "ComponentId".
        /// "Events" is a comma-separated list and must be present, or Split fails. Returns JSON
        /// only when at least one data-dependent component asks for a recalculation. In every other
        /// case it returns null, which ASP.NET MVC sends as an empty response; this includes a form
        /// with no cached run surface and an unknown component.
        /// </summary>
        public ActionResult RaiseEvents(FormCollection formCollectionData)
        {
            // Get components that trigger form data calculations
            String formId = formCollectionData["_formId"];
            String flowTrackingId = formCollectionData["_flowTrackingId"];
            String[] events = formCollectionData["Events"].Split(',');
            string componentId = formCollectionData["ComponentId"];

            SilverFormEvent[] requestedEvents = BaseFormRunSurface.GetFormEvents(events);

            BaseFormRunSurface runSurface = null;

            // The run surface is cached per flow tracking id and form id. Without it, nothing else
            // is done for this request.
            if (UserDataCache.ContainsKey(flowTrackingId, formId, "BaseFormRunSurface"))
            {
                runSurface = UserDataCache.GetValue<BaseFormRunSurface>(flowTrackingId, formId, "BaseFormRunSurface");

                SilverFormComponentBase root = runSurface.FormObject.Root;
                // The posted ComponentId is matched against ComponentName. When nothing matches,
                // component is null and both type checks below are false.
                var component = root.GetChildren<SilverFormComponentBase>().FirstOrDefault((x) => x.ComponentName == componentId);

                // Record the button as having just been clicked so we know to follow it
                if (component is ISilverFormPostbackComponent &&
                   (requestedEvents ?? new SilverFormEvent[0]).Any((e) => e.Name == SilverFormEvents.Click.Name))
                {
                    // Only a Click among the requested events marks the component; other events on
                    // a postback component leave the history alone.
                    runSurface.postbackButtonsHistory.Add(component.ComponentName);
                }

                if (component is ISilverFormDataProducer)
                {
                    List<FormDataChangedControls> controlsToRunCalcFor = new List<FormDataChangedControls>();

                    //GetAllData
                    List<String> allDataNames = new List<string>();
                    // Each output name of all scenarios is gathered once, with null scenario and
                    // data arrays treated as empty. Every gathered name is then reported as
                    // changed, whatever values were posted.
                    foreach (OutcomeScenarioData scenario in ((ISilverFormDataProducer)component).OutcomeScenarios ?? new OutcomeScenarioData[0])
                    {
                        foreach (DataDescription data in scenario.OutputData ?? new DataDescription[0])
                        {
                            if (!allDataNames.Contains(data.Name))
                                allDataNames.Add(data.Name);
                        }
                    }
                    //checkForDataChange

                    string[] changedData = allDataNames.ToArray();

                    var listOfComponentsThatCanHazCalc = root.GetChildren<IDataDependentComponent>();

                    Dictionary<string, object> formDataOnLoad = null;
                    Dictionary<string, object> formDataOnChange = null;

                    // Only fetch form data if we need it -- we may need it for the forms engine, below
                    if (listOfComponentsThatCanHazCalc.Any())
                    {
                        // The posted collection is given to the run surface before GetFormData and
                        // CurrentFormData are read.
                        runSurface.FormCollection = formCollectionData;
                        formDataOnLoad = runSurface.GetFormData(null, false,false);
                        formDataOnChange = runSurface.CurrentFormData;
                    }

                    foreach (IDataDependentComponent control in listOfComponentsThatCanHazCalc)
                    {
                        if (control == null) { continue; }

                        // RunFormDataChanged is reset before FormDataChanged runs, so only a
                        // control that sets it during this call is listed, together with the
                        // parameter it chose.
                        control.Data = new DataDependentComponentHelper() { FormData = formDataOnLoad, CurrentFormData = formDataOnChange };
                        control.RunFormDataChanged = false;
                        control.FormDataChanged(changedData);
                        if (control.RunFormDataChanged)
                        {
                            // Each listed control is cast to SilverFormComponentBase to read its
                            // ComponentId, so a data-dependent component that does not derive from
                            // it throws InvalidCastException.
                            controlsToRunCalcFor.Add(new FormDataChangedControls()
                            {
                                ComponentId = ((SilverFormComponentBase)control).ComponentId.ToString(),
                                FunctionParameter = control.FormDataChangedParameter
                            });
                        }
                    }
                    if (controlsToRunCalcFor.Count > 0)
                    {
                        return Json(controlsToRunCalcFor);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True when the object's class derives from some construction of DataContentBase&lt;,&gt;,
        /// for example a class declared as X : DataContentBase&lt;A, B&gt;.
        /// </summary>
        private static bool IsControlDataContentBase(object control)
        {
            return CheckGenricType(control, typeof(Welnotec.Components.DataContentBase<,>));
        }

        private static bool IsControlListDataContentBase(object control)
        {
            return CheckGenricType(control, typeof(Welnotec.Components.ListDataContentBase<,>));
        }

        /// <summary>
        /// Walks the runtime type and its base classes, comparing each generic type's definition
        /// with typeToCheck. Interfaces are not considered, and a null obj throws
        /// NullReferenceException.
        /// </summary>
        private static bool CheckGenricType(object obj, Type typeToCheck)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeToCheck)
                {
                    return true;
                }
            }

            return false;
        }
    }

}
