/*
 * Holds the designer settings for a single-file download button: its label, link or button style,
 * and whether the file is output as file data or as a file reference. DataName and FileContent
 * carry the opposite last argument on the same StaticInput attribute, which pairs them as
 * alternative sources for the file. FileReferenceOutputType is tied by attribute to FileOutputType
 * being FileReference.
 */
using System;
using System.Linq;
using TorveNor;
using TorveNor.Design.Flow.CoreSteps;
using TorveNor.Design.Ui;
using TorveNor.ServiceLayer;
using TorveNor.Utilities.Logging;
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
	public class SilverFileDownload : ContentBase<object>
	{
		private string text;
		private FileDownloadButtonType buttonType;
		private bool staticInput;
		private string dataName;
		private FileData fileContent;
		private string directDownloadUrl;
		private FileReference fileReference;
		/// <summary>
		/// Defaults to file data output, so FileReferenceOutputType stays tied to a value the
		/// designer has not picked.
		/// </summary>
		private OutputType fileOutputType = TorveNor.Design.Flow.CoreSteps.OutputType.FileData;
		private FileReferenceOutputType fileReferenceOutputType = FileReferenceOutputType.Selectable;

		#region Data - Button Name

		[WritableValue()]
		[PropertyClassification(5, "Text", new string[] { "Data" })]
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

		#region Data - Button Type

		[WritableValue()]
		[PropertyClassification(6, "Select Button Type", new string[] { "Data" })]
		public FileDownloadButtonType ButtonType
		{
			get
			{
				// Unspecified is stored but reported as Link, so an untouched component shows a
				// link.
				if ( this.buttonType == FileDownloadButtonType.Unspecified )
					return FileDownloadButtonType.Link;
				return this.buttonType;
			}
			set
			{
				// Compares with the stored value, not the getter's mapped one: setting Link while
				// Unspecified is stored still assigns and notifies.
				if ( this.buttonType == value )
					return;
				this.buttonType = value;
				this.OnPropertyChanged("ButtonType");
			}
		}	
		#endregion

		#region Data - Output Type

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

		#region Data - Static Input

		[WritableValue()]
		[PropertyClassification(7, "Static Input", new string[] { "Data" })]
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

		[WritableValue()]
		[PropertyClassification( 8, "Data Name", new string[] { "Data" } )]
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
				this.OnPropertyChanged("DataName");
			}
		}

		#endregion

		#region Data - File Content

		[FilePickerEditor( FileType.Any )]
		[WritableValue()]
		[PropertyHiddenByValue("StaticInput", true, false)]
		[PropertyClassification(8, "File", new string[] { "Data" })]
		public FileData FileContent
		{
			get
			{
				return this.fileContent;
			}
			set
			{
				// Unlike the other setters, this one raises no property notification.
				this.fileContent = value;
			}
		}

		#endregion

		#region Data - File Reference

		[WritableValue()]
		[PropertyClassification(10, "File", new string[] { "Data" })]
		[PropertyHiddenByValue("FileOutputType", OutputType.FileReference, false)]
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
	}
}
