/*
 * Describes a tag-entry form element in the designer: either a fixed set of tags given at design
 * time, or one string input fed by a named data item. It also splits its outcome scenarios into
 * required, optional and not used. Turning static input off clears the design-time tags, and
 * InputData follows StaticInput and the data name. The setters keep the required and optional
 * lists disjoint: each removes its new entries from the other list and passes the result back
 * through that list's setter. The stream methods here persist only the required, optional and path
 * arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using Decisions.Silverlight.UI.Forms;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.ConfigurationStorage;
using Decisions.Silverlight.UI.Forms.Attributes;
using TorveNor.Utilities;

namespace Welnotec.Components
{
    public class SilverCompactTag : ContentBase<object>, ISilverFormDataProducer, ISilverFormDataConsumer, IRuntimeValidationProvider
    {
        private string dataName;
        private bool staticInput;
        private string[] tags;
        private Dictionary<string, string> tagsData;
        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;
        private string[] paths;
        private string[] outcomePaths;
        private bool restrictedTagsOnly;
        private string restrictByType;
        /// <summary>
        /// Starts as String until set otherwise.
        /// </summary>
        private CompactTagOutputType outputType = CompactTagOutputType.String;

        public void FillOutcomePaths()
        {
        }

        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            return null;
        }

        public OutcomeScenarioData[] OutcomeScenarios { get; private set; }

        public void ConsumeData(IDictionary<string, object> data)
        {
        }

        public DataDescription[] InputData {
            get
            {
                // Static input means no incoming data; otherwise one string item is declared,
                // named after the dataName field.
                return StaticInput ? null : new DataDescription[1]{new DataDescription((DecisionsNativeType)typeof (string), (string) dataName, true, false, true)};
            }
        }

        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            return new ValidationIssue[0];
        }
        
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            // Keys here must match those in Save; this method does not read Tags, TagsData or the
            // other settings.
            this.requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            this.optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            this.paths = stream.GetValue<string[]>("Paths");
        }

        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", (object) this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", (object) this.optionalOnOutputs);
            stream.Add("Paths", (object) this.paths);
        }

        [WritableValue]
        [PropertyClassification(2, "Data Name", new string[] { "Data" })]
        public string DataName {
            get {
                return this.dataName ?? string.Empty;
            }
            set {
                // Null is stored as empty, and InputData and OutcomeScenarios are re-announced
                // because the declared input takes its name from this value.
                this.dataName = value ?? string.Empty;
                this.OnPropertyChanged("DataName");
                this.OnPropertyChanged("InputData");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [WritableValue]
        [PropertyClassification(1, "Static Input", new string[] { "Data" })]
        public virtual bool StaticInput {
            get {
                return this.staticInput;
            }
            set {
                this.staticInput = value;
                this.OnPropertyChanged("StaticInput");
                // Switching to data-driven input drops any design-time tags, so a later switch
                // back starts from an empty tag set. InputData is re-announced last because it
                // depends on this flag.
                if (!this.staticInput)
                {
                    this.Tags = null;
                    this.TagsData = null;
                }
                this.OnPropertyChanged("InputData");
            }
        }

        [WritableValue]
        [PropertyHidden]
        public string[] Tags {
            get {
                return this.tags;
            }
            set {
                this.tags = value;
                this.OnPropertyChanged("Tags");
            }
        }

        [PropertyHiddenByValue("StaticInput", true, false)]
        [FormTagsEditor]
        [WritableValue]
        [PropertyClassification(1, "Tags", new string[] { "Data" })]
        public Dictionary<string, string> TagsData {
            get 
            { 
                // Built lazily from Tags, with each tag mapped to null, but only when no
                // dictionary exists yet and Tags has entries. For example, Tags {"a","b"} gives
                // {a:null, b:null}. Once built, later changes to Tags are not reflected until
                // TagsData is set to null.
                if (this.tagsData == null && 
                    this.Tags !=null &&
                    this.Tags.Length > 0)
                {
                    
                    if (this.tagsData == null)
                        this.tagsData = new Dictionary<string,string>();
                    foreach (var t in this.Tags)
                    {
                        // A tag listed twice in Tags makes Dictionary.Add throw ArgumentException.
                        tagsData.Add(t, null); 
                    }
                }
                return this.tagsData; 
            }
            set 
            { 
                this.tagsData = value;
                OnPropertyChanged("TagsData");
            }
        }

        [PropertyHidden]
        public string[] Paths {
            get {
                // Null reads as an empty array, so callers can iterate without a check.
                return paths == null ? new string[0] : paths;
            }
            set {
                this.paths = value;
                this.OnPropertyChanged("Paths");
            }
        }

        [PropertyHidden]
        public string[] OutcomePaths {
            get {
                this.FillOutcomePaths();
                return this.outcomePaths;
            }
            set {
            }
        }

        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] RequiredOnOutputs {
            get {
                return this.requiredOnOutputs;
            }
            set {
                // Returning when AreEqual reports no change stops the mutual updates with
                // OptionalOnOutputs from looping and skips redundant change notices.
                if (ArrayUtilities.AreEqual<string>((IEnumerable<string>)this.requiredOnOutputs, (IEnumerable<string>)value))
                    return;
                this.requiredOnOutputs = value;
                this.OnPropertyChanged("RequiredOnOutputs");
                // Keeps a path from being both required and optional: entries now required are
                // removed from a copy of the optional list. OptionalOnOutputs is reassigned only
                // when something was removed. Example: optional {A,B} with required set to {B,C}
                // makes optional {A}; that setter then finds nothing of {A} in required, so the
                // exchange ends.
                List<string> stringList = new List<string>((IEnumerable<string>)(this.optionalOnOutputs ?? new string[0]));
                foreach (string str in this.requiredOnOutputs ?? new string[0])
                {
                    if (stringList.Contains(str))
                        stringList.Remove(str);
                }
                if ((this.optionalOnOutputs ?? new string[0]).Length != stringList.Count)
                    this.OptionalOnOutputs = stringList.ToArray();
                // NotUsedOnOutputs is derived from both lists, so it and OutcomeScenarios are
                // re-announced on every real change.
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] OptionalOnOutputs {
            get {
                return this.optionalOnOutputs;
            }
            set {
                if (ArrayUtilities.AreEqual<string>((IEnumerable<string>)this.optionalOnOutputs, (IEnumerable<string>)value))
                    return;
                this.optionalOnOutputs = value;
                this.OnPropertyChanged("OptionalOnOutputs");
                this.OnPropertyChanged("UseAdditionalOutputProperties");
                // Mirror of the required setter: entries now optional leave the required list, and
                // RequiredOnOutputs is reassigned only if its count drops. Example: required {X,Y}
                // with optional set to {Y} makes required {X}.
                List<string> stringList = new List<string>((IEnumerable<string>)(this.requiredOnOutputs ?? new string[0]));
                foreach (string str in this.optionalOnOutputs ?? new string[0])
                {
                    if (stringList.Contains(str))
                        stringList.Remove(str);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != stringList.Count)
                    this.RequiredOnOutputs = stringList.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] NotUsedOnOutputs {
            get {
                // Derived, not stored: every outcome path that is in neither the optional nor the
                // required list. Example: paths {X,Y,Z}, required {X} and optional {Y} give {Z}.
                string[] usedPaths = ((IEnumerable<string>)(this.optionalOnOutputs ?? new string[0])).Concat<string>((IEnumerable<string>)(this.requiredOnOutputs ?? new string[0])).ToArray<string>();
                return ((IEnumerable<string>)(this.OutcomePaths ?? new string[0])).Where<string>((Func<string, bool>)(p => !((IEnumerable<string>)usedPaths).Contains<string>(p))).ToArray<string>();
            }
            set {
                // Marking paths as not used removes them from both lists through their setters,
                // and each list is reassigned only when its count changed. Paths given here that
                // are in neither list change nothing. Example: required {X}, optional {Y} and
                // value {Y} leave required {X} and optional empty.
                List<string> stringList1 = new List<string>((IEnumerable<string>)(this.requiredOnOutputs ?? new string[0]));
                List<string> stringList2 = new List<string>((IEnumerable<string>)(this.optionalOnOutputs ?? new string[0]));
                foreach (string str in value ?? new string[0])
                {
                    if (stringList1.Contains(str))
                        stringList1.Remove(str);
                    if (stringList2.Contains(str))
                        stringList2.Remove(str);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != stringList1.Count)
                    this.RequiredOnOutputs = stringList1.ToArray();
                if ((this.optionalOnOutputs ?? new string[0]).Length != stringList2.Count)
                    this.OptionalOnOutputs = stringList2.ToArray();
                this.OnPropertyChanged("NotUsedOnOutputs");
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(1, "Restrict Tags", new string[] { "Restricted Tags Only" })]
        [WritableValue]
        public bool RestrictedTagsOnly {
            get {
                return this.restrictedTagsOnly;
            }
            set {
                this.restrictedTagsOnly = value;
                this.OnPropertyChanged("RestrictedTagsOnly");
            }
        }

        [PropertyHiddenByValue("RestrictedTagsOnly", true, false)]
        [TypePickerEditor(TypeCategory.DecisionsNative)]
        [PropertyClassification(1, "Restrict Tags", new string[] { "Restricted Tags Only" })]
        [WritableValue]
        public string RestrictByType {
            get {
                return this.restrictByType;
            }
            set {
                this.restrictByType = value;
                this.OnPropertyChanged("RestrictByType");
            }
        }

        [PropertyClassification(10, "OutPut Data Type", new string[] { "Data" })]
        [WritableValue]
        public CompactTagOutputType OutPutDataType
        {
            get 
            {
                return outputType;
            }
            set 
            {
                this.outputType = value;
                this.OnPropertyChanged("OutPutDataType");
            }
        }
    }
}
