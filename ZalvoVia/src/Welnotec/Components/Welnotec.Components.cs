/*
 * Defines four form-designer components: a label that shows either fixed text or a value looked up
 * by name in form data and optionally formatted as a number, a link list that produces
 * single-select output on one outcome path, a list whose output selection type can be set, and a
 * masked text box with a value type, custom mask and length limit. Property setters raise change
 * notifications for dependent properties as well, so the designer's hide-by-value attributes are
 * evaluated again. The link list's Read stores values found under legacy keys in fields, and
 * ReadComplete later copies them onto the current properties, so Read must run first.
 */
using TorveNor;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Utilities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;

namespace Welnotec.Components
{
	using TorveNor.Design.ConfigurationStorage.Attributes;
	using TorveNor.Design.Flow.Mapping;
	using TorveNor.Design.Properties;
	using TorveNor.Design.ConfigurationStorage;
	using Decisions.Silverlight.UI.Core.FormDesignerModel;
	using ZalvoVia.Mvc.Host.Helpers;
	using Decisions.Silverlight.UI.Forms;

	#region SilverLabel
	/// <summary>
	/// Holds both a design-time view and a runtime value: the Text getter shows a bracketed
	/// placeholder while the label is bound, and ConsumeData supplies the real value from the
	/// incoming data.
	/// </summary>
	public class SilverLabel : SilverTextBlock, ISilverFormDataConsumer, IDataConsumer
	{
		/// <summary>
		/// Set only by ConsumeData, to the formatted output when the key is found or to an empty
		/// string when it is not.
		/// </summary>
		private object returnValue;
		public object ConsumeDataReturnValue
		{
			get { return returnValue; }
			set { returnValue = value; }
		}

		private string text;
		private string dataName;
		private bool dataNameRequired;
		private TextBehaviour textBehaviour;

		/// <summary>
		/// Also notifies ShowFormattingOptions, because that property is computed from this flag.
		/// </summary>
		[WritableValue]
		[PropertyClassification(1, "Text from Data Name", new string[] { "Data" })]
		public bool DataNameRequired
		{
			get
			{
				return dataNameRequired;
			}
			set
			{
				dataNameRequired = value;
				OnPropertyChanged("DataNameRequired");
				OnPropertyChanged("ShowFormattingOptions");
			}
		}

		[PropertyClassification(1, "Text", new string[] { "Data" }), PropertyHiddenByValue("DataNameRequired", true, true)]
		[WritableValue]
		public override string Text
		{
			// While bound, the stored text is kept but not returned; a DataName of "Total" reads
			// back as "[Total]".
			get
			{
				if (dataNameRequired)
					return string.Format("[{0}]", dataName);
				else
					return text;
			}
			set
			{
				text = value;
				OnPropertyChanged("Text");
			}
		}

		[WritableValue]
		[PropertyClassification(2, "Data Name", new string[] { "Data" }), PropertyHiddenByValue("DataNameRequired", true, false)]
		[PropertyEditor("Welnotec.Designers.Forms.Editors.FormDataPickerEditor, welnotec.designer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public string DataName
		{
			get
			{
				return dataName ?? string.Empty;
			}
			// Null is stored as empty. Text, DataNameIsSet and ShowFormattingOptions all read
			// dataName, so each is notified too.
			set
			{
				dataName = value ?? string.Empty;
				OnPropertyChanged("DataName");
				OnPropertyChanged("Text");
				OnPropertyChanged("DataNameIsSet");
				OnPropertyChanged("ShowFormattingOptions");
			}
		}

		[PropertyHidden]
		public bool DataNameIsSet
		{
			// A name made only of whitespace counts as not set.
			get
			{
				return !string.IsNullOrWhiteSpace(dataName);
			}
		}

		[PropertyClassification(3, "Text Behaviour", new string[] { "Common" })]
		[WritableValue]
		public TextBehaviour TextBehaviour
		{
			get
			{
				return this.textBehaviour;
			}
			set
			{
				this.textBehaviour = value;
				OnPropertyChanged("TextBehaviour");
			}
		}


		#region formatting

		[PropertyHidden]
		public bool ShowFormattingOptions
		{
			// The number formatting properties below are hidden unless the label is bound and has
			// a data name.
			get
			{
				return DataNameRequired && DataNameIsSet;
			}
		}

		[WritableValue]
		[PropertyHiddenByValue("ShowFormattingOptions", false, true)]
		[PropertyClassification(50, "Format As Number", new string[] { "Data" })]
		public bool FormatAsNumber
		{
			get
			{
				return this.formatAsNumber;
			}
			set
			{
				// Notifies only on a real change, so assigning the same value raises no event.
				if (this.formatAsNumber != value)
				{
					this.formatAsNumber = value;
					OnPropertyChanged("FormatAsNumber");
				}
			}
		}

		[WritableValue]
		[PropertyClassification(51, "Format", new string[] { "Data" })]
		[PropertyHiddenByValue("ShowFormattingOptions", false, true)]
		[PropertyHiddenByValue("FormatAsNumber", true, false)]
		public NumberFormatOptions FormatOptions
		{
			get
			{
				return this.formatOptions;
			}
			set
			{
				if (this.formatOptions != value)
				{
					this.formatOptions = value;
					OnPropertyChanged("FormatOptions");
				}
			}
		}

		private NumberFormatOptions formatOptions;
		/// <summary>
		/// The null in these three fields means "not chosen yet", and their getters then fall back
		/// to CultureInfo.CurrentUICulture.
		/// </summary>
		private int? decimalDigits;
		private bool? useNumberGroupSeparator;
		private string numberGroupSeparator;
		private bool formatAsNumber;

		[WritableValue]
		[PropertyClassification(52, "Decimal Digits", new string[] { "Data" })]
		[PropertyHiddenByValue("FormatAsNumber", true, false)]
		[PropertyHiddenByValue("ShowFormattingOptions", false, true)]
		[PropertyHiddenByValue("FormatOptions", NumberFormatOptions.Currency, true)]
		public int DecimalDigits
		{
			get
			{
				// Until a value is assigned, this reports the UI culture's default; under en-US
				// that is 2.
				if (!decimalDigits.HasValue)
					return CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalDigits;

				return decimalDigits.GetValueOrDefault();
			}
			set
			{
				if (this.decimalDigits != value)
				{
					this.decimalDigits = value;
					OnPropertyChanged("DecimalDigits");
				}
			}
		}

		[WritableValue]
		[PropertyClassification(53, "Show Number Group Separator", new string[] { "Data" })]
		[PropertyHiddenByValue("FormatAsNumber", true, false)]
		[PropertyHiddenByValue("ShowFormattingOptions", false, true)]
		[PropertyHiddenByValue("FormatOptions", NumberFormatOptions.Currency, true)]
		public bool UseNumberGroupSeparator
		{
			get
			{
				// When unset, this is true whenever the UI culture defines a non-empty group
				// separator.
				if (!useNumberGroupSeparator.HasValue)
					return !string.IsNullOrEmpty(CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator);

				return useNumberGroupSeparator.GetValueOrDefault();
			}
			set
			{
				this.useNumberGroupSeparator = value;
				OnPropertyChanged("UseNumberGroupSeparator");
			}
		}

		[WritableValue]
		[PropertyClassification(54, "Number Group Separator", new string[] { "Data" })]
		[PropertyHiddenByValue("FormatAsNumber", true, false)]
		[PropertyHiddenByValue("ShowFormattingOptions", false, true)]
		[PropertyHiddenByValue("FormatOptions", NumberFormatOptions.Currency, true)]
		[PropertyHiddenByValue("UseNumberGroupSeparator", false, true)]
		public string NumberGroupSeparator
		{
			get
			{
				// Only null falls back to the culture. An empty string is kept and returned as an
				// explicit choice.
				if (this.numberGroupSeparator == null)
					return CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator;

				return this.numberGroupSeparator;
			}
			set
			{
				this.numberGroupSeparator = value;
				OnPropertyChanged("NumberGroupSeparator");
			}
		}

		#endregion

		/// <summary>
		/// A key that is missing leaves ControlData unchanged and sets the return value to an empty
		/// string. A null value becomes an empty string. Unparsable numbers pass through as their
		/// raw text.
		/// </summary>
		public void ConsumeData(IDictionary<string, object> data)
		{
			if (data.ContainsKey(DataName))
			{
				var dataValue = data[DataName];
				string output = (dataValue ?? string.Empty).ToString();
				if (FormatAsNumber)
				{
					decimal decimalValue;
					// decimal.TryParse uses the current culture, so "1234.5" parses under en-US
					// while "abc" fails and output keeps the raw text.
					if (decimal.TryParse((dataValue ?? string.Empty).ToString(), out decimalValue))
					{
						// Digit and separator overrides apply only for the Number option. Any
						// other option formats with the user culture's own number settings.
						var info = UserSpecificCache.GetUserCulture();

						if (FormatOptions == NumberFormatOptions.Number)
						{
							info.NumberFormat.NumberDecimalDigits = DecimalDigits;
							info.NumberFormat.NumberGroupSeparator = UseNumberGroupSeparator ? NumberGroupSeparator : string.Empty;
						}

						// Worked example: with 1234.5, two decimal digits and a "," separator, the
						// "N" format gives "1,234.50". With UseNumberGroupSeparator false, the
						// separator is empty and the result is "1234.50".
						output = decimalValue.ToString("N", info);
					}
				}
				ConsumeDataReturnValue = output;
				ControlData = ConsumeDataReturnValue;
			}
			else
			{
				ConsumeDataReturnValue = string.Empty;
			}
		}


		/// <summary>
		/// Declares one string input named after the data name, but only while the label is bound
		/// and the name is non-empty. Otherwise it returns null.
		/// </summary>
		public DataDescription[] InputData
		{
			get
			{
				if (DataNameRequired && !string.IsNullOrEmpty(DataName))
				{
					return new DataDescription[] { new DataDescription(new DecisionsNativeType(typeof(string)), dataName, false, false, true) };
				}
				return null;
			}
		}
	}
	#endregion

	#region SilverLinkList
	/// <summary>
	/// An output-only list that always reports single selection. It places the selected item's
	/// value into the data only for its own outcome path.
	/// </summary>
	public class SilverLinkList : ListBase<object>, IReadComplete, ISilverFormOutcomePathProvider
	{

		private bool showLinks = true;
		private string linkTitle = "Select";
		/// <summary>
		/// These three fields hold values read under legacy keys. Null means the key was absent,
		/// and ReadComplete applies only the non-null ones.
		/// </summary>
		private string[] oldItems = null;
		private string oldInputDataName = null;
		private string oldSelectedItemDataName = null;
		private bool transparentBackground = true;
		private bool noBorder = true;
		private double borderThicknessValue = 1;
		private Decisions.Silverlight.UI.Utilities.LabelAttributes labelAttributes;

		private string outcomePathName;
		private bool richTextFormatting;

		/// <summary>
		/// Runs after the base read. A stored null under "Datas" is turned into an empty array so
		/// that ReadComplete still treats it as present and clears Items.
		/// </summary>
		public override void Read(ReadStream stream)
		{
			base.Read(stream);
			if (stream.ContainsValue("Datas"))
			{
				// intercept old values that were affected by the big ListBase class update
				string[] oldDatas = stream.GetValue<string[]>("Datas", null);
				if (oldDatas == null)
					oldDatas = new string[0];
				oldItems = oldDatas;
			}
			if (stream.ContainsValue("DataName"))
			{
				// The current property value is passed as the fallback to GetValue.
				oldInputDataName = stream.GetValue<string>("DataName", this.InputDataName);
			}
			if (stream.ContainsValue("SelectedItemsDataName"))
			{
				oldSelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName", this.SelectedItemDataName);
			}

		}
		void IReadComplete.ReadComplete()
		{
			bool someOldValue = false;
			if (oldItems != null)
			{
				Items = oldItems;
				someOldValue = true;
			}
			if (oldInputDataName != null)
			{
				InputDataName = oldInputDataName;
				someOldValue = true;
			}
			if (oldSelectedItemDataName != null)
			{
				SelectedItemDataName = oldSelectedItemDataName;
				someOldValue = true;
			}

			// When legacy values were applied and no item type was set, the list gets a string
			// item type.
			if (someOldValue && Type == null)
				Type = new DecisionsNativeType(typeof(string));

			OptionalOnOutputs = new string[0];
			if (string.IsNullOrWhiteSpace(outcomePathName))
				RequiredOnOutputs = new string[0];
			else
				RequiredOnOutputs = new string[] { outcomePathName };
		}

		public override OutputSelectionType GetOutputType()
		{
			return OutputSelectionType.SingleSelect;
		}

		[PropertyHidden]
		public override string[] RequiredOnOutputs
		{
			get
			{
				return string.IsNullOrWhiteSpace(OutcomePathName) ? new string[0] : new string[] { OutcomePathName };
			}
			set
			{

			}
		}

		[PropertyHidden]
		public override string[] OptionalOnOutputs
		{
			get
			{
				return new string[0];
			}
			set
			{

			}
		}

		[PropertyHidden]
		public override string[] NotUsedOnOutputs
		{
			get
			{
				return base.NotUsedOnOutputs;
			}
			set
			{
				base.NotUsedOnOutputs = value;
			}
		}

		[PropertyHidden]
		public override bool OutputOnly
		{
			// Fixed at true, and the setter ignores assignments.
			get
			{
				return true;
			}
			set
			{

			}
		}

		[PropertyHidden]
		public override bool StaticDefaultItem
		{
			// Fixed at false, and the setter ignores assignments.
			get
			{
				return false;
			}
			set
			{

			}
		}

		[PropertyClassification(4, "Outcome Path Name", new string[] { "Data" })]
		[OutcomePathNameValidation]
		[WritableValue]
		public string OutcomePathName
		{
			get
			{
				return outcomePathName;
			}
			set
			{
				// RequiredOnOutputs is passed as a second property name because its getter is
				// derived from this value.
				this.ChangeProperty(ref outcomePathName, value, "OutcomePathName", "RequiredOnOutputs");
			}
		}

		[WritableValue]
		[PropertyClassification(10, "Show Links", new string[] { "Data" })]
		public bool ShowLinks
		{
			get
			{
				return showLinks;
			}
			set
			{
				showLinks = value;
				OnPropertyChanged("ShowLinks");
			}
		}

		[WritableValue]
		[PropertyClassification(11, "Link Title", new string[] { "Data" })]
		[PropertyHiddenByValue("ShowLinks", true, false)]
		public string LinkTitle
		{
			get
			{
				return linkTitle;
			}
			set
			{
				linkTitle = value;
				OnPropertyChanged("LinkTitle");
			}
		}

		[PropertyClassification(12, "Rich Text Formatting", new string[] { "Data" })]
		[WritableValue]
		public bool RichTextFormatting
		{
			get
			{
				return richTextFormatting;
			}
			set
			{
				richTextFormatting = value;
				OnPropertyChanged("RichTextFormatting");
			}
		}

		[WritableValue, PropertyClassification(0, "Transparent", new string[] { "View", "Background" })]
		public bool TransparentBackground
		{
			get
			{
				return transparentBackground;
			}
			set
			{
				transparentBackground = value;
				OnPropertyChanged("TransparentBackground");
			}
		}
		[WritableValue, PropertyClassification(1, "No Border", new string[] { "View", "Border" })]
		public bool NoBorder
		{
			get
			{
				return noBorder;
			}
			set
			{
				noBorder = value;
				OnPropertyChanged("NoBorder");
			}
		}

		[WritableValue, PropertyClassification(2, "Border Thickness", new string[] { "View", "Border" })]
		[PropertyHiddenByValue("NoBorder", true, true)]
		public double BorderThicknessValue
		{
			get
			{
				return borderThicknessValue;
			}
			set
			{
				borderThicknessValue = value;
				OnPropertyChanged("BorderThicknessValue");
			}
		}

		[PropertyClassification(2, "Label attributes", new string[] { "Common" })]
		[WritableValue]
		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public Decisions.Silverlight.UI.Utilities.LabelAttributes LabelAttributes
		{
			get
			{
				return labelAttributes;
			}
			set
			{
				labelAttributes = value;
				OnPropertyChanged("LabelAttributes");
			}
		}
		public string[] PossibleOutcomeNames
		{
			get
			{
				// Null or empty gives no outcomes. Otherwise the single outcome path name is
				// listed.
				if (string.IsNullOrEmpty(OutcomePathName))
					return new string[0];
				else
					return new string[] { OutcomePathName };
			}
		}

		public override void SetSelectedItems(Tuple<string, object>[] items)
		{
		}

		/// <summary>
		/// First records the first value from GetValue, or null if there is none, as the selected
		/// item. The dictionary is filled only when outcomePath equals OutcomePathName,
		/// SelectedItemDataName is not blank and there is a selection. For example, on the matching
		/// path with the selection ("A", obj), the result maps SelectedItemDataName to obj. Any
		/// other path returns an empty dictionary.
		/// </summary>
		public override System.Collections.Generic.Dictionary<string, object> ProduceData(string outcomePath)
		{
			TypedContent.SelectedItem = GetValue().Length == 0 ? null : GetValue()[0];
			Dictionary<string, object> values = new Dictionary<string, object>();
			if (outcomePath == OutcomePathName && !string.IsNullOrWhiteSpace(SelectedItemDataName) && TypedContent.SelectedItem != null)
			{
				values[SelectedItemDataName] = TypedContent.SelectedItem.Item2;
			}
			return values;
		}
	}
	#endregion

	#region SilverList
	/// <summary>
	/// A list whose output selection type comes from the designer property, defaulting to
	/// SingleSelect.
	/// </summary>
	public sealed class SilverList : ListBase<object>
	{

		[WritableValue]
		[PropertyClassification(0, "Output Type", new string[] { "Output Data" })]
		public OutputSelectionType OutputType
		{
			get
			{
				return outputType;
			}
			set
			{
				outputType = value;
				OnPropertyChanged("OutputType");
			}
		}

		private OutputSelectionType outputType = OutputSelectionType.SingleSelect;
		private Decisions.Silverlight.UI.Utilities.LabelAttributes labelAttributes;

		public override void Read(ReadStream stream)
		{
			// A value stored under the legacy key "SelectedItemsDataName" replaces whatever the
			// base read set for SelectedItemDataName.
			base.Read(stream);
			if (stream.ContainsValue("SelectedItemsDataName"))
			{
				SelectedItemDataName = stream.GetValue<string>("SelectedItemsDataName");
			}
		}

		[Obsolete("Please use ListBase<T>.SelectedItemDataName instead.", false)]
		[PropertyHidden]
		public string SelectedItemsDataName
		{
			get
			{
				return this.SelectedItemDataName;
			}
			set
			{
				SelectedItemDataName = value;
			}
		}


		[PropertyClassification(2, "Label attributes", new string[] { "Common" })]
		[WritableValue]
		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		public Decisions.Silverlight.UI.Utilities.LabelAttributes LabelAttributes
		{
			get
			{
				return labelAttributes;
			}
			set
			{
				labelAttributes = value;
				OnPropertyChanged("LabelAttributes");
			}
		}

		/// <summary>
		/// Return the outcome type for this component
		/// </summary>
		public override OutputSelectionType GetOutputType()
		{
			return this.OutputType;
		}
	}
	#endregion

	#region SilverMaskedTextBox
	/// <summary>
	/// A text input whose accepted content is chosen by TextType. It also has an optional custom
	/// mask, and a fixed default text that is kept only while StaticInput is true.
	/// </summary>
	public class SilverMaskedTextBox : DataContentBase<object, string>
	{
		private bool staticinput;
		private TextType textType;
		private string customRegex;
		private int maximumNumber;

		[WritableValue]
		[PropertyClassification(4, "Value Type", new string[] { "Data" })]
		public TextType TextType
		{
			get
			{
				return textType;
			}
			set
			{
				textType = value;
				OnPropertyChanged("TextType");
			}
		}

		/// <summary>
		/// The mask is shown in the designer only when TextType is Custom.
		/// </summary>
		[PropertyHiddenByValue("TextType", TextType.Custom, false)]
		[PropertyClassification(5, "Custom Mask", new string[] { "Data" })]
		[WritableValue]
		public string CustomRegex
		{
			get
			{
				return customRegex;
			}
			set
			{
				customRegex = value;
				OnPropertyChanged("CustomRegex");
			}
		}

		[WritableValue]
		[PropertyClassification(6, "Static Input", new string[] { "Data" })]
		public override bool StaticInput
		{
			get
			{
				return staticinput;
			}
			set
			{
				staticinput = value;
				OnPropertyChanged("StaticInput");
			}
		}

		[PropertyHiddenByValue("StaticInput", true, false)]
		[PropertyClassification(7, "Text", new string[] { "Data" })]
		[WritableValue]
		public string Text
		{
			get
			{
				return DefaultValue ?? string.Empty;
			}
			// Order matters: assigning Text while StaticInput is false stores an empty string, so
			// StaticInput must be true first for the text to be kept.
			set
			{
				if (!StaticInput)
				{
					DefaultValue = string.Empty;
				}
				else
				{
					DefaultValue = value;
				}
				OnPropertyChanged("Text");
			}
		}

		[WritableValue, PropertyHidden]
		public override string DefaultValue
		{
			get
			{
				return base.DefaultValue;
			}
			// Null is normalized to empty, so a stored default is never null once it has been
			// assigned.
			set
			{
				base.DefaultValue = value ?? string.Empty;
			}
		}

		[WritableValue]
		[PropertyClassification(7, "Maximum Length", new string[] { "File Data" })]
		public int MaximumNumber
		{
			// A stored value of 0 means unset and reports Maximum_Length, which is 65535. Any
			// other value, negative ones included, is returned as stored.
			get
			{
				if (maximumNumber == 0)
					return Maximum_Length;
				else
					return maximumNumber;
			}
			set
			{
				maximumNumber = value;
				OnPropertyChanged("MaximumNumber");
			}
		}


		public const int Minimum_Length = 0;
		/// <summary>
		/// This is the value MaximumNumber reports while no length has been set.
		/// </summary>
		public const int Maximum_Length = 65535;

		protected override string GetValue()
		{
			return "";
		}
		protected override void SetValue(string value)
		{
		}
	}
	#endregion
}
