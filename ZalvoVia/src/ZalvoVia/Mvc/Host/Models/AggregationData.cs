/*
 * Packages report aggregates for a view: the constructor makes three helper calls over the report
 * output and sub-calculation field definitions to fill overall totals, the series names and
 * per-group values keyed by group path, then series. AggregationView turns one definition plus one
 * value into a label and display string, either formatted by the definition or phrased as an item
 * count.
 */
namespace ZalvoVia.Mvc.Host.Models;

using System;
using System.Collections.Generic;
using System.Linq;

using ZalvoVia.Mvc.Host.Areas.HtmlPage.Models;

using TorveNor.Design.Report;
using TorveNor.Design.Report.Matrix;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.Utilities;


public class AggregationData {
	public AggregationData(Output aggData, List<SubCalcFieldDefinition> subCallField) {
		var gridHelper = new GridHelper();
		TotalAggregation = gridHelper.GetTotalAggregations( aggData, subCallField ).ToList();
		Series = gridHelper.GetSeriesList( subCallField ).ToList();
		// GroupAggregation has the path-then-series shape that
		// ReportDataBuilder.GetCountAggregation reads.
		GroupAggregation = gridHelper.GetGroupAggregation( new ChartSource( aggData ).data, subCallField );
	}

	public List<AggregationView> TotalAggregation { get; set; }
	public List<string> Series { get; set; }
	public Dictionary<ChartSource.PathInfo, Dictionary<string, List<AggregatedDataItem>>> GroupAggregation { get; set; }
}


    public class AggregationView {
	public AggregationView(SubCalcFieldDefinition subTotal, AggregatedDataItem adi) : this( subTotal, adi, false ) {
	}

	public AggregationView(SubCalcFieldDefinition subTotal, AggregatedDataItem adi, bool useCount) {
		if ( subTotal != null )
			this.Label = subTotal.OutputName;

		if ( adi != null ) {
			// In count mode a value of 1 gives "1 item", 3 gives "3 items", and zero or a missing
			// value leaves Value null.
			if ( useCount ) {
				var count = Convert.ToDecimal( adi.Value ?? 0 );
				if ( count > 0 )
					this.Value = count == 1 ? $"{count:F0} item" : $"{count:F0} items";
			}
			else {
				// This path falls back to "{0:G}" when subTotal is null, as the label
				// guard above allows a null subTotal.
				this.Value = string.Format( subTotal?.Format ?? "{0:G}", adi.Value );
			}
		}
	}

	/// <summary>
	/// Sets nothing when subTotal is null, so both Label and Value stay null.
	/// </summary>
	public AggregationView(SubCalcFieldDefinition subTotal, object value) {
		if ( subTotal != null ) {
			this.Label = subTotal.OutputName;
			this.Value = string.Format( subTotal.Format ?? "{0:G}", value );
		}
	}

	public string Label { get; private set; }
	public string Value { get; private set; }
}
