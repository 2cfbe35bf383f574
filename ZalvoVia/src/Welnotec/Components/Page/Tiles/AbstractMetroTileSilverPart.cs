/*
 * A SilverPart tile that names a flow to execute and four refresh triggers, and reports that flow
 * as an element usage. FlowId ignores an assignment of its current value and notifies otherwise.
 * The four refresh setters only store the value and raise no change notification. GetElementUsages
 * reads FlowId alone.
 */
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using Decisions.Silverlight.UI.Controls;
using Welnotec.Editors.Attributes;

namespace Welnotec.Components.Page.Tiles
{

    [Writable]
    public class AbstractMetroTileSilverPart : SilverPart, IElementLinkProvider {

        private string flowId;
        private bool refreshOnTreeChange = false;
        private bool refreshOnCurrentFolderChange = false;
        private bool refreshOnAnyFolderChange = false;
        private bool refreshOnContainedEntityChange = false;

        [PropertyClassification(0, "Flow", "Flow To Execute")]
        [RequiredProperty("Text can not be null")]
        [ElementRegistrationPickerEditor( ElementType.Flow )]
        [WritableValue]
        public string FlowId
        {
            get { return flowId; }
            set
            {
                // Equal values return early, so assigning the same id again raises no event.
                if (flowId == value)
                    return;
                flowId = value;
                OnPropertyChanged("FlowId");
            }
        }
		/// <summary>
		/// The classification numbers order these four in the Refresh Settings group as Any Folder,
		/// Contained Entity, Current Folder, Tree, not in the order they are declared.
		/// </summary>
		[PropertyClassification(4, "Refresh on Tree Change", "Refresh Settings")]
		[WritableValue]
		public bool RefreshOnTreeChange
		{
			get { return refreshOnTreeChange; }
			set { this.refreshOnTreeChange = value; }
		}
		[PropertyClassification(3, "Refresh on Current Folder Change", "Refresh Settings")]
		[WritableValue]
		public bool RefreshOnCurrentFolderChange
		{
			get { return refreshOnCurrentFolderChange; }
			set { this.refreshOnCurrentFolderChange = value; }
		}
		[PropertyClassification( 1, "Refresh on Any Folder Change", "Refresh Settings" )]
		[WritableValue]
		public bool RefreshOnAnyFolderChange
		{
			get { return refreshOnAnyFolderChange; }
			set { this.refreshOnAnyFolderChange = value; }
		}
		[PropertyClassification( 2, "Refresh on Contained Entity Change", "Refresh Settings" )]
		[WritableValue]
		public bool RefreshOnContainedEntityChange
		{
			get { return refreshOnContainedEntityChange; }
			set { this.refreshOnContainedEntityChange = value; }
		}

		public ElementUsageData[] GetElementUsages()
        {
			// A null, empty or whitespace FlowId yields null, not an empty array. Otherwise the
			// result holds a single usage with Role "Flow": a FlowId of "abc" gives one entry
			// whose ToEntityId is "abc".
			return string.IsNullOrWhiteSpace(FlowId) ? null : new ElementUsageData[] { new ElementUsageData { ToEntityId = FlowId, Role = "Flow" } };
        }

    }
}
