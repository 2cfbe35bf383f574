/*
 * Lays a flat sequence of text outputs out as a grid. BuildReportData packs each item into the
 * next of columnCount TextOutput_N slots and emits a row when the slots fill or AreTheSame reports
 * a group change. Each row carries the current group's pairs ahead of its slots.
 * GetCountAggregation, called directly or through the flag-gated blurb method, turns grouped
 * aggregates into a short suffix string.
 */
namespace ZalvoVia.Mvc.Host.Models;

using System;
using System.Collections.Generic;
using System.Linq;

using Areas.HtmlPage.Models;

using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report.SubcalcFields;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.Utilities;


public static class ReportDataBuilder {
	/// <summary>
	/// count is the slot index for the item being placed, resultRow holds the current group's
	/// pairs, and resultDataRow holds the slots of the row being filled. With columnCount 1, every
	/// item becomes its own row.
	/// </summary>
	public static Tuple<ReportColumnInfo[], ReportRow[]> BuildReportData(ReportCustomOutput[] reportText, Int32 columnCount = 1) {
		var reportColumnList	= new List<ReportColumnInfo>();
		var reportRowList	   = new List<ReportRow>();        

		Int32 count = 0;

		var resultRow	   = new List<DataPair>();
		var resultDataRow   = new List<DataPair>();
		var newGroupHeaders = new List<DataPair>();

		for ( Int32 i = 0; i < reportText.Length; i++ ) {
			var item = reportText[i];

			if ( !ArrayUtilities.IsEmpty( item.GroupData ) ) {
				// A group change closes the pending row, pads it, and marks every filled slot in
				// the group's final row with IsLastSlot.
				if ( !AreTheSame( resultRow.ToArray(), item.GroupData ) ) {
					if ( resultDataRow.Count > 0 ) {
						while ( count < columnCount ) {
							count++;
							resultDataRow.Add( new DataPair { Name = $"TextOutput_{count}", OutputValue = null } );
						}

						var reportRow = new ReportRow();
						foreach (var dp in resultDataRow) {
							if ( dp.Name.StartsWith( "TextOutput_" ) ) {
								if ( dp.OutputValue != null ) {
									( ( ReportTextCellModel )dp.OutputValue ).IsLastSlot = true;
								}
							}
						}

						reportRow.Data = resultRow.Union( resultDataRow ).ToArray();
						reportRowList.Add( reportRow );

						resultDataRow = new List<DataPair>();
					}
					else {
						// No pending slots means the previous group ended on a full row that was
						// already emitted, so that row's cells are marked instead.
						if ( reportRowList.Count > 0 ) {
							var lastRow = reportRowList[ reportRowList.Count - 1 ];

							foreach (var dp in lastRow.Data) {
								if ( dp.Name.StartsWith( "TextOutput_" ) ) {
									if ( dp.OutputValue != null ) {
										( ( ReportTextCellModel )dp.OutputValue ).IsLastSlot = true;
									}
								}
							}
						}
					}


					if ( item.GroupData != null )
						resultRow = new List<DataPair>( item.GroupData );

					// Registers each group field once, matched by FieldName, as a hidden groupable
					// column placed before the slot columns.
					foreach (var dp in resultRow) {
						var dataPair	   = dp;
						var columnName	 = dataPair.Name;
						var currentColumn  = reportColumnList.FirstOrDefault( item => item.FieldName == columnName );
							
						if ( currentColumn == null) { 
							reportColumnList.Add( new ReportColumnInfo {
								FieldName		= columnName,
								Title			= columnName,
								Width			= Double.PositiveInfinity,
								IsVisible		= false,
								AllowGroup		= true,
								FullTypeName	= typeof( Object ).FullName
							} );
						}
					}

					count = 0;
				}
				else {
					// In the same group the item moves to the next slot, wrapping to 0 after the
					// last slot has been filled and emitted.
					if ( count < columnCount - 1 ) {
						count++;
					}
					else {
						count = 0;
					}
				}
			}
			else {
				// Items without group data stay under the previous group's pairs, because
				// resultRow is not reset here. An empty pending row restarts at slot 0.
				if ( resultDataRow.Count == 0 ) {
					count = 0;
				}
				else {
					if ( count < columnCount - 1 ) {
						count++;
					}
				}
			}

			var resultIndex   = reportRowList.Count - 1;
			// This is the parity of row index plus slot position. For the first item, -1 + 0 = -1,
			// and -1 % 2 is -1, so it is not alternate. The second slot gives 0, which is
			// alternate. An even columnCount yields a checkerboard.
			var isAlternate   = ( resultIndex + resultDataRow.Count ) % 2 == 0;
			var columnKeyName = $"TextOutput_{count}";

			resultDataRow.Add( new DataPair {
				Name	   = columnKeyName,
				OutputValue = new ReportTextCellModel {
					Data		= item,
					IsAlternate = isAlternate,
				},
			} );

			var isEnd = count == columnCount - 1;
			if ( isEnd ) {
				var reportRow = new ReportRow();
				reportRow.Data = resultRow.Union( resultDataRow ).ToArray();
				reportRowList.Add( reportRow );

				resultDataRow = new List<DataPair>();
			}
		}

		// final row creation
		if ( resultDataRow.Count > 0 ) {
			// Unlike at a group change, the trailing partial row is not padded, but its filled
			// slots are still marked IsLastSlot.
			var reportRow = new ReportRow();
			foreach (var dp in resultDataRow) {
				if ( dp.Name.StartsWith( "TextOutput_" ) ) {
					if ( dp.OutputValue != null ) {
						( ( ReportTextCellModel )dp.OutputValue ).IsLastSlot = true;
					}
				}
			}

			reportRow.Data = resultRow.Union( resultDataRow ).ToArray();
			reportRowList.Add( reportRow );

			resultDataRow = new List<DataPair>();
		}

		//Adding Columns
		for ( var i = 0; i < columnCount; i++ ) {
			reportColumnList.Add(
				new ReportColumnInfo {
					FieldName		= $"TextOutput_{i}",
					Title			= $"Index {i}",
					IsRichText		= false,
					IsVisible		= true,
					AllowSort		= false,
					AllowGroup		= false,
					AllowFilter		= false,
					FullTypeName	= typeof( ReportTextCellModel ).FullName,
					Width			= Double.PositiveInfinity,
				}
			);
		}

		return new Tuple<ReportColumnInfo[], ReportRow[]>( reportColumnList.ToArray(), reportRowList.ToArray() );
	}

	/// <summary>
	/// Compares position by position. Names must match, and values must both be null or have equal
	/// ToString text, so int 1 and "1" match. Two null arrays are equal; one null array is not.
	/// </summary>
	private static Boolean AreTheSame(DataPair[] first, DataPair[] second) {
		if ( first == null )
			return second == null;

		if ( second == null )
			return first == null;

		if ( first.Length != second.Length )
			return false;

		for ( var i = 0; i < first.Length; i++ ) {
			if ( first[ i ].Name != second[ i ].Name )
				return false;

			if ( first[ i ].OutputValue == null ) {
				if ( second[ i ].OutputValue != null )
					return false;
			}
			else {
				if ( second[ i ].OutputValue == null )
					return false;

				if ( first[ i ].OutputValue.ToString() != second[ i ].OutputValue.ToString() )
					return false;
			}
		}

		return true;
	}

	public static String GetBlurbReportCountAggregation(String[] keyName,
														List<String> Series,
														Dictionary<ChartSource.PathInfo, Dictionary<String, List<AggregatedDataItem>>> aggData,
														Boolean useCount = false,
														Boolean canUseAggregationInTextView = false) {

		return canUseAggregationInTextView ? ReportDataBuilder.GetCountAggregation(keyName, Series, aggData, useCount) : string.Empty;

	}

	public static String GetCountAggregation(String[] keyName,
											 List<String> Series,
											 Dictionary<ChartSource.PathInfo, Dictionary<String, List<AggregatedDataItem>>> aggData,
											 Boolean useCount = false) {
		// Null keys are dropped first, so ["A", null] builds its path from the same list as ["A"].
		var currentAggregationLevel = keyName.ToList();
		currentAggregationLevel = currentAggregationLevel.Where( i => i != null ).ToList();

		var relevantAggregations = new Dictionary<String, List<AggregatedDataItem>>();

		var currentPath = new ChartSource.PathInfo( currentAggregationLevel );
		if ( !currentPath.IsEmpty ) {
			if ( aggData.ContainsKey( currentPath ) ) {
				foreach (var serie in aggData[ currentPath ]) {
					// An empty Series list keeps every series; otherwise only the listed series
					// are kept.
					if ( ( Series.Count > 0 && !Series.Contains( serie.Key ) ) ) {
						continue;
					}

					if ( !relevantAggregations.ContainsKey( serie.Key ) )
						relevantAggregations.Add( serie.Key, new List<AggregatedDataItem>() );

					relevantAggregations[ serie.Key ].AddRange( serie.Value );
				}
			}
		}

		var resultString = "";
		if ( relevantAggregations.Count > 0 ) {
			// Count mode reads only the first item of the first series enumerated. A value of 1
			// gives "(1 item)", 4 gives "(4 items)", and zero or null gives an empty string.
			if ( useCount ) {
				var firstgroup = relevantAggregations.FirstOrDefault();
				var count = firstgroup.Value.FirstOrDefault();
				var countInDecimal = Convert.ToDecimal( count?.Value ?? 0 );
				if ( countInDecimal > 0 )
					resultString = countInDecimal == 1 ? $"({countInDecimal:F0} item)" : $"({countInDecimal:F0} items)";
			}
			else {
				// Each series adds "Key: value " from its first item, using that item's Format or
				// {0:G}, which leaves a trailing space.
				foreach (var serie in relevantAggregations) {
					resultString += serie.Key + ": " + string.Format( serie.Value[ 0 ].Format ?? "{0:G}", serie.Value[ 0 ].Value ) + " ";
				}
			}
		}

		return resultString;
	}
}
