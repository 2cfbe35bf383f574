/*
 * Holds the editable description of one form input: its name, type identifier, list flag,
 * nullability and the outcome paths it is output on. Create builds one from a DataDescription and
 * keeps only the type's Name as TypeId, not the type itself. Every property setter goes through
 * ChangeProperty, which assigns the new value and raises PropertyChanged only when the value
 * differs by object.Equals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using TorveNor;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System.Linq.Expressions;
using TorveNor.Design.Flow.Mapping;

namespace Decisions.Silverlight.UI.Core.FormDesignerModel
{
    [Writable]
    [ValidationRules]
    [DataContract]
    public class FormInputDataDescription : INotifyPropertyChanged
    {
        private static Log log = new Log(typeof(FormInputDataDescription));
        public FormInputDataDescription()
        { 
        }

        /// <summary>
        /// A null type gives a null TypeId; otherwise only type.Name is stored.
        /// </summary>
        public FormInputDataDescription(string name, bool isList, bool canBeNull, DecisionsType type)
        {
            this.name = name;
            this.isList = isList;
            this.canBeNull = canBeNull;
            this.typeId = type == null ? null : type.Name;
        }

        /// <summary>
        /// The data argument is dereferenced directly, so it must not be null.
        /// </summary>
        public static FormInputDataDescription Create(DataDescription data)
        {
            return new FormInputDataDescription(data.Name, data.IsList, data.CanBeNull, data.Type);
        }

        private string name;
        private bool isList;
        private bool canBeNull;
        private string typeId;
        private string[] outputScenarios;

        [DataMember]
        [EmptyStringRule("Name must be specified")]
        [WritableValue]
        [PropertyClassification(10, "Name", new string[]{ "Input Data" })]
        public string Name
        {
            get { return name; }
            set { this.ChangeProperty(ref name, value, new string[]{"Name"}); }
        }

        [DataMember]
        [EmptyStringRule("Type must be specified")]
        [WritableValue]
        [PropertyClassification(20, "Type", new string[]{ "Input Data" })]
        [ DataPairTypeListEditor ]
        public string TypeId 
        {
            get { return typeId; }
            set { this.ChangeProperty(ref typeId, value, new string[]{"TypeId"}); }
        }

        [DataMember]
        [WritableValue]
        [PropertyClassification(30, "Is List", new string[] { "Input Data" })]
        public bool IsList
        {
            get { return isList; }
            set { this.ChangeProperty(ref isList, value, new string[]{"IsList"}); }
        }

        [DataMember]
        [WritableValue]
        [PropertyClassification(40, "Can Be Null", "Input Data" )]
        public bool CanBeNull
        {
            get { return canBeNull; }
            set { this.ChangeProperty( ref canBeNull, value , new string[]{"CanBeNull"} ); }
        }

        [DataMember]
        [WritableValue]
        [PropertyClassification(10, "Output on Paths", new string[] { "Output Data" })]
        [StringList("OutcomePaths")]
        public string[] OutputScenarios
        {
            get { return outputScenarios; }
            // For arrays, object.Equals compares references. Assigning a new array with the same
            // contents still raises a notification, while changing elements of the current array
            // raises none.
            set { this.ChangeProperty(ref outputScenarios, value, new string[]{ "OutputScenarios" }); }
        }

        public override string ToString()
        {
            // For example, Name "Total", TypeId "Int32" and IsList true give "Total (Int32[])". A
            // null name and type give " ()".
            return string.Format("{0} ({1}{2})",Name ?? "", typeId ?? string.Empty, IsList ? "[]" : "");
        }

        #region PropertyChanged events

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// Returns true only when the value changed and listeners were notified. A null
        /// propertyNames is treated as empty, so the value is still assigned but no event is
        /// raised.
        /// </summary>
        private bool ChangeProperty<T>(ref T property,T value, params string[] propertyNames)
        {
            if (object.Equals(property, value))
                return false;

            property = value;
            foreach(string name in propertyNames ?? new string[0])
            {
                OnPropertyChanged(name);
            }

            return true;
        }
    }
}
