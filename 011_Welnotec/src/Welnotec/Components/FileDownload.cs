/*
 * Design-time form components for file handling. SilverFileDownload stores its download settings
 * in fields, and most setters raise a property-change notification. Unless StaticInput is set, its
 * InputData asks the form for a single file under DataName, as a FileReference or a FileData
 * depending on FileOutputType. SilverCaptureImagePanel offers one fixed outcome path, "Image
 * Captured". Its outcome scenarios each describe a FileData output named by DataName, and its
 * RequiredOnOutputs, PossibleOutcomeNames and explicit interface members all report that same path
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.ServiceLayer.Services.FileReference;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Data.DataTypes;
using TorveNor.Design.Properties.Attributes;
using FileReference = TorveNor.ServiceLayer.Services.FileReference.FileReference;

namespace Welnotec.Components
{
    public class SilverFileDownload : ContentBase<object>, ISilverFormDataConsumer
    {
        private string text;
        private FileDownloadButtonType buttonType;
        private bool staticInput;
        private string dataName;
        private FileData fileContent;
        private string directDownloadUrl;
        private FileReference fileReference;
        /// <summary>
        /// The default is FileData, so a new component asks for a FileData input until the designer
        /// switches it to FileReference.
        /// </summary>
        private OutputType fileOutputType = OutputType.FileData;
        private FileReferenceOutputType fileReferenceOutputType = FileReferenceOutputType.Selectable;
        private LabelAttributes labelAttributes;

        #region ISilverFormDataConsumer Members

        public void ConsumeData(IDictionary<string, object> data)
        {
            
        }

        #endregion

        #region IDataConsumer Members

        public DataDescription[] InputData
        {
            get
            {
                // No input is requested when the file is static or when DataName is null or empty;
                // the null return then stands for "no inputs" rather than an empty array.
                if (!StaticInput && !string.IsNullOrEmpty(DataName))
                {
                    if (FileOutputType == OutputType.FileReference)
                    {
                        // The description uses the dataName field directly, which holds the same
                        // value the DataName getter returns.
                        return new DataDescription[] { new DataDescription(new DecisionsNativeType(typeof(FileReference)), dataName, false, false, true) };
                    }
                    return new DataDescription[] { new DataDescription(new DecisionsNativeType(typeof(FileData)), dataName, false, false, true) };
                }

                return null;
            }
        }
        #endregion

        #region Properties
        [WritableValue]
        [PropertyClassification(5, "Text", new string[] { "Data" })]
        [RequiredProperty("Text can not be null")]
        public string Text
        {
            get { return this.text; }
            set
            {
                this.text = value;
                this.OnPropertyChanged("Text");
            }
        }

        [WritableValue]
        [PropertyClassification(6, "Select Button Type", new string[] { "Data" })]
        public FileDownloadButtonType ButtonType
        {
            // An unset or Default button type is reported as Link. The setter stores the raw
            // value, so assigning Default keeps the field at Default while the getter still
            // returns Link.
            get { return this.buttonType == FileDownloadButtonType.Default ? FileDownloadButtonType.Link : this.buttonType; }
            set
            {
                // The check compares against the stored field, not the getter. If the field is
                // Default and Link is assigned, the two differ, so Link is stored and a change is
                // raised even though the getter's result does not change.
                if (this.buttonType == value)
                    return;
                this.buttonType = value;
                this.OnPropertyChanged("ButtonType");
            }
        }

        [WritableValue]
        [PropertyClassification(9, "File OutputType", new string[] { "Data" })]
        public OutputType FileOutputType
        {
            get { return fileOutputType; }
            set
            {
                this.fileOutputType = value;
                this.OnPropertyChanged("FileOutputType");
            }
        }

        [PropertyClassification(7, "Static Input", new string[] { "Data" })]
        [WritableValue]
        public bool StaticInput
        {
            get { return this.staticInput; }
            set
            {
                this.staticInput = value;
                this.OnPropertyChanged("StaticInput");
            }
        }



        /// <summary>
        /// DataName is hidden while StaticInput is true, matching InputData, which ignores the name
        /// in that case.
        /// </summary>
        [PropertyClassification(8, "Data Name", new string[] { "Data" })]
        [PropertyHiddenByValue("StaticInput", true)]
        [WritableValue]
        public string DataName
        {
            get { return dataName; }
            set
            {
                this.dataName = value;
                this.OnPropertyChanged("DataName");
            }
        }

        [FilePickerEditor(TorveNor.Design.Properties.Attributes.FileType.Any)]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [WritableValue]
        [PropertyClassification(8, "File", new string[] { "Data" })]
        public FileData FileContent
        {
            get { return fileContent; }
            // Unlike the other setters here, this one raises no property-change notification.
            set
            {
                this.fileContent = value;
            }
        }

        [PropertyClassification(10, "File", new string[] { "Data" })]
        [PropertyHiddenByValue("FileOutputType", OutputType.FileReference, false)]
        [WritableValue]
        public FileReferenceOutputType FileReferenceOutputType
        {
            get { return fileReferenceOutputType; }
            set
            {
                this.fileReferenceOutputType = value;
                this.OnPropertyChanged("FileReferenceOutputType");
            }
        }
        #endregion
            
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[]{"Common"})]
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
                this.OnPropertyChanged("LabelAttributes");
            }
        }
    }

    /// <summary>
    /// A capture panel that reports one outcome, "Image Captured", with a FileData value under
    /// DataName as its data.
    /// </summary>
    public class SilverCaptureImagePanel : ContentBase<object>, ISilverFormOutcomePathProvider, ISilverFormDataProducer
    {
        private string dataName;
        
        private string[] paths;

        private byte[] internalCapturedImageData;

        public void FillOutcomePaths()
        {
        }

        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            
            // A new empty dictionary is returned whatever outcome path is passed.
            return new Dictionary<string, object>();
        } 

        [StringList("OutcomePaths")]
        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Data" })]
        public string[] RequiredOnOutputs
        {
            // This returns Paths, so the required outcomes are always the single fixed path.
            get { return this.Paths; }
            set
            {
                
            }
        }

        [StringList("OutcomePaths")]
        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Data" })]
        public string[] OptionalOnOutputs
        {
            get { return new string[0]; }
            set
            {
                
            }
        }

        [PropertyHidden]
        public string[] OutcomePaths
        {
            // Each read builds a new one-element array.
            get { return new string[] { "Image Captured" }; }
            set
            {
                
            }
        }

        [WritableValue]
        [PropertyClassification(0, "DataName", new string[] { "Data" })]
        public string DataName
        {
            get { return this.dataName; }
            set
            {
                this.dataName = value;
            }
        }

        [PropertyHidden]
        public string[] Paths
        {
            // The getter returns a fixed one-element array each time and does not read the paths
            // field.
            get { return new string[] { "Image Captured" }; }
            set
            {
                this.paths = value;

            }
        }

        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {

                List<OutcomeScenarioData> keyList = new List<OutcomeScenarioData>();
                // The ?? guard covers a null list; with the fixed Paths this loop runs once,
                // giving one scenario "Image Captured" whose FileData description is named by the
                // current DataName, which may be null.
                foreach (string key in this.RequiredOnOutputs ?? new string[0])
                {

                    keyList.Add(new OutcomeScenarioData(key, new DataDescription[] { new DataDescription(new DecisionsNativeType(typeof(FileData)), this.DataName, false, false, false) }));
                }


                return keyList.ToArray();
            }
        }

        /// <summary>
        /// The explicit interface members return the same values as the public properties, so
        /// designer and runtime callers see the same path lists.
        /// </summary>
        string[] ISilverFormDataProducer.RequiredOnOutputs
        {
            get { return this.Paths; }
        }

        string[] ISilverFormDataProducer.OptionalOnOutputs
        {
            get { return new string[0]; }
        }
        
        public string[] PossibleOutcomeNames
        {
            get { return this.Paths; }
        }

    }
}
