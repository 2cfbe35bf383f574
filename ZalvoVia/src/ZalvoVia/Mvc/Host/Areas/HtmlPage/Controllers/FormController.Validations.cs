/*
 * Exports grid data and checks form values against rules. SaveCSVGridData writes grid rows from a
 * dynamic context to the response, either as CSV text or as an Excel file converted by the Excel
 * service. RunFormValidations rebuilds the chosen outcome's output values from the posted fields.
 * It then passes them, with the form's custom rules, to RunFormValidation, which runs each rule
 * through FormService and collects failures as ValidationIssues. MapRuleInputs turns form values
 * into rule inputs for both validation and visibility rules. Cached rules and element
 * registrations live in UserDataCache, keyed by flow tracking id and form id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Decisions.Silverlight.UI.Forms;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Utilities;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using TorveNor;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow.Mapping;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Excel;
using TorveNor.Utilities;
using ZalvoVia.Security;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers
{
    public partial class FormController : Controller
    {
        public void SaveCSVGridData(string gridDataId, string fileNameId, string fileTypeId)
        {
            object griddataObject = DynamicObjectContextProvider.GetRegisteredObject(gridDataId);
            object filenameObject = DynamicObjectContextProvider.GetRegisteredObject(fileNameId);
            // Only the text before the first dot is kept, so "report.final.csv" becomes "report".
            filenameObject = ((string)filenameObject)?.Split('.')[0]; // Strip off .csv etc if present, its not important
            object cellSizeObject = DynamicObjectContextProvider.GetRegisteredObject(fileTypeId);
            ExcelFileType type = ExcelFileType.CSV;
            string extension = ".csv";
            // The file-type context picks the format: "excel_xls" gives .xls, "xlsx" gives .xlsx,
            // and anything else, including null, gives CSV.
            switch (cellSizeObject as string)
            {
                case "excel_xls":
                    type = ExcelFileType.Excel_XLS;
                    extension = ".xls";
                    break;
                case "xlsx":
                    type = ExcelFileType.Excel_XLSX;
                    extension = ".xlsx";
                    break;
                default:
                    type = ExcelFileType.CSV;
                    extension = ".csv";
                    break;
            }
            // Grid data must be a List of string dictionaries; any other type turns into null
            // through the as-cast.
            List<Dictionary<string, string>> rowData = griddataObject as List<Dictionary<string, string>>;
            string fileContents = string.Empty;
            fileContents = CSVHelper.ParseDataAndCreateCSV(rowData);
            byte[] fileBytes = new byte[0];
            // The CSV text is always built first. For Excel formats it is then converted by the
            // Excel service, and the binary result is written instead of the text.
            if (type != ExcelFileType.CSV)
            {
                ExcelServiceClient excelService = new ExcelServiceClient();
                fileBytes = excelService.CSVToExcel(ContextHolder.GetCurrentUserContext(), fileContents, type);
            }
            Response.ClearContent();
            if (filenameObject != null)
            {
                // A name containing a space, comma or semicolon is quoted in the header, so "my
                // report" becomes filename="my report.csv".
                Response.AddHeader("content-disposition", ((string)filenameObject).IndexOfAny(new[] { ' ', ',', ';' }) >= 0 ? "attachment; filename=\"" + filenameObject + extension + "\"" : "attachment; filename=" + filenameObject + extension);
            }
            else
            {
                Response.AddHeader("content-disposition", "attachment; filename=DecisionsCSVEditorFile" + extension);
            }
            
            Response.ContentType = "application/excel";
            if (type == ExcelFileType.CSV)
            {
                Response.Write(fileContents);
            }
            else
            {
                Response.BinaryWrite(fileBytes);
            }
            Response.Flush();
            // Response.End ends the request here by throwing ThreadAbortException, so nothing
            // further is written to the download.
            Response.End();
        }

        public JsonResult RunFormValidations(string formId, FormCollection formdata)
        {
            ConfigurationStorageServiceClient configService = ServiceHolder.ConfigurationStorageService;
            ElementRegistration elemReg = configService.GetByID(ContextHolder.GetCurrentUserContext(), formId);

            SilverlightPageViewModel viewModel = new SilverlightPageViewModel();
            if (formId != null)
            {
                var data = ServiceHolder.ConfigurationStorageService.GetConfigurationData(ContextHolder.GetCurrentUserContext(), formId);
                // The form's stored configuration is deserialized into the view model only to read
                // its custom rules.
                ObjectGraphSerializer.Deserialize(data, viewModel);
            }
            List<DataPair> outputData = new List<DataPair>();
            // collect output data from form data
            string outcomePath = formdata["_outcomePath"];
            // On the go-back path no output values are collected. RunFormValidation needs at least
            // one value, so going back reports no issues.
            if (outcomePath != GO_BACK_PATH)
            {
                var allOutcomeScenarios = elemReg.OutcomeData ?? new OutcomeScenarioData[0];
                var matchingScenarios = allOutcomeScenarios.FirstOrDefault(s => s.OutcomeName == outcomePath);
                if (matchingScenarios == null)
                    throw new Exception( $"Outcome path '{outcomePath}' not found.");
                var outputParams = (matchingScenarios.OutputData ?? new DataDescription[0]).Where(d => d != null).ToArray();
                foreach (var param in outputParams)
                {
                    // Get the value converter if specified
                    string converterTypeName = formdata[string.Format("_{0}_converter", param.Name)];
                    IFormValueConverter converter = null;
                    if (!string.IsNullOrWhiteSpace(converterTypeName))
                    {
                        Type converterType = TypeUtilities.FindTypeByFullName(converterTypeName, true);
                        if (converterType == null)
                            throw new Exception(string.Format("Type converter '{1}' for '{0}' not found.", param.Name, converterTypeName));
                        // A found type that does not implement IFormValueConverter is ignored, and
                        // conversion falls through to the later branches.
                        if (typeof(IFormValueConverter).IsAssignableFrom(converterType))
                            converter = Activator.CreateInstance(converterType) as IFormValueConverter;
                    }
                    
                    // See if this is a dynamic property grid		
                    string gridId = formdata[string.Format("_{0}_DynamicEditingContext", param.Name)];
                    object dynamicEditingObject = null;
                    if (!string.IsNullOrWhiteSpace(gridId))
                    {
                        dynamicEditingObject = DynamicObjectContextProvider.GetRegisteredObject(gridId);
                    }

                    object returnValue = formdata[param.Name];

                    // A parameter with no posted value, no converter and no grid is left out of
                    // the output data entirely.
                    if (returnValue == null && converter == null && dynamicEditingObject == null)
                        continue;

                    // Sources are tried in a fixed order: a registered grid object first, then a
                    // converter, then a named type.
                    if (dynamicEditingObject != null)
                    {
                        // Convert grid dynamic object
                        returnValue = dynamicEditingObject;
                    }
                    else if (converter != null)
                    {
                        // convert using value converter
                        returnValue = converter.Convert((string)returnValue, param.Type);
                    }
                    else
                    {
                        // convert this from strings
                        string outputTypeName = formdata[string.Format("_{0}_type", param.Name)];
                        if (!string.IsNullOrWhiteSpace(outputTypeName))
                        {
                            Type outputType = TypeUtilities.FindTypeByFullName(outputTypeName, true);
                            if (outputType == null)
                                throw new Exception(string.Format("Type '{1}' for '{0}' not found.", param.Name, outputTypeName));
                            // A string[] output is posted as JSON text, so ["a","b"] becomes a
                            // two-element array.
                            if(outputType == typeof(string[]))
                            {
                                // Deserialize from JSON
                                returnValue = new JavaScriptSerializer().Deserialize((string)returnValue, outputType);
                            }
                            else
                            {
                                // Other types use Convert.ChangeType; for example, "12" with
                                // _Amount_type "System.Int32" becomes 12. Without a _type field
                                // the value stays a string.
                                returnValue = Convert.ChangeType(returnValue, outputType);
                            }
                        }
                    }

                    outputData.Add(new DataPair(param.Name, returnValue));
                }
            }

            List<FormCustomRule> formCustomRules = new List<FormCustomRule>();
            if (viewModel != null)
            {
                if (viewModel.CustomRules != null)
                {
                    formCustomRules.AddRange(viewModel.CustomRules);
                }
            }

            var flowTrackingId = formdata["_flowTrackingId"];
            // A non-null rules array is always passed here, so the cached rules in
            // RunFormValidation are not used on this path.
            var customValidationErrors = RunFormValidation(flowTrackingId, formId, formCustomRules.ToArray(), outputData.ToArray());

            if (customValidationErrors != null)
            {
                return new DecisionsJsonResult { Data = customValidationErrors, JsonRequestBehavior = JsonRequestBehavior.AllowGet };
            }
            return null;
        }
        public ValidationIssue[] RunFormValidation(string flowTrackingId, string formId, FormCustomRule[] customrules, DataPair[] formData)
        {
            List<ValidationIssue> customValidationErrors = new List<ValidationIssue>();
            if (customrules == null)
            {
                customrules = UserDataCache.GetValue<FormCustomRule[]>(flowTrackingId, formId, "CUSTOMRULES");
            }
            Dictionary<string, object> formParams = new Dictionary<string, object>();
            if (formData != null)
            {
                foreach (var outputParam in formData)
                {
                    formParams.Add(outputParam.Name, outputParam.OutputValue);
                }
            }

            // Rules run only when there is at least one form value; otherwise the result is an
            // empty array.
            if ((formData != null) && (formData.Length >= 1) && (customrules != null))
            {
                foreach (var rule in customrules ?? new FormCustomRule[0])
                {
                    // Validation rule requires a Rule Id.
                    if (string.IsNullOrWhiteSpace(rule.RuleId))
                        continue;

                     string dataName = string.Empty;

                    // get the load Input names of this rule
                    DataPair[] inputData = MapRuleInputs(formParams, (rule.Inputs ?? new FormCustomRuleInput[0]), out dataName);
                    try
                    {
                        // check to see if this rule passes, if not add to issues
                        if (!ServiceHolder.FormService.RunRuleOrFlow(ContextHolder.GetCurrentUserContext(), null, rule.RuleId, inputData))
                        {
                            customValidationErrors.Add(new ValidationIssue
                            {
                                Source = rule,
                                Level = rule.BreakLevel == BreakLevel.Critical ? BreakLevel.Critical : BreakLevel.Warning,
                                Reason = String.IsNullOrWhiteSpace(rule.ValidationBreakText) ? "No validation break text specified." : rule.ValidationBreakText,
                                Details = dataName
                            });
                        }
                    }
                    catch (Exception ex)
                    {
                        // Rule exceptions are reported as issues instead of being thrown, unless
                        // the rule's behavior is Ignore.
                        if(rule.RuleExceptionBehavior == CustomRuleNonHandledBehavior.Ignore)
                            continue;
 
                        // if the rule failed to run, add issue
                        string message = rule.RuleExceptionMessage ?? string.Empty;
                        // The exception text is added when the rule asks for it or when there is
                        // no custom message. It is joined by a single space, so "Check failed" and
                        // "Timeout" give "Check failed Timeout", and a message already ending in a
                        // space gets no extra one.
                        if (rule.AppendRuleException || string.IsNullOrWhiteSpace(message))
                        {
                            if (message.Length > 0 && message.Last() != ' ') message +=  ' ';
                            message += ex.Message;
                        }
                        customValidationErrors.Add(new ValidationIssue
                        {
                            Source = rule,
                            Level = rule.RuleExceptionBehavior == CustomRuleNonHandledBehavior.ValidationError ? BreakLevel.Critical : BreakLevel.Warning,
                            Reason = message,
                            Details = dataName
                        });
                    }
                }
            }
            return customValidationErrors.ToArray();
        }

        private DataPair[] MapRuleInputs(Dictionary<string, object> formData, FormCustomRuleInput[] ruleInputs, out string dataName)
        {
            List<DataPair> ruleInputData = new List<DataPair>();
            string name = string.Empty;
            // Go through each rule input
            foreach (var ruleInput in ruleInputs)
            {
                DataPair item = null;

                // Form inputs are matched by FormDataName, and InputData inputs by FormInputName.
                // Both record FormDataName as the data name, and an input with no matching value
                // is left out.
                if(ruleInput.InputType == FormCustomRuleInputType.Form)
                {
                    // Match load input to element name
                    if (formData != null && !string.IsNullOrWhiteSpace(ruleInput.FormDataName) && formData.ContainsKey(ruleInput.FormDataName))
                    {
                        name = ruleInput.FormDataName;
                        item = new DataPair
                        {
                            Name = ruleInput.IName,
                            OutputValue = formData[ruleInput.FormDataName]
                        };
                    }
                }
                else if(ruleInput.InputType == FormCustomRuleInputType.InputData)
                {
                                        // Match load input to element name
                    if (!string.IsNullOrWhiteSpace(ruleInput.FormInputName) && formData != null && formData.ContainsKey(ruleInput.FormInputName))
                    {
                        name = ruleInput.FormDataName;
                        item = new DataPair
                        {
                            Name = ruleInput.IName,
                            OutputValue = formData[ruleInput.FormInputName]
                        };
                    }

                }
                if(item != null)
                    ruleInputData.Add(item);
            }

            // If no input matched, dataName stays empty.
            dataName = name;
            return ruleInputData.ToArray();
        }

        public IEnumerable<SilverFormComponentBase> GetComponents(SilverlightPageViewModel model)
        {
            // Only the root component is yielded, never its children.
            yield return model.Root;
        }


        public ValidationIssue[] CustomValidations(List<DataPair> formdata, Dictionary<string, object> formDataThatProduceOutput, string outComePath = "")
        {
            List<ValidationIssue> issues = new List<ValidationIssue>();
            // Each value in the dictionary is checked as a component for the given outcome path.
            // The keys are not used, and issues from all components are combined.
            foreach(var outPut in formDataThatProduceOutput)
            {
                var valdiationData = GetRunTimeValidationIssuesForComponent(formdata, outPut.Value, outComePath);
                if (valdiationData != null && valdiationData.Any())
                    issues.AddRange(valdiationData);
            }
            return issues.ToArray();
        }
        private List<ValidationIssue> UpdateComponentsValidation(List<SilverFormComponentBase> components, string[] paths, List<DataPair> formdata)
        {
            var issues = new List<ValidationIssue>();
            // Null components and components without a name are skipped. Every remaining component
            // is checked once per path, so 2 components and 3 paths make 6 checks.
            foreach(SilverFormComponentBase component in components ?? new List<SilverFormComponentBase>())
            {
                if (component == null || string.IsNullOrWhiteSpace(component.ComponentName))
                    continue;
                foreach(var outComePath in paths ?? new string[0])
                {
                    var valdiationData = GetRunTimeValidationIssuesForComponent(formdata, component, outComePath);
                    if (valdiationData != null && valdiationData.Any())
                        issues.AddRange(valdiationData);
                }
            }
            return issues;
        }

        public ElementRegistration GetFormElementRegistrationObject(string flowtrackingId, string formId)
        {
            ElementRegistration elemReg = null;
            // A cache miss, or a cached null, loads the registration from configuration storage
            // and stores it for later calls on the same flow and form.
            if (UserDataCache.ContainsKey(flowtrackingId, formId, "FormElementRegistrationObject"))
            {
                elemReg = UserDataCache.GetValue<ElementRegistration>(flowtrackingId, formId, "FormElementRegistrationObject");
            }
            if (elemReg == null)
            {
                ConfigurationStorageServiceClient configService = ServiceHolder.ConfigurationStorageService;
                elemReg = configService.GetByID(ContextHolder.GetCurrentUserContext(), formId);
                UserDataCache.SetValue(flowtrackingId, formId, "FormElementRegistrationObject", elemReg);
            }
            return elemReg;
        }

        public void ClearFormDataStoreOnServer(string formId, string flowTrackingId)
        {
            // All cached entries for this flow and form are removed, including run surfaces, rules
            // and registrations.
            UserDataCache.Clear(flowTrackingId, formId);
        }

        private ValidationIssue[] RunFormVisibilityRule(string flowTrackingId, string formId, FormVisibilityRule[] visibilityRules, DataPair[] formData)
        {
            List<ValidationIssue> visibilityIssues = new List<ValidationIssue>();
            // Visibility rules come from the cache under "VISIBILITYRULES" when none are passed
            // in.
            if (visibilityRules == null)
            {
                visibilityRules = UserDataCache.GetValue<FormVisibilityRule[]>(flowTrackingId, formId, "VISIBILITYRULES");
            }
            Dictionary<string, object> formParams = new Dictionary<string, object>();
            if (formData != null)
            {
                foreach (var outputParam in formData)
                {
                    formParams.Add(outputParam.Name, outputParam.OutputValue);
                }
            }

            if ((formData != null) && (formData.Length >= 1) && (visibilityRules != null))
            {
                foreach (var rule in visibilityRules ?? new FormVisibilityRule[0])
                {
                    //Validation Rule requires rule id
                    if (string.IsNullOrWhiteSpace(rule.RuleId))
                        continue;

                    try
                    {
                        string dataName = string.Empty;

                        // get the load Input names of this rule
                        DataPair[] inputData = MapRuleInputs(formParams, (rule.RuleInputs ?? new FormCustomRuleInput[0]), out dataName);

                        // check to see if this rule passes
                        if (!ServiceHolder.FormService.RunRuleOrFlow(ContextHolder.GetCurrentUserContext(), null, rule.RuleId, inputData))
                        {
                            // A visibility rule that fails or throws becomes an issue with Reason
                            // "false" and no level set. Exceptions never leave this method, and a
                            // thrown rule's issue has no Details.
                            visibilityIssues.Add(new ValidationIssue
                            {
                                Source = rule,
                                Reason = "false",
                                Details = dataName
                            });
                        }
                    }
                    catch (Exception)
                    {
                        visibilityIssues.Add(new ValidationIssue
                        {
                            Source = rule,
                            Reason = "false"
                        });
                    }
                }
            }
            return visibilityIssues.ToArray();
        }
    }
}
