/*
 * Timer component configured with an exit delay, a flag that starts the timer on user inactivity,
 * a display mode and one outcome path. It offers its outcome name to the form through
 * ISilverFormOutcomePathProvider. That name is stored as the component name, so renaming either
 * renames both.
 */
using System;
using System.Web;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;
using TorveNor.Utilities.Internationalization;
using TorveNor.Utilities.Internationalization.Messages;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    /// <summary>
    /// Flow mapped SilverTimerExit component.
    /// </summary>
	public class SilverTimerExit : ContentBase<object>, ISilverFormOutcomePathProvider
	{
		private AutoExitDisplayMode displayMode;
		[PropertyClassification(4, "DisplayMode", new[] { "Common" })]
		[WritableValue]
		public AutoExitDisplayMode DisplayMode
		{
			// An unset Unknown mode reads as Invisible, while the field itself keeps Unknown until
			// it is assigned.
			get { return this.displayMode == AutoExitDisplayMode.Unknown ? AutoExitDisplayMode.Invisible : this.displayMode; }
			set
			{
				this.displayMode = value;
				this.OnPropertyChanged( "DisplayMode" );
			}
		}
		
		private TimeSpan time;

		[PropertyClassification( 2, "Exit After", new[] { "Timer Data" })]
        [WritableValue]
		public TimeSpan Time 
		{
			// The delay is stored as given. A zero TimeSpan is accepted here like any other value.
			get { return this.time; }
			set
			{
				this.time = value;
				this.OnPropertyChanged( "Time" );
			}
		}
		
		private bool afterInactive;
		[PropertyClassification( 3, "Time Starts On User Inactivity", new[] { "Timer Data" })]
        [WritableValue]
		public bool AfterInActive 
		{
			get { return this.afterInactive; }
			set
			{
				this.afterInactive = value;
				this.OnPropertyChanged( "AfterInActive" );
			}
		}

		#region Implementation of ISilverFormOutcomePathProvider

		[PropertyClassification( 1, "Outcome Name", new[] { "Timer Data" })]
		[OutcomePathNameValidation]
		[WritableValue]
        public string OutcomePathName
		{
			get { return this.ComponentName; }
			set { this.ComponentName = value; }
		}

        public string[] PossibleOutcomeNames
		{
			get
			{
				// A null or empty name yields no outcomes. For example, a name of "Timeout" yields
				// the single outcome "Timeout".
				if (string.IsNullOrEmpty(this.OutcomePathName)) return new string[0];
				return new[] { this.OutcomePathName };
			}
		}

		#endregion
    }
}
