/*
 * Side bar item for messages that exposes a MessageList through IMessageListProvider, along with
 * the message list and entry types. A MessageItem holds an icon key, the message text, optional
 * details and an optional validation issue. Its properties can only be set from inside the class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using TorveNor;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace ZalvoVia.Mvc.Host.Models.Home
{
    public class SidebarMessages : SideBarItem, IMessageListProvider {
        public SidebarMessages(string name) : base(name) { }

        public MessageList List { get; private set; }
    }

    public class MessageList
    {
        ObservableCollection<MessageItem> items;
        Dictionary<string, int> itemCounts;

        string notificationBusId = string.Empty;
        string notificationListenerId = string.Empty;

        public MessageList()
        {

        }
    }

    public class MessageItem
    {
        internal const string IconKey_Warning = "ValidationListWarningIcon";
        internal const string IconKey_ValidationIssue = "FlowDebuggerListExceptionIcon";

        public string ImageKey { get; private set; }

        public string Message { get; private set; }

        public string Details { get; private set; }

        /// <summary>
        /// True only when Details contains something other than whitespace; null, empty or blank
        /// details all give false.
        /// </summary>
        public bool HasDetails
        {
            get
            {
                return !String.IsNullOrWhiteSpace(Details);
            }
        }

        public ValidationIssue Issue { get; private set; }

        string source = string.Empty;
    }
}
