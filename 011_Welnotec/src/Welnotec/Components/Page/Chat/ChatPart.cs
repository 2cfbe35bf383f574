/*
 * A page part showing one chat, picked in the designer from chat items only and required before
 * the part is valid. GetElementUsages reports a non-blank ChatId as a "Folder" link and otherwise
 * returns null.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page.Chat
{
    public class ChatPart : SilverPart, IElementLinkProvider
    {
        string chatId;

        [PropertyClassification(new string[] { "Chat" }, "Select Chat", 1)]
        [FolderPickerEditor("TorveNor.ServiceLayer.Services.Chat.ChatData", null, "Chat", PickerFolderVisibility.ItemsOnly)]
        [RequiredProperty("Chat is not selected")]
        [WritableValue]
        public string ChatId
        {
            get
            {
                return this.chatId;
            }
            set
            {
                this.chatId = value;
                this.OnPropertyChanged("ChatId");
                // IsChatSelected is announced together with ChatId, so listeners of that name
                // re-read it whenever the chat changes.
                this.OnPropertyChanged("IsChatSelected");
            }
        }
        public ElementUsageData[] GetElementUsages()
        {
            return string.IsNullOrWhiteSpace(this.ChatId) ? null : new ElementUsageData[] {
                new ElementUsageData() {
                    ToEntityId = this.ChatId,
                    Role = "Folder"
                }
            };
        }
    }
}
