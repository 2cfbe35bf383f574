/*
 * A form component that points at a chat in one of two ways, chosen by StaticInput. The chat is
 * either a fixed chat id picked in the designer, or the name of a string form data item supplied
 * at run time. StaticInput decides which of the two properties the designer shows and whether
 * InputData declares the data item. Each setter raises a change notification under its own name.
 * Data passed to ConsumeData is ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TorveNor;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace Welnotec.Components.Form
{
    [Writable]
    public class ChatViewerFormComponent : ContentBase<Object>, ISilverFormDataConsumer, IDataConsumer, IElementLinkProvider
    {
        string chatIdVariableName;

        string staticChatId;

        bool staticInput;

        [PropertyClassification(2, "Chat Id Data Name", new string[] { "Chat" })]
        [PropertyHiddenByValue("StaticInput", true, true)]
        [WritableValue]
        public string ChatIdVariableName
        {
            get
            {
                // Null becomes the empty string both here and in the setter, so callers never see
                // null.
                return this.chatIdVariableName ?? string.Empty;
            }
            set
            {
                this.chatIdVariableName = value ?? string.Empty;
                this.OnPropertyChanged("ChatIdVariableName");
            }
        }

        [PropertyClassification(3, "Chat Id", new string[] { "Chat" })]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [FolderPickerEditor("TorveNor.ServiceLayer.Services.Chat.ChatData", null, "Chat", PickerFolderVisibility.All)]
        [WritableValue]
        public string StaticChatId
        {
            get
            {
                return this.staticChatId;
            }
            set
            {
                this.staticChatId = value;
                this.OnPropertyChanged("StaticChatId");
            }
        }

        [PropertyClassification(1, "Static Input", new string[] { "Chat" })]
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
                this.OnPropertyChanged("StaticInput");
            }
        }

        /// <summary>
        /// Reports StaticChatId as a "Folder" usage whenever it is non-blank, whatever StaticInput
        /// is; otherwise returns null.
        /// </summary>
        public ElementUsageData[] GetElementUsages() {
            return !string.IsNullOrWhiteSpace(this.StaticChatId) ? new ElementUsageData[] {
                new ElementUsageData() {
                    ToEntityId = this.StaticChatId,
                    Role = "Folder"
                }
            } : null;
        }

        public object ConsumeDataReturnValue { get; set; }
        public void ConsumeData(IDictionary<string, Object> data) {
        }

        public DataDescription[] InputData
        {
            get
            {
                var descriptions = new List<DataDescription>();
                // With StaticInput false, one string input named after ChatIdVariableName is
                // declared; with true, none is.
                if (!this.staticInput)
                    descriptions.Add(new DataDescription(typeof(string), this.ChatIdVariableName, false, false, false));
                // An empty list becomes null rather than an empty array. For example, StaticInput
                // true gives null.
                return descriptions.Count > 0 ? descriptions.ToArray() : null;
            }
        }
    }
}
