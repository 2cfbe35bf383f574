/*
 * Hyperlink component for the form designer whose only provided event is Click. Its caption starts
 * as "Raise Event" and is assigned through the base class's ChangeProperty under the name "Text".
 * Its label attributes have their own property editor.
 */
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Utilities.validation.Rules;

namespace Welnotec.Components
{
    [Writable]
    public class SilverEventHyperlink : ContentBase<object>, ISilverFormPostbackComponent, ISilverFormEventsProvider
    {
        private string text = "Raise Event";
        
        [WritableValue]
        [PropertyClassification(1, "Text" ,new[] { "Data" })]
        [EmptyStringRule]
        public string Text
        {
            get { return text; }
            // The field is passed by reference, so ChangeProperty writes the new caption into it
            // and reports the change as "Text".
            set { this.ChangeProperty(ref this.text, value, "Text"); }
        }

        private LabelAttributes labelAttributes;
        [WritableValue]
        [PropertyClassification(2, "Label attributes", new[] { "Common" })]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get { return this.labelAttributes; }
            // Null is stored as given, and the notification is raised on every assignment, even
            // when the value is unchanged.
            set
            {
                this.labelAttributes = value;
                this.OnPropertyChanged("LabelAttributes");
            }
        }

        #region ISilverFormEventsProvider Members

        /// <summary>
        /// Builds a new one-element array holding Click on each read.
        /// </summary>
        public SilverFormEvent[] ProvidedEvents
        {
            get 
            {
                return new SilverFormEvent[]{ SilverFormEvents.Click};
            }
        }

        #endregion
    }
}
