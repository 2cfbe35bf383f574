/*
 * A list component whose items come from a static list, a named data value or a flow. The choice
 * is held in ListInputSource as a string matching a ListInputTypeSource name, and most designer
 * properties are shown or hidden by it. In flow mode, FormDataChanged reruns PerformFlowSearch
 * when a changed data path matches the FormDataName of an input marked FormControl. Each
 * SilverComboInputData entry resolves one flow input from typed text, form data or current form
 * inputs. GetElementUsages reports the chosen flow.
 */
namespace Welnotec.Components
{
    using Decisions.Silverlight.UI.Core;
    using Decisions.Silverlight.UI.Utilities;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Flow;
    using TorveNor.Design.Flow.Mapping;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Model.ORM;
    using TorveNor.Model.ORM.Standards;
    using TorveNor.ServiceLayer.Services.ConfigurationStorage;
    using TorveNor.Utilities.validation.Rules;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SilverCombo : ListBase<object>, IDataDependentComponent, TorveNor.Design.IElementLinkProvider
    {
        private string listInputSource;
        private SilverComboInputData[] flowInputData = null;
        private bool keepSelected = false;
        private string flowOutputDataName;
        private string flowId;
        private LabelAttributes labelAttributes;

        // Data Dependent Component
        public DataDependentComponentHelper Data { get; set; }

        /// <summary>
        /// Set to true right before FormDataChanged starts a flow search; nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool runFormDataChanged;
        public bool RunFormDataChanged
        {
            get { return runFormDataChanged; }
            set { runFormDataChanged = value; }
        }
        public object FormDataChangedParameter { get; set; }

        /// <summary>
        /// Example: with dataPaths {"Customer"} and one FormControl input whose FormDataName is
        /// "Customer", a flow search runs. With only TypedInText or FormInput inputs, nothing
        /// happens.
        /// </summary>
        public void FormDataChanged(string[] dataPaths)
        {
            // A null list is treated as empty so the Contains checks below cannot throw.
            dataPaths = dataPaths ?? new string[0];

            // if form data is used, run again.
            if (IsFlowListInput)
            {
                SilverComboInputData[] flowData = this.FlowInputData ?? new SilverComboInputData[0];
                foreach (SilverComboInputData item in flowData)
                {
					// The break limits each call to one search, even when several inputs match the
					// changed paths.
					if (item.SourceType == SilverComboInputDataType.FormControl && dataPaths.Contains(item.FormDataName))
					{
						this.RunFormDataChanged = true;
						// The typed text is passed as an empty string, so TypedInText inputs
						// resolve to "" in this search.
						this.PerformFlowSearch("", Data.CurrentFormData, Data.FormData);
						break;
					}
                }
            }
        }

        public override void Read(TorveNor.Design.ConfigurationStorage.ReadStream stream)
        {
            base.Read(stream);
            // A value found under the obsolete property's "DataName" key is copied into
            // SelectedItemDataName after the base read.
            if (stream.ContainsValue("DataName"))
            {
                this.SelectedItemDataName = stream.GetValue<string>("DataName");
            }
        }

        [PropertyHidden]
        [Obsolete("Please use ListBase<T>.SelectedItemDataName instead.")]
        public string DataName
        {
            get { return SelectedItemDataName; }
            set { SelectedItemDataName = value; }
        }

        /// <summary>
        /// True only when ListInputSource equals the Flow enum name exactly; null or any other
        /// string yields false.
        /// </summary>
        private bool IsFlowListInput { get { return ListInputSource == Welnotec.Components.ListInputTypeSource.Flow.ToString(); } }

        [RequiredProperty("You must select a list input source.")]
        [WritableValue]
        [PropertyClassification(2, "List Input Source", new string[] { "Input Data" })]
        [SelectStringEditor("InputTypeList", SelectStringEditorType.DropdownList, true)]
        public string ListInputSource
        {
            get { return listInputSource; }
            // StaticListItems and StaticDefaultItem are named along with ListInputSource, since
            // StaticListItems is computed from this value.
            set { ChangeProperty(ref listInputSource, value, "ListInputSource", "StaticListItems", "StaticDefaultItem"); }
        }

        /// <summary>
        /// Supplies the choices for the ListInputSource dropdown, whose editor attribute names this
        /// property.
        /// </summary>
        [PropertyHidden]
        public string[] InputTypeList
        {
            get
            {
                return GetListInputSource();
            }

        }

        /// <summary>
        /// Overridden only to attach designer attributes; the value stays in the base class, and
        /// the field is shown for the "DataName" source.
        /// </summary>
        [PropertyClassification(0, "List Items DataName", new string[] { "Input Data" })]
        [WritableValue]
        [PropertyHiddenByValue("ListInputSource", "DataName", false)] // show when datasource is datasource
        public override string InputDataName
        {
            get
            {
                return base.InputDataName;
            }
            set
            {
                base.InputDataName = value;
            }
        }

        /// <summary>
        /// Shown only for the "Static" source; storage stays in the base class.
        /// </summary>
        [PropertyHiddenByValue("ListInputSource", "Static", false)] // show when datasource is static.
        [PropertyClassification(3, "List Items", new string[] { "Input Data" })]
        [WritableValue]
        public override string[] Items
        {
            get
            {
                return base.Items;
            }
            set
            {
                base.Items = value;
            }
        }

        /// <summary>
        /// Hidden when ShowDisplayMember is false or the source is "Static"; the choices come from
        /// the Fields property.
        /// </summary>
        [SelectStringEditor("Fields", SelectStringEditorType.DropdownList, true)]
        [PropertyHiddenByValue("ShowDisplayMember", false, true)]
        [PropertyHiddenByValue("ListInputSource", "Static", true)]
        [PropertyClassification(1, "Display Field", new string[] { "Input Data" })]
        [WritableValue]
        public override string DisplayField
        {
            get
            {
                return base.DisplayField;
            }

            set
            {
                base.DisplayField = value;
            }
        }

        [PropertyHiddenByValue("ListInputSource", "Flow", false)]
        [WritableValue]
        [PropertyClassification(2, "Flow Output DataName", new string[] { "Input Data" })]
        public string FlowOutputDataName
        {
            get { return this.flowOutputDataName; }
            set { this.ChangeProperty(ref this.flowOutputDataName, value, "FlowOutputDataName"); }
        }

        [WritableValue]
        [ElementRegistrationPickerEditor(new[] { ElementType.Flow })]
        [PropertyHiddenByValue("ListInputSource", "Flow", false)]
        [PropertyClassification(3, "Flow ID", new string[] { "Input Data" })]
        public string FlowId
        {
            get { return this.flowId; }
            set { this.ChangeProperty(ref this.flowId, value, "FlowId"); }
        }

        [PropertyHidden]
        public override bool StaticListItems
        {
            get
            {
                return ListInputSource == Welnotec.Components.ListInputTypeSource.Static.ToString();
            }

            set
            {
                // Setting true switches the source to Static. Setting false is ignored, so the
                // source stays as it was; for example, Flow stays Flow.
                if (value)
                    ListInputSource = Welnotec.Components.ListInputTypeSource.Static.ToString();
            }
        }

        /// <summary>
        /// Builds the source options in display order: ["DataName", "Flow"] when
        /// HideStaticListItems is true, otherwise ["Static", "DataName", "Flow"].
        /// </summary>
        private string[] GetListInputSource()
        {
            var data = new System.Collections.Generic.List<string>();
            if (this.HideStaticListItems)
            {
                data.Add(Welnotec.Components.ListInputTypeSource.DataName.ToString());
                data.Add(Welnotec.Components.ListInputTypeSource.Flow.ToString());
            }
            else
            {
                data.Add(Welnotec.Components.ListInputTypeSource.Static.ToString());
                data.Add(Welnotec.Components.ListInputTypeSource.DataName.ToString());
                data.Add(Welnotec.Components.ListInputTypeSource.Flow.ToString());
            }
            return data.ToArray();
        }

        [WritableValue]
        [PropertyClassification(4, "Flow Input Data", new string[] { "Input Data" })]
        [ArrayTypeEditor(true, true, false, true, TorveNor.Design.Properties.ArraySortOrder.Undefined)]
        [PropertyHiddenByValue("ListInputSource", "Flow", false)]
        public SilverComboInputData[] FlowInputData
        {
            // A null backing field is reported as an empty array, so callers can enumerate without
            // a null check.
            get { return this.flowInputData ?? new SilverComboInputData[0]; }
            set
            {
                this.flowInputData = value;
                OnPropertyChanged("FlowInputData");
            }
        }

        [PropertyHidden]
        public override bool SupportsValidationRules
        {
            get
            {
                return true;
            }
        }

        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get { return labelAttributes; }
            set { labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
             }
        }

        [PropertyClassification(10, "Allow Item Outside List", new string[] { "Common", "Behaviour" })]
        [WritableValue]
        public bool KeepSelectedOnSourceChanged
        {
            get { return this.keepSelected; }
            set { this.ChangeProperty(ref this.keepSelected, value, "KeepSelectedOnSourceChanged"); }
        }

        /// <summary>
        /// Returns one usage with role "Data Flow" pointing at FlowId when FlowId has
        /// non-whitespace text. Otherwise it returns null rather than an empty array, so callers
        /// must check for null.
        /// </summary>
        public TorveNor.Design.ElementUsageData[] GetElementUsages()
        {
            if (string.IsNullOrWhiteSpace(this.FlowId) == false)
            {
                return new TorveNor.Design.ElementUsageData[]
                {
                    new TorveNor.Design.ElementUsageData()
                    {
                        ToEntityId = this.FlowId,
                        Role = "Data Flow"
                    }
                };
            }

            return null;
        }
    }

	/// <summary>
	/// Describes one input passed to the combo's flow: which flow input it fills, stored as flat
	/// Data* values, and where its value comes from. Its own OnPropertyChanged raises
	/// PropertyChanged when the source settings change.
	/// </summary>
	[Writable]
	public class SilverComboInputData : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// New inputs default to typed-in text as their source.
		/// </summary>
		private SilverComboInputDataType sourceType = SilverComboInputDataType.TypedInText;
		private string formDataName;
		private string formInputName;

		/// <summary>
		/// Checks the source type in order and returns the first match. TypedInText returns the
		/// typed text as given, even null. FormControl reads FormData by FormDataName: with
		/// FormDataName "Amount" and FormData {"Amount": 5}, the result is 5. A missing dictionary,
		/// blank name or absent key falls through to null.
		/// </summary>
		public object GetValue(Dictionary<string, object> CurrentFormData, Dictionary<string, object> FormData, string currentTypedInText)
		{
			if (sourceType == SilverComboInputDataType.TypedInText)
				return currentTypedInText;
			else if (sourceType == SilverComboInputDataType.FormControl &&
				FormData != null &&
				!String.IsNullOrWhiteSpace(formDataName) &&
				FormData.ContainsKey(formDataName))
			{
				return FormData[formDataName];
			}
			else if (sourceType == SilverComboInputDataType.FormInput &&
				CurrentFormData != null &&
				!String.IsNullOrWhiteSpace(formInputName) &&
				CurrentFormData.ContainsKey(formInputName))
			{
				// Returns null when the form input name is blank or missing from CurrentFormData.
				return CurrentFormData[formInputName];
			}
			return null;
		}

		/// <summary>
		/// DataType, DataName, DataIsList and DataCanBeNull are the stored form of Data; Data
		/// itself is hidden and rebuilt from them.
		/// </summary>
		[PropertyHidden]
		[WritableValue]
		public DecisionsType DataType { get; set; }

		[PropertyHidden]
		[WritableValue]
		public string DataName { get; set; }

		[PropertyHidden]
		[WritableValue]
		public bool DataIsList { get; set; }

		[PropertyHidden]
		[WritableValue]
		public bool DataCanBeNull { get; set; }

		[PropertyHidden]
		public DataDescription Data
		{
			get
			{
				// With no DataType there is no description. Otherwise a new DataDescription is
				// built on each read, with its last argument always false.
				return DataType == null ? null : new DataDescription(DataType, DataName, DataIsList, DataCanBeNull, false);
			}
			set
			{
				// A null description clears all four stored values. The InputName notification
				// follows because InputName is derived from DataName.
				this.DataType = value == null ? null : value.Type;
				this.DataName = value == null ? null : value.Name;
				this.DataIsList = value != null && value.IsList;
				this.DataCanBeNull = value != null && value.CanBeNull;
				OnPropertyChanged("InputName");
			}
		}

		[PropertyClassification(10, "Flow Input Name", new string[] { "Flow Input" })]
		[ReadonlyEditor()]
		public string InputName
		{
			// A blank or whitespace-only name is shown as "[not set]"; assignments to this
			// property are discarded.
			get { return String.IsNullOrWhiteSpace(this.DataName) ? "[not set]" : this.DataName; }
			set { }
		}

		[PropertyClassification(20, "Is List", new string[] { "Flow Input" })]
		[ReadonlyEditor()]
		public bool InputIsList
		{
			get { return DataIsList; }
			set { }
		}

		[PropertyClassification(10, "Source Type", new string[] { "Source" })]
		[WritableValue]
		public SilverComboInputDataType SourceType
		{
			get { return sourceType; }
			set
			{
				// An unchanged value returns early; otherwise HideFormData is announced along with
				// SourceType.
				if (sourceType == value)
					return;

				sourceType = value;
				OnPropertyChanged("SourceType");
				OnPropertyChanged("HideFormData");
			}
		}

		/// <summary>
		/// This is the name SilverCombo.FormDataChanged compares with the changed data paths, and
		/// the key GetValue uses into FormData.
		/// </summary>
		[PropertyClassification(20, "Form Data", new string[] { "Source" })]
		[WritableValue]
		[PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleDataSelectorEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PropertyHiddenByValue("SourceType", SilverComboInputDataType.FormControl, false)]
		public string FormDataName
		{
			get { return formDataName; }
			set
			{
				if (formDataName == value)
					return;

				formDataName = value;
				OnPropertyChanged("FormDataName");
			}
		}

		/// <summary>
		/// Key into CurrentFormData when SourceType is FormInput; an unchanged assignment raises
		/// nothing.
		/// </summary>
		[PropertyClassification(20, "Form Input", new string[] { "Source" })]
		[WritableValue]
		[PropertyHiddenByValue("SourceType", SilverComboInputDataType.FormInput, false)]
		public string FormInputName
		{
			get { return formInputName; }
			set
			{
				if (formInputName == value)
					return;

				formInputName = value;
				OnPropertyChanged("FormInputName");
			}
		}

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		private void OnPropertyChanged(string propertyName)
		{
			// The handler is copied to a local first, so an unsubscribe between the null check and
			// the call cannot leave a null delegate to invoke.
			System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null) handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}

		public override string ToString()
		{
			// Example: with no DataName and the default source, this yields "[not set] -
			// TypedInText".
			return String.Format("{0} - {1}", this.InputName, this.SourceType);
		}
	}
}
