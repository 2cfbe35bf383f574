/*
 * A page part holding a rich-text string. For printing, it is exported as an HTML text element
 * identified by the component id.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System.Windows;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Page;

namespace Welnotec.Components.Page
{
	public class RichTextPart : SilverPart, TorveNor.Design.Page.IPrintExport
	{
		private string richText;

		[WritableValue]
		[PropertyClassification(0, "Rich Text", new string[] { "Label" })]
		[RichTextInputEditor]
		public string RichText
		{
			get { return this.richText; }
			set { this.richText = value; this.OnPropertyChanged("RichText"); }
		}

        public ExportElement Export(TorveNor.Design.Page.PrintExportContext context)
        {
            ExportHtmlText htmlText = new ExportHtmlText();
            htmlText.Id = this.ComponentId.ToString();
            // The stored text is assigned as it is, with no conversion here, and it is null if it
            // was never set.
            htmlText.HtmlText = this.RichText;
            return htmlText;
        }
	}
}
