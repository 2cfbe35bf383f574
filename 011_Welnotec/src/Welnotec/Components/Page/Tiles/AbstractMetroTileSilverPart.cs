/*
 * Tile part that adds a flow to execute and four refresh switches to SilverPart's settings, and
 * reports the chosen flow through GetElementUsages.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using System.Web.UI;
using TorveNor.Design;
using Decisions.Silverlight.UI.Controls;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Components.Page.Tiles
{
    [Writable]
    public class AbstractMetroTileSilverPart : SilverPart, IElementLinkProvider
    {
        /// <summary>
        /// All four refresh switches start off. Their setters only store the value and, unlike
        /// FlowId, raise no PropertyChanged.
        /// </summary>
        private bool refreshOnTreeChange = false;
        private bool refreshOnCurrentFolderChange = false;
        private bool refreshOnAnyFolderChange = false;
        private bool refreshOnContainedEntityChange = false;

        /// <summary>
        /// Holds the value chosen through the flow picker editor; the setter returns early when the
        /// value is unchanged.
        /// </summary>
        private string flowId;
        [WritableValue]
        [ElementRegistrationPickerEditor(ElementType.Flow)]
        [PropertyClassification(0, "Flow", "Flow To Execute")]
        [RequiredProperty("Text can not be null")]
        public string FlowId { get { return flowId; } set { if (flowId == value) return; flowId = value; OnPropertyChanged("FlowId"); } }

        [WritableValue]
        [PropertyClassification(4, "Refresh on Tree Change", "Refresh Settings")]
        public bool RefreshOnTreeChange { get { return refreshOnTreeChange; } set { refreshOnTreeChange = value; } }

        [WritableValue]
        [PropertyClassification(3, "Refresh on Current Folder Change", "Refresh Settings")]
        public bool RefreshOnCurrentFolderChange { get { return refreshOnCurrentFolderChange; } set { refreshOnCurrentFolderChange = value; } }

        [WritableValue]
        [PropertyClassification(1, "Refresh on Any Folder Change", "Refresh Settings")]
        public bool RefreshOnAnyFolderChange { get { return refreshOnAnyFolderChange; } set { refreshOnAnyFolderChange = value; } }

        [WritableValue]
        [PropertyClassification(2, "Refresh on Contained Entity Change", "Refresh Settings")]
        public bool RefreshOnContainedEntityChange { get { return refreshOnContainedEntityChange;  } set { refreshOnContainedEntityChange = value; } }

        /// <summary>
        /// A null, empty or whitespace FlowId gives null, not an empty array. Otherwise one usage
        /// is returned with ToEntityId set to FlowId and Role "Flow", so a FlowId of "abc" yields a
        /// single entry pointing at "abc".
        /// </summary>
        public ElementUsageData[] GetElementUsages()
        {
			if (string.IsNullOrWhiteSpace(this.FlowId))
            {
                return null;
            }

            return new[]
            {
                new ElementUsageData
                {
                    ToEntityId = this.FlowId,
                    Role = "Flow"
                }
            };
        }
    }
}
