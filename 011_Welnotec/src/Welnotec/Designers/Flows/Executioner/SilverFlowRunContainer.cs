/*
 * Form component that hosts a flow run and offers its buttons as form outcomes.
 * PossibleOutcomeNames lists each configured button followed by a fixed Done outcome. InputData
 * asks the form for one string value named by DataName. Property changes go through the base
 * ChangeProperty, and ConsumeData ignores its input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Flow.Mapping.InputImpl;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.Design.Properties.UndoRedo;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.Image;
using TorveNor.Utilities.validation.Rules;
using Decisions.Silverlight.UI.Utilities;
using System.Collections;
using Decisions.Silverlight.UI.Forms;
using TorveNor;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Core;

namespace Welnotec.Designers.Flows.Executioner
{
    [ValidationRules]
    [Writable]
    class SilverFlowRunContainer : SilverFormComponentBase, ISilverFormOutcomePathProvider, ISilverFormDataConsumer
    {
        [PropertyClassification(10, "Assignment ID Data Name", new[] { "Data" })]
        [WritableValue]
        [EmptyStringRule]
        public string DataName
        {
            get { return this.dataName; }
            set { ChangeProperty(ref this.dataName, value, new[] { "DataName" }); }
        }
        private string dataName;

        [PropertyClassification(20, "Buttons", new[] { "Data" })]
        [WritableValue]
        public string[] Buttons
        {
            get { return buttons; }
            set { ChangeProperty(ref this.buttons, value, new[] { "Buttons" }); }
        }
        private string[] buttons = new string[] { "Skip", "Close" };
        /// <summary>
        /// With the default buttons this returns Skip, Close, Done, and with Buttons set to null it
        /// returns Done only. Duplicates are not removed, so a button named Done appears twice.
        /// </summary>
        public String[] PossibleOutcomeNames { get { return (buttons ?? new string[0]).Concat(new[] { "Done" }).ToArray(); } }

        public void ConsumeData(IDictionary<string, object> data)
        {
        }

        public DataDescription[] InputData
        {
            get
            {
                List<DataDescription> toReturn = new List<DataDescription>();
                if (!string.IsNullOrWhiteSpace(this.DataName))
                    toReturn.Add(new DataDescription(new DecisionsNativeType(typeof(string)), this.DataName, false, false, true));
                // Returns an empty array, not null, when DataName is blank or whitespace.
                return toReturn.ToArray();
            }
        }
    }
}
