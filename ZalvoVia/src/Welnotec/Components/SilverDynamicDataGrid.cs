/*
 * A form grid component that takes a collection of items from incoming form data, formats them
 * into display rows and, depending on its grid mode, returns the chosen items on outcome paths.
 * ConsumeData picks the collection named by InputDataName, sorts it by the columns' sort settings,
 * and turns each non-null item into a dictionary of display strings with optional HTML row links
 * and row actions. It then stores the sorted list in TypedContent. ProduceData later reads the
 * selection held in ValueObject as indexes into that stored list, and it returns nothing until
 * ConsumeData has filled the list. The designer properties hide or zero one another through
 * GridMode and the Show…Property flags. The setters of the required, optional and not-used outcome
 * path lists keep those lists from sharing entries.
 */
namespace Welnotec.Components{
    using TorveNor;
	using TorveNor.Design.Properties;
	using TorveNor.Design.Flow;
	using TorveNor.Design.Flow.Mapping;
	using TorveNor.Design.Properties.Attributes;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Decisions.Silverlight.UI.Core;
	using TorveNor.Design.ConfigurationStorage;
	using Welnotec.Controls.ReportDesigner;
	using Newtonsoft.Json;
	using System.Linq.Expressions;
	using TorveNor.ServiceLayer.Services.ContextData;
	using TorveNor.Utilities.Data;
	using TorveNor.Utilities.validation.Rules;
	using TorveNor.Design.Report;
	using Decisions.Silverlight.UI.Core.FormDesignerModel;
	using Welnotec;
	using TorveNor.ServiceLayer;
	using Newtonsoft.Json.Linq;
	using TorveNor.Utilities;
	using System.Globalization;
	using System.Collections.Concurrent;
	using System.Threading;
	using Decisions.Silverlight.UI;
	using TorveNor.Design.Report.Service.Comunication;
	using TorveNor.Data.ORMapper;

    public class SilverDynamicDataGrid : ContentBase<object>, ISilverFormDataProducer, ISilverFormDataConsumer{
		/// <summary>
		/// The character that GetFormatedRow removes from a merged link URL before making it
		/// absolute.
		/// </summary>
		public const char ZWS = (char)8203;
        /// <summary>
        /// Restores the three values that Save writes, under the same keys. It assigns the fields
        /// directly, so the setters' change notifications and the reconciliation between the
        /// required and optional lists do not run while loading.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            type = stream.GetValue<DecisionsType>("Type");
        }

        /// <summary>
        /// Writes the outcome path lists and the type under keys that Read must match exactly.
        /// Renaming a key here without changing Read loses the value on the next load.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", requiredOnOutputs);
            stream.Add("OptionalOnOutputs", optionalOnOutputs);
            stream.Add("Type", type);
        }

        /// <summary>
        /// UpdateGridColumns copies this alignment onto every report column, so all columns share
        /// one alignment.
        /// </summary>
        private TorveNor.Design.Report.TextAlignment rowTextAlignment;
        /// <summary>
        /// The selected grid columns drive three things: which type properties ConsumeDataAsync
        /// formats, which columns GetSortedData sorts by, and which columns get a date format. The
        /// setter has no equality check, so it raises a change notification on every assignment.
        /// </summary>
        [PropertyClassification(0, "Columns", new string[] { "Column Information" })]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [PropertyHiddenByValue("Type", null, true)]
        [GridColumnEditor("Fields", "FieldTypes")]
        public GridColumn[] Columns
        {
            get { return columns; }
            set
            {
                columns = value;
                OnPropertyChanged(nameof(Columns));
            }
        }
        [PropertyClassification(1, "Row Text Alignment", new string[] { "Common" })]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        public TorveNor.Design.Report.TextAlignment RowTextAlignment
        {
            get { return this.rowTextAlignment; }
            set
            {
                this.ChangeProperty<TorveNor.Design.Report.TextAlignment>(ref this.rowTextAlignment, value, nameof(TextAlignment));
            }
        }
        /// <summary>
        /// The required and optional path lists and the type are persisted explicitly by Save and
        /// Read.
        /// </summary>
        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;
        private GridColumn[] columns;
        private DecisionsType type;
        private string dataName;
        private bool showActions = false;
        private bool showPreview = false;
        private bool showRowActions = false;
        private PreviewDisplayMode previewMode = PreviewDisplayMode.Outside;
        private string entityIDField;
        private bool showRowLink;
        private RowLinkType rowLink;
        private string linkUrl;
        private string linkText;
        private string addButtonName;
        private string removeButtonName;
        private string[] fields;
        private string[] fieldTypes;
        private string inputDataName;
        /// <summary>
        /// The default of InfoOnly makes OutcomeScenarios return null and ProduceData return an
        /// empty dictionary until another mode is chosen.
        /// </summary>
        private GridMode gridMode = GridMode.InfoOnly;

        /// <summary>List of paths between steps.</summary>
        [PropertyHidden]
		public string[] Paths {
			// Never returns null: an unset list reads as an empty array.
			get { return paths ?? new string[0]; }
			set { paths = value; OnPropertyChanged("Paths"); }
		}
		private string[] paths;

		/// <summary> List of outcome scenario paths. </summary>
		[PropertyHidden]
		public string[] OutcomePaths{
			// The setter discards assigned values, so the list only ever comes from the
			// outcomePaths field.
			get { FillOutcomePaths();
				return outcomePaths; }
			set {}
		}
		private string[] outcomePaths;

		/// <summary> List of scenarios to map required data to.</summary>
		[PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
		[PropertyClassification(3, "Required Outcome Scenarios", new string[]{"Output Data"})]
		[StringList("OutcomePaths")]
		public string[] RequiredOnOutputs {
			get { return requiredOnOutputs; }
			set {
				// An assignment equal to the current list ends here, and no notification is
				// raised.
				if (ArrayUtilities.AreEqual(requiredOnOutputs, value)) return;
				requiredOnOutputs = value;
				OnPropertyChanged("RequiredOnOutputs");

                // Keeps the two lists disjoint. Paths that are now required are removed from the
                // optional list, which is reassigned through its setter only when something was
                // actually removed. For example, setting required to [A] while optional is [A, B]
                // sets optional to [B]. That setter then finds nothing of [B] in [A], so the calls
                // end there.
                var optionalOnOutputsTempList = new List<string>(optionalOnOutputs ?? new string[0]);
                foreach(var path in requiredOnOutputs ?? new string[0])
                {
                    if (optionalOnOutputsTempList.Contains(path))
                        optionalOnOutputsTempList.Remove(path);
                }
                if ((optionalOnOutputs ?? new string[0]).Length != optionalOnOutputsTempList.Count)
                    OptionalOnOutputs = optionalOnOutputsTempList.ToArray();

                // The not-used list and the scenarios are both derived from these two lists, so
                // both must be refreshed after any change.
                this.OnPropertyChanged(nameof(NotUsedOnOutputs));
				this.OnPropertyChanged(nameof(OutcomeScenarios));
			}
		}
		/// <summary> List of scenarios to map optional data to </summary>
		[PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
		[PropertyClassification(4, "Optional Outcome Scenarios", new string[]{"Output Data"})]
		[StringList("OutcomePaths")]
		public string[] OptionalOnOutputs {
			get { return optionalOnOutputs; }
			set {
				// Mirrors the RequiredOnOutputs setter: an equal list returns early, and newly
				// optional paths are removed from the required list. Because each setter only
				// reassigns the other when a removal changed its count, the mutual calls stop
				// after one round.
				if (ArrayUtilities.AreEqual(optionalOnOutputs, value)) return;
				optionalOnOutputs = value;
				OnPropertyChanged("OptionalOnOutputs");
				OnPropertyChanged("UseAdditionalOutputProperties");

                var requiredOnOutputsTempList = new List<string>(requiredOnOutputs ?? new string[0]);
                foreach (var path in optionalOnOutputs ?? new string[0])
                {
                    if (requiredOnOutputsTempList.Contains(path))
                        requiredOnOutputsTempList.Remove(path);
                }
                if ((requiredOnOutputs ?? new string[0]).Length != requiredOnOutputsTempList.Count)
                    RequiredOnOutputs = requiredOnOutputsTempList.ToArray();

                this.OnPropertyChanged(nameof(NotUsedOnOutputs));
				this.OnPropertyChanged(nameof(OutcomeScenarios));
			}
		}
		/// <summary> List of scenarios that are not mapped. </summary>
		[PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
		[PropertyClassification(5, "Not Used Outcome Scenarios", new string[]{"Output Data"})]
		[StringList("OutcomePaths")]
		public string[] NotUsedOnOutputs {
			get {
                // Derived rather than stored: it returns every outcome path that is in neither the
                // optional nor the required list. For example, outcome paths [A, B, C] with
                // required [A] and optional [C] read as [B].
                string[] usedPaths = (optionalOnOutputs ?? new string[0]).Concat(requiredOnOutputs ?? new string[0]).ToArray();
                return (OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
			}
			set {
                // Marking paths as not used means removing them from both lists. Each list is
                // reassigned through its own setter only if its count changed, and paths absent
                // from both lists are ignored.
                var requiredOnOutputsTempList = new List<string>(requiredOnOutputs ?? new string[0]);
                var optionalOnOutputsTempList = new List<string>(optionalOnOutputs ?? new string[0]);
                foreach (var path in value ?? new string[0])
                {
                    if (requiredOnOutputsTempList.Contains(path))
                        requiredOnOutputsTempList.Remove(path);
                    if (optionalOnOutputsTempList.Contains(path))
                        optionalOnOutputsTempList.Remove(path);
                }

                if ((requiredOnOutputs ?? new string[0]).Length != requiredOnOutputsTempList.Count)
                    RequiredOnOutputs = requiredOnOutputsTempList.ToArray();
                if ((optionalOnOutputs ?? new string[0]).Length != optionalOnOutputsTempList.Count)
                    OptionalOnOutputs = optionalOnOutputsTempList.ToArray();

                OnPropertyChanged(nameof(NotUsedOnOutputs));
				OnPropertyChanged(nameof(OutcomeScenarios));
			}
		}

		/// <summary> The type that determines the data to display </summary>
		[NullRule]
		[PropertyClassification(0, "Type", new string[]{"Input Data"})]
		[DecisionsTypePickerEditor]
		public DecisionsType Type
        {
			get { return type; }
			set {
				// When the current type is null, the assignment always proceeds, even if the new
				// value is also null.
				if (type != null && type.Equals(value)) return;
				type = value;
				// Clears the entity ID field so it does not keep a field name chosen for the
				// previous type.
				EntityIDField = null;

				OnPropertyChanged("Type");
				OnPropertyChanged("InputData");
				OnPropertyChanged("OutcomeScenarios");
			}
		}

        [PropertyClassification(1, "Data Name", new string[] { "Input Data" })]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        public string InputDataName
        {
            get
            {
                return this.inputDataName;
            }
            set
            {
                // Also raises InputData, whose single description is built from this name.
                this.ChangeProperty<string>(ref this.inputDataName, value, nameof(InputDataName), nameof(this.InputData));
            }
        }

		[PropertyClassification(0, "Grid Mode", new string[]{"Output Data"})]
		[TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
		[NullRule]
		public GridMode GridMode {
			get { return gridMode; }
			// A mode change can flip each Show…Property flag, so their notifications are raised
			// along with OutcomeScenarios.
			set { this.ChangeProperty<GridMode>(ref gridMode, value, "GridMode", "OutcomeScenarios", 
				nameof(ShowPreviewProperty), nameof(ShowActionsProperty), nameof(ShowEntityIDFieldProperty), nameof(ShowRowActionsProperty)); }
		} 
		[PropertyClassification(1, "Data Name", new string[]{"Output Data"})]
		[TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
		[PropertyHiddenByValue("GridMode", GridMode.InfoOnly, true)]
		public string DataName {
			get { return dataName; }
			set { this.ChangeProperty<string>(ref dataName, value, "DataName", "OutcomeScenarios"); }
		}
        [PropertyHiddenByValue(nameof(ShowRowActionsProperty), false, true)]
        [PropertyClassification(5, "Show Row Actions", new string[] { "Preview & Actions" })]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        public bool ShowRowActions
        {
            get {
                // Returns the stored value only in modes that allow row actions (InfoOnly,
                // SingleSelect, MultipleSelect). In any other mode it reads false without changing
                // the stored field.
                if (ShowRowActionsProperty) return showRowActions;
                return false;
            }
            set { this.ChangeProperty<bool>(ref showRowActions, value, "ShowRowActions", nameof(ShowEntityIDFieldProperty)); }
        }
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [PropertyHiddenByValue(nameof(ShowPreviewProperty), false, true)]
        [PropertyClassification(10, "Show Preview", new string[] { "Preview & Actions" })]
        public bool ShowPreview
        {
            get {
                // The stored flag counts only in SingleSelect and InfoOnly. The setter raises
                // ShowActionsProperty and ShowEntityIDFieldProperty because both depend on this
                // value.
                if (ShowPreviewProperty) return showPreview;
                return false;
            }
            set { this.ChangeProperty<bool>(ref showPreview, value, "ShowPreview", nameof(ShowActionsProperty), 
				nameof(ShowEntityIDFieldProperty)); }
        }
        
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [PropertyHiddenByValue(nameof(ShowPreviewProperty), false, true)]
        [PropertyHiddenByValue(nameof(ShowPreview), false, true)]
        [PropertyClassification(20, "Preview Display Mode", new string[] { "Preview & Actions" })]
        public PreviewDisplayMode PreviewMode
        {
            get
            {
                // Reads as None whenever ShowPreview is false, including in modes where
                // ShowPreview is forced to false. That makes ShowActionsProperty false as well.
                return ShowPreview ? this.previewMode : PreviewDisplayMode.None;
            }
            set { this.ChangeProperty<PreviewDisplayMode>(ref this.previewMode, value, "PreviewMode", 
                nameof(ShowActionsProperty), nameof(ShowEntityIDFieldProperty)); }
        }

        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [PropertyClassification(30, "Entity ID Field", new string[] { "Preview & Actions" })]
        [PropertyHiddenByValue(nameof(ShowEntityIDFieldProperty), true, false)]
        [SelectStringEditor("Fields")]
		public string EntityIDField {
			get { return entityIDField; }
			set { this.ChangeProperty<string>(ref entityIDField, value, "EntityIDField"); }
		}
        [PropertyHiddenByValue(nameof(ShowActionsProperty), false, true)]
        [PropertyClassification(40, "Show Actions in Preview", new string[] { "Preview & Actions" })]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        public bool ShowActions {
            get {
                // Reads true only if ShowActionsProperty holds, which requires a preview-capable
                // mode, ShowPreview on and a PreviewMode other than None.
                if (ShowActionsProperty) return showActions;
                return false;
            }
			set { this.ChangeProperty<bool>(ref showActions, value, "ShowActions"); }
		}

		[TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
		[PropertyClassification(10, "Show Row Link", new string[] { "Row Link" })]
		public bool ShowRowLink {
			get { return showRowLink; }
			set { this.ChangeProperty<bool>(ref showRowLink, value, "ShowRowLink"); }
		}

		[TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
		[PropertyClassification(20, "Row Link Type", new string[] { "Row Link" })]
		[PropertyHiddenByValue(nameof(ShowRowLink), false, true)]
		public RowLinkType RowLink {
			get { return rowLink; }
			set { this.ChangeProperty<RowLinkType>(ref rowLink, value, "RowLink"); }
		}


		/// <summary>
		/// The link text template is merged against row values only in AddColumn mode, both in
		/// GetFormatedRow and in the private UpdateLinkColumn.
		/// </summary>
		[TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
		[PropertyClassification(30, "Link Text", new string[] { "Row Link" })]
		[PropertyHiddenByValue(nameof(RowLink), RowLinkType.AddColumn, false)]
		[RowLinkTextEditor("Fields", false)]
		public string LinkText
		{
			get { return linkText; }
			set { this.ChangeProperty<string>(ref linkText, value, "LinkText"); }
		}

        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [PropertyClassification(40, "Link URL", new string[] { "Row Link" })]
		[PropertyHiddenByValue(nameof(ShowRowLink), false, true)]
		[RowLinkTextEditor("Fields", false)]
		public string LinkUrl {
			get { return linkUrl; }
			set { this.ChangeProperty<string>(ref linkUrl, value, "LinkUrl"); }
		}


        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [PropertyHidden]
        public string AddButtonName
        {
            get { return addButtonName; }
            set { this.ChangeProperty<string>(ref addButtonName, value, "AddButtonName"); }
        }

        [PropertyHidden]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        public string RemoveButtonName
        {
            get { return removeButtonName; }
            set { this.ChangeProperty<string>(ref removeButtonName, value, "RemoveButtonName"); }
        }
        [PropertyHidden]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        public string[] Fields
        {
            get
            {
                // Runs any BeforeGetFields handlers before the stored array is returned.
                if (BeforeGetFields != null)
                    BeforeGetFields();
                return fields;
            }
            set
            {
                fields = value;
                OnPropertyChanged(nameof(Fields));
            }
        }
        private event Action BeforeGetFields;

        [PropertyHidden]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        public string[] FieldTypes
        {
            get
            {
                return fieldTypes;
            }
            set
            {
                fieldTypes = value;
                OnPropertyChanged(nameof(FieldTypes));
            }
        }

        /// <summary> Used internally and designtime to determine go/no-go for properties. </summary>
        [PropertyHidden]
        public bool ShowRowActionsProperty
        {
            get
            {
                // True for InfoOnly, SingleSelect and MultipleSelect, and false for the edit modes
                // and OutputAll.
                return GridMode == GridMode.InfoOnly || GridMode == GridMode.SingleSelect || GridMode == GridMode.MultipleSelect;
            }
        }
        /// <summary> Used internally and designtime to determine go/no-go for properties. </summary>
		[PropertyHidden]
        public bool ShowPreviewProperty
        {
            get
            {
                // True only for SingleSelect and InfoOnly, the modes in which a preview can be
                // shown.
                return GridMode == GridMode.SingleSelect || GridMode == GridMode.InfoOnly;  
            }
        }
        [PropertyHidden]
        public bool ShowEntityIDFieldProperty
        {
            get
            {
                // True when row actions are enabled and allowed, or when a preview is shown. For
                // example, MultipleSelect with ShowRowActions on gives true, while InlineEdit
                // gives false because both gated flags read false there.
                return (ShowRowActionsProperty && ShowRowActions) || (ShowPreviewProperty && ShowPreview && PreviewMode != PreviewDisplayMode.None); 
            }
        }
        [PropertyHidden]
        public bool ShowActionsProperty
        {
            get
            {
                return ShowPreviewProperty && ShowPreview && PreviewMode != PreviewDisplayMode.None;
            }
        }

        public void FillOutcomePaths() { }

		public OutcomeScenarioData[] OutcomeScenarios {
			get {
				// Scenarios exist only when an output is possible: any mode but InfoOnly, a
				// non-blank DataName and a type. Otherwise it returns null rather than an empty
				// array.
				if( GridMode == GridMode.InfoOnly || string.IsNullOrWhiteSpace(DataName) || Type == null ) return null;
				// Every output mode except SingleSelect produces a collection.
				bool isMultiple = GridMode != GridMode.SingleSelect;
				DataDescription dataDescription = new DataDescription(Type, DataName, isMultiple);
				List<OutcomeScenarioData> ret = new List<OutcomeScenarioData>();
				foreach( string pathId in RequiredOnOutputs ?? new string[0] )	ret.Add(new OutcomeScenarioData(pathId, dataDescription));
				// Optional paths that also appear in the required list are skipped, so each path
				// gets exactly one scenario. For example, required [A] and optional [A, B] give A
				// with the first description and B with this one.
				dataDescription = new DataDescription(Type, DataName, isMultiple, true);
				foreach( string pathId in (OptionalOnOutputs ?? new string[0]).Except(RequiredOnOutputs ?? new string[0]) )
					ret.Add( new OutcomeScenarioData(pathId, dataDescription) );
				// In OutputAll, every scenario also carries a single-item description named
				// DataName plus "_Selected", appended after its existing output data.
				if (GridMode == GridMode.OutputAll)
				{
					foreach (var item in ret)
					{
						var selectedItem = new DataDescription(Type, DataName + "_Selected", false, true);
						item.OutputData = (item.OutputData ?? new DataDescription[0]).Concat(new[] { selectedItem }).ToArray();
					}
				}				
				return ret.ToArray();
			}
		}

        /// <summary>
        /// Holds the list that ConsumeData stores through SetUpDataGrid. ProduceData resolves
        /// selected indexes against this same list.
        /// </summary>
        [NonSerialized]
        public SilverDynamicDataGridControl TypedContent = new SilverDynamicDataGridControl();    

        /// <summary> This method maps the output back to the step that created it. </summary>
		public Dictionary<string, object> ProduceData( string outcomePath ) {
			// The selection arrives as the component's value. Only a string value passes the
			// checks that follow.
			var inData = ValueObject as string;
            Dictionary<string, object> produceData = new Dictionary<string, object>();

            // Nothing is produced unless the grid has a type, an output mode, a data name and a
            // non-empty data source. In practice ConsumeData must have run with at least one
            // non-null row first.
            if (Type != null && GridMode != GridMode.InfoOnly && !string.IsNullOrEmpty(DataName) && TypedContent.gridDataSource.Count > 0)
            {
                // A blank value and the text "NaN" both count as no selection.
                if (!String.IsNullOrWhiteSpace(inData) && inData != "NaN")
                {
                    switch (gridMode)
                    {
                        case GridMode.SingleSelect:
                            // The value must parse as an integer index into the stored list. A
                            // value of -1 adds nothing, and any other value, such as 3, adds
                            // gridDataSource[3] under DataName. Index 0 resolves to the same
                            // element as the general branch would.
                            var itemID = Convert.ToInt32(ValueObject);
                            if (itemID != -1)
                            {
                                if (itemID == 0)
                                    produceData.Add(DataName, TypedContent.gridDataSource[0]);
                                else
                                    produceData.Add(DataName, TypedContent.gridDataSource[itemID]);
                            }
                            break;
                        case GridMode.MultipleSelect:
                        case GridMode.InlineEdit:
                        case GridMode.PropertyGridEdit:
                        case GridMode.OutputAll:
                            // The value is a comma-separated list of integer indexes. For example,
                            // "2,0" yields gridDataSource[2] followed by gridDataSource[0].
                            var items = ValueObject.ToString().Split(',');
                            if (items != null)
                            {
                                List<object> itemToAdd = new List<object>();
                                // The output array's element type is the runtime type of the first
                                // stored item, so the produced value is a typed array rather than
                                // an object array.
                                var arrayType = TypedContent.gridDataSource.First().GetType();
                                itemToAdd.AddRange(items.Select(s => Convert.ToInt32(s)).Select(index => index == 0 ? TypedContent.gridDataSource[0] : TypedContent.gridDataSource[index]));
                                var arrayResult = Array.CreateInstance(arrayType, itemToAdd.ToArray().Length);
                                Array.Copy(itemToAdd.ToArray(), arrayResult, itemToAdd.ToArray().Length);
                                produceData.Add(DataName, arrayResult);
                            }
                            break;
                    }
                }
                else
                {
                    // With no selection, DataName is still produced with a null value. In
                    // OutputAll the "_Selected" entry is produced as null too.
                    produceData.Add(DataName, null);
                    if (this.GridMode == GridMode.OutputAll) produceData.Add(DataName + "_Selected", null);
                }
            }
            return produceData;
		}
        
        /// <summary>
        /// Builds a row from the item's public instance properties declared on its own runtime
        /// type. DeclaredOnly excludes inherited properties. The row has no entity actions and an
        /// empty preview text.
        /// </summary>
        public static ReportRow ToReportRow(object item)
        {
            List<DataPair> resultData = new List<DataPair>();
            var propertyInfos = item.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.DeclaredOnly);
            foreach (var info in propertyInfos)
            {
                var name = info.Name;
                var value = info.GetValue(item, null);
                resultData.Add(new DataPair() { Name = name, OutputValue = value });
            }
            var rowValue = new ReportRow() { Data = resultData.ToArray(), EntityActions = new EntityReportAction[] { }, PreviewText = "" };
            return rowValue;
        }

        /// <summary>
        /// UpdateGridColumns appends to this list, so ConsumeData replaces it before each run to
        /// avoid duplicated columns.
        /// </summary>
        [NonSerialized]
        private List<ReportColumnInfo> reportColumns = new List<ReportColumnInfo>();

		public object ConsumeDataReturnValue { get; set; }

        public void ConsumeData(IDictionary<string, object> data)
        {
            // Falls back to an empty collection when the dictionary is null, InputDataName is
            // blank, the key is missing or the value is not enumerable. Formatting then yields no
            // rows and the grid list becomes empty.
            IEnumerable rows = (data != null && !string.IsNullOrWhiteSpace(InputDataName) && data.ContainsKey(InputDataName) ? data[InputDataName] as System.Collections.IEnumerable : null) ?? new object[0];
            reportColumns = new List<ReportColumnInfo>();
            ConsumeDataAsync(rows);
        }

        private static System.Object asyncLock = new object();
        private void ConsumeDataAsync(IEnumerable rows)
        {
            List<Dictionary<string, object>> formattedData = new List<Dictionary<string, object>>();

            bool lockTaken = false;

            DataDescription[] props;

            // prevent a deadlock while the data descriptions are evaluated
			try {
				// The lock object is static, so every grid instance shares it. lockTaken ensures
				// Monitor.Exit runs only when the lock was actually acquired.
				Monitor.Enter( asyncLock, ref lockTaken );
				props = DataUtilities.GetDataDescriptionsForType( Type, DataDescriptionType.ReadWrite );
			}finally{
				if ( lockTaken ) Monitor.Exit( asyncLock );
			}

			List<DataDescription> dds = new List<DataDescription>();
			if (props != null)
			{
				// Only properties chosen as grid columns are formatted. They keep the order of the
				// type's descriptions, not the column order. Without columns nothing is formatted.
				dds.AddRange(props.Where(prop => columns != null && columns.Any(s => s.FieldName == prop.Name)));
			}
			List<GridColumn> sortedColumns = new List<GridColumn>();
			List<DataPair> datePair = new List<DataPair>();

			// Collects per-column date formats, keyed by field name, for GetFormatedRow to look up
			// when a value is a DateTime.
			if (Columns != null)
			{
				foreach (GridColumn column in Columns)
				{
					if (column.IsDateTime)
					{
						datePair.Add(new DataPair(column.FieldName, column.DateTimeFormat));
					}

					if (column.OrderBy != SortOrder.None)
					{
						sortedColumns.Add(column);
					}
				}
			}

            // Supplies the short date pattern for DateTime values whose column has no format of
            // its own.
            var formatinfo = ZalvoVia.Mvc.Host.Models.DateTimeUtilities.GetCurrentDateFormat();
            
            var currentType = Type;
            bool isDecisionsDefined = currentType is DecisionsDefinedType;

            UpdateGridColumns();
            // In AddColumn mode, an extra untitled RowLink column goes to the front, ahead of the
            // columns UpdateGridColumns appended.
            if (ShowRowLink && RowLink == RowLinkType.AddColumn)
            {
                ReportColumnInfo columnInfo = new ReportColumnInfo();
                columnInfo.Title = "";
                columnInfo.FieldName = "RowLink";
                columnInfo.Width = 100;
                columnInfo.FullTypeName = typeof(RowLinkType).FullName;
                columnInfo.AllowGroup = false;
                columnInfo.AllowSort = true;
                columnInfo.SortingOrder = SortOrder.None;
                columnInfo.IsVisible = true;
                reportColumns.Insert(0, columnInfo);
            }

            // Sorting happens before formatting, so both _RowIndex and the stored grid list follow
            // the sorted order.
            var sorted = GetSortedData(rows, Columns, Type);

            // Counts only non-null rows, so each _RowIndex equals the row's position in the
            // null-free list stored below. For example, sorted [a, null, b] gives a index 0 and b
            // index 1, matching the grid list [a, b].
            int i = 0;
            foreach (var item in sorted)
            {
                if (item != null)
                {

                    formattedData.Add(GetFormatedRow(item, dds.ToArray(), datePair, formatinfo, i));
                    i++;
                }
            }

            // The grid keeps the sorted list without null entries, and ProduceData resolves
            // selected indexes against it.
            SetUpDataGrid(ComponentId.ToString(), sorted.Where(r => r != null).ToList());

            // Callers read the formatted rows from this property; the method itself returns
            // nothing.
            ConsumeDataReturnValue = formattedData;
        }

		/// <summary>
		/// Describes one collection input named InputDataName of the chosen type. It is empty until
		/// both the type and the name are set.
		/// </summary>
		public DataDescription[] InputData {
			get {
				List<DataDescription> ret = new List<DataDescription>();
                if (Type != null && !string.IsNullOrWhiteSpace(InputDataName))
                {
                    ret.Add(new DataDescription(Type, InputDataName, true, false, false));
                }
				return ret.ToArray();
			}
		}

        /// <summary>
        /// Maps each grid column to a report column and appends it, carrying over title, field,
        /// width, type name, grouping, sorting, visibility and date format. Columns are never
        /// marked hidden here, and an empty or null column set adds nothing.
        /// </summary>
        private void UpdateGridColumns()
        {
            if (Columns?.Length > 0)
            {
                foreach (GridColumn column in Columns)
                {
                    ReportColumnInfo columnInfo = new ReportColumnInfo();
                    columnInfo.Title = column.Title;
                    columnInfo.FieldName = column.FieldName;
                    columnInfo.Width = 100;
                    columnInfo.FullTypeName = column.FullTypeName;
                    columnInfo.AllowGroup = column.CanGroup;
                    columnInfo.AllowSort = column.CanSort;
                    columnInfo.SortingOrder = column.OrderBy;
                    columnInfo.Width = column.Width;
                    columnInfo.IsHidden = false;
                    columnInfo.IsVisible = column.IsVisible;
                    columnInfo.Alignment = RowTextAlignment;
                    columnInfo.DateTimeFormat = column.DateTimeFormat;
                    reportColumns.Add(columnInfo);
                }
            }
        }

        /// <summary>
        /// Turns one cell value into a link. The URL template, which is LinkUrl when none is given,
        /// is merged against a dictionary holding only RowLink set to the cell value, so the
        /// template can refer to that value. Both the URL and the text go through the same ASCII
        /// filter, and the URL is made absolute before GetLink wraps the text.
        /// </summary>
        public string UpdateLinkColumn(string strvalue, string urlLink = null)
        {
            string retValue = strvalue;
            Dictionary<string, object> items = new Dictionary<string, object>();
            DataPair dp = new DataPair();
            dp.Name = "RowLink";
            dp.OutputValue = strvalue;
            items.Add(dp.Name, dp.OutputValue);
            if (string.IsNullOrWhiteSpace(urlLink))
                urlLink = LinkUrl;

            var tempUrl = StringUtils.GetAsciiText(MergeDataUtility.GetRawMergedString(urlLink, items, true) ?? string.Empty,false, true, true);
            retValue = StringUtils.GetAsciiText(retValue,false, true, true);
            tempUrl = this.EnsureAbsoluteUrl(tempUrl);
            retValue = GetLink(tempUrl, retValue);
            return retValue;
        }

		/// <summary>
		/// Both the text and the URL are HTML-encoded. A blank URL yields an anchor without href,
		/// so the text shows in link style but does not navigate; otherwise the link opens in a new
		/// window.
		/// </summary>
		public string GetLink(string url, string text)
		{ 
			string encodedText = System.Net.WebUtility.HtmlEncode(text);
			if(string.IsNullOrWhiteSpace(url)) return "<a class='DatagridShowRowLink' >" + encodedText + "</a>";
			return  "<a href='" + System.Net.WebUtility.HtmlEncode(url) + "' class='DatagridShowRowLink' target='_blank'>" + encodedText + "</a>";
		}

        /// <summary>
        /// For each row, looks for a "__RowLink" entry and the entry for the column's field,
        /// compared without regard to case. Rows missing either entry, or with a blank URL, are
        /// skipped.
        /// </summary>
        private void UpdateLinkColumn(ReportColumnInfo col, List<ReportRow> rows)
        {
            foreach (var rowPair in rows)
            {
                var rowData = rowPair.Data;
                var linkCol = rowData.FirstOrDefault(d => 0 == string.Compare(d.Name, "__" + "RowLink", StringComparison.OrdinalIgnoreCase));
                var populateCol = rowData.FirstOrDefault(d => 0 == string.Compare(d.Name, col.FieldName, StringComparison.OrdinalIgnoreCase));

                if (linkCol != null && populateCol != null)
                {
                    string strurl = linkCol.OutputValue as string;

                    if (string.IsNullOrWhiteSpace(strurl)) { continue; }

                    if (RowLink == RowLinkType.AddColumn)
                    {
                        Dictionary<string, object> items = new Dictionary<string, object>();

                        foreach (DataPair pair in rowData)
                        {
                            // When a field name repeats, the first value wins, matching how
                            // GetFormatedRow fills its merge dictionary.
                            if (!items.ContainsKey(pair.Name))
                                items.Add(pair.Name, pair.OutputValue);
                        }
                        //the link text
                        string strtext = MergeDataUtility.GetRawMergedString(LinkText, items, true);
                        strtext = StringUtils.GetAsciiText(strtext, false, true, true);
                        strurl = EnsureAbsoluteUrl(strurl);
                        // The URL and the merged text are joined with the "|^|" separator in a
                        // single value. Other link modes store only the absolute URL.
                        linkCol.OutputValue = string.Format("{0}{1}{2}", strurl, "|^|", strtext);
                    }
                    else
                    {
                        linkCol.OutputValue = EnsureAbsoluteUrl(strurl);
                    }
                }
            }
        }

        /// <summary>
        /// The component ID is not used; only the row list is kept, replacing any previous list.
        /// </summary>
        public void SetUpDataGrid(String componentId, List<Object> rows)
		{
            TypedContent.gridDataSource = rows;
		}
        /// <summary>
        /// Built on first use in GetFormatedRow and reused afterwards.
        /// </summary>
        public string zwsString = null;

        public string EnsureAbsoluteUrl(string url)
        {
            bool updatedNeeded;
            return this.EnsureAbsoluteUrl(url, out updatedNeeded);
        }

        public string EnsureAbsoluteUrl(string url, out bool updated)
        {
            if (url == null)
            {
                updated = false;
            }
            else
            {
                if (String.IsNullOrWhiteSpace(url))
                {
                    updated = true;
                    return null;
                }
                var temp = url.Trim();
                if (String.Compare(temp, url, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    url = temp;
                    updated = true;
                }
                // An already absolute URL reports no update, even when trimming changed it.
                var alreadyAbsolute = url.IndexOf("http://",StringComparison.OrdinalIgnoreCase) == 0 || url.IndexOf("https://", StringComparison.OrdinalIgnoreCase) == 0;
                if (alreadyAbsolute)
                    updated = false;
                else
                {
                    url = "http://" + url;
                    updated = true;
                }
            }
            return url;
        }

		/// <summary>
		/// Produces one dictionary of display strings per item, keyed by property name, in the
		/// order of the given descriptions. It then adds an optional RowLink entry, a JSON
		/// "_actions" entry and the "_RowIndex" value. The index counter i follows description
		/// positions, which decides the first and last linked columns.
		/// </summary>
		public Dictionary<string, object> GetFormatedRow(Object row,DataDescription[] props, List<DataPair> dateFormats, DateTimeFormatInfo formatinfo, int index)
        {
            Dictionary<string, object> formattedRow = new Dictionary<string, object>();
            string cellValue = string.Empty;
            int i = 0;
            Dictionary<string, object> items = new Dictionary<string, object>();

            foreach (DataDescription prop in props)
            {
                DataPair pair = new DataPair();
                pair.Name = prop.Name;
                // The raw value is read first. Row-link handling below may replace it with HTML.
                pair.OutputValue = DataUtilities.GetValue(row, prop.Name, false, true);

                if (ShowRowLink)
                {
                    string strvalue = DataUtilities.GetValue(row, prop.Name, false, true) == null ? string.Empty : Convert.ToString(DataUtilities.GetValue(row, prop.Name, false, true));
                    switch (RowLink)
                    {
                        case RowLinkType.FirstColumn:
                            // FirstColumn links only the first formatted property and LastColumn
                            // only the last, measured against the description list, not the grid's
                            // column order. Empty values become empty strings rather than empty
                            // links.
                            if (i == 0)
                            {
                                if (!string.IsNullOrEmpty(strvalue))
                                {
                                    pair.OutputValue = UpdateLinkColumn(strvalue);
                                }
                                else
                                {
                                    pair.OutputValue = string.Empty;
                                }
                            }
                            break;
                        case RowLinkType.LastColumn:
                            if (i + 1 == props.Length)
                            {
                                if (!string.IsNullOrEmpty(strvalue))
                                {
                                    pair.OutputValue = UpdateLinkColumn(strvalue);
                                }
                                else
                                {
                                    pair.OutputValue = string.Empty;
                                }
                            }
                            break;
                        case RowLinkType.AllColumns:
                            if (!string.IsNullOrEmpty(strvalue))
                            {
                                pair.OutputValue = UpdateLinkColumn(strvalue);
                            }
                            else
                            {
                                pair.OutputValue = string.Empty;
                            }
                            break;
                    }
                }
                i++;
                // The merge dictionary keeps the first value per name. Values already turned into
                // links are stored in their HTML form, so the AddColumn templates below see that
                // form.
                if (!items.ContainsKey(pair.Name))
                {
                    items.Add(pair.Name, pair.OutputValue);
                }

                // A DateTime uses its column's DateTimeFormat when one was collected for the
                // field. Otherwise it is shown with the current short date pattern. All other
                // values become strings, and null becomes an empty string.
                if (pair.OutputValue is DateTime)
                {
                    var result = dateFormats.FirstOrDefault(s => s.Name == pair.Name);
                    if (result != null && result.OutputValue is DateTimeFormat)
                    {
                        DateTimeFormat format = (DateTimeFormat)result.OutputValue;
                        formattedRow[pair.Name] = ZalvoVia.Mvc.Host.Models.DateTimeUtilities.DateTimeFormatting(Convert.ToDateTime(pair.OutputValue), format);
                    }
                    else
                    {
                        formattedRow[pair.Name] = Convert.ToDateTime(pair.OutputValue).ToString(formatinfo.ShortDatePattern);
                    }
                }
                else
                {
                    formattedRow[pair.Name] = pair.OutputValue == null ? string.Empty : Convert.ToString(pair.OutputValue);
                }
            }

            // In AddColumn mode, both the LinkText and LinkUrl templates are merged against this
            // row's values. A blank merged text is stored as-is without an anchor. A blank merged
            // URL turns null in EnsureAbsoluteUrl, which makes GetLink emit an anchor without
            // href.
            if (ShowRowLink && RowLink == RowLinkType.AddColumn)
            {
                DataPair pair = new DataPair();
                pair.Name = "RowLink";
                string strtext = MergeDataUtility.GetRawMergedString(LinkText, items, true)??string.Empty;
                strtext = StringUtils.GetAsciiText(strtext, false, true, true);
                string strurl = StringUtils.GetAsciiText(MergeDataUtility.GetRawMergedString(LinkUrl, items, true) ?? string.Empty, false, true, true);
                // Trims the merged URL and removes every ZWS character before the scheme check in
                // EnsureAbsoluteUrl.
                if (strurl != null)
                {
                    strurl = strurl.Trim();
                    if (zwsString == null)
                    {
                        zwsString = new string(ZWS, 1);
                    }
                   strurl = strurl.Replace(zwsString, string.Empty);
                }
                strurl = EnsureAbsoluteUrl(strurl);
                if (!string.IsNullOrEmpty(strtext.Trim()))
                {
                    strtext = GetLink(strurl, strtext);
                }

                pair.OutputValue = strtext;
                formattedRow[pair.Name] = pair.OutputValue == null ? string.Empty : Convert.ToString(pair.OutputValue);
            }

            List<EntityReportAction> actions = new List<EntityReportAction>();

            if (row != null)
            {
                // At most one action is added per row, and only when an entity ID field is chosen
                // and row actions are in effect for the current mode. An ID value that is not a
                // string leaves EntityID unset. For a type that is not a DecisionsDefinedType, the
                // action also carries the type's full name.
                if (!string.IsNullOrEmpty(EntityIDField) && ShowRowActions)
                {
                    EntityReportAction rowAction = new EntityReportAction();
                    var rowID = DataUtilities.GetValue(row, this.EntityIDField, false, true);

                    if (rowID != null)
                    {
                        rowAction.EntityID = rowID as string;
                    }
                    if (!(Type is DecisionsDefinedType))
                    {
                        rowAction.EntityTypeName = (Type as DecisionsNativeType).FullName;
                    }
                    actions.Add(rowAction);
                }
            }
			
            // Rows without actions still get "_actions", holding an empty JSON array "[]".
            string actionString =  JsonConvert.SerializeObject(actions.ToArray());
            formattedRow["_actions"] = actionString;
            formattedRow["_RowIndex"] = index;
            return formattedRow;
        }

        /// <summary>
        /// Sort keys come from the Columns property in array order. Every column whose OrderBy is
        /// not None contributes, and the first one is the primary key. For example, [Name
        /// ascending, Age none, Date descending] sorts by Name and then by Date, descending.
        /// </summary>
        public List<object> GetSortedData(IEnumerable rows, GridColumn[] columns, DecisionsType type)
        {
            List<GridColumn> sortColumns = new List<GridColumn>();

            if (this.Columns != null)
            {
                foreach (GridColumn column in Columns)
                {
                    if (column.OrderBy != SortOrder.None)
                    {
                        sortColumns.Add(column);
                    }
                }
            }

            // A List<object> is used as it is; any other sequence is copied into a new list.
            // Sorting builds a new list and does not reorder the input.
            var items = rows as List<object> ?? rows.Cast<object>().ToList();
            if (sortColumns.Count > 0)
            {
                var first = sortColumns.First();
                var prop = DataUtilities.GetNativeType(type).GetProperty(first.FieldName);
                IOrderedEnumerable<object> sortedCol;
                // When the first sort column has no matching property on the native type, no
                // sorting happens at all, even if later columns match. Later columns without a
                // matching property are just skipped.
                if (prop != null)
                {
                    if (first.OrderBy == SortOrder.Ascending)
                        sortedCol = items.OrderBy(item => prop.GetValue(item, null));
                    else
                        sortedCol = items.OrderByDescending(item => prop.GetValue(item, null));

                    if (sortColumns.Count > 1)
                    {
                        for (int i = 1; i < sortColumns.Count; i++)
                        {
                            var col = sortColumns[i];
                            var thenProp = DataUtilities.GetNativeType(type).GetProperty(col.FieldName);
                            if (thenProp == null) continue;
                            if (col.OrderBy == SortOrder.Ascending)
                                sortedCol = sortedCol.ThenBy(item => thenProp.GetValue(item, null));
                            else
                                sortedCol = sortedCol.ThenByDescending(item => thenProp.GetValue(item, null));
                        }
                    }
                    items = sortedCol.ToList();
                }
            }
            return items;
        }

    }
}
