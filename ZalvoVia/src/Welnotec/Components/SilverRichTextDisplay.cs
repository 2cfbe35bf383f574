/*
 * Implements a form component that shows rich text, either typed in the designer when StaticInput
 * is on or received from form data under DataName. ConsumeData copies the incoming string into
 * XmlText and reports it as ConsumeDataReturnValue. SilverRichLabel derives from it and replaces
 * StaticInput with a hidden plain auto-property.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using TorveNor;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage;

namespace Welnotec.Components
{
    public class SilverRichTextDisplay : ContentBase<Object>, ISilverFormDataConsumer
    {

        private String dataName;

        [PropertyClassification(2, "Input Data Name", "Data")]
        [WritableValue()]
        [PropertyHiddenByValue("StaticInput", true, true)]
        public String DataName
        {
            get
            {
                // Null never leaves this property, and the setter stores null as empty.
                return this.dataName ?? string.Empty;
            }

            set
            {
                this.dataName = value ?? string.Empty;
                this.OnPropertyChanged("DataName");
            }
        }

        private Boolean staticInput;

        [PropertyClassification(1, "Static Input", "Data")]
        [WritableValue()]
        public virtual Boolean StaticInput
        {
            get
            {
                return this.staticInput;
            }

            set
            {
                this.staticInput = value;
                // Turning static input off clears the designer text so the displayed text can only
                // come from data.
                if (!this.staticInput)
                    this.XmlText = null;
                this.OnPropertyChanged("StaticInput");
            }
        }

        private String xmlText;

        [RichTextInputEditor(true)]
        [PropertyClassification(2, "Rich Text", "Data")]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [WritableValue()]
        public String XmlText
        {
            get
            {
                return this.xmlText;
            }

            set
            {
                this.xmlText = value;
                this.OnPropertyChanged("XmlText");
            }
        }

        private Object consumeDataReturnValue;

        public Object ConsumeDataReturnValue
        {
            get
            {
                return this.consumeDataReturnValue;
            }

            set
            {
                this.consumeDataReturnValue = value;
            }
        }

        public void ConsumeData(IDictionary<String, Object> data)
        {
            // With no name set, the lookup uses an empty key.
            if (data.ContainsKey(this.DataName))
            {
                object value = data[this.DataName];

                // A null value keeps the previous XmlText, and that earlier text is still reported
                // below.
                if (value != null)
                {
                    // A non-string value raises InvalidCastException.
                    this.XmlText = (string)value;
                }

                ConsumeDataReturnValue = this.XmlText;
            }
        }

        public DataDescription[] InputData
        {
            get
            {
                // Returns null when static, since nothing is read from form data.
                return !this.StaticInput ? new DataDescription[1]
                {
                    new DataDescription(typeof(String), this.dataName, false, false, true)
                } : null;
            }
        }

        public SilverRichTextDisplay()
            : base()
        {
        }

    }

    /// <summary>
    /// The base members read StaticInput virtually, so this auto-property decides them; it defaults
    /// to false, so InputData asks for DataName, and setting it neither clears XmlText nor raises
    /// notifications.
    /// </summary>
    public class SilverRichLabel : SilverRichTextDisplay
    {

        [WritableValue()]
        [PropertyHidden()]
        public override Boolean StaticInput
        {
            get;
            set;
        }

    }

}
