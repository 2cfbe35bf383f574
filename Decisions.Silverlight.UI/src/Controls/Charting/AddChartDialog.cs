using TorveNor.Design.Report;
using TorveNor.Design.Report.SubcalcFields;
using System.Collections.Generic;
using System.Windows;
using Decisions.Silverlight.UI.Dialogs;

namespace Decisions.Silverlight.UI.Controls.Charting
{

	/// <summary>
	/// A dialog that allow the user to add new charts.
	/// </summary>
	public class AddChartDialog : OKCancelDialog
	{
		/// <summary>
		/// Built fresh by each public ShowDialog overload. ChartInfo throws NullReferenceException
		/// if read before any of them has run.
		/// </summary>
		AddChartDialogContent content;

		/// <summary>
		/// Opens the dialog without limiting which chart types the user can select
		/// </summary>
		/// <param name="definitions">An enumeration of available Decision code fields</param>
		public void ShowDialog(SubCalcFieldDefinition[] definitions)
		{
			this.content = new AddChartDialogContent(definitions);
			ShowDialog();
		}

		/// <summary>
		/// Opens the dialog with a provided enumeration of charts where the first element of the KeyValuePair is the ChartType
		/// and the second is a preset name to be displayed to the user.
		/// </summary>
		/// <param name="definitions"></param>
		/// <param name="knownCharts"></param>
		public void ShowDialog(SubCalcFieldDefinition[] definitions, IEnumerable<KeyValuePair<ChartType, string>> knownCharts)
		{
			this.content = new AddChartDialogContent(definitions, knownCharts);
			ShowDialog();
		}

		/// <summary>
		/// Opens the dialog with a preset chart type which locks the user into a type of chart.
		/// ex: setting chart type to column
		/// </summary>
		/// <param name="chartType"></param>
		/// <param name="definitions"></param>
		public void ShowDialog(ChartType chartType, SubCalcFieldDefinition[] definitions)
		{
			// The chart type is fixed here, so the user cannot change it.
			this.content = new AddChartDialogContent(chartType, definitions, false);
			ShowDialog();
		}

		private void ShowDialog()
		{
			// No label and no window id, so the position is not remembered. The default size is
			// 320 by 250.
			this.SetupDialog("Add chart", null, "Add chart", content, null, new Size(320, 250));
			this.Show();
		}

		/// <summary>
		/// The resulting ChartInfo from the dialog.
		/// </summary>
		public ChartInfo ChartInfo
		{
			get { return content.ChartInfo; }
		}


	}
}
