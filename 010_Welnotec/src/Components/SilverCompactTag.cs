/*
 * Holds the settings of a tag control: where its tags come from, how they may be restricted, what
 * type it outputs, and which outcome scenarios require or allow it. The outcome lists are three
 * views of one set. RequiredOnOutputs and OptionalOnOutputs are stored, and each setter removes
 * from the other list any entry it now holds. NotUsedOnOutputs is computed as the outcome paths in
 * neither list. Read and Save persist the two stored lists and Paths by key after the base fields,
 * using the backing fields directly.
 */
namespace Welnotec.Components
{
    using TorveNor;
    using TorveNor.Design.ConfigurationStorage;
    using TorveNor.Design.ConfigurationStorage.Attributes;
    using TorveNor.Design.Properties;
    using TorveNor.Design.Properties.Attributes;
    using TorveNor.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class SilverCompactTag : ContentBase<object>
    {
        private string dataName;
        [PropertyClassification(2, "Data Name", new string[] { "Data" })]
        [WritableValue]
        public string DataName
        {
            get => dataName ?? "";
            set
            {
                // Null is stored as an empty string, matching the getter, so DataName never
                // returns null.
                dataName = value ?? "";
                OnPropertyChanged(nameof(DataName));
                OnPropertyChanged(nameof(InputData));
                OnPropertyChanged(nameof(OutcomeScenarios));
            }
        }

        bool staticInput;
        [PropertyClassification(1, "Static Input", new string[] { "Data" })]
        [WritableValue]
        public virtual bool StaticInput
        {
            get => staticInput;
            set
            {
                staticInput = value;
                OnPropertyChanged(nameof(StaticInput));
                // Switching to non-static input clears the static tag list, so turning static
                // input back on starts with no tags.
                if (!staticInput)
                    this.Tags = null;
                OnPropertyChanged(nameof(InputData));
            }
        }

        private string[] tags;
        [PropertyClassification(1, "Tags", new string[] { "Data" })]
        [TagsEditor]
        [PropertyHidden]
        [WritableValue]
        public string[] Tags
        {
            get => tags;
            set
            {
                tags = value;
                OnPropertyChanged(nameof(Tags));
            }
        }

        private Dictionary<string, string> tagsData;
        [PropertyClassification(1, "Tags", new string[] { "Data" })]
        [FormTagsEditor]
        [PropertyHiddenByValue(nameof(StaticInput), true, false)]
        [WritableValue]
        public Dictionary<string, string> TagsData
        {
            // Built lazily. The first read with no dictionary and a non-empty Tags array creates
            // one keyed by each tag with null values. After that the stored dictionary is returned
            // as is, so later changes to Tags do not reach it. A duplicate tag makes
            // Dictionary.Add throw. With Tags null or empty, null is returned.
            get
            {
                if (tagsData == null && Tags != null && Tags.Length > 0)
                {
                    if (tagsData == null) tagsData = new Dictionary<String, String>();
                    foreach (var tag in Tags)
                        tagsData.Add(tag, null);
                }
                return tagsData;
            }
            set
            {
                this.tagsData = value;
                OnPropertyChanged(nameof(TagsData));
            }
        }


        private string[] paths;
        [PropertyHidden]
        public string[] Paths
        {
            // Null is read as an empty array, but Save writes the backing field, so a null value
            // is saved as null.
            get => paths == null ? new string[0] : paths;
            set
            {
                paths = value;
                OnPropertyChanged(nameof(Paths));
            }
        }

        private string[] outcomePaths;
        /// <summary>
        /// Writes to this property are discarded; reads call FillOutcomePaths first and then return
        /// the field.
        /// </summary>
        [PropertyHidden]
        public string[] OutcomePaths { get { FillOutcomePaths(); return outcomePaths; } set { } }

        private string[] requiredOnOutputs;
        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Data" })]
        [StringList(nameof(OutcomePaths))]
        public string[] RequiredOnOutputs
        {
            get => requiredOnOutputs;
            // The equality check returns early on an unchanged value, which also ends the
            // back-and-forth with OptionalOnOutputs. Example: required [A], optional [A, B].
            // Setting required to [A, C] strips A from optional, so OptionalOnOutputs becomes [B].
            // Its own setter then finds nothing to strip from [A, C] and stops.
            set
            {
                if (ArrayUtilities.AreEqual(requiredOnOutputs, value))
                    return;
                requiredOnOutputs = value;
                OnPropertyChanged(nameof(RequiredOnOutputs));
                // Remove drops only the first match, so a name listed twice in the optional list
                // keeps one copy.
                var newOptionalOnOutputs = new List<string>(optionalOnOutputs ?? new string[] { });
                foreach (var req in requiredOnOutputs ?? new string[] { })
                {
                    if (newOptionalOnOutputs.Contains(req))
                        newOptionalOnOutputs.Remove(req);
                }
                // Only removals happen here, so a changed count is enough to tell that the other
                // list must be written back.
                if ((optionalOnOutputs ?? new string[] { }).Length != newOptionalOnOutputs.Count)
                    OptionalOnOutputs = newOptionalOnOutputs.ToArray();
                OnPropertyChanged(nameof(NotUsedOnOutputs));
                OnPropertyChanged(nameof(OutcomeScenarios));
            }
        }

        private string[] optionalOnOutputs;
        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Data" })]
        [StringList(nameof(OutcomePaths))]
        public string[] OptionalOnOutputs
        {
            get => optionalOnOutputs;
            set
            {
                if (ArrayUtilities.AreEqual(optionalOnOutputs, value))
                    return;
                optionalOnOutputs = value;
                OnPropertyChanged(nameof(OptionalOnOutputs));
                OnPropertyChanged(nameof(UseAdditionalOutputProperties));
                var newRequiredOnOutputs = new List<string>(requiredOnOutputs ?? new string[] { });
                foreach (var val in optionalOnOutputs ?? new string[] { })
                {
                    if (newRequiredOnOutputs.Contains(val))
                        newRequiredOnOutputs.Remove(val);
                }
                if ((requiredOnOutputs ?? new string[] { }).Length != newRequiredOnOutputs.Count)
                    RequiredOnOutputs = newRequiredOnOutputs.ToArray();
                OnPropertyChanged(nameof(NotUsedOnOutputs));
                OnPropertyChanged(nameof(OutcomeScenarios));
            }
        }

        [PropertyClassification(5, "Not Used Outcome Scenarios", new string[] { "Data" })]
        [StringList(nameof(OutcomePaths))]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // Example: outcome paths [A, B, C], required [A] and optional [B] give [C]; with
                // OutcomePaths null the result is empty.
                string[] usedPaths = (optionalOnOutputs ?? new string[] { }).Concat(requiredOnOutputs ?? new string[] { }).ToArray();
                return (OutcomePaths ?? new string[] { }).Where( p=> !usedPaths.Contains(p)).ToArray();
            }
            set
            {
                // Assigning a list here stores nothing itself. It moves the listed names out of
                // both stored lists, and the result is read back through the getter. Names found
                // in neither list are ignored.
                var newRequiredOnOutputs = new List<string>(requiredOnOutputs ?? new string[] { });
                var newOptionalOnOutputs = new List<string>(optionalOnOutputs ?? new string[] { });
                foreach (var val in value ?? new string[] { })
                {
                    if (newRequiredOnOutputs.Contains(val))
                        newRequiredOnOutputs.Remove(val);
                    if (newOptionalOnOutputs.Contains(val))
                        newOptionalOnOutputs.Remove(val);
                }
                if ((requiredOnOutputs ?? new string[] { }).Length != newRequiredOnOutputs.Count)
                    RequiredOnOutputs = newRequiredOnOutputs.ToArray();
                if ((optionalOnOutputs ?? new string[] { }).Length != newOptionalOnOutputs.Count)
                    OptionalOnOutputs = newOptionalOnOutputs.ToArray();
                OnPropertyChanged(nameof(NotUsedOnOutputs));
                OnPropertyChanged(nameof(OutcomeScenarios));
            }
        }

        private bool restrictedTagsOnly;
        [PropertyClassification(1, "Restrict Tags", new string[] { "Restricted Tags Only" })]
        [WritableValue]
        public bool RestrictedTagsOnly
        {
            get => restrictedTagsOnly;
            set
            {
                restrictedTagsOnly = value;
                OnPropertyChanged(nameof(RestrictedTagsOnly));
            }
        }

        private string restrictByType;
        [PropertyClassification(1, "Restrict Tags", new string[] { "Restricted Tags Only" })]
        [WritableValue]
        [PropertyHiddenByValue("RestrictedTagsOnly", true, false)]
        [TypePickerEditor(TypeCategory.Class)]
        public string RestrictByType
        {
            get => restrictByType;
            set
            {
                restrictByType = value;
                OnPropertyChanged(nameof(RestrictByType));
            }
        }

        /// <summary>
        /// Initialised to String, so that is the value a new instance reports.
        /// </summary>
        private CompactTagOutputType outputType = CompactTagOutputType.String;
        [PropertyClassification(10, "OutPut Data Type", new string[] { "Data" })]
        [WritableValue]
        public CompactTagOutputType OutPutDataType
        {
            get => outputType;
            set
            {
                outputType = value;
                OnPropertyChanged(nameof(OutPutDataType));
            }
        }

        public void FillOutcomePaths()
        {
        }


        /// <summary>
        /// Assigns the backing fields directly, so the cross-list trimming in the setters does not
        /// run and the lists load exactly as saved.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);

            requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
            paths = stream.GetValue<string[]>("Paths");
        }

        /// <summary>
        /// Writes the same three keys that Read loads, under the same names; they must stay in step
        /// for a saved control to reload its outcome lists.
        /// </summary>
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", this.requiredOnOutputs);
            stream.Add("OptionalOnOutputs", this.optionalOnOutputs);
            stream.Add("Paths", this.paths);
        }
    }
}
