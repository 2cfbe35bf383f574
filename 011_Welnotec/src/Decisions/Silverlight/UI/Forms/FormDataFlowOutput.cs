/*
 * Describes one output of a form data flow for a property editor. OutputType, OutputName, IsList
 * and CanBeNull are plain fields whose setters raise no change events. Ignore and FormDataName
 * raise PropertyChanged, but only when their value actually changes. FormDataName's visibility in
 * the editor is tied by attribute to the value of Ignore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Decisions.Client;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using Decisions.Silverlight.Forms.Common;
using TorveNor.Design.Properties.Attributes;

namespace Decisions.Silverlight.UI.Forms
{
    [Writable]
    [CategoryClassification(10, "Information")]
    [CategoryClassification(20, "Behaviour")]
    public class FormDataFlowOutput : INotifyPropertyChanged
    {
        private DecisionsType type;
        private string name;
        private bool isList;
        private bool canBeNull;
        private string formDataName;
        [PropertyClassification( 20, "Output Type", "Information" )]
        [WritableValue]
        [ReadonlyEditor]
        public DecisionsType OutputType
        {
            get { return type; }
            // No PropertyChanged is raised here or in the next three setters, so a bound view
            // won't refresh when these values change after binding.
            set { type = value; }
        }

        [PropertyClassification( 10, "Output Name", "Information" )]
        [WritableValue]
        [ReadonlyEditor]
        public string OutputName
        {
            get { return name; }
            set { name = value; }
        }

        [PropertyClassification(30, "Is List", "Information" )]
        [WritableValue]
        [ReadonlyEditor]
        public bool IsList
        {
            get { return isList; }
            set { isList = value; }
        }

        /// <summary>
        /// This value is stored and written but hidden from the property editor.
        /// </summary>
        [WritableValue]
        [PropertyHidden]
        public bool CanBeNull
        {
            get { return canBeNull; }
            set { canBeNull = value; }
        }

        private bool ignore = false;
        [PropertyClassification(10, "Ignore Output", "Behaviour")]
        [WritableValue]
        public bool Ignore
        {
            get { return ignore; }
            set
            {
                // Returning early keeps listeners from being notified when the value is unchanged.
                if (ignore == value)
                    return;

                ignore = value;
                OnPropertyChanged("Ignore");
            }
        }

        [WritableValue]
        [PropertyClassification(20, "Form Data Name", "Behaviour")]
        [PropertyHiddenByValue("Ignore", true, true)]
        public string FormDataName
        {
            get { return formDataName; }
            set
            {
                // String == compares values, but null and "" are distinct, so going from null to
                // "" still raises the event.
                if (formDataName == value)
                    return;

                formDataName = value;
                OnPropertyChanged("FormDataName");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
