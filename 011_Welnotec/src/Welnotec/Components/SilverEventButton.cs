/*
 * Defines a postback button that declares one form event, Click, so the surrounding form can react
 * when it is pressed. It has no outcome paths or data inputs of its own. Text defaults to "Raise
 * Event" and is changed through ChangeProperty. LabelAttributes holds the label styling chosen in
 * the designer's LabelAttributesEditor.
 */
using System;
using System.ServiceModel;

using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.FileSystem;
using TorveNor.Utilities.validation.Rules;

using Silverlight.Basic.Key;
using Silverlight.Basic.Silverlight;
using Silverlight.Basic.Silverlight.SilverlightFileSystem;
using Decisions.Silverlight.UI.DataFlow.Distribute;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.PageFlow;
using Decisions.Silverlight.UI.Utilities;

namespace Welnotec.Components
{
    [TorveNor.Design.ConfigurationStorage.Attributes.Writable]
    public class SilverEventButton : ContentBase<object>, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormPostbackComponent, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormEventsProvider
    {
        /// <summary>
        /// New buttons show this label until the designer sets another.
        /// </summary>
        string text = "Raise Event";
        LabelAttributes labelAttributes;

        [EmptyStringRule(BreakLevel.Minor)]
        [PropertyClassification(1, "Text", new string[] { "Data" })]
        [WritableValue]
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // Goes through ChangeProperty, which both stores the text and raises the "Text"
                // notification.
                this.ChangeProperty(ref text, value, "Text");
            }
        }

        [PropertyClassification(2, "Label attributes", new String[] { "Common" })]
        [WritableValue]
        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return labelAttributes;
            }
            set
            {
                // Null is stored as given, so LabelAttributes can be null both before and after
                // assignment.
                labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
            }
        }

        /// <summary>
        /// Builds a new one-item array on each read, so callers cannot change the event list held
        /// by other callers.
        /// </summary>
        public Decisions.Silverlight.UI.Core.FormDesignerModel.SilverFormEvent[] ProvidedEvents
        {
            get { return new[] { Decisions.Silverlight.UI.Core.FormDesignerModel.SilverFormEvents.Click }; }
        }
    }
}
