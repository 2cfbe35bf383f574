/*
 * Configurable button holding label alignment settings whose getters replace the Default enum
 * member with a concrete choice: Left horizontally and Middle vertically.
 */
using System.Runtime.ConstrainedExecution;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using System.Dynamic;
using TorveNor.ServiceLayer;
using System.IO.Compression;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System.Windows;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Utilities;
using System.Runtime.Caching;
using Welnotec.Components.Page.FolderData;

namespace Welnotec.Components.Page
{
    [Writable]
    public class NavigateToParentFolder : Welnotec.Components.Page.Components.ConfigurableButton
    {
        /// <summary>
        /// Raw stored values that may hold Default; only the property getters translate it.
        /// </summary>
        private LabelAlignment alignment;
        private LabelVerticalAlignment labelVerticalAlignment;

        [PropertyClassification(0, "Alignment", new string[] { "Common" })]
        [WritableValue]
        public LabelAlignment LabelAlignment
        {
            get
            {
                // A stored Default reads back as Left; any other value is returned as is.
                return alignment == LabelAlignment.Default ? LabelAlignment.Left :
                    alignment;
            }
            set
            {
                // Stores the raw value with no equality check, so each assignment raises a
                // notification. After assigning Default, later reads report Left. The vertical
                // setter works the same way, with Middle.
                alignment = value;
                OnPropertyChanged("LabelAlignment");
            }
        }

        [PropertyClassification(1, " Vertical Alignment", new string[] { "Common" })]
        [WritableValue]
        public LabelVerticalAlignment LabelVerticalAlignment
        {
            get
            {
                return labelVerticalAlignment == LabelVerticalAlignment.Default ? LabelVerticalAlignment.Middle :
                    labelVerticalAlignment;
            }
            set
            {
                labelVerticalAlignment = value;
                OnPropertyChanged("LabelVerticalAlignment");
            }
        }
    }
}
