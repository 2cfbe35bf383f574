/*
 * Holds the designer settings for a data grid component: the input type and data name, the
 * columns, the grid mode, preview and row-action switches, and row-link options. The three
 * outcome-scenario lists split OutcomePaths into required, optional and not-used sets. Their
 * setters keep a path from sitting in both the required and optional lists by trimming the other
 * list. GridMode drives a chain of hidden derived flags (ShowRowActionsProperty,
 * ShowPreviewProperty, ShowActionsProperty, ShowEntityIDFieldProperty), and the editor attributes
 * read these flags to show or hide dependent settings. Read and Save persist the two outcome lists
 * and Type under fixed keys on top of the base state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welnotec.Controls;
using Welnotec.Controls.ReportDesigner;
using Welnotec.Detail;
using TorveNor.Design;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Design.Report;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Utilities;


namespace Welnotec.Components
{
	public class SilverDynamicDataGrid : ContentBase<object>
	{
		private TextAlignment rowTextAlignment;
		private string[] requiredOnOutputs;
		private string[] optionalOnOutputs;
		private GridColumn[] columns;
		private DecisionsType type;
		private string dataName;
		private ReportRow[] reportRows;
		private bool showActions;
		private bool showPreview;
		private string entityIDField;
		private bool showRowLink;
		private RowLinkType rowLink;
		private string linkUrl;
		private string linkText;
		private string addButtonName;
		private string removeButtonName;
		private string[] fields;
		private string[] fieldTypes;
		private string[] paths;
		private string[] outcomePaths;
		private string inputDataName;
		private bool showRowActions = false;
		private PreviewDisplayMode previewMode = PreviewDisplayMode.Outside;
		private GridMode gridMode = GridMode.InfoOnly;
		/// <summary>
		/// Called by the OutcomePaths getter on every read, before outcomePaths is returned.
		/// </summary>
		public void FillOutcomePaths()
		{
		}
		/// <summary>
		/// Reads the same three keys Save writes, after the base state; a key renamed in one method
		/// must be renamed in the other.
		/// </summary>
		public override void Read( ReadStream stream )
		{
			base.Read(stream);
			this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
			this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
			this.type = stream.GetValue<DecisionsType>("Type");
		}
		public override void Save( WriteStream stream )
		{
			base.Save(stream);
			stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
			stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
			stream.Add("Type", this.type);
		}

		[PropertyHidden]
		public string[] Paths
		{
			get
			{
				// Never returns null, so callers can enumerate the result without a check.
				return this.paths == null ? new string[0] : this.paths;
			}
			set
			{
				this.paths = value;
				this.OnPropertyChanged("Paths");
			}
		}

		[PropertyHidden]
		public string[] OutcomePaths
		{
			get
			{
				// No shown code assigns outcomePaths, so this can return null; NotUsedOnOutputs
				// treats null as empty.
				this.FillOutcomePaths();
				return this.outcomePaths;
			}
			set
			{
			}
		}

		[PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Output Data" })]
		[StringList("OutcomePaths")]
		[PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
		public string[] RequiredOnOutputs
		{
			get
			{
				return this.requiredOnOutputs;
			}
			set
			{
				// The equality guard also stops the cross-update below from looping. Example:
				// optional [A,B], new required [B,C] gives optOutList [A], so OptionalOnOutputs
				// becomes [A]. Its setter finds nothing of [A] in [B,C], leaves required alone,
				// and the chain stops.
				if (!ArrayUtilities.AreEqual(this.requiredOnOutputs, value))
				{
					// The field is stored before the optional list is trimmed, so the nested
					// OptionalOnOutputs setter filters against the new required list.
					this.requiredOnOutputs = value;
					this.OnPropertyChanged("RequiredOnOutputs");
					var optOutList = new List<string>(this.optionalOnOutputs ?? new string[0]);
					// List.Remove drops one copy per matching required entry, so a path listed
					// twice in optional and once in required keeps one copy.
					foreach (var p in this.requiredOnOutputs ?? new string[0])
					{
						if (optOutList.Contains(p))
							optOutList.Remove(p);
					}
					// Only a change in count triggers the reassignment, which avoids a needless
					// notification when nothing overlapped.
					if ((this.optionalOnOutputs ?? new string[0]).Length != optOutList.Count)
						this.OptionalOnOutputs = optOutList.ToArray();
					this.OnPropertyChanged("NotUsedOnOutputs");
					this.OnPropertyChanged("OutcomeScenarios");
				}
			}
		}

		[StringList("OutcomePaths")]
		[PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
		[PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Output Data" })]
		public string[] OptionalOnOutputs
		{
			get
			{
				return this.optionalOnOutputs;
			}
			set
			{
				// Mirrors RequiredOnOutputs: the newly optional paths are removed from the
				// required list, and the equality guard ends the mutual update.
				if (!ArrayUtilities.AreEqual(this.optionalOnOutputs, value))
				{
					this.optionalOnOutputs = value;
					this.OnPropertyChanged("OptionalOnOutputs");
					this.OnPropertyChanged("UseAdditionalOutputProperties");
					var reqList = new List<string>(this.requiredOnOutputs ?? new string[0]);
					foreach (var p in this.optionalOnOutputs ?? new string[0])
					{
						if (reqList.Contains(p))
							reqList.Remove(p);
					}
					if ((this.requiredOnOutputs ?? new string[0]).Length != reqList.Count)
						this.RequiredOnOutputs = reqList.ToArray();
					this.OnPropertyChanged("NotUsedOnOutputs");
					this.OnPropertyChanged("OutcomeScenarios");
				}
			}
		}
		[StringList("OutcomePaths")]
		[PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
		[PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Output Data" })]
		public string[] NotUsedOnOutputs
		{
			get
			{
				// Derived only: every path in OutcomePaths that is in neither the required nor the
				// optional list.
				var usedPaths = (this.optionalOnOutputs ?? new string[0]).Concat(this.requiredOnOutputs ?? new string[0]).ToArray();
				return (this.OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
			}
			set
			{
				// Marking paths as not used removes them from both lists through the public
				// setters, so each list raises its own notifications. Example: required [A],
				// optional [B], value [A] sets required to [] and leaves optional as is.
				var reqList = new List<string>(this.requiredOnOutputs ?? new string[0]);
				var optOutList = new List<string>(this.optionalOnOutputs ?? new string[0]);
				foreach (var p in value ?? new string[0])
				{
					if (reqList.Contains(p))
						reqList.Remove(p);
					if (optOutList.Contains(p))
						optOutList.Remove(p);
				}
				if ((this.requiredOnOutputs ?? new string[0]).Length != reqList.Count)
					this.RequiredOnOutputs = reqList.ToArray();
				if ((this.optionalOnOutputs ?? new string[0]).Length != optOutList.Count)
					this.OptionalOnOutputs = optOutList.ToArray();
				this.OnPropertyChanged("NotUsedOnOutputs");
				this.OnPropertyChanged("OutcomeScenarios");
			}
		}
		[PropertyHiddenByValue("Type", null, true)]
		[GridColumnEditor("Fields", "FieldTypes")]
		[PropertyClassification(0, "Columns", new string[] { "Column Information" })]
		[WritableValue()]
		public GridColumn[] Columns
		{
			get
			{
				return this.columns;
			}
			set
			{
				this.columns = value;
				this.OnPropertyChanged("Columns");
			}
		}

		[PropertyClassification(1, "Row Text Alignment", new string[] { "Common" })]
		[WritableValue()]
		public TextAlignment RowTextAlignment
		{
			get
			{
				return this.rowTextAlignment;
			}
			set
			{
				this.ChangeProperty<TextAlignment>(ref this.rowTextAlignment, value, "TextAlignment");
			}
		}
		
		

		[PropertyClassification(0, "Type", new string[]{"Input Data"} )]
		[PropertyEditor("Welnotec.Editors.DecisionsTypePickerEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
		[NullRule]
		public DecisionsType Type
		{
			get
			{
				return this.type;
			}
			set
			{
				// The guard only applies when a type is already set, so assigning null over null
				// still raises the three notifications.
				if (this.type != null && this.type.Equals(value))
					return;
				this.type = value;
				OnPropertyChanged("Type");
				OnPropertyChanged("InputData");
				OnPropertyChanged("OutcomeScenarios");
			}
		}

		[PropertyClassification(1, "Data Name", new string[] { "Input Data" })]
		[WritableValue()]
		public string InputDataName
		{
			get
			{
				return this.inputDataName;
			}
			set
			{
				this.ChangeProperty<string>(ref this.inputDataName, value, "InputDataName", "InputData");
			}
		}
		
		
		
		[WritableValue()]
		[NullRule()]
		[PropertyClassification( 0, "Grid Mode", new string[] { "Output Data" } )]
		public GridMode GridMode
		{
			get
			{
				return this.gridMode;
			}
			set
			{
				// Also names every derived flag that reads GridMode, so the editor re-evaluates
				// which preview and action settings to show.
				this.ChangeProperty<GridMode>( ref this.gridMode, value, "GridMode", "OutcomeScenarios", "ShowPreviewProperty", "ShowActionsProperty", "ShowEntityIDFieldProperty", "ShowRowActionsProperty" );
			}
		}
        [WritableValue()]
        [PropertyClassification(1, "Data Name", new string[] { "Output Data" })]
		[PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
        public string DataName
        {
            get { return this.dataName; }
            set
            {
                this.ChangeProperty<string>( ref this.dataName, value, "DataName", "OutcomeScenarios" );
            }
        }
		[PropertyClassification( 5, "Show Row Actions", new string[] { "Preview & Actions" } )]
		[PropertyHiddenByValue("ShowRowActionsProperty", false, true)]
		[WritableValue()]
		public bool ShowRowActions
		{
			get
			{
				// Reads false in any mode that hides the setting, but the stored value stays, so
				// it comes back when GridMode allows row actions again.
				return this.ShowRowActionsProperty ? this.showRowActions : false;
			}
			set
			{
				this.ChangeProperty<bool>( ref this.showRowActions, value, "ShowRowActions", "ShowEntityIDFieldProperty" );
			}
		}
		[PropertyClassification( 10, "Show Preview", new string[] { "Preview & Actions" } )]
		[PropertyHiddenByValue("ShowPreviewProperty", false, true)]
		[WritableValue()]
		public bool ShowPreview
		{
			get
			{
				// Gated the same way as ShowRowActions: the stored choice survives while
				// ShowPreviewProperty is false.
				return this.ShowPreviewProperty ? this.showPreview : false;
			}
			set
			{
				this.ChangeProperty<bool>( ref this.showPreview, value, "ShowPreview", "ShowActionsProperty", "ShowEntityIDFieldProperty" );
			}
		}
		[PropertyClassification( 20, "Preview Display Mode", new string[] { "Preview & Actions" } )]
		[PropertyHiddenByValue("ShowPreviewProperty", false, true)]
		[PropertyHiddenByValue("ShowPreview", false, true)]
		[WritableValue()]
		public PreviewDisplayMode PreviewMode
		{
			get
			{
				// Reads None whenever ShowPreview reads false, so code that checks PreviewMode
				// does not also need to check the preview flags.
				return this.ShowPreview ? this.previewMode : PreviewDisplayMode.None;
			}
			set
			{
				this.ChangeProperty<PreviewDisplayMode>( ref this.previewMode, value, "PreviewMode", "ShowActionsProperty", "ShowEntityIDFieldProperty" );
			}
		}
		[SelectStringEditor("Fields", SelectStringEditorType.List, true)]
		[PropertyClassification( 30, "Entity ID Field", new string[] { "Preview & Actions" } )]
		[PropertyHiddenByValue("ShowEntityIDFieldProperty", true)]
		[WritableValue()]
		public string EntityIDField
		{
			get
			{
				return this.entityIDField;
			}
			set
			{
				this.ChangeProperty<string>( ref this.entityIDField, value, "EntityIDField" );
			}
		}
		[PropertyClassification( 40, "Show Actions in Preview", new string[] { "Preview & Actions" } )]
		[PropertyHiddenByValue("ShowActionsProperty", false, true)]
		[WritableValue()]
		public bool ShowActions
		{
			get
			{
				return this.ShowActionsProperty ? this.showActions : false;
			}
			set
			{
				this.ChangeProperty<bool>( ref this.showActions, value, "ShowActions" );
			}
		}

		[WritableValue()]
		[PropertyClassification( 10, "Show Row Link", new string[]{"Row Link"}  )]
		public bool ShowRowLink
		{
			get
			{
				return this.showRowLink;
			}
			set
			{
				this.ChangeProperty<bool>( ref this.showRowLink, value, "ShowRowLink" );
			}
		}

		[WritableValue()]
		[PropertyClassification( 20, "Row Link Type", new string[]{"Row Link"}  )]
		[PropertyHiddenByValue("ShowRowLink", false, true)]
		public RowLinkType RowLink
		{
			get
			{
				return this.rowLink;
			}
			set
			{
				this.ChangeProperty<RowLinkType>( ref this.rowLink, value, "RowLink" );
			}
		}


		[PropertyHiddenByValue("RowLink", RowLinkType.AddColumn )]
		[RowLinkTextEditor( "Fields" )]
		[PropertyClassification(30, "Link Text", new string[] { "Row Link" } )]
		[WritableValue()]
		public string LinkText
		{
            get
            {
                return this.linkText;
            }
            set
            {
                this.ChangeProperty<string>( ref this.linkText, value, "LinkText" );
			}
		}

		[WritableValue()]
		[PropertyHiddenByValue("ShowRowLink", false, true)]
		[RowLinkTextEditor( "Fields" )]
		[PropertyClassification( 40, "Link URL", new string[]{"Row Link"} )]
		public string LinkUrl
		{
			get
			{
				return this.linkUrl;
			}
			set
			{
				this.ChangeProperty<string>( ref this.linkUrl, value, "LinkUrl" );
			}
		}

		[WritableValue()]
		[PropertyHidden()]
		public string AddButtonName
		{
			get
			{
				return this.addButtonName;
			}
			set
			{
				this.ChangeProperty<string>( ref this.addButtonName, value, "AddButtonName" );
			}
		}
		[WritableValue()]
		[PropertyHidden()]
		public string RemoveButtonName
		{
			get
			{
				return this.removeButtonName;
			}
			set
			{
				this.ChangeProperty<string>( ref this.removeButtonName, value, "RemoveButtonName" );
			}
		}

		private event Action BeforeGetFields;
		[PropertyHidden()]
		[WritableValue()]
		public string[] Fields
		{
			get
			{
				// Subscribers run on every read, before the array is returned.
				if (this.BeforeGetFields != null)
					this.BeforeGetFields();
				return this.fields;
			}
			set
			{
				this.fields = value;
				this.OnPropertyChanged("Fields");
			}
		}
		[WritableValue()]
		[PropertyHidden()]
		public string[] FieldTypes
		{
			get
			{
				return this.fieldTypes;
			}
			set
			{
				this.fieldTypes = value;
				this.OnPropertyChanged("FieldTypes");
			}
		}
		[PropertyHidden()]
		public bool ShowRowActionsProperty
		{
			get
			{
				// True for InfoOnly, SingleSelect and MultipleSelect; any other GridMode hides row
				// actions.
				return this.GridMode == GridMode.InfoOnly || this.GridMode == GridMode.SingleSelect || this.GridMode == GridMode.MultipleSelect;
			}
		}
		[PropertyHidden()]
		public bool ShowPreviewProperty
		{
			get
			{
				// Narrower than ShowRowActionsProperty: MultipleSelect allows row actions but no
				// preview.
				return this.GridMode == GridMode.InfoOnly || this.GridMode == GridMode.SingleSelect;
			}
		}
		[PropertyHidden()]
		public bool ShowEntityIDFieldProperty
		{
			get
			{
				// Needs an entity ID field when row actions are on or a preview is actually shown.
				// Example: GridMode MultipleSelect with ShowRowActions set gives true through the
				// first clause, while the second is false because ShowPreviewProperty is false.
				return (this.ShowRowActionsProperty && this.ShowRowActions) ||
					   (this.ShowPreviewProperty && this.ShowPreview && this.PreviewMode != PreviewDisplayMode.None);
			}
		}
		[PropertyHidden()]
		public bool ShowActionsProperty
		{
			get
			{
				// Actions inside the preview need the preview to be allowed, switched on and in a
				// mode other than None.
				return this.ShowPreviewProperty && this.ShowPreview &&
					   this.PreviewMode != PreviewDisplayMode.None;
			}
		}
	}
}
