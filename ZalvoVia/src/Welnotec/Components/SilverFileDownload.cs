/*
 * Turns a file or file reference received from flow data into a download descriptor for the form.
 * ConsumeData looks up the value stored under DataName and branches on FileOutputType. FileData is
 * stored in session under the FileId of a new DownloadFileInfo. A FileReference is, depending on
 * FileReferenceOutputType, stored in session, resolved to a direct download URL, or both. The
 * resulting DownloadFileInfo is left in ConsumeDataReturnValue for the caller to read. InputData
 * declares the one input to map, and StaticInput only changes what the Internal and Selectable
 * branches store: the design-time FileContent instead of the received reference.
 */
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Data.DataTypes;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.FileReference;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;
using ZalvoVia.Security;
using System.Collections.Generic;
using System;

namespace Welnotec.Components
{
    /// <summary>
    /// Download component configured at design time through the property grid and fed at runtime
    /// through ConsumeData.
    /// </summary>
    public class SilverFileDownload : ContentBase<object>, ISilverFormDataConsumer,IDataConsumer
    {

        private string text;
        private FileDownloadButtonType buttonType;
        private bool staticInput = false;
        private string dataName;
        /// <summary>
        /// Shared by the design-time file picker and ConsumeData: the FileData branch overwrites it
        /// with the received file, and the static-input branches store it in session.
        /// </summary>
        private FileData fileContent;
        private string directDownloadUrl;
        /// <summary>
        /// Holds the FileReference from the latest ConsumeData call that used the FileReference
        /// output type.
        /// </summary>
        private FileReference fileReference;
        private LabelAttributes labelAttributes;
        
        [WritableValue]
        [RequiredProperty("Text can not be null")]
        [PropertyClassification(5, "Text", new string[] { "Data" })]
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
                OnPropertyChanged("Text");
            }
        }

        [WritableValue]
        [PropertyClassification(6, "Select Button Type", new string[] { "Data" })]
        public FileDownloadButtonType ButtonType
        {
            get
            {
                // An unset UnSelected value reads back as Link, so a component saved without a
                // choice still renders as a link.
                if (this.buttonType == FileDownloadButtonType.UnSelected)
                {
                    return FileDownloadButtonType.Link;
                }
                return this.buttonType;
            }
            set
            {
                // Returning early on an equal value keeps an unchanged assignment from raising a
                // change notification.
                if (this.buttonType == value)
                    return;
                this.buttonType = value;
                OnPropertyChanged("ButtonType");
            }
        }

        /// <summary>
        /// Defaults to FileData, so ConsumeData uses the FileData cast branch until the designer
        /// picks FileReference.
        /// </summary>
        OutputType fileOutputType = OutputType.FileData;

        [PropertyClassification(9, "File OutputType", new string[] { "Data" })]
        [WritableValue]
        public OutputType FileOutputType
        {
            get { return fileOutputType; }
            set
            {
                fileOutputType = value;
                this.OnPropertyChanged("FileOutputType");
            }
        }

        [PropertyClassification(7, "Static Input", new string[] { "Data" })]
        [WritableValue]
        public bool StaticInput
        {
            get
            {
                return this.staticInput;
            }
            set
            {
                this.staticInput = value;
                OnPropertyChanged("StaticInput");
            }
        }

        [PropertyClassification(8, "Data Name", new string[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true, true)]
        public string DataName
        {
            get
            {
                return this.dataName;
            }
            set
            {
                this.dataName = value;
                OnPropertyChanged("DataName");
            }
        }

        [PropertyClassification(8, "File", new string[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue("StaticInput", true, false)]
        [FilePickerEditor(FileType.SingleFile)]
        public FileData FileContent
        {
            get
            {
                return this.fileContent;
            }
            set
            {
                this.fileContent = value;
            }
        }

        /// <summary>
        /// Defaults to Selectable, which both resolves a URL and stores the file in session.
        /// </summary>
        FileReferenceOutputType fileReferenceOutputType = FileReferenceOutputType.Selectable;
        [PropertyClassification(10, "File", new string[] { "Data" })]
        [WritableValue]
        [PropertyHiddenByValue("FileOutputType", OutputType.FileReference, false)]
        public FileReferenceOutputType FileReferenceOutputType
        {
            get { return fileReferenceOutputType; }
            set
            {
                fileReferenceOutputType = value;
                this.OnPropertyChanged("FileReferenceOutputType");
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

        private object consumeDataReturnValue;
        /// <summary>
        /// Set by ConsumeData and not cleared when no value arrives, so a call with nothing under
        /// DataName leaves the previous descriptor in place.
        /// </summary>
        public object ConsumeDataReturnValue { get => consumeDataReturnValue; set => consumeDataReturnValue = value; }

        public void ConsumeData(IDictionary<string, object> data)
        {
            object obj = null;
            // An empty dictionary, an unset DataName or a dictionary that lacks DataName yields
            // no value.
            if (data.Count > 0 && this.DataName != null && data.ContainsKey(this.DataName))
            {
                obj = data[this.DataName];
            }
            if (obj != null)
            {
                // Only the FileReference setting reads the value as a reference; every other
                // setting treats it as FileData.
                if (this.FileOutputType == OutputType.FileReference)
                {
                    // The as cast gives null for a value of another type, and then no descriptor
                    // is produced.
                    fileReference = obj as FileReference;
                    if (fileReference != null)
                    {
                        // A FileReferenceOutputType outside the three cases below leaves
                        // ConsumeDataReturnValue unchanged.
                        switch (this.FileReferenceOutputType)
                        {
                            case FileReferenceOutputType.Internal:
                            {
                                // Internal builds no URL; the client reaches the file only through
                                // the session entry keyed by file.FileId.
                                DownloadFileInfo file = new DownloadFileInfo { FileType = "DownloadFile_DirectSave", FileOutputType = FileReferenceOutputType.Internal };
                                // With static input, the design-time FileContent is stored even
                                // though a reference was received, and the reference itself only
                                // decides which branch runs.
                                if (staticInput)
                                {
                                    FileHolder.StorInSession(fileContent, file.FileId);
                                }
                                else
                                {
                                    FileHolder.StorInSession(fileReference, file.FileId);
                                }
                                ConsumeDataReturnValue = file;
                                break;
                            }
                            case FileReferenceOutputType.Url:
                            {
                                // Url stores nothing in session; the descriptor carries only the
                                // direct download URL, resolved for the current user's context.
                                ConsumeDataReturnValue = new DownloadFileInfo { FileUrl = ServiceHolder.FileReferenceService.GetDirectDownloadURL(ContextHolder.GetCurrentUserContext(), fileReference.Id), FileType = "DownloadFile_URL", FileOutputType = FileReferenceOutputType.Url };
                                break;
                            }
                            case FileReferenceOutputType.Selectable:
                            {
                                // Selectable fills in the URL and also stores the file in session
                                // under FileId, so the descriptor offers both ways to download.
                                DownloadFileInfo file = new DownloadFileInfo { FileUrl = ServiceHolder.FileReferenceService.GetDirectDownloadURL(ContextHolder.GetCurrentUserContext(), fileReference.Id), FileType = "DownloadFile_Selectable", FileOutputType = FileReferenceOutputType.Selectable };
                                if (staticInput)
                                {
                                    FileHolder.StorInSession(fileContent, file.FileId);
                                }
                                else
                                {
                                    FileHolder.StorInSession(fileReference, file.FileId);
                                }
                               
                                ConsumeDataReturnValue = file;
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // A value that is not FileData makes this cast throw InvalidCastException.
                    FileData f = (FileData)obj;
                    fileContent = f;
                    // This descriptor sets no FileOutputType, unlike the reference branches, and
                    // is found again through its FileId session entry.
                    DownloadFileInfo file = new DownloadFileInfo { FileType = "DownloadFile_FileData" };
                    FileHolder.StorInSession(fileContent, file.FileId);
                    ConsumeDataReturnValue = file;
                }
            }
        }

        public DataDescription[] InputData
        {
            get
            {
                // Static input or an empty DataName declares no input, so the designer maps
                // nothing and ConsumeData finds no key.
                if (!StaticInput && !string.IsNullOrEmpty(this.DataName))
                {
                    if (this.FileOutputType == OutputType.FileReference)
                    {
                        // The declared type follows FileOutputType, so switching it changes the
                        // type the designer expects for DataName.
                        return new DataDescription[]
                        {
                            new DataDescription(new DecisionsNativeType(typeof(FileReference)), dataName, false, false, true)
                        };
                    }
                    else
                    {
                        return new DataDescription[]
                        {
                            new DataDescription(new DecisionsNativeType(typeof(FileData)), dataName, false, false, true)
                        };
                    }
                }
                // Returns null, not an empty array, when there is no input to declare.
                return null;
            }

        }
    }




}
