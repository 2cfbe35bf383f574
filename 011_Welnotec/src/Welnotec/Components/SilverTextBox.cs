using System;
using System.Collections.Generic;
using Decisions.Silverlight.UI.Utilities;
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Utilities;
using TorveNor.Utilities.Internationalization;
using TorveNor.Utilities.Internationalization.Messages;
using TorveNor.Utilities.validation;
using TorveNor.Utilities.validation.Rules;
using System.Web;

namespace Welnotec.Components
{
    /// <summary>
    /// Text Input/Display Component
    /// </summary>
    public sealed class SilverTextBox : DataContentBase<object, string>
    {
        /// <summary>
        /// The minimum length of any string
        /// </summary>
        public const Int32 Minimum_Length = 0;

        /// <summary>
        /// The maximum length of any string
        /// </summary>
        public const Int32 Maximum_Length = 65535;

        /// <summary>
        /// Indicates if this textbox is a static input or not
        /// </summary>
        private bool staticinput = false;

        /// <summary>
        /// Zero means unset; MaximumNumber then reports Maximum_Length.
        /// </summary>
        private int maximumNumber;

        /// <summary>
        /// Determines if the component should select its text on focus
        /// </summary>
        private bool autoSelectOnFocus = true;

        /// <summary>
        /// Gets the value as a string
        /// </summary>
        /// <returns></returns>
        protected override string GetValue()
        {
           // Returns the value exactly as SetValue stored it.
           return (string)ValueObject;
        }

        /// <summary>
        /// Sets the Value for the component
        /// </summary>
        /// <param name="value"></param>
        protected override void SetValue(string value)
        {
            ValueObject = value;
        }

        public override TorveNor.ValidationIssue[] GetRuntimeValidationIssues()
        {
            // Starts from the base issues, treating a null result as none.
            List<TorveNor.ValidationIssue> issues = new List<TorveNor.ValidationIssue>(base.GetRuntimeValidationIssues() ?? new TorveNor.ValidationIssue[]{});

            // Empty text is an issue only when the value is required on at least one output.
            if (string.IsNullOrEmpty(this.GetValue()) && ArrayUtilities.IsEmpty(this.RequiredOnOutputs) == false)
            {
                issues.Add(new TorveNor.ValidationIssue( this, this.GetRuntimeErrorMessage()));
            }

            return issues.ToArray();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the value determining if the textbox is static input or not
        /// </summary>
		[WritableValue]
		[PropertyClassification( 5, "Static Input", new[] { "Timeline Data" })]
		public override bool StaticInput 
		{
			get { return this.staticinput; }
			set
			{ 
				this.staticinput = value;
				this.OnPropertyChanged("StaticInput");
			}
		}

        /// <summary>
        /// Gets/Sets the text of the textbox
        /// </summary>
		[WritableValue]
		[PropertyHiddenByValue( "StaticInput", true )]
		[PropertyClassification( 6, "Text", new[] { "Timeline Data" })]
		public string Text 
		{
			get { return !string.IsNullOrEmpty(this.DefaultValue) ? this.DefaultValue : string.Empty; }
			set
			{
				// Outside static mode the given value is dropped and an empty string stored. Only
				// static input keeps typed text, so set StaticInput before Text.
				if(!StaticInput)
				    this.DefaultValue = string.Empty;
				else
				    this.DefaultValue = value;
				
				this.OnPropertyChanged("Text");
			}
		}

        /// <summary>
        /// Gets/Sets the Default Value of the Text
        /// </summary>
		[WritableValue]
		[PropertyHidden]
		public override string DefaultValue 
		{
			get { return base.DefaultValue; }
			set { base.DefaultValue = value; }
		}

        /// <summary>
        /// Gets/Sets the maximum allowable length of the text
        /// </summary>
		[WritableValue]
		[PropertyClassification( 7, "Maximum Length", new[] { "Timeline Data" })]
		public int MaximumNumber 
		{
			get
			{ 
				// For example, 0 gives 65535. Any other value, including a negative one, is
				// returned as set.
				if (maximumNumber == 0)
					return Maximum_Length;
				else
					return maximumNumber;
			}
			set
			{
				this.maximumNumber = value;
				this.OnPropertyChanged("MaximumNumber");
			}
		}

        /// <summary>
        /// Gets/Sets the value determining whether the text in the textbox is automatically selected on focus
        /// </summary>
		[WritableValue]
		[PropertyClassification( 10, "Auto Select on Focus", new[] { "Behavior" })]
		public bool AutoSelectOnFocus 
		{
			get { return this.autoSelectOnFocus; }
			set
			{
				// Skips the change notification when the value is unchanged.
				if (this.autoSelectOnFocus == value)
					return;

				this.autoSelectOnFocus = value;

				this.OnPropertyChanged( "AutoSelectOnFocus" );
			}
		}

        LabelAttributes labelAttributes;
		/// <summary>
		/// The editor is named by an assembly-qualified type string, so renaming that type or
		/// assembly breaks the lookup without a compile error.
		/// </summary>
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

		#endregion
    }
}
