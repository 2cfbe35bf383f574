/*
 * Slider component with a numeric value between a configurable Min and Max, which start at 0 and
 * 99. Each of Min, Max and DefaultValue raises change notices for all three, so views bound to any
 * one of them refresh together. No value is clamped here, so DefaultValue can lie outside the
 * range.
 */
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;

namespace Welnotec.Components
{
    public sealed class SilverSlider : DataContentBase<object, double>
	{
	    private double min = 0;
        [PropertyClassification( 5, "Min", new[] {"Slider Data"})]
        [WritableValue]
		public double Min
		{
			get { return this.min; }
			set
			{
				this.min = value;
				this.OnPropertyChanged( "Min" );
				this.OnPropertyChanged( "Max" );
				this.OnPropertyChanged( "DefaultValue" );
			}
		}
		
		private double max = 99;
        [PropertyClassification(6, "Max", new[] {"Slider Data"})]
		[WritableValue]
		public double Max
		{
			get { return this.max; }
			set
			{
				this.max = value;
				this.OnPropertyChanged( "Max" );
				this.OnPropertyChanged( "Min" );
				this.OnPropertyChanged( "DefaultValue" );
			}
		}

        [PropertyClassification(7, "Value", new[] {"Slider Data"})]
		[WritableValue]
		public override double DefaultValue 
		{
			get { return base.DefaultValue; }
			set 
			{
				base.DefaultValue = value;
				this.OnPropertyChanged( "DefaultValue" );
				this.OnPropertyChanged( "Min" );
				this.OnPropertyChanged( "Max" );
			}
		}

        private bool staticInput;

	    [PropertyHidden]
	    public override bool StaticInput
	    {
	        // Kept in its own field and hidden, and setting it raises no change notice.
	        get { return staticInput; }
	        set { staticInput = value; }
	    }
    }
}
