/*
 * Page part holding scratch pad settings: an auto-save toggle, an interval, a save button, default
 * rich text and a hidden id. Each setter raises OnPropertyChanged with its property name. The
 * hidden-by-value attributes tie whether the save button and the interval are shown to
 * CanAutoSave.
 */
using System;
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components.Page
{
	public class ScratchPadPart : SilverPart
	{
		/// <summary>
		/// Hidden while CanAutoSave is true, so the button is offered only when auto-save is off.
		/// </summary>
		[WritableValue]
		[PropertyClassification(2, "Show Save Button", "Behaviour")]
		[PropertyHiddenByValue("CanAutoSave", true)]
		public bool ShowSaveButton { get { return showSaveButton; } set { showSaveButton = value; OnPropertyChanged("ShowSaveButton"); } }
		/// <summary>
		/// Public backing field, so writing to it directly skips OnPropertyChanged.
		/// </summary>
		public bool showSaveButton = false;

		private bool canAutoSave = true;
		[PropertyClassification(0, "Can Auto Save", "Behaviour")]
		[WritableValue]
		public bool CanAutoSave { get { return canAutoSave; } set { canAutoSave = value; OnPropertyChanged("CanAutoSave"); } }

		[WritableValue]
		[PropertyClassification(0, "Default Text", "Data")]
        [RichTextInputEditor(isEditorEnabled:true)]
		public string DefaultText { get { return defaultText; } set { defaultText = value; OnPropertyChanged("DefaultText"); } }
		private string defaultText = null;

		/// <summary>
		/// Defaults to ten seconds: zero days, hours and minutes, plus 10 seconds.
		/// </summary>
		private TimeSpan autoSaveDuration = new TimeSpan(0,0,0,10);
		/// <summary>
		/// Hidden while CanAutoSave is false, so it only shows when auto-save is on.
		/// </summary>
		[WritableValue]
		[PropertyClassification(1, "Auto Save Duration", "Behaviour")]
		[PropertyHiddenByValue("CanAutoSave", false)]
		public TimeSpan AutoSaveDuration { get { return autoSaveDuration; } set { autoSaveDuration = value; OnPropertyChanged("AutoSaveDuration"); } }

		[WritableValue]
		[PropertyHidden]
		public string ScratchPadId { get; set; }

	}
}
