/*
 * Holds the property-grid settings for a custom rule attached to a form: which rule to run, which
 * controls and outcomes it covers, and how missing inputs or rule exceptions are reported.
 * Choosing a rule through Rule raises a "Rule" change that the constructor-wired handler turns
 * into UpdateInputData. That method loads the rule's registration on a worker thread and rebuilds
 * Inputs, reusing any existing FormCustomRuleInput whose name still matches. Each
 * FormCustomRuleInput maps one rule input either to form data or to a named input, and both
 * classes report problems through GetValidationIssues. FormRuleControlsChecklistEditorAttribute
 * hands its showOnlyDataProviders flag to the checklist editor as editor data.
 */
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.SL;
using TorveNor.Utilities.validation.Rules;
using Welnotec.Editors.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Decisions.Silverlight.UI.Forms
{
	[ValidationRules]
	[WritableAttribute]
	[CategoryClassification(0, new string[] { "Rule Data" })]
	[CategoryClassification(1, new string[] { "Rule Excecution" })]
	[CategoryClassification(3, new string[] { "Advanced" })]
	public class FormCustomRule : INotifyPropertyChanged, IValidationSource
	{
		private string ruleName;
		private string ruleId;
		private string[] applyToControls;
		private FormCustomRuleInput[] inputs;
		private string[] processForOutcomes;
		private string missingRuleInputsMessage;
		private string ruleExceptionMessage;
		// Backing delegate for the hand-written PropertyChanged accessors; OnPropertyChanged reads
		// it directly.
		private PropertyChangedEventHandler propertyChangedHandler;
		// Besides being the break text, this value is the ToString fallback when RuleName is
		// empty.
		private string validationBreakText = "Validation Rule Broken";
		private BreakLevel breakLevel = BreakLevel.Break;
		private bool processOnAllOutcomes = true;
		private bool processOnFormShow = false;
		private CustomRuleNonHandledBehavior missingRuleInputsBehavior = CustomRuleNonHandledBehavior.ValidationWarn;
		private CustomRuleNonHandledBehavior ruleExceptionBehavior = CustomRuleNonHandledBehavior.ValidationError;
		
		// Subscribing through the event routes this handler through the same compare-and-swap add
		// as outside listeners, so a change of Rule always re-syncs Inputs.
		public FormCustomRule()
		{
			PropertyChanged += OnPropertyChanged;
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only Rule reacts here; RuleId shares the same field but raises nothing, so assigning
			// RuleId never fetches inputs.
			if (e.PropertyName == "Rule")
			{
				UpdateInputData(Rule);
			}
		}

		// Fetches the rule's declared inputs and merges them into Inputs; callable from any
		// thread.
		private void UpdateInputData(string ruleId)
		{
			// On the UI thread it re-launches itself with the same id through StartSafeThread, so
			// the service call below runs off the UI thread.
			if (SilverDispatcher.IsOnUIThread)
			{
				SilverDispatcher.StartSafeThread<string>(UpdateInputData, ruleId);
			}
			else
			{
				ConfigurationStorageServiceClient client = new ConfigurationStorageServiceClient();
				// A null registration leaves the description list null, which is treated as empty
				// below, so Inputs ends up as an empty array.
				ElementRegistration reg = client.GetByID(SilverServices.Context, ruleId);
				DataDescription[] outputData = null;
				if (reg != null)
					outputData = reg.InputData;

				FormCustomRuleInput[] oldInputs = this.Inputs ?? new FormCustomRuleInput[0];
				// Result follows the rule's declaration order. Example: old inputs A and B, rule
				// now declares B and C, result is the old B object followed by a new input for C;
				// A is dropped.
				FormCustomRuleInput[] newInputs = (outputData ?? new DataDescription[0]).Select((DataDescription dd) =>
				{

					// Matching compares the old input's InputName with the description's Name; a
					// matched input keeps its own mapping and stored description unchanged.
					FormCustomRuleInput existing = oldInputs.FirstOrDefault(oi => oi.InputName == dd.Name);
					return existing ?? new FormCustomRuleInput()
					{
						InputDescription = dd
					};
				}).ToArray();
				// The assignment, and the PropertyChanged it raises, are marshalled back to the UI
				// thread.
				Deployment.Current.Dispatcher.BeginInvoke(() => { this.Inputs = newInputs; });
			}
		}

		// Changing the name also regenerates the two messages while they still look generated.
		[WritableValue]
		[PropertyClassification(new string[] { "Rule Data" }, 0)]
		[EmptyStringRule]
		public string RuleName
		{
			get { return ruleName; }
			set
			{
				bool wasDefaultMessage = false;
				// Each message is checked on its own, so an edited exception message is kept even
				// when the missing-inputs message still looks like a default.
				bool wasDefaultExceptionMessage = ruleExceptionMessage == null || (ruleName != null && ruleExceptionMessage.Contains(ruleName));
				// A message counts as generated if it contains the old name. Example: old name
				// "Check", message "Missing rule inputs for: Check", new name "Verify" gives
				// "Missing rule inputs for: Verify"; text without "Check" is kept.
				if (ruleName != null && missingRuleInputsMessage != null && missingRuleInputsMessage.Contains(ruleName))
					wasDefaultMessage = true;
				// A message that was never set always counts as generated.
				if (missingRuleInputsMessage == null)
					wasDefaultMessage = true;
				ruleName = value;
				// A null new name updates the field but leaves both messages as they were.
				if (wasDefaultMessage && value != null)
				{
					missingRuleInputsMessage = "Missing rule inputs for: " + value;
				}
				if (wasDefaultExceptionMessage && value != null)
				{
					ruleExceptionMessage = "Error running rule: " + value;
				}
				// All three are raised because either message may have been rewritten above.
				OnPropertyChanged("RuleName");
				OnPropertyChanged("MissingRuleInputsMessage");
				OnPropertyChanged("RuleExceptionMessage");
			}
		}

		// Hidden, notification-free access to the same field as Rule.
		[WritableValue]
		[PropertyHidden]
		public string RuleId
		{
			get { return ruleId; }
			set { ruleId = value; }
		}

		// Picker-facing view of ruleId; assigning an equal value returns early, so reselecting the
		// same rule does not refetch its inputs.
		[PropertyClassification(new string[] { "Rule Data" }, 1)]
		[ElementRegistrationPickerEditor(new ElementType[] { ElementType.Rule })]
		[EmptyStringRule]
		public string Rule
		{
			get { return ruleId; }
			set
			{
				if (ruleId == value) return;
				ruleId = value;
				OnPropertyChanged("Rule");
			}
		}

		[WritableValue]
		[PropertyClassification(new string[] { "Rule Data" }, 2)]
		[LongTextPropertyEditor(100)]
		public string ValidationBreakText
		{
			get { return validationBreakText; }
			set
			{
				if (validationBreakText == value) return;
				validationBreakText = value;
				OnPropertyChanged("ValidationBreakText");
			}
		}

		[WritableValue]
		[PropertyClassification(new string[] { "Rule Data" }, 3)]
		public BreakLevel BreakLevel
		{
			get { return breakLevel; }
			set
			{
				if (breakLevel == value) return;
				breakLevel = value;
				OnPropertyChanged("BreakLevel");
			}
		}

		[PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleControlsChecklistEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PropertyClassification(new string[] { "Rule Data" }, 4)]
		[WritableValue]
		public string[] ApplyToControls
		{
			get { return applyToControls; }
			set 
			{
				applyToControls = value;
				OnPropertyChanged("ApplyToControls"); 
			}
		}

		[ArrayTypeEditor(true, true, false, true)]
		[PropertyClassification(new string[] { "Rule Data" }, 5)]
		[WritableValue]
		public FormCustomRuleInput[] Inputs
		{
			get { return inputs; }
			set
			{
				inputs = value;
				OnPropertyChanged("Inputs");
			}
		}

		// Also raises ProcessForOutcomes because that property's BooleanPropertyHidden attribute
		// names this one.
		[WritableValue]
		[PropertyClassification(new string[] { "Rule Excecution" }, "Run Rule On All Outcomes", 8)]
		public bool ProcessOnAllOutcomes
		{
			get { return processOnAllOutcomes; }
			set
			{
				processOnAllOutcomes = value;
				OnPropertyChanged("ProcessOnAllOutcomes");
				OnPropertyChanged("ProcessForOutcomes");
			}
		}

		[WritableValue]
		[PropertyClassification(new string[] { "Rule Excecution" }, "Run Rule On Form Show", 7)]
		public bool ProcessOnFormShow
		{
			get { return this.processOnFormShow; }
			set
			{
				processOnFormShow = value;
				OnPropertyChanged("ProcessOnFormShow");
			}
		}

		[PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleOutcomeChecklistEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[BooleanPropertyHidden("ProcessOnAllOutcomes")]
		[PropertyClassification(new string[] { "Rule Excecution" }, "Run Rule For Outcomes", 9)]
		[WritableValue]
		public string[] ProcessForOutcomes
		{
			get { return processForOutcomes; }
			set
			{
				processForOutcomes = value;
				OnPropertyChanged("ProcessForOutcomes");
			}
		}

		[WritableValue]
		[PropertyHiddenByValue("RuleExceptionBehavior", CustomRuleNonHandledBehavior.Ignore, true)]
		[PropertyClassification(new string[] { "Advanced" }, "Rule Exception Message", 4)]
		public string RuleExceptionMessage
		{
			get { return ruleExceptionMessage; }
			set
			{
				ruleExceptionMessage = value;
				OnPropertyChanged("RuleExceptionMessage");
			}
		}

		// Also raises RuleExceptionMessage, whose PropertyHiddenByValue attribute depends on this
		// behavior value.
		[WritableValue]
		[PropertyClassification(new string[] { "Advanced" }, "Rule Exception Behavior", 3)]
		public CustomRuleNonHandledBehavior RuleExceptionBehavior
		{
			get { return ruleExceptionBehavior; }
			set
			{
				ruleExceptionBehavior = value;
				OnPropertyChanged("RuleExceptionBehavior");
				OnPropertyChanged("RuleExceptionMessage");
			}
		}

		[WritableValue]
		[PropertyHiddenByValue("MissingRuleInputsBehavior", CustomRuleNonHandledBehavior.Ignore, true)]
		[PropertyClassification(new string[] { "Advanced" }, "Inputs Missing Message", 2)]
		public string MissingRuleInputsMessage
		{
			get { return missingRuleInputsMessage; }
			set
			{
				missingRuleInputsMessage = value;
				OnPropertyChanged("MissingRuleInputsMessage");
			}
		}

		// Also raises MissingRuleInputsMessage, whose visibility depends on this value through
		// PropertyHiddenByValue.
		[WritableValue]
		[PropertyClassification(new string[] { "Advanced" }, "Inputs Missing Behavior", 1)]
		public CustomRuleNonHandledBehavior MissingRuleInputsBehavior
		{
			get { return missingRuleInputsBehavior; }
			set
			{
				missingRuleInputsBehavior = value;
				OnPropertyChanged("MissingRuleInputsBehavior");
				OnPropertyChanged("MissingRuleInputsMessage");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			// Lock-free subscribe: combine with a snapshot, then CompareExchange installs the
			// result only if the field still equals that snapshot; otherwise the loop retries with
			// the value that was found.
			add
			{
				PropertyChangedEventHandler handler = propertyChangedHandler;
				PropertyChangedEventHandler previousHandler;
				do
				{
					previousHandler = handler;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(previousHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, newHandler, previousHandler);
				}
				while ((object)handler != previousHandler);
			}
			// Mirror of add, using Delegate.Remove in the same retry loop.
			remove
			{
				PropertyChangedEventHandler handler = propertyChangedHandler;
				PropertyChangedEventHandler previousHandler;
				do
				{
					previousHandler = handler;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(previousHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, newHandler, previousHandler);
				}
				while ((object)handler != previousHandler);
			}
		}

		// Raises the event with this object as sender; does nothing when there are no subscribers.
		private void OnPropertyChanged(string propertyName)
		{
			if (propertyChangedHandler != null)
				propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
		}

		// Label order: RuleName if non-empty, else ValidationBreakText unless blank, else "Custom
		// Rule".
		public override string ToString()
		{
			if (!string.IsNullOrEmpty(ruleName))
				return ruleName;
			return string.IsNullOrWhiteSpace(validationBreakText) ? "Custom Rule" : validationBreakText;
		}

		// Returns an empty array, never null, when there is nothing to report.
		public ValidationIssue[] GetValidationIssues()
		{
			List<ValidationIssue> issues = new List<ValidationIssue>();
			Dictionary<string, DataDescription> declaredInputs = new Dictionary<string, DataDescription>();
			if (inputs != null)
			{
				foreach (FormCustomRuleInput oi in inputs)
				{
					// Each input is checked through ValidationEngine, and every failing input adds
					// its own issue.
					if (!ValidationEngine.IsValid(oi))
					{
						issues.Add(new ValidationIssue(this, "Input Not Valid: " + oi.InputName, null, BreakLevel.Break, "Inputs"));
					}
					// Only InputData inputs with a FormInputName take part in the shared-name
					// check; Form inputs are skipped.
					if (oi.InputType == FormCustomRuleInputType.InputData && oi.FormInputName != null)
					{
						// Several inputs may share one name only if they agree on type, list and
						// nullability. Example: two inputs mapped to "Amount", one a list and one
						// not, flag the second; two identical ones pass.
						if (declaredInputs.ContainsKey(oi.FormInputName))
						{
							DataDescription current = oi.InputDescription;
							DataDescription existing = declaredInputs[oi.FormInputName];
							if (current.Type != existing.Type || current.IsList != existing.IsList || current.CanBeNull != existing.CanBeNull)
							{
								issues.Add(new ValidationIssue(this, "Input has declared data that is of different type but same name as other inputs: " + oi.InputName, null, BreakLevel.Break, "Inputs"));
							}
						}
						else
						{
							// The first input seen under a name sets the shape every later input
							// with that name is compared against.
							declaredInputs[oi.FormInputName] = oi.InputDescription;
						}
					}
				}
			}
			return issues.ToArray();
		}
	}

	/// <summary>
	/// Passes the editor type name to the base and defaults ShowOnlyDataProviders to true.
	/// </summary>
	public sealed class FormRuleControlsChecklistEditorAttribute : PropertyEditorDataProviderAttribute
	{
		private bool showOnlyDataProviders;
		
		public FormRuleControlsChecklistEditorAttribute()
			: base("Decisions.Silverlight.UI.Forms.FormRuleControlsChecklistEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")
		{
			ShowOnlyDataProviders = true;
		}

		public bool ShowOnlyDataProviders
		{
			get
			{
				return showOnlyDataProviders;
			}
			set
			{
				showOnlyDataProviders = value;
			}
		}

		/// <summary>
		/// The "showOnlyDataProviders" key must match the key
		/// FormRuleControlsChecklistEditor.Initialize reads.
		/// </summary>
		public override Dictionary<string, object> GetEditorData(object target, MemberInformation member)
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data["showOnlyDataProviders"] = ShowOnlyDataProviders;
			return data;
		}
	}

	/// <summary>
	/// One rule input and its source; the rule's description is stored flattened in four hidden
	/// fields that are individually persisted.
	/// </summary>
	[ValidationRules]
	[WritableAttribute]
	public class FormCustomRuleInput : INotifyPropertyChanged, IValidationSource
	{
		private TorveNor.Design.Flow.Mapping.DecisionsType iType;
		private string iName;
		private bool isList;
		private bool canBeNull;
		private FormCustomRuleInputType inputType;
		private string formDataName;
		private string formInputName;
		private PropertyChangedEventHandler propertyChangedHandler;

		[PropertyHidden]
		[WritableValue]
		public DecisionsType IType
		{
			get { return iType; }
			set { iType = value; }
		}

		[PropertyHidden]
		[WritableValue]
		public string IName
		{
			get { return iName; }
			set { iName = value; }
		}

		[PropertyHidden]
		[WritableValue]
		public bool IsList
		{
			get { return isList; }
			set { isList = value; }
		}

		[PropertyHidden]
		[WritableValue]
		public bool CanBeNull
		{
			get { return canBeNull; }
			set { canBeNull = value; }
		}

		[ReadonlyEditor]
		[PropertyClassification(new string[] { "Input Data" }, 0)]
		[WritableValue]
		public string InputName
		{
			get
			{
				// Derived from the stored description, so it reads "Not Defined" only when
				// InputDescription is null.
				return InputDescription == null ? "Not Defined" : InputDescription.ToString();
			}
			// Writes are discarded; the name always comes from the stored description.
			set { }
		}

		/// <summary>
		/// Builds a description with this input's type, list and nullability but named by
		/// FormInputName; returns null when the input is sourced from form data.
		/// </summary>
		public DataDescription GetInputForFormInput()
		{
			if (InputType == FormCustomRuleInputType.Form)
				return null;
			return new DataDescription(iType, FormInputName, isList, canBeNull, false);
		}

		[PropertyHidden]
		public DataDescription InputDescription
		{
			get
			{
				// A new object on every read, so changing the returned description does not change
				// this input.
				return new DataDescription(iType, iName, isList, canBeNull, false);
			}
			set 
			{
				// A null value leaves the stored fields unchanged, but InputName is still raised.
				if (value != null)
				{
					iType = value.Type;
					iName = value.Name;
					isList = value.IsList;
					canBeNull = value.CanBeNull;
				}
				OnPropertyChanged("InputName");
			}
		}

		[PropertyClassification(new string[] { "Input Data" }, 1)]
		[WritableValue]
		public FormCustomRuleInputType InputType
		{
			get { return inputType; }
			set 
			{
				if (inputType == value) return;
				inputType = value;
				OnPropertyChanged("InputType");
				// The two Hide flags are derived from InputType, so they are raised alongside it
				// for attributes that depend on them.
				OnPropertyChanged("HideFormData");
				OnPropertyChanged("HideInputData");
			}
		}

		/// <summary>
		/// True unless the input is sourced from form data; hides FormDataName in that case.
		/// </summary>
		public bool HideFormData
		{
			get { return InputType != FormCustomRuleInputType.Form; }
		}

		[PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleDataSelectorEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[BooleanPropertyHidden("HideFormData")]
		[PropertyClassification(new string[] { "Input Data" }, 2)]
		[WritableValue]
		public string FormDataName
		{
			get { return formDataName; }
			set 
			{
				if (formDataName == value) return;
				formDataName = value;
				OnPropertyChanged("FormDataName");
			}
		}

		/// <summary>
		/// True unless the input is of InputData type; hides FormInputName in that case.
		/// </summary>
		public bool HideInputData
		{
			get { return InputType != FormCustomRuleInputType.InputData; }
		}

		[PropertyClassification(new string[] { "Input Data" }, 3)]
		[BooleanPropertyHidden("HideInputData")]
		[WritableValue]
		public string FormInputName
		{
			get { return formInputName; }
			set 
			{
				if (formInputName == value) return;
				formInputName = value; 
				OnPropertyChanged("FormInputName");
			}
		}

		public override string ToString()
		{
			return string.IsNullOrWhiteSpace(InputName) ? "Not specified" : InputName;
		}

		/// <summary>
		/// Form inputs need FormDataName and every other type needs FormInputName; whitespace
		/// counts as missing. Returns null, not an empty array, when valid.
		/// </summary>
		public ValidationIssue[] GetValidationIssues()
		{
			if (InputType == FormCustomRuleInputType.Form)
			{
				if (string.IsNullOrWhiteSpace(this.formDataName))
				{
					return new ValidationIssue[]
					{
						new ValidationIssue(this, "Form Data Name must be supplied", null, BreakLevel.Break, "FormDataName")
					};
				}
			}
			else
			{
				if (string.IsNullOrWhiteSpace(this.formInputName))
				{
					return new ValidationIssue[]
					{
						new ValidationIssue(this, "Input Data Name must be supplied", null, BreakLevel.Break, "FormInputName")
					};
				}
			}
			return null;
		}

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				PropertyChangedEventHandler handler = propertyChangedHandler;
				PropertyChangedEventHandler previousHandler;
				do
				{
					previousHandler = handler;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Combine(previousHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, newHandler, previousHandler);
				}
				while ((object)handler != previousHandler);
			}
			remove
			{
				PropertyChangedEventHandler handler = propertyChangedHandler;
				PropertyChangedEventHandler previousHandler;
				do
				{
					previousHandler = handler;
					PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)Delegate.Remove(previousHandler, value);
					handler = System.Threading.Interlocked.CompareExchange(ref propertyChangedHandler, newHandler, previousHandler);
				}
				while ((object)handler != previousHandler);
			}
		}

		private void OnPropertyChanged(string propertyName)
		{
			if (propertyChangedHandler != null)
				propertyChangedHandler(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
