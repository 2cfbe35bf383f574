/*
 * Configures a tag-entry form control and carries its tags between the form and a flow. Tags come
 * either as a string array under DataName when StaticInput is off, or from the designer-edited
 * TagsData map, and ConsumeData loads them into TypedContent. For an outcome path listed as
 * required or optional, ProduceData deserializes the control's JSON value into strings or TagData,
 * depending on OutPutDataType, and stores the result back in TypedContent for
 * GetRuntimeValidationIssues to check. The setters keep the required, optional and not-used
 * scenario lists apart, and OutcomeScenarios turns the first two lists into typed outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.Tagging;
using System.Xml.Linq;
using TorveNor.Utilities;
using System.Web.Script.Serialization;

namespace Welnotec.Components
{
    public class SilverCompactTag : ContentBase<object>, ISilverFormDataProducer, ISilverFormDataConsumer, IDataConsumer, IDataProducer, IRuntimeValidationProvider
	{

        #region Fields
        private string dataName;
        private bool staticInput;
        private string[] tags;
        private Dictionary<string, string> tagsData;
        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;
        private string[] paths;
        private string[] outcomePaths;
        private bool restrictedTagsOnly;
        /// <summary>
        /// Defaults to plain strings; this choice decides how ProduceData parses the value and
        /// which type OutcomeScenarios declares.
        /// </summary>
        private CompactTagOutputType outputType = CompactTagOutputType.String;
        private string restrictByType;
        #endregion


        /// <summary>
        /// Restores the two scenario lists and Paths after the base state; the keys must match the
        /// ones Save writes.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            this.requiredOnOutputs = stream.GetValue<string[]>(@"RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>(@"OptionalOnOutputs");
            this.paths = stream.GetValue<string[]>(@"Paths");
        }
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add(@"RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add(@"OptionalOnOutputs", this.optionalOnOutputs);
            stream.Add(@"Paths", this.paths);
        }


        #region Input Data
        [WritableValue]
        [PropertyClassification(2, "Data Name", new string[] { "Data" })]
        public string DataName
        {
            get
            {
                // Both the getter and the setter turn null into an empty string, so callers never
                // see null. Changing the name also refreshes InputData and OutcomeScenarios,
                // because both embed it.
                return dataName ?? string.Empty;
            }
            set
            {
                dataName = value ?? string.Empty;
                OnPropertyChanged("DataName");
                OnPropertyChanged("InputData");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(1, "Static Input", new string[] { "Data" })]
        [WritableValue()]
        public virtual bool StaticInput
        {
            get
            {
                return staticInput;
            }
            set
            {
                staticInput = value;
                OnPropertyChanged("StaticInput");
                // Turning static input off discards both designer tag lists through their setters,
                // so each raises its own change event before InputData is announced.
                if (!staticInput)
                {
                    Tags = null;
                    TagsData = null;
                }
                OnPropertyChanged("InputData");
            }
        }

        [WritableValue]
        [PropertyHidden]
        public string[] Tags
        {
            get { return tags; }
            set
            {
                this.tags = value;
                OnPropertyChanged("Tags");
            }
        }


        [PropertyClassification(1, "Tags", new string[] { "Data" })]
        [WritableValue]
        [FormTagsEditor]
        [PropertyHiddenByValue("StaticInput", true)]
        public Dictionary<string, string> TagsData
        {
            get
            {
                // When no map has been set but Tags has entries, the map is built lazily with each
                // tag as a key and a null note, then cached in the field. For example, Tags {"a",
                // "b"} gives {a: null, b: null}. A repeated tag makes Dictionary.Add throw.
                if (tagsData == null && Tags != null && Tags.Length > 0)
                {
                    if (tagsData == null)
                        tagsData = new Dictionary<string, string>();
                    foreach (var tag in Tags)
                    {
                        tagsData.Add(tag, null);
                    }
                }
                return tagsData;
            }
            set
            {
                tagsData = value;
                OnPropertyChanged("TagsData");
            }
        }
        #endregion

        #region Scenario
        [PropertyHidden]
        public string[] Paths
        {
            // Never returns null: an unset list reads as an empty array.
            get { return this.paths == null ? new string[0] : this.paths; }
            set
            {
                this.paths = value;
                OnPropertyChanged("Paths");
            }
        }

        [PropertyHidden]
        public string[] OutcomePaths
        {
            get
            {
                // Refreshes the list first, then returns the cached field unchanged, which may be
                // null.
                FillOutcomePaths();
                return outcomePaths;
            }
            set
            {
            }
        }

        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] RequiredOnOutputs
        {
            get { return this.requiredOnOutputs; }
            set
            {
                // Equal arrays return early. This guard also keeps the required and optional
                // setters from calling each other without end.
                if (ArrayUtilities.AreEqual(this.requiredOnOutputs, value))
                    return;

                this.requiredOnOutputs = value;
                OnPropertyChanged("RequiredOnOutputs");

                // remove items we set as required from optional
                var list = new List<string>(optionalOnOutputs ?? new string[0]);
                foreach (var item in this.requiredOnOutputs ?? new string[0])
                {
                    if (list.Contains(item))
                        list.Remove(item);
                }

                // Optional is reassigned only when something was removed. Example: optional {A, B}
                // with new required {B} gives optional {A}; that setter then strips A from
                // required {B}, finds the length unchanged and does not call back here.
                if((optionalOnOutputs ?? new string[0]).Length != list.Count)
                    this.OptionalOnOutputs = list.ToArray();
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] OptionalOnOutputs
        {
            get { return this.optionalOnOutputs; }
            set
            {
                if (ArrayUtilities.AreEqual(this.optionalOnOutputs, value))
                    return;

                this.optionalOnOutputs = value;
                OnPropertyChanged("OptionalOnOutputs");
                OnPropertyChanged("UseAdditionalOutputProperties");

                // remove items we set as optional from required
                var list = new List<string>(requiredOnOutputs ?? new string[0]);
                foreach (var item in this.optionalOnOutputs ?? new string[0])
                {
                    if (list.Contains(item))
                        list.Remove(item);
                }

                // This mirrors RequiredOnOutputs: a path moved to optional leaves the required
                // list, and the count comparison skips the reassignment when nothing was removed.
                if((requiredOnOutputs ?? new string[0]).Length != list.Count)
                    this.RequiredOnOutputs = list.ToArray();
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }


        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Lists each OutcomePaths entry that is in neither list, treating null lists as
                // empty. For example, paths {A, B, C} with required {A} and optional {C} give {B}.
                var usedPaths = (optionalOnOutputs ?? new string[0]).Concat(requiredOnOutputs ?? new string[0]).ToArray();
                return (OutcomePaths ?? new string[0]).Where(p => !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // Assigned paths are removed from both lists through the public setters; for
                // example, value {A} with required {A, B} leaves required {B}. Paths found in
                // neither list are ignored, and the value itself is never stored.
                var reqList = new List<string>(requiredOnOutputs ?? new string[0]);
                var opList = new List<string>(optionalOnOutputs ?? new string[0]);
                foreach (var item in value ?? new string[0])
                {
                    if (reqList.Contains(item))
                        reqList.Remove(item);

                    if (opList.Contains(item))
                        opList.Remove(item);
                }

                if((requiredOnOutputs ?? new string[0]).Length != reqList.Count)
                    this.RequiredOnOutputs = reqList.ToArray();

                if((optionalOnOutputs ?? new string[0]).Length != opList.Count)
                    this.OptionalOnOutputs = opList.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }
        #endregion

        [PropertyClassification(1, "Restrict Tags", new string[] { "Restricted Tags Only" })]
        [WritableValue]
        public bool RestrictedTagsOnly
        {
            get { return this.restrictedTagsOnly; }
            set
            {
                this.restrictedTagsOnly = value;
                OnPropertyChanged("RestrictedTagsOnly");
            }
        }

        [TypePickerEditor(TypeCategory.All)]
        [PropertyClassification(1, "Restrict Tags", new string[] { "Restricted Tags Only" })]
        [WritableValue]
        [PropertyHiddenByValue("RestrictedTagsOnly", true)]
        public string RestrictByType
        {
            get { return this.restrictByType; }
            set
            {
                this.restrictByType = value;
                OnPropertyChanged("RestrictByType");
            }
        }

        [PropertyClassification(10, "OutPut Data Type", new string[] { "Data" })]
        [WritableValue]
        public CompactTagOutputType OutPutDataType
        {
            get { return outputType; }
            set
            {
                outputType = value;
                OnPropertyChanged("OutPutDataType");
            }
        }

        #region ISilverFormDataProducer Members

        public void FillOutcomePaths()
        {
        }

        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            var producedData = new Dictionary<string, object>();

            // Data is produced only for outcome paths named in the required or optional list; any
            // other path returns an empty dictionary.
            if ((RequiredOnOutputs != null && Array.IndexOf(RequiredOnOutputs, outcomePath) != -1)
                    || (OptionalOnOutputs != null && Array.IndexOf(OptionalOnOutputs, outcomePath) != -1))
            {

                // The control's value is read as JSON text. A JSON null puts an empty array under
                // DataName, while TypedContent keeps the null.
                var deserializer = new JavaScriptSerializer();
                if (OutPutDataType == CompactTagOutputType.String)
                {
                    var tags = deserializer.Deserialize<string[]>((string)this.ValueObject);
                    producedData.Add(DataName, tags ?? new string[0]);
                    // The result stored in TypedContent is what GetRuntimeValidationIssues reads
                    // afterwards.
                    TypedContent.Tags = tags;
                }
                else
                {
                    var tagdata = deserializer.Deserialize<TagData[]>((string)this.ValueObject);
                    producedData.Add(DataName, tagdata ?? new TagData[0]);
                    TypedContent.TagDatas = tagdata;
                }
            }

            return producedData;
        }

        #endregion

        #region IDataProducer Members

        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                List<OutcomeScenarioData> outcomes = new List<OutcomeScenarioData>();

                // No scenario is declared while the data name is blank.
                if (!string.IsNullOrWhiteSpace(DataName))
                {

                    if (RequiredOnOutputs != null)
                    {
                        foreach (string outcome in RequiredOnOutputs)
                        {
                            // Required paths declare a list output of string or TagData, chosen by
                            // OutPutDataType, with true as the fourth argument. Optional paths
                            // below pass false there and skip any path already listed as required,
                            // so a path in both lists is not declared a second time.
                            outcomes.Add(new OutcomeScenarioData(outcome, OutPutDataType == CompactTagOutputType.String ?
                                new DataDescription(new DecisionsNativeType(typeof(string)), DataName, true, true, false) :
                                new DataDescription(new DecisionsNativeType(typeof(TagData)), DataName, true, true, false)));
                        }
                    }

                    if (OptionalOnOutputs != null)
                    {
                        foreach (string outcome in OptionalOnOutputs.Except(RequiredOnOutputs ?? new string[0]))
                        {
                            outcomes.Add(new OutcomeScenarioData(outcome, OutPutDataType == CompactTagOutputType.String ?
                                new DataDescription(new DecisionsNativeType(typeof(string)), DataName, true, false, false) :
                                new DataDescription(new DecisionsNativeType(typeof(TagData)), DataName, true, false, false)));
                        }
                    }
                }
                return outcomes.ToArray();
            }
        }

        #endregion

        #region IDataConsumer Members
        /// <summary>
        /// Shared store for the tags: ConsumeData fills it from inputs and ProduceData fills it
        /// from the control's value.
        /// </summary>
        public CompactTagContent TypedContent = new CompactTagContent();

        
        public object ConsumeDataReturnValue { get; set; }
        public void ConsumeData(IDictionary<string, object> data)
        {
            // Cleared first, so a call that finds no tags leaves the return value null.
            ConsumeDataReturnValue = null;
            // A dynamic control whose input dictionary lacks DataName falls into the static branch
            // and uses TagsData instead.
            if (!StaticInput && data.ContainsKey(DataName))
            {
                var objData = data[DataName];
                if (objData != null)
                {
                        try
                        {
                            // The value must be a string array. A value of another type, or a
                            // failure in SetTags, is swallowed and leaves the return value null.
                            TypedContent.SetTags((string[])objData);
                            ConsumeDataReturnValue = (string[])objData;
                        }
                        catch (Exception) { }
                    
                    
                }
            }
            else
            {
                // Each map entry becomes a TagData with the key as its tag and the value as its
                // note. A null or empty map leaves TypedContent untouched.
                if (TagsData != null && TagsData.Count > 0)
                {
                    TypedContent.SetTagsData(
                        TagsData.Select(tagsNote => new TagData()
                        {
                            Tag = tagsNote.Key,
                            TagNote = tagsNote.Value
                        }).ToArray());

                    ConsumeDataReturnValue = TagsData;
                }
            }
        }

        public DataDescription[] InputData
        {
            get
            {
                // A dynamic control asks the flow for one string list under the raw field name; a
                // static control asks for no input.
                if (!StaticInput)
                {
                    return new DataDescription[] 
                    { 
                        new DataDescription(new DecisionsNativeType(typeof(string)), dataName, true, false, true) 
                     };
                }
                else
                    return null;
            }
        }

        
        
        
        #endregion

        #region IRuntimeValidationProvider Members

        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            List<ValidationIssue> issues = new List<ValidationIssue>();

            // Only a required list with at least one scenario counts; without it, missing tags are
            // never reported.
            if (requiredOnOutputs != null && requiredOnOutputs.Length > 0)
            {
                // check for data existance
                string[] tagsVal;
                // Only tag names are compared: in TagData mode the notes are ignored, and a null
                // store counts as empty, which gives one issue naming DataName.
                if (OutPutDataType == CompactTagOutputType.String)
                {
                    tagsVal = TypedContent.Tags ?? new string[0];
                }
                else
                {
                    tagsVal = TypedContent.TagDatas == null ? new string[0] :
                        TypedContent.TagDatas.Select(e => e.Tag).ToArray();
                }
                if (!tagsVal.Any())
                    issues.Add(new ValidationIssue(this, string.Format(@"'{0}' must be specified", DataName)));

            }

            return issues.ToArray();
        }

        #endregion
    }
}
