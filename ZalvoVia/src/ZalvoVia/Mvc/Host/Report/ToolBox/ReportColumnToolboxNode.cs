/*
 * Toolbox node for one report column. Its NodeData is the field name, and its icon style key
 * follows IsUsed.
 */
using ZalvoVia.Mvc.Host.Tree;
using TorveNor.ServiceLayer;
using ZalvoVia.Mvc.Host.Helpers;
using ZalvoVia.Security;

namespace ZalvoVia.Mvc.Host.Report.ToolBox
{
	public class ReportColumnToolboxNode : ReportElementNodeBase<string>
	{
		public ReportColumnToolboxNode(string colName, string label, string description)
			: base(colName, label, description)
		{
			// isUsed is still false at this point, so every new node starts with the inactive icon
			// key.
			UpdateNodeIconStyle();
		}

		private bool isUsed;

		public bool IsUsed
		{
			get { return this.isUsed; }
			set 
			{
				this.isUsed = value;
				// Setting IsUsed immediately switches the icon key, even when the value has not
				// changed.
				UpdateNodeIconStyle();
			}
		}

		private string elementRegistrationId;
		public string ElementRegistrationId
		{
			get { return this.elementRegistrationId; }
			set { this.elementRegistrationId = value; }
		}

		private void UpdateNodeIconStyle()
		{
			if (this.isUsed)
				this.NodeIconStyleKey = "Icons.ActiveField";
			else
				this.NodeIconStyleKey = "Icons.InactiveField";
		}
	}
}
