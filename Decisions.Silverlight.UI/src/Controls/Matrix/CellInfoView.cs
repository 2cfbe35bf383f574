/*
 * Displays a matrix cell as text in the template's PART_Text block. A caption with visible
 * characters is shown first. Otherwise the numeric value is shown through ValueFormat. If there is
 * neither, the text is left untouched.
 */
using System.Windows.Controls;
using TorveNor.Design.Report.Matrix;
using System.Windows;

namespace Decisions.Silverlight.UI.Controls.Matrix
{
    public class CellInfoView : ContentControl
    {
        private TextBlock textBlock;
        private CellInfo cellInfo;

        public IntersectionData IntersectionData { get; private set; }

        public CellInfoView(CellInfo cellInfo)
        {
            this.IntersectionData = cellInfo.IntersectionData;
            this.cellInfo = cellInfo;
            Themes.ThemeManager.SetTemplateKey(this, "CellInfoViewTemplate");
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            this.textBlock = this.GetTemplateChild("PART_Text") as TextBlock;

            this.SetData();
        }

        private void SetData()
        {
            if (this.textBlock != null)
            {
                // The caption wins over the value, even when both are set.
                if (!string.IsNullOrWhiteSpace(cellInfo.Caption))
                {
                    textBlock.Text = cellInfo.Caption;
                }
                else
                {
                    if (cellInfo.Value.HasValue)
                    {
                        // An empty format is replaced with "{0}" on the CellInfo itself, so the
                        // default persists for later calls. For example, a value of 42 then shows
                        // as "42".
                        if (string.IsNullOrWhiteSpace(cellInfo.ValueFormat))
                            cellInfo.ValueFormat = "{0}";

                        if (cellInfo.Value.HasValue)
                            textBlock.Text = string.Format(cellInfo.ValueFormat, cellInfo.Value);
                    }
                }
            }
        }
    }
}
