/*
 * Describes one flow input of a combo control and where its runtime value comes from. The input's
 * type, name, list flag and nullability flag are stored as four separately persisted values. Data
 * exposes them together, rebuilding a DataDescription on read and splitting one on write.
 * SourceType chooses typed text, a named form control or a named form input, and GetValue uses
 * that choice to pick from the text or the two dictionaries it is given. Changes are announced
 * through INotifyPropertyChanged so editors can refresh the displays that depend on them.
 */
using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using System.ComponentModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components
{
	[Writable]
	public class SilverComboInputData : INotifyPropertyChanged
	{
		private string formDataName;
		private string formInputName;
		private DecisionsType dataType;
		private string dataName;
		private bool dataIsList;
		private bool dataCanBeNull;
		/// <summary>
		/// New instances default to typed-in text, so GetValue returns the passed text until
		/// SourceType is changed.
		/// </summary>
		private SilverComboInputDataType sourceType = SilverComboInputDataType.TypedInText;

		public SilverComboInputData() { }

		[WritableValue]
		[PropertyHidden]
		public DecisionsType DataType
		{
			get { return dataType; }
			set { this.dataType = value; }
		}

		[WritableValue]
		[PropertyHidden]
		public string DataName
		{
			get { return dataName; }
			set { this.dataName = value; }
		}

		[WritableValue]
		[PropertyHidden]
		public bool DataIsList
		{
			get { return dataIsList; }
			set { this.dataIsList = value; }
		}

		[WritableValue]
		[PropertyHidden]
		public bool DataCanBeNull
		{
			get { return dataCanBeNull; }
			set { this.dataCanBeNull = value; }
		}

		[PropertyHidden]
		public DataDescription Data
		{
			// No DataDescription is built while DataType is null, so a name or flags set without a
			// type still read back as null; the last constructor argument is always false.
			get { return (DataType == null ? null : new DataDescription(DataType, DataName, DataIsList, DataCanBeNull, false)); }
			set
			{
				// A null value clears the type and name and sets both flags to false. Only
				// InputName is announced, because it is the display derived from DataName.
				DataType = value == null ? null : value.Type;
				DataName = value == null ? null : value.Name;
				DataIsList = value != null && value.IsList;
				DataCanBeNull = value != null && value.CanBeNull;
				OnPropertyChanged("InputName");
			}
		}

		[ReadonlyEditor]
		[PropertyClassification(10, "Flow Input Name", new string[] { "Flow Input" })]
		public string InputName
		{
			// A blank or whitespace name displays as "[not set]".
			get { return (String.IsNullOrWhiteSpace(DataName) ? "[not set]" : DataName); }
			// The setter is empty, so the shown value always stays derived from DataName and
			// assigning to it has no effect.
			set { }
		}

		[PropertyClassification(20, "Is List", new string[] { "Flow Input" })]
		[ReadonlyEditor]
		public bool InputIsList
		{
			get { return DataIsList; }
			set { }
		}


		#region Source
		[PropertyClassification(10, "Source Type", new string[] { "Source" })]
		[WritableValue()]
		public SilverComboInputDataType SourceType
		{
			get { return sourceType; }
			set
			{
				// Assigning the current value returns early, so no change events fire.
				if (sourceType == value)
					return;
				sourceType = value;
				OnPropertyChanged("SourceType");
				OnPropertyChanged("HideFormData");
			}
		}

		[PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleDataSelectorEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PropertyClassification(20, "Form Data", new string[] { "Source" })]
		[PropertyHiddenByValue("SourceType", SilverComboInputDataType.FormControl, false)]
		[WritableValue()]
		public string FormDataName
		{
			get { return formDataName; }
			set
			{
				if (formDataName == value)
					return;
                    this.formDataName = value;
                OnPropertyChanged("FormDataName");
			}
		}

		[PropertyHiddenByValue("SourceType", SilverComboInputDataType.FormInput, false)]
		[PropertyClassification(20, "Form Input", new string[] { "Source" })]
		[WritableValue()]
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

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        public override string ToString()
        {
            // For example, an unnamed input with the default source reads "[not set] -
            // TypedInText".
            return string.Format(@"{0} - {1}", InputName, SourceType);
        }


        /// <summary>
        /// Returns typed text, form control data or form input data depending on SourceType.
        /// Returns null when the needed dictionary or name is missing, or when a form control or
        /// form input name is not in its dictionary.
        /// </summary>
        public object GetValue(Dictionary<string, object> CurrentFormData, Dictionary<string, object> FormData, string currentTypedInText)
        {
            // Example: with SourceType FormInput, formInputName "x" and CurrentFormData {"x": 5},
            // the result is 5 and FormData is not consulted. With TypedInText the text is returned
            // as given, even when it is null.
            if (sourceType == SilverComboInputDataType.TypedInText) return currentTypedInText;
            else if (sourceType == SilverComboInputDataType.FormControl && FormData != null && !string.IsNullOrWhiteSpace(formDataName) && FormData.ContainsKey(formDataName))
            {
                return FormData[formDataName];
            }
            else if (sourceType == SilverComboInputDataType.FormInput && CurrentFormData != null && !string.IsNullOrWhiteSpace(formInputName) && CurrentFormData.ContainsKey(formInputName))
            {
                return CurrentFormData[formInputName];
            }

            return null;
        }
	}
}
