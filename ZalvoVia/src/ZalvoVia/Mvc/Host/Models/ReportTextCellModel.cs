/*
 * Wraps one text output for a grid slot, holding two layout flags that BuildReportData sets, and
 * exposes its row colours. Each colour getter returns null when there is no output or the output
 * has no RowColors.
 */
namespace ZalvoVia.Mvc.Host.Models;

using System;

using TorveNor.Design.Report.Service.Comunication;
using TorveNor.Design.Report;
using TorveNor.Design.ConfigurationStorage.Attributes;

using Decisions.Silverlight.UI.Utilities;


public class ReportTextCellModel {
	private ReportCustomOutput data;
	public ReportCustomOutput Data {
		get {
			return this.data;
		}
		set {
			if ( this.data != value ) {
				this.data = value;
			}
		}
	}

	private Boolean isLastSlot;
	/// <summary>
	/// Set on every filled slot of a group's final row, not only on the rightmost one.
	/// </summary>
	public Boolean IsLastSlot {
		get {
			return this.isLastSlot;
		}
		set {
			if ( this.isLastSlot != value )
				this.isLastSlot = value;
		}
	}

	private Boolean isAlternate;
	/// <summary>
	/// Set from the row-plus-slot parity computed in BuildReportData.
	/// </summary>
	public Boolean IsAlternate {
		get {
			return this.isAlternate;
		}
		set {
			if ( this.isAlternate != value )
				this.isAlternate = value;
		}
	}

	public DesignerColor SelectedBackground {
		get {
			if ( this.data == null )
				return null;

			if ( this.data.RowColors == null )
				return null;

			return this.data.RowColors.SelectedBackground;
		}
	}

	public DesignerColor CellForeground {
		get {
			if ( this.data == null )
				return null;

			if ( this.data.RowColors == null )
				return null;

			return this.data.RowColors.Foreground;
		}
	}

	public DesignerColor CellBackground {
		get {
			if ( this.data == null )
				return null;

			if ( this.data.RowColors == null )
				return null;

			return this.data.RowColors.Background;
		}
	}
}
