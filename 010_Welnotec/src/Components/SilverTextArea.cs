/*
 * Configures a multi-line text element. Its text is stored only in the hidden DefaultValue and is
 * edited through Text.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreSteps.IntegrationSystem.HostedWebservice;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Service.Actions;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Welnotec.Components;
using Welnotec.Components.Enums;
using Welnotec.Components.Methods;

namespace Welnotec.Components
{
    public class SilverTextArea : DataContentBase<object, string>
    {
        [PropertyHidden]
        [WritableValue]
        public override string DefaultValue
        {
            get { return base.DefaultValue; }
            set { base.DefaultValue = value; }
        }

        [LongTextPropertyEditorAttribute(minLines: 70)]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [PropertyClassification(5, "Text", new string[] { "Data" })]
        public string Text
        {
            get
            {
                // Null and empty both read as an empty string, so a null DefaultValue gives "".
                // The setter passes null through unchanged.
                return !string.IsNullOrEmpty(DefaultValue) ? DefaultValue : string.Empty;
            }
            set
            {
                DefaultValue = value;
            }
        }
    }
}
