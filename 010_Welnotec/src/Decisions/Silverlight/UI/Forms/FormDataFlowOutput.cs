/*
 * Describes one output of a form data flow for a property grid. It shows the name, type and list
 * flag read-only under Information, keeps a hidden CanBeNull flag, and puts an Ignore switch and a
 * form data name under Behaviour. Only Ignore and FormDataName raise PropertyChanged, and only
 * when the new value differs, so assigning the same value twice gives one event. FormDataName's
 * visibility is tied to Ignore being true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Decisions.Silverlight.UI.Forms
{
	[Writable]
	[CategoryClassification(10, new string[]{"Information"})]
	[CategoryClassification(20, new string[]{"Behaviour"})]
	public class FormDataFlowOutput : INotifyPropertyChanged
	{
		DecisionsType type;
		[ReadonlyEditor]
		[PropertyClassification(20, "Output Type", new string[]{"Information"})]
		[WritableValue]
		public DecisionsType OutputType
		{
			get
			{
				return type;
			}
			set
			{
				type = value;
			}
		}
		string name;
		[PropertyClassification(10, "Output Name", new string[]{"Information"})]
		[WritableValue]
		[ReadonlyEditor]
		public string OutputName
		{
			get
			{
				return name;
			}
			set
			{
				name = value;
			}
		}

		bool isList;
		[ReadonlyEditor]
		[WritableValue]
		[PropertyClassification(30, "Is List", new string[]{"Information"})]
		public bool IsList
		{
			get
			{
				return isList;
			}
			set
			{
				isList = value;
			}
		}
		bool canBeNull;
		[PropertyHidden]
		[WritableValue]
		public bool CanBeNull
		{
			get
			{
				return canBeNull;
			}
			set
			{
				canBeNull = value;
			}
		}
		bool ignore = false;
		[PropertyClassification(10, "Ignore Output", new string[]{"Behaviour"})]
		[WritableValue]
		public bool Ignore
		{
			get
			{
				return ignore;
			}
			set
			{
				// Equality guard: setting Ignore from false to true raises one event, and setting
				// true again raises none.
				if (ignore == value)
					return;

				ignore = value;
				OnPropertyChanged("Ignore");
			}
		}
		string formDataName;
		[PropertyClassification(20, "Form Data Name", new string[]{"Behaviour"})]
		[WritableValue]
		[PropertyHiddenByValue("Ignore", true, true)]
		public string FormDataName
		{
			get
			{
				return formDataName;
			}
			set
			{
				// String == compares contents, so an equal but distinct string instance raises no
				// event, while changing null to an empty string does.
				if (formDataName == value)
					return;

				formDataName = value;
				OnPropertyChanged("FormDataName");
			}
		}
		public event PropertyChangedEventHandler PropertyChanged;

		void OnPropertyChanged(string propertyName)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
