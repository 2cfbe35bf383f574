/*
 * Keeps an uploaded file in session under the string form of ValueObject and hands it to the flow
 * on the outcome paths chosen at design time. RequiredOnOutputs and OptionalOnOutputs split those
 * paths; each setter removes from the other list any path it now claims, and Read and Save persist
 * both lists. OutcomeScenarios tells the designer what data each path yields. ProduceData returns
 * the file as FileData or as raw bytes. With FileReference output, ProduceData returns nothing and
 * ProduceAsyncData uploads the bytes in chunks through the file reference service and returns the
 * new reference. GetRuntimeValidationIssues checks the stored file's size and emptiness, and
 * SilverFlowRunContainer, a separate component, offers its buttons plus "Done" as outcomes.
 */
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Data.DataTypes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.FileReference;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Windows;
using TorveNor.Utilities.validation;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    public sealed class SilverFileUpload : ContentBase<object>, ISilverFormDataProducer, IDataProducer,IRuntimeValidationProvider , IRuntimeValidationRulesProvider,ISilverFormEventsProvider, IFormComponent , ISilverFormAsyncDataProducer
    {
        /// <summary>
        /// Values start at 1, so a zero outputType field means no choice was stored; the OutputType
        /// getter maps that to ByteArray.
        /// </summary>
        public enum FileOutputType
        {
            FileData = 1,
            ByteArray = 2,
            FileReference=3
        };


        string dataName;
        string fileLabel;
        /// <summary>
        /// Measured in kilobytes; the default of 1024 allows files of up to roughly 1 MB before
        /// validation reports an issue.
        /// </summary>
        int maxFileSize = 1024;
        /// <summary>
        /// The two outcome lists are written and read by hand in Save and Read, on top of what the
        /// base class persists.
        /// </summary>
        string[] requiredOnOutputs;
        string[] optionalOnOutputs;
        string[] paths;
        FileOutputType outputType = FileOutputType.FileData;
        string[] outcomePaths;
        string[] validationRules;
        LabelAttributes labelAttributes;

        /// <summary>
        /// Calls the base Read first, then reads the two lists under the same keys that Save
        /// writes; renaming a key on one side only loses the saved list.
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

        [PropertyClassification(0, "DataName", new string[] { "Data" })]
        [WritableValue]
        public string DataName
        {
            get
            {
                return this.dataName;
            }
            set
            {
                dataName = value;
                OnPropertyChanged("DataName");
                // OutcomeScenarios names every data description after DataName, so it is notified
                // as well.
                this.OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(1, "File Label", new string[] { "Data" })]
        [WritableValue]
        public string FileLabel
        {
            get
            {
                return this.fileLabel;
            }
            set
            {
                fileLabel = value;
                OnPropertyChanged("FileLabel");
            }
        }

        [PropertyClassification(2, "OutputType", new string[] { "Data" })]
        [WritableValue]
        public FileOutputType OutputType
        {
            get
            {
                // Example: a field left at 0 reads as ByteArray, while the field initializer gives
                // FileData to a newly constructed component.
                if (outputType == 0)
                {
                    return FileOutputType.ByteArray;
                }
                else
                {
                    return outputType;
                }

            }
            set
            {
                // OutcomeScenarios is raised along with OutputType because the data type of each
                // scenario follows the output type.
                this.ChangeProperty(ref this.outputType, value, new string[] { "OutputType", "OutcomeScenarios" });
            }
        }

        [PropertyClassification(3, "Max FileSize(KB)", new string[] { "Data" })]
        [PropertyHiddenByValue("OutputType", FileOutputType.FileReference, true)]
        [WritableValue]
        public int MaxFileSize
        {
            get
            {
                return this.maxFileSize;
            }
            set
            {
                maxFileSize = value;
                OnPropertyChanged("MaxFileSize");
            }
        }

        [PropertyHidden]
        public string[] Paths
        {
            get
            {
                // A null field reads as an empty array, so callers never see null.
                return this.paths == null ? new string[0] : this.paths;
            }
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
                // NotUsedOnOutputs reads this value and treats null as an empty list.
                FillOutcomePaths();
                return this.outcomePaths;
            }

            set
            {

            }
        }

        [PropertyHidden]
        public Dictionary<string,object> AsyncDataDictionary { get => app; set => app = value; }

        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] RequiredOnOutputs
        {
            get
            {
                return requiredOnOutputs;
            }
            set
            {
                // This equality check is what ends the back-and-forth between the two setters.
                // Example: Required {A}, Optional {A,B}, set Required to {A,C}: A is dropped from
                // Optional, which is then set to {B}; that setter removes nothing from {A,C}, the
                // lengths match, and no call comes back.
                if (ArrayUtilities.AreEqual(this.requiredOnOutputs, value))
                    return;
                requiredOnOutputs = value;
                OnPropertyChanged("RequiredOnOutputs");
                // Starts from a copy of the optional list so the current one is replaced only when
                // something was removed.
                List<string> enumerable = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string str in this.requiredOnOutputs ?? new string[0])
                {
                    if (enumerable.Contains(str))
                        enumerable.Remove(str);
                }
                // A length change means a newly required path was removed from the optional list,
                // so only then is the optional list reassigned.
                if ((this.optionalOnOutputs ?? new string[0]).Length != enumerable.Count)
                    this.OptionalOnOutputs = enumerable.ToArray();
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }

        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] OptionalOnOutputs
        {
            get
            {
                return optionalOnOutputs;
            }
            set
            {
                if (ArrayUtilities.AreEqual(this.optionalOnOutputs, value))
                    return;
                optionalOnOutputs = value;
                OnPropertyChanged("OptionalOnOutputs");
                OnPropertyChanged("UseAdditionalOutputProperties");
                // Mirrors the RequiredOnOutputs setter: paths made optional are taken out of the
                // required list.
                List<string> enumerable = new List<string>(this.requiredOnOutputs ?? new string[0]);
                foreach (string str in this.optionalOnOutputs ?? new string[0])
                {
                    if (enumerable.Contains(str))
                        enumerable.Remove(str);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != enumerable.Count)
                    this.RequiredOnOutputs = enumerable.ToArray();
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
                // Paths in OutcomePaths that are in neither list; with a null OutcomePaths the
                // result is empty.
                string[] usedPaths = (this.optionalOnOutputs ?? new string[0]).Concat<string>(this.requiredOnOutputs ?? new string[0]).ToArray<string>();
                return (this.OutcomePaths ?? new string[0]).Where<string>(p => !usedPaths.Contains<string>(p)).ToArray<string>();
            }
            set
            {
                // Assigning a path as not used removes it from both lists. Example: Required {A},
                // Optional {B}, value {B} gives Optional {} and leaves Required {A}.
                List<string> enumerable1 = new List<string>(this.requiredOnOutputs ?? new string[0]);
                List<string> enumerable2 = new List<string>(this.optionalOnOutputs ?? new string[0]);
                foreach (string str in value ?? new string[0])
                {
                    if (enumerable1.Contains(str))
                        enumerable1.Remove(str);
                    if (enumerable2.Contains(str))
                        enumerable2.Remove(str);
                }
                if ((this.requiredOnOutputs ?? new string[0]).Length != enumerable1.Count)
                    this.RequiredOnOutputs = enumerable1.ToArray();
                if ((this.optionalOnOutputs ?? new string[0]).Length != enumerable2.Count)
                    this.OptionalOnOutputs = enumerable2.ToArray();
                OnPropertyChanged("NotUsedOnOutputs");
                OnPropertyChanged("OutcomeScenarios");
            }
        }
        
        [PropertyClassification(6, "Run Rules On Change", new string[] { "Data" })]
        [PropertyHiddenByValue("FormHasRules", false, true)]
        [StringList("AllRules")]
        [WritableValue]
        public string[] RunCustomRulesOnValueChange
        {
            get
            {
                return validationRules;
            }
            set
            {
                validationRules = value;
                OnPropertyChanged("RunCustomRulesOnValueChange");
            }
        }

        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return this.labelAttributes;
            }
            set
            {
                this.labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
            }
        }


        public SilverFormEvent[] ProvidedEvents
        {
            get
            {
                // ValueChanged is the only event this component offers to form rules.
                return new SilverFormEvent[] { SilverFormEvents.ValueChanged };
            }
        }

        public void FillOutcomePaths()
        {
        }

        /// <summary>
        /// Returns the file keyed by DataName when outcomePath is in either list; otherwise it
        /// returns an empty dictionary.
        /// </summary>
        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            // Reference output is produced by ProduceAsyncData, so the synchronous path yields
            // nothing.
            if (this.OutputType == FileOutputType.FileReference)
            {
                return new Dictionary<string, object>();
            }
            FileData tempFileData;
            if (this.RequiredOnOutputs != null)
            {
                // On a required path with no file in session, this returns empty before the
                // general branch below runs.
                if (Array.IndexOf(this.RequiredOnOutputs, outcomePath) != -1)
                {
                    tempFileData = null;
                    // The string form of ValueObject is the session key for the uploaded file;
                    // null or empty means nothing was uploaded.
                    if (this.ValueObject != null && !string.IsNullOrEmpty(this.ValueObject.ToString()))
                    {
                        // A session entry that is not FileData makes this cast throw
                        // InvalidCastException.
                        tempFileData = (FileData)FileHolder.GetFromSession(this.ValueObject.ToString());
                    }
                    if (tempFileData == null)
                    {
                        return new Dictionary<string, object>();
                    }
                }
            }
            if ((this.RequiredOnOutputs != null && Array.IndexOf(this.RequiredOnOutputs, outcomePath) != -1) ||
                (this.OptionalOnOutputs != null && Array.IndexOf(this.OptionalOnOutputs, outcomePath) != -1))
            {
                if (this.ValueObject != null && !string.IsNullOrEmpty(this.ValueObject.ToString()))
                {
                    // Requires an entry under that key in the current HTTP session before reading
                    // it through FileHolder.
                    if (HttpContext.Current.Session[ValueObject.ToString()] != null)
                    {
                        tempFileData = (FileData)FileHolder.GetFromSession(this.ValueObject.ToString());
                        if (this.OutputType == FileOutputType.FileData)
                            return new Dictionary<string, object>() { { this.DataName, tempFileData } };
                        else if (this.OutputType == FileOutputType.ByteArray)
                        {
                            // ByteArray hands over only the Contents array, without file name or
                            // other FileData fields.
                            return new Dictionary<string, object>() { { this.DataName, tempFileData.Contents } };
                        }
                    }

                }
            }
            return new Dictionary<string, object>();
        }

        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                List<OutcomeScenarioData> outcomeScenarios = new List<OutcomeScenarioData>();
                // A blank or whitespace DataName yields no scenarios at all.
                if (!string.IsNullOrWhiteSpace(this.DataName))
                {
                    bool isList = false;
                    DecisionsType decisionType;
                    switch (OutputType)
                    {
                        case FileOutputType.ByteArray:
                            // Bytes are described as a list of Byte, which is why isList is true
                            // only here.
                            isList = true;
                            decisionType = new DecisionsNativeType(typeof(Byte));
                            break;
                        case FileOutputType.FileData:
                            decisionType = new DecisionsNativeType(typeof(FileData));
                            break;
                        case FileOutputType.FileReference:
                            decisionType = new DecisionsNativeType(typeof(FileReference));
                            break;
                        default:
                            // Any other value leaves decisionType null and the list stays empty.
                            decisionType = null;
                            break;
                    }
                    if(decisionType!=null)
                    {
                        foreach (string str in this.RequiredOnOutputs ?? new string[0])
                        {
                            string outcomePath = str;
                            outcomeScenarios.Add(new OutcomeScenarioData(outcomePath, new DataDescription[1]
                            {
                                        new DataDescription(decisionType, DataName, isList, false, false)
                            }));
                        }
                        // Except skips optional paths that are also required, so each path appears
                        // once. Example: Required {A}, Optional {A,B} gives A with the required
                        // description and B with the fourth argument set to true.
                        foreach (string str in (this.OptionalOnOutputs ?? new string[0]).Except<string>(this.RequiredOnOutputs ?? new string[0]))
                        {
                            string outcomePath = str;
                            outcomeScenarios.Add(new OutcomeScenarioData(outcomePath, new DataDescription[1]
                            {
                                        new DataDescription(decisionType, DataName, isList, true, false)
                            }));
                        }
                    }
                   
                }
                return outcomeScenarios.ToArray();
            }
        }


        /// <summary>
        /// Checks run only when RequiredOnOutputs is set, the output is FileData or ByteArray, and
        /// a file is found in session.
        /// </summary>
        public ValidationIssue[] GetRuntimeValidationIssues()
        {
            List<ValidationIssue> result = new List<ValidationIssue>();
            if (this.RequiredOnOutputs != null)
            {
                if (this.OutputType == FileOutputType.FileData || this.OutputType == FileOutputType.ByteArray)
                {
                    if (this.ValueObject != null && !string.IsNullOrEmpty(this.ValueObject.ToString()))
                    {
                        FileData tfile = (FileData)FileHolder.GetFromSession(this.ValueObject.ToString());

                        if (tfile != null)
                        {
                            // Integer division by 1024 rounds down. Example: 1,049,600 bytes gives
                            // 1025 KB, which is over the default 1024, while 1,049,599 bytes gives
                            // 1024 and passes.
                            if ((tfile.Contents.LongCount() / 1024) > this.MaxFileSize)
                            {
                                result.Add(new ValidationIssue(this, "File size is greater than MaxFileSize"));
                            }

                            // An empty file adds a separate issue naming the file, whatever the
                            // size check gave.
                            if (tfile.Contents.Length == 0)
                            {
                                result.Add(new ValidationIssue(this, string.Format("{0} is empty.Please upload a valid file", tfile.FileName)));

                            }

                        }
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>
        /// Backing store for AsyncDataDictionary.
        /// </summary>
        private Dictionary<string, object> app;
        /// <summary>
        /// Runs only for FileReference output, on a path in either list, with the file present in
        /// session; otherwise it returns an empty dictionary.
        /// </summary>
        public Dictionary<string, object> ProduceAsyncData(string outcomePath)
        {
            Dictionary<string, object> result = new Dictionary<string, object>();
            if (this.OutputType == FileOutputType.FileReference
            && ((this.RequiredOnOutputs != null && Array.IndexOf(this.RequiredOnOutputs, outcomePath) != -1) ||
            (this.OptionalOnOutputs != null && Array.IndexOf(this.OptionalOnOutputs, outcomePath) != -1)))
            {
                if (this.ValueObject != null
                && !string.IsNullOrEmpty(this.ValueObject.ToString())
                && HttpContext.Current.Session[ValueObject.ToString()] != null)
                {
                    FileData file = (FileData)FileHolder.GetFromSession(this.ValueObject.ToString());
                    FileReferenceServiceClient fileService =  ServiceHolder.FileReferenceService;
                    // Opens the upload with the file's name and length; the loop below then works
                    // from the Size reported on the returned reference.
                    FileReference firstfilechunk = fileService.StartUpload(ContextHolder.GetCurrentUserContext(), file.FileName, file.Length, DateUtilities.Now());
                    byte[] dbyte = file.Contents;
                    // Sends the file in chunks of 50,000 bytes. Example: a Size of 120,000 sends
                    // 50,000, 50,000, then 20,000, and FinishUpload follows the last chunk.
                    int bufferSize = 50000;
                    byte[] chinkByte = new byte[bufferSize];
                    int offset = 0;
                    int lengthLeft = firstfilechunk.Size;
                    bool lastRead = false;
                    double readBytes = 0;

                    // read advances by the current bufferSize, so after the shortened last chunk
                    // it reaches Size exactly and the loop stops. For a Size of 0 the body never
                    // runs, so no chunk is sent and FinishUpload is not called.
                    for (int read = offset; read < firstfilechunk.Size; read += bufferSize)
                    {
                        // When the remaining length fits in one buffer, the buffer is shrunk to it
                        // and marked as the last chunk. Example: exactly 100,000 bytes leaves
                        // 50,000 on the second pass, which is marked last at full size.
                        if (lengthLeft <= bufferSize)
                        {
                            bufferSize = lengthLeft;
                            // A fresh array of the exact size keeps UploadChunk from sending
                            // leftover bytes of the previous chunk.
                            chinkByte = new byte[bufferSize];
                            lastRead = true;
                        }

                        Array.ConstrainedCopy(dbyte, read, chinkByte, 0, bufferSize);
                        fileService.UploadChunk(ContextHolder.GetCurrentUserContext(), firstfilechunk.Id, chinkByte);
                        if (lastRead)
                        {
                            fileService.FinishUpload(ContextHolder.GetCurrentUserContext(), firstfilechunk.Id);
                        }

                        readBytes = readBytes + bufferSize;
                        lengthLeft = lengthLeft - bufferSize;
                    }
                    // The new reference is returned under DataName, matching the FileReference
                    // scenario type declared by OutcomeScenarios.
                    result.Add(DataName, firstfilechunk);
                }
            }
            return result;
        }
    }
}

namespace Welnotec.Designers.Flows.Executioner
{
    [Writable]
    [ValidationRules]
    class SilverFlowRunContainer : SilverFormComponentBase, ISilverFormOutcomePathProvider, ISilverFormDataConsumer, IDataConsumer
    {
        string dataName;
        /// <summary>
        /// Default outcome buttons; PossibleOutcomeNames adds "Done" after them.
        /// </summary>
        string[] buttons = new string[] { "Skip", "Close" };



        [EmptyStringRule]
        [PropertyClassification(10, "Assignment ID Data Name", new string[] { "Data" })]
        [WritableValue]
        public string DataName
        {
            get
            {
                return this.dataName;
            }
            set
            {
                this.ChangeProperty(ref this.dataName, value, new string[] { "DataName" });
            }
        }

        [WritableValue]
        [PropertyClassification(20, "Buttons", new string[] { "Data" })]
        public string[] Buttons
        {
            get
            {
                return this.buttons;
            }
            set
            {
                this.ChangeProperty(ref this.buttons, value, new string[] { "Buttons" });
            }
        }

        public string[] PossibleOutcomeNames
        {
            get
            {
                // Example: the default buttons give Skip, Close and Done; null buttons give only
                // Done, and a button already named "Done" would appear twice.
                return (this.buttons ?? new string[0]).Concat<string>(new string[1]
                {
              "Done"
                }).ToArray<string>();
            }
        }

        object consumeDataReturnValue;
        public object ConsumeDataReturnValue { get => consumeDataReturnValue; set => consumeDataReturnValue = value; }

        public void ConsumeData(IDictionary<string, object> data)
        {
        }

        public DataDescription[] InputData
        {
            get
            {
                // Returns an empty array, not null, when DataName is blank, and otherwise a single
                // string input named by DataName.
                List<DataDescription> dataDescriptionList = new List<DataDescription>();
                if (!string.IsNullOrWhiteSpace(this.DataName))
                    dataDescriptionList.Add(new DataDescription(new DecisionsNativeType(typeof(string)), this.DataName, false, false, true));
                return dataDescriptionList.ToArray();
            }
        }
    }

    
   
}
