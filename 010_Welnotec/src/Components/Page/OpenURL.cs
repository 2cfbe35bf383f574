/*
 * Configurable button whose only added setting is the URL it opens, declared required by attribute
 * and persisted as a writable value.
 */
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
using CoreServicesClients.SilverlightUtilities;
using TorveNor.Design.Form;
using System.Windows.Controls;
using TorveNor.Utilities.data.primitives;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Utilities.caching;
using System.Runtime.Caching;
using Welnotec.Components.Page.FolderData;

namespace Welnotec.Components.Page
{
    /// <summary>
    /// A configuration button that when clicked navigates to the specified URL
    /// </summary>
    [Writable]
    public class OpenURL : Welnotec.Components.Page.Components.ConfigurableButton
    {
        private string url;

        /// <summary>
        /// The relative or absolute URL to open
        /// </summary>
        [PropertyClassification(0, "URL", new string[] { "URL Settings" })]
        [RequiredProperty("URL can not be null")]
        [WritableValue]
        public string Url
        {
            get { return url; }
            set
            {
                // No equality check: each assignment, including one with the same value, raises
                // Url, and null is stored as given. The required rule is declared by the
                // attribute, not checked in this setter.
                url = value;
                OnPropertyChanged("Url");
            }
        }  
    }
}
