/*
 * Extends SilverPart with three bool document settings, placed at positions 0 to 2 of the Document
 * group. Each starts as false, and each setter raises OnPropertyChanged on every assignment, even
 * when the value is the same.
 */
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page
{
    public class AddDocumentPart : SilverPart
	{
		private bool specifyTitle;
		[PropertyClassification(0, "Specify Title", "Document")]
		[WritableValue]
		public bool SpecifyTitle
		{
			get { return specifyTitle; }
			set
			{
				specifyTitle = value;
				OnPropertyChanged( "SpecifyTitle" );
			}
		}

		private bool specifyDescription;
		[PropertyClassification(1, "Specify Description", "Document")]
		[WritableValue]
		public bool SpecifyDescription
		{
			get { return specifyDescription; }
			set
			{
				specifyDescription = value;
				OnPropertyChanged( "SpecifyDescription" );
			}
		}

		private bool existingDocuments;
		[PropertyClassification(2, "Existing Documents", "Document")]
		[WritableValue]
		public bool ExistingDocuments
		{
			get { return existingDocuments; }
			set
			{
				existingDocuments = value;
				OnPropertyChanged( "ExistingDocuments" );
			}
		}
	}
}
