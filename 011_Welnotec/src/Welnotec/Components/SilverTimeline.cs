/*
 * Timeline component that lists named steps and marks one of them as current, plus label font
 * attributes edited by a separate editor type. Each property raises a change notice under its own
 * name on every assignment.
 */
using System;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;

namespace Welnotec.Components
{
	public class SilverTimeline : ContentBase<object>
	{
		private string[] steps;
		[PropertyClassification( 0, "Steps", new[] { "Timeline Data" })]
		[WritableValue]
		public string[] Steps 
		{
			// Returns the array as stored, which is null until it is first assigned.
			get { return this.steps; }
			set
			{
				this.steps = value;
				this.OnPropertyChanged( "Steps" );
			}
		}
		
		private string currentStep;
		[PropertyClassification( 1, "Current step", new[] { "Timeline Data" })]
		[WritableValue]
		public string CurrentStep 
		{
			// Not checked against Steps, so it can name a step that is absent from the list.
			get { return this.currentStep; }
			set
			{
				this.currentStep = value;
				this.OnPropertyChanged( "CurrentStep" );
			}
		}

        private LabelAttributes labelAttributes;
		[PropertyEditor( "Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null" )]
		[PropertyClassification( 2, "Label attributes", new[] { "Common" })]
		[WritableValue]
		public LabelAttributes LabelAttributes 
		{
			get { return this.labelAttributes; }
			set
			{
				this.labelAttributes = value;
				this.OnPropertyChanged( "LabelAttributes" );
			}
		}
	}
}
