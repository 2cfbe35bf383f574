/*
 * An action button that links to a flow by id, keeps a read-only flow name and path for display,
 * and adds the linked flow as an element usage after whatever the base button reports. The FlowId
 * and CanChangeFlow setters raise change notification only when the value really changes. The
 * editor attributes refer to CanChangeFlow and HasFlowId by their names as strings.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.Design;
using Welnotec.Editors.Attributes;

namespace Welnotec.Components.Page.ActionButtons
{
    public sealed class RunFlowButton : ActionButtonBase
    {
        private string flowId;
        /// <summary>
        /// The attribute strings name CanChangeFlow, so renaming that property means updating these
        /// strings as well.
        /// </summary>
        [WritableValue]
        [PropertyHiddenByValue("CanChangeFlow", true)]
        [PropertyClassification(10, "Flow", new string[]{ "Link Information" })]
        [ElementRegistrationPickerEditor(new ElementType[] { ElementType.Flow })]
        public string FlowId
        {
            get { return this.flowId; }
            set
            {
                // An equal value returns early, so assigning the same id raises no notification.
                if (this.flowId == value)
                    return;
                this.flowId = value;
                this.OnPropertyChanged("FlowId");
            }
        }

        private bool canChangeFlow = false;
        [PropertyHidden]
        [WritableValue]
        public bool CanChangeFlow
        {
            get { return this.canChangeFlow; }
            set
            {
                if (this.canChangeFlow == value)
                    return;
                this.canChangeFlow = value;
                this.OnPropertyChanged("CanChangeFlow");
            }
        }

        private string flowName;
        [PropertyHiddenByValue("HasFlowId", true)]
        [PropertyClassification(10, "Flow Name", new string[]{ "Link Information" })]
        [PropertyHiddenByValue("CanChangeFlow", true, true)]
        [ReadonlyEditor]
        public string FlowName
        {
            // Unlike FlowId, setting this property raises no change notification.
            get { return this.flowName; }
            set { this.flowName = value; }
        }

        private string flowPath;
        [PropertyHiddenByValue("CanChangeFlow", true, true)]
        [ReadonlyEditor]
        [PropertyHiddenByValue("HasFlowId", true)]
        [PropertyClassification(10, "Flow Path", new string[]{ "Link Information" })]
        public string FlowPath
        {
            get { return this.flowPath; }
            set { this.flowPath = value; }
        }

        [PropertyHidden]
        public bool HasFlowId
        {
            // Null, empty and whitespace-only ids all count as no link here and give false.
            get { return !String.IsNullOrWhiteSpace(this.flowId); }
        }

        public override ElementUsageData[] GetElementUsages()
        {
            // A null result from the base is replaced by an empty array, so the list can always be
            // built.
            List<ElementUsageData> usage = new List<ElementUsageData>(base.GetElementUsages() ?? new ElementUsageData[0]);

            if(!String.IsNullOrWhiteSpace(this.FlowId))
                usage.Add(new ElementUsageData()
                {
                    ToEntityId = this.FlowId,
                    Role = "Flow"
                });
                // This return runs whether or not a usage was added. With a blank FlowId the
                // result holds only the base usages.
                return usage.ToArray();
        }
    }
}
