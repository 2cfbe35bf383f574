/*
 * A page part whose only setting is the chat to show, picked through an entity picker over folders
 * and marked required with the message "Chat is not selected".
 */
using System.Windows;
using Decisions.Composition.WebApi;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties.Attributes.UserRoles;
using TorveNor.Design.UITypeEditors;
using Decisions.Silverlight.UI.Enums;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.Properties.Attributes.EditorAttributes;
using TorveNor.Drawing;
using TorveNor.ServiceLayer.Services.Folder;

namespace Welnotec.Components.Page.Chat
{
    public class ChatPart : Decisions.Silverlight.UI.Controls.SilverPart
    {
        private string chatId;

        [WritableValue]
        [EntityPickerEditor(
            new[] { typeof(Folder) },
            "Chat",
            false,
            false,
            false)]
        [PropertyClassification(new[] { "Chat" }, "Select Chat", 1)]
        [RequiredProperty("Chat is not selected")]
        public string ChatId
        {
            get { return this.chatId; }
            set
            {
                // IsChatSelected depends on this value and is notified by name as well; the setter
                // raises both notifications even when the id is unchanged or null.
                this.chatId = value;
                this.OnPropertyChanged(nameof(ChatId));
                this.OnPropertyChanged("IsChatSelected");
            }
        }
    }
}
