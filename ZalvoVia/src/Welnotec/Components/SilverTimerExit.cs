using System;
using System.Linq;
using System.Xml.Serialization;
using TorveNor.Design;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Forms;

namespace Welnotec.Components
{
	/// <summary>
	/// Timer that will be used to determine time where user is required to exit the form
	/// </summary>
	public class SilverTimerExit : ContentBase<object>, ISilverFormOutcomePathProvider
    {
         //Display mode of timer
        private AutoExitDisplayMode displayMode;

        //How long before user will be forced to exit the form
        private TimeSpan time;
        		
		//If true if starts to count from the time user have last interacted with the screen
		private Boolean afterInactive;

        /// <summary>
		/// Display mode of timer
		/// </summary>
		[PropertyClassification(4, "DisplayMode", new string[] {"Common"})]
		[WritableValue]
		public AutoExitDisplayMode DisplayMode
		{ 
			// Hide is reported as Invisible, so callers never see Hide even when it was stored.
			get
			{
				if (this.displayMode == AutoExitDisplayMode.Hide)
					return AutoExitDisplayMode.Invisible;
	
				return this.displayMode; 
			}
			set 
			{
				this.displayMode = value; 
				OnPropertyChanged("DisplayMode"); 
			}
		}

		/// <summary>
		/// How long before user will be forced to exit the form
		/// </summary>
		[PropertyClassification(2, "Exit After", new string[] {"Timer Data"})]
        [WritableValue]
		public TimeSpan Time 
		{
            get { return this.time; }
            set { this.time = value; OnPropertyChanged("Time"); }
        }

		/// <summary>
		/// If true if starts to count from the time user have last interacted with the screen
		/// </summary>
		[PropertyClassification(3, "Time Starts On User Inactivity", new string[] {"Timer Data"})]
        [WritableValue]
		public Boolean AfterInActive {
            get { return this.afterInactive; }
            set { this.afterInactive = value; OnPropertyChanged("AfterInActive"); }
        }

        /// <summary>
        /// Outcome name for all buttons within
        /// </summary>
        [WritableValue]
        [PropertyClassification(1, "Outcome Name", new string[] { "Timer Data" })]
        [OutcomePathNameValidation]
        public String OutcomePathName
        {
            get { return this.ComponentName; }
            set { this.ComponentName = value; }
        }


        #region ISilverFormOutcomePathProvider Members

        /// <summary>
        /// Empty when no name is set, so the form offers no outcome path for this timer.
        /// </summary>
        public String[] PossibleOutcomeNames
        {
            get
            {
                if (String.IsNullOrEmpty(this.OutcomePathName))
                    return new String[] { };
                else
                    return new string[] { this.OutcomePathName };
            }
        }

        #endregion
    }
}
