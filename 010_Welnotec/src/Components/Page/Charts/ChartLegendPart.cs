/*
 * Restores a chart-legend part from storage, reading the id of its chart after the base SilverPart
 * state has been read.
 */
using Decisions.Silverlight.UI.CalcutronApi.BuildPages;
using Decisions.Silverlight.UI.CalcutronApi.BuildPages.Components;
using TorveNor.Design.ConfigurationStorage;
using System;
using System.Web;
using TorveNor.Design.Properties;
using TorveNor.Design.UITypeEditors.Attributes;
using Decisions.Silverlight.UI.Enums;
using System.Windows;

namespace Welnotec.Components.Page.Charts
{
    public class ChartLegendPart : Decisions.Silverlight.UI.Controls.SilverPart, IWritable
    {
        private const string ChartPartStreamName = "ChartPartId";
        private Guid chartPartId;
        #region Public Properties
        [PropertyHidden]
        public Guid ChartID { get; set; }
        #endregion

        void IWritable.Read(ReadStream stream)
        {
            base.Read(stream);
            // When the key is absent, ChartID keeps its current value, which is Guid.Empty on a
            // fresh instance; when present, the same value is also copied into chartPartId.
            if (stream.ContainsValue(ChartPartStreamName))
            {
                this.ChartID = stream.GetValue<Guid>(ChartPartStreamName);
                chartPartId = this.ChartID;
            }
        }
    }
}
