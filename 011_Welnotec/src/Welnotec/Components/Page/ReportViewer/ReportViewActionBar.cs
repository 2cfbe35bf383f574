
/*
 * An actions bar that stores a required actions source, picked from a "ReportViewers" combo box,
 * and a reload flag. Neither setter raises change notification.
 */
namespace Welnotec.Components.Page.ReportViewer
{
    public class ReportViewActionBar : ActionsBar
    {
        private string actionsSource;
        [TorveNor.Design.Properties.SelectStringEditor("ReportViewers", TorveNor.Design.Properties.SelectStringEditorType.ComboBox, true), TorveNor.Design.Properties.RequiredProperty("Actions source is required")]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        [TorveNor.Design.Properties.PropertyClassification(0, "Actions Source", new string[] { "Display Info" })]
        public string ActionsSource
        {
            get { return this.actionsSource; }
            set { this.actionsSource = value; }
        }

        private bool reloadActions;
        [TorveNor.Design.Properties.PropertyClassification(0, "Actions Source", new string[] { "Do Not Reload Actions" })]
        [TorveNor.Design.ConfigurationStorage.Attributes.WritableValue]
        public bool ReloadActions
        {
            get { return this.reloadActions; }
            // The field is an unassigned bool, so the flag starts as false.
            set { this.reloadActions = value; }
        }
    }
}
