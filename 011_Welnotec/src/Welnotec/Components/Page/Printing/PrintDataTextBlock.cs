/*
 * A form component whose print export is a template-data element carrying the selected data type
 * and the component's requested size in pixels. The data type starts as Page, and its setter
 * notifies only on a real change.
 */
using System.Windows;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Page;

namespace Welnotec.Components.Page.Printing
{
    [TorveNor.Design.ConfigurationStorage.Attributes.Writable]
    public class PrintDataTextBlock : Decisions.Silverlight.UI.Forms.SilverFormComponentBase, TorveNor.Design.Page.IPrintExport
    {
        private PrintPageTemplateDataType dataType = PrintPageTemplateDataType.Page;

        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [TorveNor.Design.Properties.PropertyClassification(10, "Data", new string[] { "Print Template Data" })]
        public PrintPageTemplateDataType DataType
        {
            get { return this.dataType; }
            set
            {
                if (this.dataType == value)
                    return;
                this.dataType = value; 
                this.OnPropertyChanged("DataType");
            }
        }

        public ExportElement Export(TorveNor.Design.Page.PrintExportContext context)
        {
            ExportTemplateData templateData = new ExportTemplateData();
            templateData.ExportData = this.dataType;
	        // Casting the requested sizes to int truncates toward zero, so a height of 120.9
	        // becomes 120 pixels.
	        templateData.Height = ExportDimension.FromPixels((int)this.RequestedHeight);
	        templateData.Width = ExportDimension.FromPixels((int)this.RequestedWidth);
	        return templateData;
        }
    }
}
