/*
 * Holds the designer settings for a multi-file download button: label, link or button style,
 * output type and the file source. The file source is either files picked at design time
 * (FileDatas) or data named by DataName, paired through opposite StaticInput attributes. The label
 * starts as "Download", and the button style reads as Link until one is chosen.
 */
using System;
using TorveNor;
using TorveNor.Design.Flow.CoreSteps;
using TorveNor.Design.Ui;
using TorveNor.ServiceLayer;
using TorveNor.Utilities.Logging;
using TorveNor.ServiceLayer.Services.Comunication;
using TorveNor.ServiceLayer.Services.FileReference;
using Welnotec.Components.CustomData;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Utilities.validation.Rules;
using TorveNor.Utilities.Ioc;
using System.IO;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Data.DataTypes;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage.Attributes;

namespace Welnotec.Components
{
	public class SilverMultiFileDownload : ContentBase<object>
	{
		/// <summary>
		/// Starts non-empty so the required Text check passes on a new component.
		/// </summary>
		private string text = "Download";
		private FileDownloadButtonType buttonType;
		private bool staticInput;
		private string dataName;
		private FileData[] fileDatas;
		private FileReference[] fileReferences;

		#region Script - Button Name

		[PropertyClassification(5, "Text", new string[] { "Data" })]
		[WritableValue()]
		[RequiredProperty("Text can not be null")]
		public string Text
		{
			get
			{
				return this.text;
			}
			set
			{
				this.text = value;
				this.OnPropertyChanged("Text");
			}
		}

		#endregion

		#region Script - Button Type

		[PropertyClassification(6, "Select Button Type", new string[] { "Data" })]
		[WritableValue()]
		public FileDownloadButtonType ButtonType
		{
			get
			{
				// An unset (Unspecified) style is reported as Link; the stored value itself stays
				// Unspecified.
				if ( this.buttonType == FileDownloadButtonType.Unspecified)
					return FileDownloadButtonType.Link;
				return this.buttonType;
			}
			set
			{
				// Compares against the raw stored value, so setting Link while Unspecified is
				// stored still assigns and notifies.
				if ( this.buttonType == value )
					return;

				this.buttonType = value;
				this.OnPropertyChanged("ButtonType");
			}
		}

		#endregion

		#region Script - outputType

		/// <summary>
		/// Defaults to file data; FileReferenceOutputType below only matters once this is
		/// FileReference.
		/// </summary>
		private OutputType fileOutputType = TorveNor.Design.Flow.CoreSteps.OutputType.FileData;
		[PropertyClassification(9, "File OutputType", new string[] { "Data" })]
		[WritableValue()]
		public OutputType FileOutputType
		{
			get
			{
				return this.fileOutputType;
			}
			set
			{
				this.fileOutputType = value;
				this.OnPropertyChanged("FileOutputType");
			}
		}

		#endregion

		#region Script - fileReferenceOutputType

		/// <summary>
		/// Starts as Selectable, so it has a defined value even before FileOutputType is switched
		/// to FileReference.
		/// </summary>
		FileReferenceOutputType fileReferenceOutputType = FileReferenceOutputType.Selectable;
		[PropertyHiddenByValue("FileOutputType", OutputType.FileReference, false)]
		[PropertyClassification(10, "File", new string[] { "Data" })]
		[WritableValue()]
		public FileReferenceOutputType FileReferenceOutputType
		{
			get
			{
				return this.fileReferenceOutputType;
			}
			set
			{
				this.fileReferenceOutputType = value;
				this.OnPropertyChanged("FileReferenceOutputType");
			}
		}

		#endregion

		#region Data - Static Input

		[PropertyClassification(7, "Static Input", new string[] { "Data" })]
		[WritableValue()]
		public bool StaticInput
		{
			get
			{
				return this.staticInput;
			}
			set
			{
				this.staticInput = value;
				this.OnPropertyChanged("StaticInput");
			}
		}

		#endregion


		#region Data - DataName

		/// <summary>
		/// Pairs with FileDatas, whose attribute has the opposite last argument, so StaticInput
		/// picks between the named data and the picked files.
		/// </summary>
		[PropertyHiddenByValue("StaticInput", true, true)]

		[PropertyClassification(8, "Data Name", new string[] { "Data" })]
		[WritableValue()]
		public string DataName
		{
			get
			{
				return this.dataName;
			}
			set
			{
				this.dataName = value;
				this.OnPropertyChanged("DataName");
			}
		}

		#endregion

		#region Data - File Content

		[PropertyHiddenByValue("StaticInput", true, false)]
		[PropertyClassification(8, "File", new string[] { "Data" })]
		[WritableValue()]
		[MultiFilePickerEditor()]
		public FileData[] FileDatas
		{
			get
			{
				return this.fileDatas;
			}
			set
			{
				// Stores the picked files with no property notification, unlike most setters here.
				this.fileDatas = value;
			}
		}

		#endregion
	}
}
