/*
 * Defines a postback hyperlink that declares one form event, Click, for the surrounding form to
 * handle. It matches the event button in behaviour: its Text starts as "Raise Event" and is
 * changed through ChangeProperty, and its LabelAttributes hold styling from the designer's
 * LabelAttributesEditor. It declares no outcome paths or data inputs.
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
    public class SilverEventHyperlink : ContentBase<object>, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormPostbackComponent, Decisions.Silverlight.UI.Core.FormDesignerModel.ISilverFormEventsProvider
    {
        /// <summary>
        /// New hyperlinks show this text until the designer sets another.
        /// </summary>
        string text = "Raise Event";
        LabelAttributes labelAttributes;

        [PropertyClassification(1, "Text", new String[] { "Data" })]
        [WritableValue]
        [EmptyStringRule(BreakLevel.Minor)]
        public string Text
        {
            get
            {
                return text;
            }
            set
            {
                // ChangeProperty stores the new text and raises the "Text" notification.
                this.ChangeProperty(ref text, value, "Text");
            }
        }

        [PropertyEditor("Welnotec.Editors.LabelAttributesEditor,Welnotec.Editors, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [PropertyClassification(2, "Label attributes", new String[] { "Common" })]
        [WritableValue]
        public LabelAttributes LabelAttributes
        {
            get
            {
                return labelAttributes;
            }
            set
            {
                // Stores null as given; there is no fallback object for an unset value.
                labelAttributes = value;
                OnPropertyChanged("LabelAttributes");
            }
        }

        public Decisions.Silverlight.UI.Core.FormDesignerModel.SilverFormEvent[] ProvidedEvents
        {
            // Returns a fresh one-item array holding only Click on each read.
            get { return new[] { Decisions.Silverlight.UI.Core.FormDesignerModel.SilverFormEvents.Click }; }
        }
    }
}
