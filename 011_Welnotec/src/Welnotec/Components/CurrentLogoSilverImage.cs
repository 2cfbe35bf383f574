/*
 * A sealed form content element that declares itself a data consumer but keeps nothing.
 * ConsumeData ignores its input, ConsumeDataReturnValue is never set here, and InputData returns
 * null, so no form data is requested.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace Welnotec.Components
{
    public sealed class CurrentLogoSilverImage : ContentBase<Object>, ISilverFormDataConsumer, IDataConsumer
    {
        public object ConsumeDataReturnValue { get; set; }
        public void ConsumeData(IDictionary<string, Object> data)
        {
        }

        public DataDescription[] InputData
        {
            get { return null; }
        }
    }
}
