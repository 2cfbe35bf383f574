/*
 * Flattens report text items into rows of name/value pairs and collects a distinct list of tile
 * descriptors. It also picks GroupNo, the 1-based position of the tile whose title equals
 * defaultGroupName. The items sequence is enumerated once, inside the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.Tiles;
using TorveNor.ServiceLayer.Services.ContextData;

namespace ZalvoVia.Mvc.Host.Models
{
    public class TextOutputMobileModel
    {
        public string InstanceId { get; set; }

        public string FolderId { get; set; }

        public string ReportId { get; set; }

        public int GroupNo { get; set; }

        public ReportRow[] ReportRows { get; set; }

        public TileData[] TileDatas { get; set; }

        public TextOutputMobileModel(string instanceId, string folderId, string reportId, IEnumerable<ReportTextOutput> items, string defaultGroupName)
        {
            this.InstanceId = instanceId;
            this.FolderId = folderId;
            this.ReportId = reportId;
            // GroupNo keeps int.MaxValue when defaultGroupName is null or empty.
            this.GroupNo = int.MaxValue;

            List<ReportRow> rows = new List<ReportRow>();
            List<TileData> tiles = new List<TileData>();

            foreach (ReportTextOutput item in items)
            {
                // Every row starts with a "Text" pair that carries the item's text.
                List<DataPair> dataPairs = new List<DataPair>
                {
                    new DataPair { Name = "Text", OutputValue = item.ItemText }
                };

                // Each tile adds two pairs: for Title "Status", one is named "Status" and holds
                // the tile's Name, and one is named "Status_Data" and holds its Data.
                foreach (TileData tileData in item.TileDataList)
                {
                    string name = tileData.Title;
                    dataPairs.Add(new DataPair { Name = name, OutputValue = tileData.Name });
                    name = string.Format("{0}_Data", name);
                    dataPairs.Add(new DataPair { Name = name, OutputValue = tileData.Data });

                    // A tile is added only if no earlier tile has the same Title and TileDataType,
                    // so the first occurrence wins. The linear scan grows with the tile count.
                    if (tiles.FirstOrDefault(x => x.Title == tileData.Title && x.TileDataType == tileData.TileDataType) == null)
                        tiles.Add(tileData);
                }

                ReportRow row = new ReportRow
                {
                    Data = dataPairs.ToArray(),
                    EntityActions = item.Actions
                };
                rows.Add(row);
            }

            // Matching here uses Title only. For example, a match at index 2 gives GroupNo 3, and
            // no match gives IndexOf(null) = -1, so GroupNo becomes 0.
            if (!string.IsNullOrEmpty(defaultGroupName))
                this.GroupNo = tiles.IndexOf(tiles.FirstOrDefault(x => x.Title == defaultGroupName)) + 1;

            // Both arrays are built only after every item is processed, so the tile order is the
            // order of first appearance across all items.
            this.TileDatas = tiles.ToArray();
            this.ReportRows = rows.ToArray();
        }
    }
}
