/*
 * Describes one flow input for a combo control and where its value comes from. The hidden
 * DataType, DataName, DataIsList and DataCanBeNull values persist the input's description. The
 * Data property packs these four into a DataDescription or unpacks one into them. InputName and
 * InputIsList are read-only views of that description. SourceType selects the source, and the
 * FormDataName and FormInputName properties are tied by their visibility attributes to particular
 * SourceType values.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Welnotec.Components
{
    [Writable]
    public class SilverComboInputData : INotifyPropertyChanged
    {
        /// <summary>
        /// A new instance starts as typed-in text.
        /// </summary>
        private SilverComboInputDataType sourceType = SilverComboInputDataType.TypedInText;
        private String formDataName;
        private String formInputName;

        public SilverComboInputData() { }

        [PropertyHidden]
        [WritableValue]
        public DecisionsType DataType { get; set; }

        [WritableValue]
        [PropertyHidden]
        public String DataName { get; set; }

        [WritableValue]
        [PropertyHidden]
        public bool DataIsList { get; set; }

        [PropertyHidden]
        [WritableValue]
        public bool DataCanBeNull { get; set; }

        [PropertyHidden]
        public DataDescription Data
        {
            get
            {
                // Builds a new DataDescription on every read; with no DataType the whole
                // description is null, even if the other fields are set.
                return DataType == null ? null : new DataDescription(DataType, DataName, DataIsList, DataCanBeNull, false);
            }
            set
            {
                // Assigning null resets the name to null and both flags to false. Only InputName
                // is then notified, even though the input's list flag may also have changed.
                this.DataType = value == null ? null : value.Type;
                this.DataName = value == null ? null : value.Name;
                this.DataIsList = value == null ? false : value.IsList;
                this.DataCanBeNull = value == null ? false : value.CanBeNull;
                OnPropertyChanged("InputName");
            }
        }

        [PropertyClassification(10, "Flow Input Name", new string[] { "Flow Input" })]
        [ReadonlyEditor]
        public String InputName
        {
            get
            {
                // Falls back to "[not set]" when DataName is null, empty or whitespace.
                return String.IsNullOrWhiteSpace(DataName) ? "[not set]" : DataName;
            }
            // Assignments are ignored; the value always comes from DataName.
            set { }
        }

        [PropertyClassification(20, "Is List", new string[] { "Flow Input" })]
        [ReadonlyEditor]
        public bool InputIsList
        {
            get
            {
                return DataIsList;
            }
            // Assignments are ignored; the value always mirrors DataIsList.
            set { }
        }

        [WritableValue]
        [PropertyClassification(10, "Source Type", new string[] { "Source" })]
        public SilverComboInputDataType SourceType
        {
            get { return sourceType; }
            set
            {
                // Assigning the current source type again returns early and raises neither
                // notification.
                if (sourceType == value) return;

                sourceType = value;
                OnPropertyChanged("SourceType");
                OnPropertyChanged("HideFormData");
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("SourceType", SilverComboInputDataType.FormControl, false)]
        [PropertyClassification(20, "Form Data", new string[] { "Source" })]
        [PropertyEditor("Decisions.Silverlight.UI.Forms.FormRuleDataSelectorEditor,Decisions.SL.UI, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public String FormDataName
        {
            get { return formDataName; }
            set
            {
                // Reassigning the same name raises no notification.
                if (formDataName == value) return;

                formDataName = value;
                OnPropertyChanged("FormDataName");
            }
        }

        [PropertyHiddenByValue("SourceType", SilverComboInputDataType.FormInput, false)]
        [WritableValue]
        [PropertyClassification(20, "Form Input", new string[] { "Source" })]
        public String FormInputName
        {
            get { return formInputName; }
            set
            {
                // Reassigning the same name raises no notification.
                if (formInputName == value) return;

                formInputName = value;
                OnPropertyChanged("FormInputName");
            }
        }

        #region INPC

        #region PropertyChanged support
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #endregion

        public override string ToString()
        {
            // Yields text such as "[not set] - TypedInText" for a new instance.
            return string.Format("{0} - {1}", InputName, SourceType);
        }
    }
}
