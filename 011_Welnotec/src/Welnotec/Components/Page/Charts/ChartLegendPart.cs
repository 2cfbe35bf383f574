/*
 * A page part that draws the legend for a chart part identified by a Guid. Read restores that Guid
 * from the stream key "ChartPartId" when it is present. Export passes the Guid on as a string in
 * an ExportChartLegend.
 */
using TorveNor;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Services.Folder.ClientActions;
using TorveNor.ServiceLayer.Utilities;
using System;

namespace Welnotec.Components.Page.Charts
{
    public class ChartLegendPart : SilverPart, IWritable, IPrintExport
    {
        const string ChartPartStreamName = "ChartPartId";

        [PropertyHidden]
        public Guid ChartID { get; set; }


        private Guid chartPartId;

        void IWritable.Read(ReadStream stream)
        {
            base.Read(stream);
            // A stream without the key leaves ChartID unchanged, which for a new part is
            // Guid.Empty.
            if (stream.ContainsValue(ChartPartStreamName))
            {
                this.ChartID = stream.GetValue<Guid>(ChartPartStreamName);
                // chartPartId is kept equal to ChartID after a read.
                chartPartId = ChartID;
            }
        }

        public ExportElement Export(PrintExportContext context)
        {
            return new ExportChartLegend
            {
                ChartPartId = ChartID.ToString()
            };
        }
    }
}
