/*
 * Holds the design-time settings of a data grid placed on a form: the input type and data name it
 * consumes, how its rows are shown and linked, and which outcome paths need or may carry its
 * output. Read and Save add the required and optional outcome lists and the Type to whatever the
 * base class stores. The setters for the required, optional and not-used outcome lists keep them
 * disjoint. Each one strips whatever was just assigned to it from the other lists. GridMode drives
 * a chain of hidden, derived flags that decide which preview and row-action settings are offered
 * and what their getters report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welnotec.Controls.ReportDesigner;
using TorveNor.Design.Report;
using TorveNor.Design.Properties;
using TorveNor;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Properties.Validators;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow.Mapping;
using Decisions.Silverlight.Platform.Flow.StepTypes.CreateDataTypeStep.Step;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components
{
    public class SilverDynamicDataGrid : ContentBase<object>, ISilverFormDataProducer, IDataProducer, ISilverFormDataConsumer, IDataConsumer
    {
        
        /// <summary>
        /// Stored choice only. ShowRowActions reports it only while ShowRowActionsProperty allows
        /// row actions in the current GridMode.
        /// </summary>
        private bool showRowActions = false;
        private TextAlignment rowTextAlignment;
        /// <summary>
        /// Stored mode. PreviewMode reports None instead whenever ShowPreview is false, so this
        /// default only shows once a preview is enabled.
        /// </summary>
        private PreviewDisplayMode previewMode = PreviewDisplayMode.Outside;

        /// <summary>
        /// These two fields partition the outcome paths with each other. The public setters keep
        /// them disjoint, but Read assigns the fields directly, so a loaded pair is neither
        /// re-checked nor announced.
        /// </summary>
        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;

        public void FillOutcomePaths()
        {

        }

        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            return null;
        }



        private OutcomeScenarioData[] outcomeScenarios;
        
        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                return outcomeScenarios;
            }
            private set
            {
                outcomeScenarios = value;
            }
        }
        

        public void ConsumeData(IDictionary<string, object> data)
        {
            
        }

        /// <summary>
        /// Yields one entry built from Type and InputDataName when Type is set and the name is not
        /// blank. Otherwise it returns an empty array, not null.
        /// </summary>
        public DataDescription[] InputData
        {
            get
            {
                List<DataDescription> inputData = new List<DataDescription>();

                if (Type != null && !string.IsNullOrWhiteSpace(InputDataName))
                    inputData.Add(new DataDescription(Type, InputDataName, true, false, false));
                    
                return inputData.ToArray();
            }
        }

        /// <summary>
        /// Restores base state first, then the outcome lists and Type under the keys Save writes.
        /// The fields are set directly, bypassing the setters, so no change events fire and
        /// EntityIDField is not cleared as the Type setter would do.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            type = stream.GetValue<DecisionsType>("Type");
        }

        /// <summary>
        /// Writes the same three keys Read expects. Renaming a key on only one side loses that
        /// value on reload.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", RequiredOnOutputs);
            stream.Add("OptionalOnOutputs", OptionalOnOutputs);
            stream.Add("Type", Type);
        }

        [PropertyHidden]
        public string[] Paths
        {
            // An unset list reads as an empty array, so callers never see null here.
            get { return paths == null ? new string[] { } : paths; }
            set { paths = value; OnPropertyChanged("Paths"); }
        }

        private string[] paths;

        private string[] outcomePaths;

        [PropertyHidden]
        public string[] OutcomePaths
        {
            get
            {
                FillOutcomePaths();
                return outcomePaths;
            }
            set
            {

            }
        }

        [PropertyClassification(3, "Required Outcome Scenarios", "Output Data")]
        [PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
        [StringList("OutcomePaths")]
        public string[] RequiredOnOutputs
        {
            get
            {
                return requiredOnOutputs;
            }
            set
            {
                // The equality check ends the mutual recursion between this setter and
                // OptionalOnOutputs, since each may assign the other.
                if (TorveNor.Utilities.ArrayUtilities.AreEqual(requiredOnOutputs, value))
                    return;
                requiredOnOutputs = value;
                OnPropertyChanged("RequiredOnOutputs");

                // Drops every newly required path from the optional list. Example: optional is
                // {A,B} and required is set to {B,C}. That leaves {A}, the lengths differ (2 vs
                // 1), so OptionalOnOutputs becomes {A}, and its setter then finds nothing to
                // remove from required.
                var notUsedList = new List<string>(OptionalOnOutputs ?? new string[0]);
                foreach (var item in RequiredOnOutputs ?? new string[0])
                    if (notUsedList.Contains(item))
                        notUsedList.Remove(item);

                // Reassigns only when something was removed, so an untouched optional list raises
                // no extra events.
                if ((OptionalOnOutputs ?? new string[0]).Length != notUsedList.Count)
                    OptionalOnOutputs = notUsedList.ToArray();
                // The not-used list and the outcome scenarios derive from both lists, so they are
                // announced after every accepted change.
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(4, "Optional Outcome Scenarios", "Output Data")]
        [StringList("OutcomePaths")]
        [PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
        public string[] OptionalOnOutputs
        {
            get
            {
                return optionalOnOutputs;
            }
            set
            {
                // Same equality guard as RequiredOnOutputs; together the two guards stop the
                // cross-updates after one round.
                if (TorveNor.Utilities.ArrayUtilities.AreEqual(optionalOnOutputs, value))
                    return;
                optionalOnOutputs = value;
                OnPropertyChanged("OptionalOnOutputs");
                OnPropertyChanged("UseAdditionalOutputProperties");

                // Mirrors the required setter: paths now optional leave the required list.
                // Example: required {A,B} with optional set to {A} leaves required {B}.
                var notUsedList = new List<string>(RequiredOnOutputs ?? new string[0]);
                foreach (var item in OptionalOnOutputs ?? new string[0])
                    if (notUsedList.Contains(item))
                        notUsedList.Remove(item);

                if ((RequiredOnOutputs ?? new string[0]).Length != notUsedList.Count)
                    RequiredOnOutputs = notUsedList.ToArray();
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(5, "Not Used Outcome Scenarios", "Output Data")]
        [StringList("OutcomePaths")]
        [PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Computed, not stored: the outcome paths found in neither the optional nor the
                // required list, in OutcomePaths order.
                var usedPaths = (OptionalOnOutputs ?? new string[0]).Concat(RequiredOnOutputs ?? new string[0]).ToArray();
                return (OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // Assigning paths here takes them out of both other lists, and paths in neither
                // list are ignored. Example: required {A} and optional {B,C} with value {B} leave
                // required unchanged and optional {C}.
                var reqList = new List<string>(RequiredOnOutputs ?? new string[0]);
                var optList = new List<string>(OptionalOnOutputs ?? new string[0]);
                foreach (var item in value ?? new string[0])
                {
                    if (reqList.Contains(item))
                        reqList.Remove(item);
                    if (optList.Contains(item))
                        optList.Remove(item);
                }

                // Each list is reassigned only if it shrank, which limits events and setter
                // cascades.
                if ((RequiredOnOutputs ?? new string[0]).Length != reqList.Count)
                    RequiredOnOutputs = reqList.ToArray();
                if ((OptionalOnOutputs ?? new string[0]).Length != optList.Count)
                    OptionalOnOutputs = optList.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        
        private string entityIDField;
        private bool showRowLink;
        private RowLinkType rowLink;
        private string linkUrl;
        private string linkText;
        private DecisionsType type;
        private string dataName;
        private string addButtonName;
        private string removeButtonName;
        private string[] fields;
        private string[] fieldTypes;
        private bool showActions;
        private bool showPreview;
        private string inputDataName;
        private GridColumn[] columns;

        /// <summary>
        /// With this InfoOnly default, both ShowPreviewProperty and ShowRowActionsProperty are
        /// true.
        /// </summary>
        private GridMode gridMode = GridMode.InfoOnly;

        [GridColumnEditor("Fields", "FieldTypes")]
        [WritableValue]
        [PropertyClassification(0, "Columns", "Column Information")]
        [PropertyHiddenByValue("Type", null, true)]
        public GridColumn[] Columns
        {
            get
            {
                return columns;
            }
            set
            {
                columns = value;
                OnPropertyChanged("Columns");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Row Text Alignment", "Common")]
        public TextAlignment RowTextAlignment
        {
            get
            {
                return rowTextAlignment;
            }
            set
            {
                ChangeProperty(ref rowTextAlignment, value, "TextAlignment");
            }
        }

        [DecisionsTypePickerEditor]
        [NullRule]
        [PropertyClassification(0, "Type", "Input Data")]
        public TorveNor.Design.Flow.Mapping.DecisionsType Type
        {
            get
            {
                return type;
            }
            set
            {
                // Skips an equal value. When type is still null the check is false, so a first
                // assignment always goes through, even a null one.
                if (type != null && type.Equals(value))
                    return;
                type = value;
                // Any accepted type change resets EntityIDField to null. InputData is re-announced
                // because it is built from Type.
                EntityIDField = null;
                OnPropertyChanged("Type");
                OnPropertyChanged("InputData");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(1, "Data Name", "Input Data")]
        [WritableValue]
        public string InputDataName
        {
            get
            {
                return inputDataName;
            }
            set
            {
                // The extra names passed cover derived values: InputData is built from this name.
                ChangeProperty(ref inputDataName, value, "InputDataName", "InputData");
            }
        }

        [NullRule]
        [WritableValue]
        [PropertyClassification(0, "Grid Mode", "Output Data")]
        public GridMode GridMode
        {
            get
            {
                return gridMode;
            }
            set
            {
                // GridMode feeds ShowPreviewProperty and ShowRowActionsProperty, and through them
                // ShowActionsProperty and ShowEntityIDFieldProperty, so all of them are listed for
                // refresh.
                ChangeProperty(ref gridMode, value, "GridMode", "OutcomeScenarios", "ShowPreviewProperty",
                    "ShowActionsProperty", "ShowEntityIDFieldProperty", "ShowRowActionsProperty");
            }
        }
        [PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
        [PropertyClassification(1, "Data Name", "Output Data")]
        [WritableValue]
        public string DataName
        {
            get
            {
                return dataName;
            }
            set
            {
                ChangeProperty(ref dataName, value, "DataName", "OutcomeScenarios");
            }
        }

        [PropertyHiddenByValue("ShowRowActionsProperty", false, true)]
        [WritableValue]
        [PropertyClassification(5, "Show Row Actions", "Preview & Actions")]

        public bool ShowRowActions
        {
            get
            {
                // Reports false while the mode disallows row actions. The stored choice survives a
                // mode change and reappears once the mode allows it again.
                return ShowRowActionsProperty ? showRowActions : false;
            }
            set
            {
                ChangeProperty(ref showRowActions, value, "ShowRowActions", "ShowEntityIDFieldProperty");
            }
        }

        [WritableValue]
        [PropertyClassification(10, "Show Preview", "Preview & Actions")]
        [PropertyHiddenByValue("ShowPreviewProperty", false, true)]
        public bool ShowPreview
        {
            get
            {
                // Same masking as ShowRowActions, but driven by ShowPreviewProperty, so
                // MultipleSelect reads false here.
                return ShowPreviewProperty ? showPreview : false;
            }
            set
            {
                ChangeProperty(ref showPreview, value, "ShowPreview", "ShowActionsProperty", "ShowEntityIDFieldProperty");
            }
        }

        [PropertyHiddenByValue("ShowPreview", false, true)]
        [WritableValue]
        [PropertyClassification(20, "Preview Display Mode", "Preview & Actions")]
        [PropertyHiddenByValue("ShowPreviewProperty", false, true)]
        public PreviewDisplayMode PreviewMode
        {
            get
            {
                // Reports None while preview is off, which in turn makes ShowActionsProperty
                // false.
                return ShowPreview ? previewMode : PreviewDisplayMode.None;
            }
            set
            {
                ChangeProperty(ref previewMode, value, "PreviewMode", "ShowActionsProperty", "ShowEntityIDFieldProperty");
            }
        }

        [WritableValue]
        [PropertyHiddenByValue("ShowEntityIDFieldProperty", true, false)]
        [SelectStringEditor("Fields", SelectStringEditorType.Dropdown, true)]
        [PropertyClassification(30, "Entity ID Field", "Preview & Actions")]
        public string EntityIDField
        {
            get
            {
                return entityIDField;
            }
            set
            {
                ChangeProperty(ref entityIDField, value, "EntityIDField");
            }
        }

        [PropertyHiddenByValue("ShowActionsProperty", false, true)]
        [WritableValue]
        [PropertyClassification(40, "Show Actions in Preview", "Preview & Actions")]
        public bool ShowActions
        {
            get
            {
                // Gated by ShowActionsProperty: preview must be allowed, enabled and not None.
                return ShowActionsProperty ? showActions : false;
            }
            set
            {
                ChangeProperty(ref showActions, value, "ShowActions");
            }
        }

        [WritableValue]
        [PropertyClassification(10, "Show Row Link", "Row Link")]
        public bool ShowRowLink
        {
            get
            {
                return showRowLink;
            }
            set
            {
                ChangeProperty(ref showRowLink, value, "ShowRowLink");
            }
        }

        [PropertyHiddenByValue("ShowRowLink", false, true)]
        [WritableValue]
        [PropertyClassification(20, "Row Link Type", "Row Link")]
        public RowLinkType RowLink
        {
            get
            {
                return rowLink;
            }
            set
            {
                ChangeProperty(ref rowLink, value, "RowLink");
            }
        }

        [WritableValue]
        [PropertyClassification(30, "Link Text", "Row Link")]
        [RowLinkTextEditor("Fields", false)]
        [PropertyHiddenByValue("RowLink", RowLinkType.AddColumn, false)]
        public string LinkText
        {
            get
            {
                return linkText;
            }
            set
            {
                ChangeProperty(ref linkText, value, "LinkText");
            }
        }

        [PropertyHiddenByValue("ShowRowLink", false, true)]
        [RowLinkTextEditor("Fields", false)]
        [PropertyClassification(40, "Link URL", "Row Link")]
        [WritableValue]
        public string LinkUrl
        {
            get
            {
                return linkUrl;
            }
            set
            {
                ChangeProperty(ref linkUrl, value, "LinkUrl");
            }
        }

        [PropertyHidden]
        [WritableValue]
        public string AddButtonName
        {
            get
            {
                return addButtonName;
            }
            set
            {
                ChangeProperty(ref addButtonName, value, "AddButtonName");
            }
        }

        [PropertyHidden]
        [WritableValue]
        public string RemoveButtonName
        {
            get
            {
                return removeButtonName;
            }
            set
            {
                ChangeProperty(ref removeButtonName, value, "RemoveButtonName");
            }
        }

        /// <summary>
        /// The Fields getter raises this before returning, so a subscriber can refresh the list on
        /// each read.
        /// </summary>
        event Action BeforeGetFields;

        [PropertyHidden]
        [WritableValue]
        public string[] Fields
        {
            get
            {
                if (BeforeGetFields != null)
                    BeforeGetFields();
                return fields;
            }
            set
            {
                fields = value;
                OnPropertyChanged("Fields");
            }
        }

        [WritableValue]
        [PropertyHidden]
        public string[] FieldTypes
        {
            get
            {
                return fieldTypes;
            }
            set
            {
                fieldTypes = value;
                OnPropertyChanged("FieldTypes");
            }
        }





        [PropertyHidden]
        public bool ShowRowActionsProperty
        {
            get
            {
                // True for InfoOnly, SingleSelect and MultipleSelect; every other mode disallows
                // row actions.
                return GridMode == GridMode.InfoOnly || GridMode == GridMode.SingleSelect || GridMode == GridMode.MultipleSelect;
            }
        }

        [PropertyHidden]
        public bool ShowPreviewProperty
        {
            get
            {
                // Narrower than row actions: MultipleSelect allows row actions but not a preview.
                return GridMode == GridMode.InfoOnly || GridMode == GridMode.SingleSelect;
            }
        }

        [PropertyHidden]
        public bool ShowEntityIDFieldProperty
        {
            get
            {
                // Needed when row actions are on or a preview is shown. Example: SingleSelect with
                // ShowRowActions false, ShowPreview true and PreviewMode Outside gives false ||
                // true, so true.
                return (ShowRowActionsProperty && ShowRowActions) || (ShowPreviewProperty && ShowPreview && PreviewMode != PreviewDisplayMode.None);
            }
        }
        [PropertyHidden]
        public bool ShowActionsProperty
        {
            get
            {
                // PreviewMode already reads None when ShowPreview is false, so the last test only
                // matters for an explicitly chosen None.
                return ShowPreviewProperty && ShowPreview && PreviewMode != PreviewDisplayMode.None;
            }
        }
    }
}
