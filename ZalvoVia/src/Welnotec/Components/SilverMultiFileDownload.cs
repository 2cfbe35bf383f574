/*
 * Renders download entries for several files on a form, either from files picked at design time or
 * from a named form input holding FileData or FileReference arrays. When data arrives, ConsumeData
 * reads the input named by DataName and builds one DownloadFileInfo per file. Depending on the
 * chosen output mode, it stores each file in session under that entry's FileId, attaches a direct
 * download URL, or does both. It then publishes the array through ConsumeDataReturnValue.
 * InputData declares that same input to the designer, using the element type ConsumeData expects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Core;
using System.ServiceModel;
using System.ServiceModel.Dispatcher;
using TorveNor.Data.DataTypes;
using TorveNor.Design.Flow.Mapping;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;
using TorveNor.ServiceLayer.Services.FileReference;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;

namespace Welnotec.Components {
    public class SilverMultiFileDownload : ContentBase<object> , ISilverFormDataConsumer, IDataConsumer {
		private FileDownloadButtonType buttonType;
		private bool staticInput;
		private string dataName;
		/// <summary>
		/// Defaults to Selectable, so a FileReference input with no explicit choice gets both a
		/// session copy and a direct URL per file.
		/// </summary>
		private FileReferenceOutputType fileReferenceOutputType = FileReferenceOutputType.Selectable;
		private OutputType fileOutputType = OutputType.FileData;
		/// <summary>
		/// Initial label; Text is marked required, so the designer expects a non-null value here.
		/// </summary>
		private string text = "Download";
		private FileData[] fileDatas;
        private FileReference[] fileReferences;
        private LabelAttributes labelAttributes;
		

		[WritableValue][PropertyClassification(5, "Text", new string[] { "Data" })][RequiredProperty("Text can not be null")]
		public string Text {
			set {
				text = value;
				OnPropertyChanged(nameof(Text));
			}
			get {
				return text;
			}
		}
		
		[WritableValue][PropertyClassification(6, "Select Button Type", new string[] { "File Data" })]
		public FileDownloadButtonType ButtonType {
			// An unset field holds the enum's zero value, which is reported as Link, so Link is
			// the effective default.
			get { return buttonType == 0 ? FileDownloadButtonType.Link : buttonType; }
			set {
				// Returning early on an unchanged value avoids raising a change notification when
				// nothing changed.
				if (buttonType == value) return;
				buttonType = value;
				OnPropertyChanged(nameof(ButtonType));
			}
		}
		[WritableValue][PropertyClassification(9, "File OutputType", new string[] { "File Data" })]
		public OutputType FileOutputType {
			get {
				return fileOutputType;
			}
			set {
				fileOutputType = value;
				OnPropertyChanged(nameof(FileOutputType));
			}
		}
		[WritableValue, PropertyClassification(10, "File", new string[] { "File Data" })][PropertyHiddenByValue(nameof(FileOutputType), OutputType.FileReference, false)]
		public FileReferenceOutputType FileReferenceOutputType {
			get {
				return fileReferenceOutputType;
			}
			set {
				fileReferenceOutputType = value;
				OnPropertyChanged(nameof(FileReferenceOutputType));
			}
		}
		[WritableValue][PropertyClassification(7, "Static Input", new string[] { "Data" })]
		public bool StaticInput {
			get {
				return staticInput;
			}
			set {
				staticInput = value;
				OnPropertyChanged("StaticInput");
			}
		}
		[WritableValue][PropertyClassification(8, "Data Name", new string[] { "File Data" })][PropertyHiddenByValue(nameof(StaticInput),true, true)]
		public string DataName {
			set {
				dataName = value;
				OnPropertyChanged(nameof(DataName));
			}
			get {
				return dataName;
			}
		}
		[WritableValue][PropertyClassification(8, "File", new string[] { "File Data" })][PropertyHiddenByValue(nameof(StaticInput), true, false)][MultiFilePickerEditor]
		public FileData[] FileDatas {
			get {
				return fileDatas;
			}

			set {
				fileDatas = value;
			}
		}

        /// <summary>
        /// The editor is named by an assembly-qualified type string, so it is found by name rather
        /// than by a compile-time reference.
        /// </summary>
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new string[] { "Common" })]
        public LabelAttributes LabelAttributes {
            get {
                return labelAttributes;
            }
            set {
                labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
            }
        }

		/// <summary>
		/// Holds the last array built by ConsumeData; it keeps its old value whenever the input is
		/// missing, null, or not the expected array type.
		/// </summary>
		object consumeDataReturnValue;
		public object ConsumeDataReturnValue {
			get { return consumeDataReturnValue; }
			set { consumeDataReturnValue = value; }
		}
		public void ConsumeData(IDictionary<string, object> data) {
			DownloadFileInfo downloadFileInfo;
			List<DownloadFileInfo> temp = new List<DownloadFileInfo>();
			// Nothing is produced for static input or a missing key; the lookup needs a non-null
			// DataName because dictionary lookup by null key throws.
			if (!StaticInput && DataName != null && data.ContainsKey(DataName)) {
				object obj = data[DataName];
				if (obj != null) {
					//If Input is FileReference
					if (FileOutputType == OutputType.FileReference) {
						// The as cast yields null for any other type, and the whole branch is then
						// skipped without touching the return value.
						fileReferences = obj as FileReference[];
						if (fileReferences != null)
						{
							switch (FileReferenceOutputType)
							{
								// Internal entries carry no URL; the file is reachable only
								// through the session entry keyed by the new info's FileId.
								case FileReferenceOutputType.Internal:
									foreach (var fileReference in fileReferences) {
										downloadFileInfo = new DownloadFileInfo {
											FileType = "DownloadFile_DirectSave",
											FileName = fileReference.FileName,
											FileOutputType = FileReferenceOutputType.Internal
										};
										FileHolder.StorInSession(fileReference, downloadFileInfo.FileId);
										temp.Add(downloadFileInfo);
									}
									break;
								// Url entries are not stored in session; each URL is requested for
								// the current user's context and the reference Id.
								case FileReferenceOutputType.Url:
									foreach (var fileReference in fileReferences) {
										temp.Add(new DownloadFileInfo {
											FileName = fileReference.FileName,
											FileUrl = ServiceHolder.FileReferenceService.GetDirectDownloadURL(ContextHolder.GetCurrentUserContext(), fileReference.Id),
											FileType = "DownloadFile_URL",
											FileOutputType = FileReferenceOutputType.Url
										});
									}
									break;
								// Selectable combines both: a direct URL and a session copy keyed
								// by FileId.
								case FileReferenceOutputType.Selectable:
									foreach (var fileReference in fileReferences) {
										downloadFileInfo = new DownloadFileInfo {
											FileUrl = ServiceHolder.FileReferenceService.GetDirectDownloadURL(ContextHolder.GetCurrentUserContext(), fileReference.Id),
											FileName = fileReference.FileName,
											FileType = "DownloadFile_Selectable",
											FileOutputType = FileReferenceOutputType.Selectable
										};
										FileHolder.StorInSession(fileReference, downloadFileInfo.FileId);
										temp.Add(downloadFileInfo);
									}
									break;
							}

							// If FileReferenceOutputType matches none of the cases, this publishes
							// an empty array rather than keeping the old value.
							ConsumeDataReturnValue = temp.ToArray();
						}
					}
					else {
						// Unlike the reference branch, this is a direct cast, so a value that is
						// not a FileData[] throws InvalidCastException.
						fileDatas = (FileData[])obj;
						foreach (FileData fileData in fileDatas) {
							// Only FileData entries carry the component's Text and ButtonType;
							// reference entries leave them unset.
							downloadFileInfo = new DownloadFileInfo {
								FileType = "DownloadFile_FileData",
								FileName = fileData.FileName,
								Text = Text,
								ButtonType = ButtonType
							};
							FileHolder.StorInSession(fileData, downloadFileInfo.FileId);
							temp.Add(downloadFileInfo);
						}
						ConsumeDataReturnValue = temp.ToArray();
					}
				}
			}
		}
		public DataDescription[] InputData {
			get {
				// Uses IsNullOrEmpty, so an empty DataName declares no input and returns null.
				if (!StaticInput && !String.IsNullOrEmpty(DataName)) {
					if (FileOutputType !=OutputType.FileReference)
					{
						// The declared type follows FileOutputType the same way ConsumeData does:
						// FileData for every mode except FileReference.
						return new[] {
							new DataDescription(typeof (FileData), dataName, true, false, true)
						};
					}
					else
					{
						return new[] {
							new DataDescription(typeof (FileReference), dataName, true, false, true)
						};
					}
				}
				return null;
			}
		}
	}
}
