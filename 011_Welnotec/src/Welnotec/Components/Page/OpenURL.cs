/*
 * Configures a button with a single URL string. RequiredProperty attaches a "URL can not be null"
 * message to the setting, and the setter stores any value, null included, and raises a change
 * notification.
 */
using System;

using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components.Page
{
    public class OpenURL : Components.ConfigurableButton
    {
        string url;

        [RequiredProperty("URL can not be null")]
        [WritableValue]
        [PropertyClassification(0, "URL", new String[] { "URL Settings" })]
        public string Url
        {
            get
            {
                return url;
            }

            set
            {
                url = value;
                this.OnPropertyChanged("Url");
            }
        }
    }
}
