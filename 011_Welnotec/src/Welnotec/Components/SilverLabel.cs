/*
 * Designer model of a text label that shows either fixed text or a value taken from form data by
 * name. When DataNameRequired is on and a name is set, InputData declares one string input under
 * that name and Text shows the name in brackets. ShowFormattingOptions is on only when both
 * DataNameRequired and DataNameIsSet hold, and it gates the number formatting settings. The
 * setters that feed derived properties raise notifications for those properties too. Unset
 * formatting values are stored as null and fall back to CultureInfo.CurrentUICulture when read.
 */
using System.Collections.Generic;
using Decisions.Silverlight.UI.Forms.FormsSkin;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.Data;
using System;
using System.Globalization;

namespace Welnotec.Components
{
    public class SilverLabel : SilverTextBlock, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormDataConsumer, IDataConsumer
    {
        public void ConsumeData(IDictionary<string, object> data) { }

        /// <summary>
        /// Declares the single string input this label consumes, named after the data name. It is
        /// null when the label shows fixed text or no name is set.
        /// </summary>
        public DataDescription[] InputData
        {
            get
            {
                // Uses IsNullOrEmpty, while DataNameIsSet uses IsNullOrWhiteSpace. A name of "  "
                // therefore declares an input but keeps ShowFormattingOptions false.
                if (DataNameRequired && !string.IsNullOrEmpty(DataName))
                {                   
                    return new DataDescription[] { new DataDescription(new DecisionsNativeType(typeof(string)), dataName, false, false, true) };
                }
                return null;
            }
        }

        [PropertyClassification(1, "Text from Data Name", "Data")]
        [WritableValue]
        public bool DataNameRequired
        {
            get { return dataNameRequired; }
            set
            {
                // Also notifies ShowFormattingOptions, because that value is derived from this
                // flag.
                dataNameRequired = value;
                OnPropertyChanged("DataNameRequired");
                OnPropertyChanged("ShowFormattingOptions");
            }
        }

        [PropertyClassification(1, "Text", "Data")]
        [PropertyHiddenByValue("DataNameRequired", true)]
        [WritableValue]
        public override string Text 
        {
            get
            {
                // In data mode the stored text is ignored and the data name is shown in brackets.
                // For example, dataName "Total" reads as "[Total]", and a data name never assigned
                // reads as "[]".
                if (dataNameRequired)
                {
                    return string.Format("[{0}]", dataName);
                }
                else
                {
                    return text;
                }
            }
            set
            {
                // The fixed text is kept even while data mode is on, so turning DataNameRequired
                // off shows it again.
                text = value;
                OnPropertyChanged("Text");
            }
        }

        [PropertyClassification(2, "Data Name", "Data")]
        [PropertyHiddenByValue("DataNameRequired", true, false)]
        [WritableValue]
        [PropertyEditor("Welnotec.Designers.Forms.Editors.FormDataPickerEditor, welnotec.designer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public string DataName
        {
            get { return dataName ?? string.Empty; }
            set
            {
                // Null is stored as "". The next notifications cover Text, DataNameIsSet and
                // ShowFormattingOptions, which all read dataName.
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
            // True only for a name with at least one character other than whitespace.
            get { return !string.IsNullOrWhiteSpace(dataName); }
        }

        [WritableValue]
        [PropertyClassification(3, "Text Behaviour", "Common")]
        public TextBehaviour TextBehaviour
        {
            get { return textBehaviour; }
            set
            {
                textBehaviour = value;
                OnPropertyChanged("TextBehaviour");
            }
        }

        [PropertyHidden]
        public bool ShowFormattingOptions { get { return DataNameRequired && DataNameIsSet; } }

        [WritableValue]
        [PropertyClassification(50, "Format As Number", "Data")]
        [PropertyHiddenByValue("ShowFormattingOptions", false)]
        public bool FormatAsNumber
        {
            get { return formatAsNumber; }
            set
            {
                // Only a real change stores the value and notifies, so repeated equal sets are
                // silent.
                if (formatAsNumber != value)
                {
                    formatAsNumber = value;
                    OnPropertyChanged("FormatAsNumber");
                }
            }
        }

        [PropertyHiddenByValue("ShowFormattingOptions", false)]
        [WritableValue]
        [PropertyClassification(51, "Format", "Data")]
        [PropertyHiddenByValue("FormatAsNumber", true, false)]
        public NumberFormatOptions FormatOptions
        {
            get { return formatOptions; }
            set
            {
                // Same rule as FormatAsNumber: unchanged enum values raise no notification.
                if (formatOptions != value)
                {
                    formatOptions = value;
                    OnPropertyChanged("FormatOptions");
                }
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("FormatOptions", NumberFormatOptions.None)]
        [PropertyClassification(52, "Decimal Digits", "Data")]
        [PropertyHiddenByValue("ShowFormattingOptions", false)]
        [PropertyHiddenByValue("FormatAsNumber", true, false)]
        public int DecimalDigits
        {
            get
            {
                // While unset, the current UI culture's digit count is returned, e.g. 2 under
                // en-US. That value is never stored, so it tracks culture changes.
                if (!decimalDigits.HasValue)
                    return CultureInfo.CurrentUICulture.NumberFormat.NumberDecimalDigits;
                return decimalDigits.GetValueOrDefault();
            }
            set
            {
                int? temp = decimalDigits;
                int? temp2 = value;
                // Stores the value when it differs or when nothing was stored yet. For example,
                // from unset, setting 0 stores 0 and notifies; setting 0 again does nothing. The
                // HasValue check is needed because an unset value also reads 0 through
                // GetValueOrDefault.
                if (temp.GetValueOrDefault() != temp2.GetValueOrDefault() || !temp.HasValue)
                {
                    decimalDigits = value;
                    OnPropertyChanged("DecimalDigits");
                }
            }
        }

        [PropertyClassification(53, "Show Number Group Separator", "Data")]
        [WritableValue]
        [PropertyHiddenByValue("ShowFormattingOptions", false)]
        [PropertyHiddenByValue("FormatAsNumber", true, false)]
        [PropertyHiddenByValue("FormatOptions", NumberFormatOptions.None)]
        public bool UseNumberGroupSeparator
        {
            get
            {
                // While unset, the result is true exactly when the culture defines a non-empty
                // group separator, e.g. "," under en-US gives true.
                if (!useNumberGroupSeparator.HasValue)
                    return (string.IsNullOrEmpty(CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator) ? false : true);
                return useNumberGroupSeparator.GetValueOrDefault();
            }
            set
            {
                // Always stores the value and notifies, even when it is unchanged, unlike
                // DecimalDigits.
                useNumberGroupSeparator = value;
                OnPropertyChanged("UseNumberGroupSeparator");
            }
        }

        [PropertyHiddenByValue("FormatAsNumber", true, false)]
        [PropertyHiddenByValue("FormatOptions", NumberFormatOptions.None)]
        [WritableValue]
        [PropertyClassification(54, "Number Group Separator", "Data")]
        [PropertyHiddenByValue("ShowFormattingOptions", false)]
        [PropertyHiddenByValue("UseNumberGroupSeparator", false)]
        public string NumberGroupSeparator
        {
            get
            {
                // Only null means unset; an explicit "" is kept and returned as "".
                if (numberGroupSeparator == null)
                    return CultureInfo.CurrentUICulture.NumberFormat.NumberGroupSeparator;
                return numberGroupSeparator;
            }
            set
            {
                numberGroupSeparator = value;
                OnPropertyChanged("NumberGroupSeparator");
            }
        }

        private string text;
        private string dataName;
        private bool dataNameRequired;
        private TextBehaviour textBehaviour;
        private bool formatAsNumber;
        private NumberFormatOptions formatOptions;
        /// <summary>
        /// The nullable fields mark "not yet chosen", so the culture fallbacks above apply only
        /// until a value is assigned.
        /// </summary>
        private int? decimalDigits;
        private bool? useNumberGroupSeparator;
        private string numberGroupSeparator;
    }
}
