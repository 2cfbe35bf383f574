/*
 * Extends the text block with two settings, a data name and an HTML-stripping flag, both kept as
 * writable values in the Data Settings group.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Welnotec.Components;
using System;
using System.Linq;

namespace Welnotec.Components.Page.FolderData
{
    public class FolderDataTextBlock : SilverTextBlock
    {
        /// <summary>
        /// Starts as String.Empty, so the getter returns a non-null string until null is assigned
        /// explicitly.
        /// </summary>
        private string dataName = String.Empty;
        
        [PropertyClassification(0, "Data Name", new string[] { "Data Settings" })]
        [WritableValue]
        public string DataName
        {
            get
            {
                return this.dataName;
            }
            set
            {
                this.dataName = value;
                this.OnPropertyChanged("DataName");
            }
        }
        /// <summary>
        /// Its classification index of 1 lists it second in Data Settings, after DataName.
        /// </summary>
        bool stripHTMLFromText;
        [WritableValue]
        [PropertyClassification(1, "Strip HTML from Text", new string[] { "Data Settings" })]
        public bool StripHTMLFromText
        {
            get { return stripHTMLFromText; }
            set { stripHTMLFromText = value; }
        }
    }
}
