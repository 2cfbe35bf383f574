/*
 * Describes one named flow input for a tile label and where its value comes from on the form. The
 * designer fills DataType, DataName, DataIsList and DataCanBeNull, usually through the Data
 * property, which packs and unpacks them as one DataDescription; InputName and InputIsList show
 * that description read-only. FormDataName names the form data entry whose value is passed in, and
 * GetValue looks it up when the owning component runs its flow. Property changes are announced
 * through PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using TorveNor.Data.ORMapper;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.Utilities.validation.Rules;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.Flow.Mapping;

namespace Welnotec.Components
{
	[Writable]
	public class SilverLabelInputData : INotifyPropertyChanged
	{
		/// <summary>
		/// Key into the form data dictionary that GetValue reads; null until a value is chosen.
		/// </summary>
		private string formDataName;

		public SilverLabelInputData()
		{
		}

		[WritableValue]
		[PropertyHidden]
		public DecisionsType DataType
        {
            get;
            set;
        }

		[WritableValue]
		[PropertyHidden]
		public string DataName
		{
			get;
			set;
		}

		[WritableValue]
		[PropertyHidden]
		public bool DataIsList
		{
			get;
			set;
		}

        [PropertyHidden]
        [WritableValue]
        public bool DataCanBeNull
        {
            get;
            set;
        }

		[PropertyHidden]
		public DataDescription Data
		{
			get
			{
				// A description exists only once a type is set; with DataType null the other three
				// fields are ignored and null is returned. Each read builds a new DataDescription,
				// with false as its last argument.
				if (this.DataType == null)
					return null;
				else
					return new DataDescription(this.DataType, this.DataName, this.DataIsList, this.DataCanBeNull, false);
			}
			set
			{
				// A null value clears all four fields: name and type to null, both flags to false.
				this.DataType = value == null ? null : value.Type;
				this.DataName = value == null ? null : value.Name;
				this.DataIsList = value != null && value.IsList;
				this.DataCanBeNull = value != null && value.CanBeNull;
				// InputName is computed from DataName, so its change is the one announced here.
				this.OnPropertyChanged("InputName");
			}
		}

		[PropertyClassification(1, "Flow Input Name", new string[] {"Flow Input"})]
		[ReadonlyEditor]
		public string InputName
		{	
			get
			{
				// Blank or whitespace names show as "[not set]", and this text is also the input
				// name sent to the flow.
				return String.IsNullOrWhiteSpace(this.DataName) ? "[not set]" : this.DataName;
			}
			// Assignments are discarded; the value always derives from DataName.
			set
			{}
		}

		[ReadonlyEditor]
		[PropertyClassification(2, "Is List", new string[] {"Flow Input"})]
		public bool InputIsList
		{
			get
			{
				return this.DataIsList;
			}
			set
			{}
		}

		[PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleDataSelectorEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[PropertyClassification(3, "Form Data", new String[] {"Source"})]
		[WritableValue]
		public string FormDataName
		{
			get
			{ 
				return this.formDataName; 
			}
			set 
			{
				// Assigning the same value returns early, so no PropertyChanged event is raised.
				if (this.formDataName == value)
					return;
				this.formDataName = value; 
				OnPropertyChanged("FormDataName"); 
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(String propertyName)
		{
			if (this.PropertyChanged != null)
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}

		public override String ToString()
		{
	       	return String.Format("{0}", this.InputName);
		}

        #region Execution

        public object GetValue(Dictionary<String, object> CurrentFormData, Dictionary<String, object> FormData, String currentTypedInText)
        {
			// Only FormData is consulted; a null dictionary, a blank FormDataName or a missing key
			// all give null rather than throwing.
			if (FormData != null && !String.IsNullOrWhiteSpace(this.formDataName) && FormData.ContainsKey(this.formDataName))
				return FormData[this.formDataName];
	
			return null;
		}
		#endregion
	}
}
