/*
 * Designer model of a form component that offers several files for download. With StaticInput set,
 * it shows the FileDatas chosen in the designer. Otherwise InputData declares an input under
 * DataName, and ConsumeData stores the array found there at runtime. FileOutputType drives both
 * steps: FileReference means FileReference[] is expected and stored, and any other value means
 * FileData[]. Changing FileOutputType therefore changes both the declared input type and how
 * incoming data is read.
 */
using System;
using System.Collections.Generic;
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
        public class SilverMultiFileDownload : ContentBase<object>, ISilverFormDataConsumer
    {
        /// <summary>
        /// The required Text starts as "Download", so a new component already has a label.
        /// </summary>
        private string text = "Download";
        private FileDownloadButtonType buttonType;
        private bool staticInput;
        private string dataName;
        private FileData[] fileDatas;
        private FileReference[] fileReferences;                     // uses FileReferences instead of FileDatas
        private FileReferenceOutputType fileReferenceOutputType =  FileReferenceOutputType.Selectable;
            
        private OutputType fileOutputType = OutputType.FileData;
        private LabelAttributes labelAttributes;

        #region ISilverFormDataConsumer Members

        public void ConsumeData(IDictionary<string, object> data)
        {
            // Static components keep their designer-picked files and ignore form data.
            if (!this.StaticInput)
            {
                // An unset name, a missing key or a null value leaves the previous files unchanged.
                if (this.DataName != null && data.ContainsKey(this.DataName))
                {
                    object consumedData = data[this.DataName];
                    if (consumedData != null)
                    {

                        // This uses the same FileOutputType test as InputData, so the stored field
                        // matches the declared input type.
                        if (FileOutputType == OutputType.FileReference)
                        {
                            // as yields null when the value is not a FileReference[], so
                            // fileReferences is cleared instead of throwing.
                            this.fileReferences = consumedData as FileReference[];
                        }
                        else
                        {
                            // The direct cast throws InvalidCastException when the value is not a
                            // FileData[], for example when a FileReference[] arrives while the
                            // output type is FileData.
                            FileData[] filedata = (FileData[])consumedData;
                            this.fileDatas = filedata;
                        }
                    }
                }
            }
        }
        #endregion

        #region IDataConsumer Members

        public DataDescription[] InputData
        {
            get
            {
                if (!StaticInput && !string.IsNullOrEmpty(DataName))
                {
                    // Every output type other than FileReference, including the default FileData,
                    // declares a FileData input.
                    if (FileOutputType != OutputType.FileReference)
                    {
                        return new DataDescription[]{new DataDescription(new DecisionsNativeType(typeof(FileData)), (this.DataName), true, false, true)};
                    }
                    return new DataDescription[]{new DataDescription(new DecisionsNativeType(typeof(TorveNor.ServiceLayer.Services.FileReference.FileReference)), (this.DataName), true, false, true)};
                }

                return null;
            }
        }

        #endregion

        #region Properties
        [WritableValue]
        [RequiredProperty("Text can not be null")]
        [PropertyClassification(5, "Text", new string[] { "Data" })]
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
        [PropertyClassification(6, "Select Button Type", new string[] { "File Data" })]
        public FileDownloadButtonType ButtonType
        {
            // As in the single-file download, an unset or Default button type is shown as Link,
            // while the setter stores the raw value.
            get { return this.buttonType == FileDownloadButtonType.Default ? FileDownloadButtonType.Link : this.buttonType; }
            set
            {
                // The check compares against the stored field, so changing Default to Link still
                // raises a change.
                if (this.buttonType == value)
                    return;
                this.buttonType = value;
                this.OnPropertyChanged("ButtonType");
            }
        }

        [WritableValue]
        [PropertyClassification(9, "File OutputType",new string[]{"File Data"})]
        public OutputType FileOutputType
        {
            get { return fileOutputType; }
            set
            {
                this.fileOutputType = value;
                this.OnPropertyChanged("FileOutputType");
            }
        }

        [PropertyClassification(10, "File", new string[] { "File Data" })]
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
        
        [PropertyClassification(7, "Static Input", new string[] { "Data" })]
        [WritableValue]
        public bool StaticInput
        {
            get { return this.staticInput; }
            set
            {
                this.staticInput = value;
                // Toggling this switches between the designer-picked FileDatas and runtime data
                // from DataName.
                this.OnPropertyChanged("StaticInput");
            }
        }

        [PropertyClassification(8, "Data Name",new string[]{"File Data"})]
        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true)]
        public string DataName
        {
            get { return dataName; }
            set
            {
                this.dataName = value;
                this.OnPropertyChanged("DataName");
            }
        }

        [PropertyHiddenByValue("StaticInput", true, false)]
        [PropertyClassification(8, "File", new string[] { "File Data" })]
        [MultiFilePickerEditor]
        [WritableValue]
        public FileData[] FileDatas
        {
            get { return fileDatas; }
            set
            {
                // No change notification is raised here. ConsumeData writes the same field, so
                // runtime data replaces a designer selection when StaticInput is false.
                this.fileDatas = value;
            }
        }
        #endregion

        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", new string[]{"Common"})]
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
}
