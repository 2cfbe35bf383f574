using System;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using Decisions.Silverlight.UI.Controls;

namespace Welnotec.Components.Page
{
	/// <summary>
	/// Scratch pad part whose save behaviour depends on CanAutoSave.
	/// </summary>
	public class ScratchPadPart : SilverPart
	{
		private string defaultText;
		public bool showSaveButton = false;
		/// <summary>
		/// If enabled it will auto save the contents after the given duration of time.
		/// </summary>
		private bool canAutoSave = true;
		/// <summary>
		/// The default auto save interval is ten seconds.
		/// </summary>
		private TimeSpan autoSaveDuration = new TimeSpan(0, 0, 10);

		/// <summary>
		/// If this is enabled it will auto save the contents after a duration of time.
		/// </summary>
		[WritableValue, PropertyClassification(0, "Can Auto Save", "Behaviour")]
		public bool CanAutoSave
		{
			get { return canAutoSave; }
			set
			{
				canAutoSave = value;
				OnPropertyChanged(nameof(CanAutoSave));
			}
		}

		/// <summary>
		/// Default text in the text editor
		/// </summary>
		[PropertyClassification(0, "Default Text", "Data")]
		[WritableValue, RichTextInputEditor(true)]
		public string DefaultText
		{
			get { return defaultText; }
			set
			{
				defaultText = value;
				OnPropertyChanged(nameof(DefaultText));
			}
		}

		/// <summary>
		/// Duration until the contents are auto saved.
		/// </summary>
		[WritableValue, PropertyClassification(1, "Auto Save Duration", "Behaviour"),PropertyHiddenByValue(nameof(CanAutoSave), false)]
		public TimeSpan AutoSaveDuration
		{
			get { return autoSaveDuration; }
			set
			{
				autoSaveDuration = value;
				OnPropertyChanged(nameof(AutoSaveDuration));
			}
		}

		[WritableValue, PropertyHidden]
		public string ScratchPadId { get; set; }

		/// <summary>
		/// Also hidden unless CanAutoSave is true, so the save button option only appears together
		/// with auto save.
		/// </summary>
		[PropertyClassification(2,"Show Save Button","Behaviour"),WritableValue, PropertyHiddenByValue(nameof(CanAutoSave), true)]
		public bool ShowSaveButton
		{
			get { return showSaveButton; }
			set
			{
				showSaveButton = value;
				OnPropertyChanged(nameof(ShowSaveButton));
			}
		}
	}
}
