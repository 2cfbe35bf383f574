/*
 * Holds the stored design-time settings of a form component that identifies a chat, either by a
 * fixed chat id picked in the designer or by the name of a form data item. StaticInput switches
 * between the two, and the designer shows or hides both id properties through
 * PropertyHiddenByValue keyed to its value. Each setter stores the value and raises a change
 * notification under the property's own name, with no equality check, so assigning the same value
 * again still notifies.
 */
using Decisions.Composition.WebApi;
using Decisions.Silverlight.UI.CalcutronApi.BuildForms;
using Decisions.Silverlight.UI.CalcutronApi.BuildForms.Components;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.CoreSteps.ExecutePath.InputOutputPaths;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties.Attributes.UserRoles;
using TorveNor.Drawing;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using System.Web;

namespace Welnotec.Components.Form
{
    [Writable]
    public class ChatViewerFormComponent : ContentBase<object>
    {
        private string chatIdVariableName;
        private string staticChatId;
        private bool staticInput;

        [PropertyHiddenByValue(nameof(StaticInput), true)]
        [PropertyClassification(2, "Chat Id Data Name", "Chat")]
        [WritableValue]
        public string ChatIdVariableName
        {
            // Null becomes an empty string both here and in the setter, so callers never read null
            // from this property.
            get { return this.chatIdVariableName ?? string.Empty; }
            set
            {
                this.chatIdVariableName = value ?? string.Empty;
                this.OnPropertyChanged(nameof(ChatIdVariableName));                
            }
        }

        [PropertyClassification(3, "Chat Id", "Chat")]
        [WritableValue]
        [EntityPickerEditor("TorveNor.ServiceLayer.Services.Folder.Folder", "TorveNor.ServiceLayer.Services.Chat.ChatData", null, "Chat", true, true, true)]
        [PropertyHiddenByValue(nameof(StaticInput), true, false)]
        public string StaticChatId
        {
            get
            {
                // No null coalescing is applied here, unlike ChatIdVariableName, so this returns
                // null until a chat is picked.
                return this.staticChatId;
            }

            set
            {
                this.staticChatId = value;
                this.OnPropertyChanged(nameof(StaticChatId));
            }
        }

        [PropertyClassification(1, "Static Input", "Chat")]
        [WritableValue]
        public bool StaticInput
        {
            get
            {
                return this.staticInput;
            }

            set
            {
                this.staticInput = value;
                this.OnPropertyChanged(nameof(StaticInput));                
            }
        }
    }
}
