using TorveNor.Design.Flow;
using System.Windows;
using CoreServicesClients.SilverlightUtilities;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Controls;
using TorveNor.ServiceLayer.Actions.Roles;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components.Page.FolderData
{
    /// <summary>
    /// A part that add a chat button that when clicked will open chat with the selected user
    /// </summary>
    public class OpenChatPart : SilverPart
    {}
}
