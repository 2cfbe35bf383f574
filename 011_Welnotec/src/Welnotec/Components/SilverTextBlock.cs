/*
 * Implements a text label with editable text, a translation flag, label attributes and alignment,
 * and turns it into an export text element for printing. The alignment getters replace ByDefault
 * with a concrete value, so Export sees Left or Middle instead. Translate has no WritableValue
 * attribute, so Save and Read write and read it by hand.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using System;

namespace Welnotec.Components
{
    public class SilverTextBlock : ContentBase<object>, IPrintExport
    {
        private LabelAttributes labelAttributes;
        private string text;
        private LabelAlignment alignment;
        /// <summary>
        /// Vertical alignment starts at Middle, the same value its getter substitutes for
        /// ByDefault.
        /// </summary>
        private LabelVerticalAlignment labelVerticalAlignment = LabelVerticalAlignment.Middle;
        /// <summary>
        /// Translation is on by default, and Read keeps this default for streams that have no
        /// Translate entry.
        /// </summary>
        private bool translate = true;
        
        public SilverTextBlock()
        {
        }
        
        [EmptyStringRule]
        [WritableValue]
        [PropertyClassification(1, "Text", new string[] { "Data" })]
        public virtual string Text
        {
            get
            {
                return text;
            }
            // Raises the notification only when the text actually differs, using ordinal string
            // comparison.
            set
            {
                if (text != value)
                {
                    text = value;
                    OnPropertyChanged("Text");
                }
            }
        }
        
        [PropertyClassification(40, "Translate Text", new string[] { "Data" })]
        public bool Translate
        {
            get
            {
                return translate;
            }
            set
            {
                this.ChangeProperty(ref translate, value, "Translate");
            }
        }

        [PropertyEditorAttribute("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        public LabelAttributes Attributes
        {
            get
            {
                return labelAttributes;
            }
            // A null assignment is replaced by a new LabelAttributes, so after any set the getter
            // is non-null. Before the first set, the field is still null.
            set
            {
                if (value == null)
                    labelAttributes = new LabelAttributes();
                else
                    labelAttributes = value;
                OnPropertyChanged("Attributes");
            }
        }

        [WritableValue]
        [PropertyClassification(3, "Alignment", new string[] { "Common" })]
        public LabelAlignment LabelAlignment
        {
            get
            {
                // An alignment of ByDefault reads as Left, so callers and Export never see
                // ByDefault.
                if (alignment == LabelAlignment.ByDefault)
                    return LabelAlignment.Left;
                return alignment;
            }
            set
            {
                alignment = value;
                this.OnPropertyChanged("LabelAlignment");
            }
        }
        
        [PropertyClassification(4, " Vertical Alignment", new string[] { "Common" })]
        [WritableValue]
        public LabelVerticalAlignment LabelVerticalAlignment
        {
            get
            {
                if (this.labelVerticalAlignment == LabelVerticalAlignment.ByDefault)
                    return LabelVerticalAlignment.Middle;
                return this.labelVerticalAlignment;
            }
            set
            {
                this.labelVerticalAlignment = value;
                this.OnPropertyChanged("LabelVerticalAlignment");
            }
        }

        /// <summary>
        /// Builds an ExportText from the current text and the normalized alignments. An alignment
        /// that no case matches leaves that export property unset.
        /// </summary>
        public ExportElement Export(PrintExportContext context)
        {
            string text = this.Text;
            ExportText exportText = new ExportText()
            {
                Text = text
            };
            
            switch (this.LabelAlignment)
            {
                case LabelAlignment.Left:
                    exportText.HorizontalAlignment = ExportTextAlignment.Left;
                    break;
                case LabelAlignment.Center:
                    exportText.HorizontalAlignment = ExportTextAlignment.Center;
                    break;
                case LabelAlignment.Right:
                    exportText.HorizontalAlignment = ExportTextAlignment.Right;
                    break;
            }

            switch (this.LabelVerticalAlignment)
            {
                case LabelVerticalAlignment.Top:
                    exportText.VerticalAlignment = ExportTextAlignment.Left;
                    break;
                case LabelVerticalAlignment.Middle:
                    exportText.VerticalAlignment = ExportTextAlignment.Center;
                    break;
                case LabelVerticalAlignment.Bottom:
                    exportText.VerticalAlignment = ExportTextAlignment.Right;
                    break;
            }

            return exportText;
        }

        /// <summary>
        /// The base values are loaded first. Translate is then read only if the stream contains it,
        /// and it is applied through the property setter.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            if (stream.ContainsValue("Translate"))
                this.Translate = stream.GetValue<bool>("Translate");
        }

        /// <summary>
        /// Writes Translate after the base values, under the same key that Read looks for.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);         
            stream.Add("Translate", this.Translate);
        }
    }
}
