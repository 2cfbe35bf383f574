/*
 * Timeline display settings held as plain properties: the ordered step names, the current step and
 * the label styling. Each setter stores the value and raises OnPropertyChanged with the property's
 * name; nothing checks that CurrentStep appears in Steps.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    public class SilverTimeline : ContentBase<object>
    {	
		[PropertyClassification(0, "Steps", new string[] {"Timeline Data"})]
        [WritableValue]
		public string[] Steps {
            get { return this.steps; }
            set { this.steps = value; OnPropertyChanged("Steps"); }
        }

		[PropertyClassification(1, "Current step", new string[] {"Timeline Data"})]
        [WritableValue]
		public string CurrentStep {
            get { return this.currentStep; }
            set { this.currentStep = value; OnPropertyChanged("CurrentStep"); }
        }

		[PropertyClassification(2, "Label attributes", new string[] { "Common" })]
		[WritableValue]
		[PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    	public LabelAttributes LabelAttributes {
            get { return this.labelAttributes; }
            set { this.labelAttributes = value; OnPropertyChanged("LabelAttributes"); }
        }

      	/// <summary>
      	/// Backing fields start null and the getters return them unchanged, so Steps can be null.
      	/// </summary>
      	private string[] steps;
		private string currentStep;
		private LabelAttributes labelAttributes;
	}
}
