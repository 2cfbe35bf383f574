/*
 * Lets a form user upload several files and hands them to the flow as a list under DataName on
 * chosen outcome paths. The control's value is a '#'-separated string of session file ids, and
 * ProduceData, GetRuntimeValidationIssues and ProduceAsyncData each resolve those ids through
 * FileHolder into FileData objects. In FileData mode, ProduceData returns the files directly and
 * validation checks their sizes. In FileReference mode, ProduceData returns nothing and
 * ProduceAsyncData streams each file to the file reference service in chunks, returning
 * FileReference objects instead. Designer properties split outcome paths into required and
 * optional lists that their setters keep disjoint, and OutcomeScenarios declares the output from
 * those lists.
 */
#region using

using System;
using System.Linq;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Data.DataTypes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.FileReference;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;

#endregion

namespace Welnotec.Components
{
    public class SilverMultiFileUpload : ContentBase<object>, ISilverFormDataProducer, IDataProducer, IRuntimeValidationProvider, ISilverFormAsyncDataProducer
    {
        /// <summary>
        /// Selects whether outputs are raw FileData or FileReference objects. There is no member
        /// for 0, so a value of 0 falls into the default branch of OutcomeScenarios and declares no
        /// outputs.
        /// </summary>
        public enum MultiFileOutputType
        {
            FileData = 1,
            FileReference = 2
        }
        private string dataName;
        private string[] requiredOnOutputs;
        private string[] optionalOnOutputs;
        private string[] paths;
        private string[] outcomePaths;
        /// <summary>
        /// Kilobytes; the MaxFileSize getter also turns a stored 0 back into this 1024 default.
        /// </summary>
        private int maxFileSize = 1024;
        private MultiFileOutputType multiFileOutputType = MultiFileOutputType.FileData;
        private LabelAttributes labelAttributes;


        /// <summary>
        /// Bindable holder of three display strings; each setter stores the value and then raises
        /// PropertyChanged with that property's name.
        /// </summary>
        public class ProgressBarValues : System.ComponentModel.INotifyPropertyChanged
        {
            private string fileName;
            private string percentValue;
            private string progressValue;

            public string FileName
            {
                get
                {
                    return fileName;
                }
                set
                {
                    fileName = value;
                    OnPropertyChanged("FileName");
                }
            }
            public string PercentValue
            {
                get
                {
                    return percentValue;
                }
                set
                {
                    percentValue = value;
                    OnPropertyChanged("PercentValue");
                }
            }
            public string ProgressValue
            {
                get
                {
                    return progressValue;
                }
                set
                {
                    progressValue = value;
                    OnPropertyChanged("ProgressValue");
                }
            }
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


            private void OnPropertyChanged(string propname)
            {
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propname));
            }
        }
        /// <summary>
        /// Must read the same keys that Save writes, because these two arrays carry no
        /// WritableValue attribute and are persisted here explicitly.
        /// </summary>
        public override void Read(ReadStream stream)
        {
            base.Read(stream);
            requiredOnOutputs = stream.GetValue<string[]>("RequiredOnOutputs");
            optionalOnOutputs = stream.GetValue<string[]>("OptionalOnOutputs");
        }
        public override void Save(WriteStream stream)
        {
            base.Save(stream);
            stream.Add("RequiredOnOutputs", requiredOnOutputs);
            stream.Add("OptionalOnOutputs", optionalOnOutputs);
        }
        /// <summary>
        /// Max file size in KB
        /// </summary>
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [TorveNor.Design.Properties.PropertyHiddenByValue("MultiOutputType", MultiFileOutputType.FileReference, true)]
        [TorveNor.Design.Properties.PropertyClassification(3, "Max FileSize(KB)", new string[]
        {
            "Data"
        })]
        public int MaxFileSize
        {
            get
            {
                // Maps 0 to 1024 on read, so an unset or zeroed size still gives a working limit;
                // negative values are kept as they are.
                if (this.maxFileSize == 0)
                    maxFileSize = 1024;
                return maxFileSize;
            }
            set
            {
                maxFileSize = value;
                OnPropertyChanged("MaxFileSize");
            }
        }
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [TorveNor.Design.Properties.PropertyClassification(2, "OutputType", new string[]
        {
            "Data"
        })]
        public MultiFileOutputType MultiOutputType
        {
            get
            {
                return multiFileOutputType;
            }
            // OutcomeScenarios is re-announced because the declared output type (FileData or
            // FileReference) depends on this value.
            set
            {
                multiFileOutputType = value;
                OnPropertyChanged("MultiOutputType");
                OnPropertyChanged("OutcomeScenarios");
            }
        }
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [TorveNor.Design.Properties.PropertyClassification(0, "DataName", new string[]
        {
            "Data"
        })]
        public string DataName
        {
            get
            {
                return this.dataName;
            }
            // OutcomeScenarios depends on DataName: a blank name yields no scenarios at all.
            set
            {
                this.dataName = value;
                OnPropertyChanged("DataName");
                OnPropertyChanged("OutcomeScenarios");
            }
        }
        [TorveNor.Design.Properties.PropertyHidden]
        public System.Collections.Generic.Dictionary<string, object> AsyncDataDictionary { get; set; }

        [TorveNor.Design.Properties.PropertyHidden]
        public string[] Paths
        {
            get
            {
                // Substitutes an empty array for null, so callers can enumerate without a null
                // check.
                return (paths == null) ? new string[] { } : paths;
            }
            set
            {
                paths = value;
                OnPropertyChanged("Paths");
            }
        }
        [PropertyHidden]
        public string[] OutcomePaths
        {
            // Returns the outcomePaths field after calling FillOutcomePaths; NotUsedOnOutputs
            // reads this, and the StringList attributes on the three lists below name it as their
            // source.
            get
            {
                FillOutcomePaths();
                return outcomePaths;
            }
            set
            {
                //left empty intentionaly to supress fillthis from designer save
            }
        }
        [TorveNor.Design.Properties.PropertyClassification(3, "Required Outcome Scenarios", new string[]
            {
                "Data"
            })]
        [TorveNor.Design.Properties.Attributes.StringList("OutcomePaths")]
        public string[] RequiredOnOutputs
        {
            get
            {
                return requiredOnOutputs;
            }
            set
            {
                // The equality guard is what stops recursion: this setter may assign
                // OptionalOnOutputs, whose setter may assign this one back.
                if (ArrayUtilities.AreEqual(requiredOnOutputs, value))
                    return;

                requiredOnOutputs = value;
                OnPropertyChanged("RequiredOnOutputs");

                // Keeps the two lists disjoint by removing newly required paths from the optional
                // list. Example: required becomes [A,B] while optional is [B,C]; optional is
                // reassigned to [C]. Its setter then removes nothing from [A,B], sees no length
                // change and stops.
                var newOptionalList = new System.Collections.Generic.List<string>(OptionalOnOutputs ?? new string[] { });

                foreach (var path in RequiredOnOutputs ?? new string[] { })
                {
                    if (newOptionalList.Contains(path))
                        newOptionalList.Remove(path);
                }
                // Reassigns only when something was removed, which avoids a needless setter call
                // and change notifications.
                if (((OptionalOnOutputs ?? new string[] { }).Length != newOptionalList.Count))
                    this.OptionalOnOutputs = newOptionalList.ToArray();
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }
        [TorveNor.Design.Properties.PropertyClassification(4, "Optional Outcome Scenarios", new string[]
        {
            "Data"
        })]
        [TorveNor.Design.Properties.Attributes.StringList("OutcomePaths")]
        public string[] OptionalOnOutputs
        {
            get
            {
                return optionalOnOutputs;
            }
            set
            {
                if (ArrayUtilities.AreEqual(optionalOnOutputs, value))
                    return;

                optionalOnOutputs = value;
                OnPropertyChanged("OptionalOnOutputs");
                OnPropertyChanged("UseAdditionalOutputProperties");

                // Mirror of the required setter: paths now optional are dropped from the required
                // list, so the latest list to claim a path wins.
                var newRequiredList = new System.Collections.Generic.List<string>(RequiredOnOutputs ?? new string[] { });

                foreach (var path in OptionalOnOutputs ?? new string[] { })
                {
                    if (newRequiredList.Contains(path))
                        newRequiredList.Remove(path);
                }
                if (((RequiredOnOutputs ?? new string[] { }).Length != newRequiredList.Count))
                    this.RequiredOnOutputs = newRequiredList.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [TorveNor.Design.Properties.PropertyClassification(5, "Not Used Outcome Scenarios", new string[]
        {
            "Data"
        })]
        [TorveNor.Design.Properties.Attributes.StringList("OutcomePaths")]
        public string[] NotUsedOnOutputs
        {
            get
            {
                // A path counts as used if it is in either list; the result is every OutcomePaths
                // entry in neither list, or an empty array when OutcomePaths is null.
                var usedPaths =(optionalOnOutputs ?? new string[] { })
                             .Concat(requiredOnOutputs ?? new string[] { })
                             .ToArray();
                return (OutcomePaths ?? new string[] { }).Where(p => !usedPaths.Contains(p)).ToArray();

            }
            set
            {
                // Marking paths as not used removes them from both lists. Each removal goes
                // through the list setters, so their disjointness logic and notifications still
                // run.
                var newRequiredList = new System.Collections.Generic.List<string>(RequiredOnOutputs ?? new string[] { });
                var newOptionalList = new System.Collections.Generic.List<string>(OptionalOnOutputs ?? new string[] { });

                foreach (var path in value ?? new string[] { })
                {
                    if(newRequiredList.Contains(path))
                        newRequiredList.Remove(path);
                    if(newOptionalList.Contains(path))
                        newOptionalList.Remove(path);
                }

                if (((RequiredOnOutputs ?? new string[] { }).Length != newRequiredList.Count))
                    this.RequiredOnOutputs = newRequiredList.ToArray();


                if (((OptionalOnOutputs ?? new string[] { }).Length != newOptionalList.Count))
                    this.OptionalOnOutputs = newOptionalList.ToArray();

                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [TorveNor.Design.Properties.PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [TorveNor.Design.Properties.PropertyClassification(2, "Label attributes", new string[]
        {
            "Common"
        })]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return labelAttributes;
            }
            set
            {
                labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
            }
        }

        public void FillOutcomePaths()
        {
        }

        /// <summary>
        /// Synchronous output. In FileReference mode, an empty dictionary is returned here because
        /// ProduceAsyncData supplies the data for that mode.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> ProduceData(string outcomePath)
        {
            //if it is FileReference Upload it asynchronously
            if(this.MultiOutputType == MultiFileOutputType.FileReference)
                return new System.Collections.Generic.Dictionary<string, object>();
            
            // For a required path, the ids are resolved first, and an empty dictionary is returned
            // if no files result. A required path with nothing uploaded therefore produces no
            // DataName entry.
            if (this.RequiredOnOutputs != null
                && Array.IndexOf(RequiredOnOutputs, outcomePath) != -1)
            {
                var files = new System.Collections.Generic.List<FileData>();
                if (this.ValueObject != null && !string.IsNullOrEmpty(this.ValueObject.ToString()))
                {
                    // Each '#'-separated id is looked up in the session and cast to FileData; an
                    // empty string has already been excluded above.
                    var fileIds = ValueObject.ToString().Split(new char[]{'#'});
                    files.AddRange(fileIds.Select<string, FileData>(s => (FileData)FileHolder.GetFromSession(s)).ToArray());
                }
                if (!files.Any())
                {
                    return new System.Collections.Generic.Dictionary<string, object>();
                }
            }
            // Reached for required paths that have files, or for optional paths. The list is
            // resolved again and returned under DataName only when it is non-empty, so an optional
            // path with no files also yields an empty dictionary.
            if ((this.RequiredOnOutputs != null && Array.IndexOf(RequiredOnOutputs, outcomePath) != -1)
                || (this.OptionalOnOutputs != null && (Array.IndexOf(OptionalOnOutputs, outcomePath) != -1)))
            {
                var files = new System.Collections.Generic.List<FileData>();
                if (this.ValueObject != null && !string.IsNullOrEmpty(this.ValueObject.ToString()))
                {
                    var fileIds = ValueObject.ToString().Split(new char[] { '#' });
                    files.AddRange(fileIds.Select<string, FileData>(s => (FileData)FileHolder.GetFromSession(s)).ToArray());
                }
                if (files.Any())
                {
                    return new System.Collections.Generic.Dictionary<string, object>()
                    {
                        { this.DataName, files.ToArray() }
                    };
                }
            }
            return new System.Collections.Generic.Dictionary<string, object>();
        }

        /// <summary>
        /// Declares one list-valued output named DataName for each required path, visible, and for
        /// each optional path not also required, hidden. The Except call stops a path from being
        /// declared twice if both lists ever hold it.
        /// </summary>
        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                var paths = new System.Collections.Generic.List<OutcomeScenarioData>();
                if (!string.IsNullOrWhiteSpace(this.DataName))
                {
                    DecisionsType type;
                    switch (MultiOutputType)
                    {
                        case MultiFileOutputType.FileData:
                            // The element type follows the mode, so the declared outputs match
                            // what ProduceData or ProduceAsyncData actually return.
                            type = (DecisionsNativeType)typeof(FileData);
                            break;
                        case MultiFileOutputType.FileReference:
                            type = (DecisionsNativeType)typeof(FileReference);
                            break;
                        default:
                            type = null;
                            break;
                    }
                    if (type != null)
                    {
                        foreach (var path in this.RequiredOnOutputs ?? new string[] { })
                        {
                            paths.Add(new OutcomeScenarioData(path, new DataDescription(type, this.DataName, isList:true,isHidden:false)));
                        }
                        foreach (var path in (this.OptionalOnOutputs ?? new string[] { }).Except(this.RequiredOnOutputs ?? new string[] { }))
                        {
                            paths.Add(new OutcomeScenarioData(path, new DataDescription(type, this.DataName, isList: true, isHidden: true)));
                        }
                    }
                }
                return paths.ToArray();
            }
        }

        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            var issues = new System.Collections.Generic.List<ValidationIssue>();
            // Only FileData mode with a non-null required list is checked; FileReference uploads
            // and forms with only optional paths get no size or emptiness issues.
            if (this.RequiredOnOutputs != null && this.MultiOutputType == MultiFileOutputType.FileData)
            {
                var files = new System.Collections.Generic.List<FileData>();
                if (this.ValueObject != null && !string.IsNullOrEmpty(this.ValueObject.ToString()))
                {
                    var fileIds = ValueObject.ToString().Split(new char[] { '#' });
                    files.AddRange(fileIds.Select(s => (FileData)FileHolder.GetFromSession(s)).ToArray());
                }
                if (files != null)
                {
                    foreach (FileData fileObj in files)
                    {
                        // Integer division truncates to whole KB. With the default limit of 1024,
                        // a file of 1,049,599 bytes gives 1024 and passes, while 1,049,600 bytes
                        // gives 1025 and fails.
                        if ((fileObj.Contents.LongCount() / 1024) > this.MaxFileSize)
                        {
                            issues.Add(new ValidationIssue(this, String.Format("{0}, File size is greater than MaxFileSize", fileObj.FileName),
                                null, BreakLevel.Fatal));
                        }
                        // A zero-length file is reported on its own; it passes the size check
                        // above because 0 / 1024 is 0.
                        if (fileObj.Contents.Length == 0)
                        {
                            issues.Add(new ValidationIssue(this, String.Format("{0} is empty.Please upload a valid file", fileObj.FileName),
                            null, BreakLevel.Fatal));
                        }

                    }
                }
            }
            ValidationIssue[] validationIssueArray = issues.ToArray();
            return validationIssueArray;
        }

        /// <summary>
        /// FileReference mode only: every uploaded file is pushed to the file reference service,
        /// and the resulting references are returned under DataName. In other modes the dictionary
        /// stays empty.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, object> ProduceAsyncData(string outcomePath)
        {
            var dic = new System.Collections.Generic.Dictionary<string, object>();
            if (MultiOutputType == MultiFileOutputType.FileReference)
            {
                if (ValueObject != null && !string.IsNullOrEmpty(ValueObject.ToString()))
                {
                    var client = new FileReferenceServiceClient();
                    var fileIds = ValueObject.ToString().Split(new char[] { '#' });
                    var fileReferences = new System.Collections.Generic.List<FileReference>();
                    var fileData = new System.Collections.Generic.List<FileData>();

                    fileData.AddRange(fileIds.Select(s => (FileData)FileHolder.GetFromSession(s)).ToArray());

                    foreach (var file in fileData)
                    {
                        // StartUpload registers the file with its name, length and the current
                        // time. The returned reference's Id ties the following chunks and the
                        // finish call to this upload.
                        var fileRef = client.StartUpload(ContextHolder.GetCurrentUserContext(),file.FileName,file.Length,DateUtilities.Now());
                        var fileContents = file.Contents;

                        // Files are sent in 50,000-byte blocks. totalFileSize counts the bytes
                        // still remaining, while i is the offset of the current block.
                        var currentBlockSize = 50000;
                        var blockArray = new byte[currentBlockSize];
                        var totalUploaded = 0;
                        var totalFileSize = fileRef.Size;
                        var atEnd = false;
                        double uploadPercentage = 0;

                        // The loop is driven by fileRef.Size, not by the contents length. If Size
                        // exceeded file.Contents.Length, ConstrainedCopy would throw. A size of 0
                        // never enters the loop, so no chunk and no FinishUpload call are sent.
                        for (int i = totalUploaded; i < fileRef.Size; i = i + currentBlockSize)
                        {
                            // The final block is shrunk to the remaining byte count and flagged as
                            // the end. Example for 120,000 bytes: blocks of 50,000 at 0, 50,000 at
                            // 50,000, then 20,000 at 100,000 with atEnd set. After that, i reaches
                            // 120,000 and the loop exits.
                            if (totalFileSize <= currentBlockSize)
                            {
                                currentBlockSize = totalFileSize;
                                // A fresh array of exactly the remaining length is made so the
                                // last chunk carries no stale trailing bytes from the previous
                                // block.
                                blockArray = new byte[currentBlockSize];
                                atEnd = true;
                            }
                            Array.ConstrainedCopy(fileContents, i, blockArray, 0, currentBlockSize);

                            client.UploadChunk(ContextHolder.GetCurrentUserContext(), fileRef.Id, blockArray);

                            // FinishUpload is called once, only after the last chunk has been
                            // sent, which closes the upload for this reference.
                            if (atEnd == true)
                            {
                                client.FinishUpload(ContextHolder.GetCurrentUserContext(), fileRef.Id);
                            }
                            uploadPercentage = uploadPercentage + currentBlockSize;
                            totalFileSize = totalFileSize - currentBlockSize;
                        }
                        fileReferences.Add(fileRef);
                    }
                    // Add throws if DataName is null; a duplicate key cannot occur because the
                    // dictionary is new and receives a single entry.
                    dic.Add(DataName, fileReferences.ToArray());
                }
            }
            return dic;
        }
    }
}
