/*
 * Turns the component's stored value into a file for the form's single outcome, "Image Captured".
 * ProduceData drops the first 22 characters of the value's string form, decodes the rest as base64
 * and wraps the bytes in a FileData named CapturedImage.png, keyed by DataName. RequiredOnOutputs,
 * PossibleOutcomeNames and the explicit interface members all resolve to that one-path array from
 * Paths. Optional outputs are always empty. OutcomeScenarios declares each required path as
 * carrying one FileData under DataName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Decisions.Silverlight.UI.Core;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using Decisions.Silverlight.UI.Utilities;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;


namespace Welnotec.Components
{
    public class SilverCaptureImagePanel : ContentBase<Object>, ISilverFormOutcomePathProvider, ISilverFormDataProducer, IDataProducer
    {
        string dataName;
		string[] paths;
        byte[] internalCapturedImageData;

        [PropertyClassification(3, "Required Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] RequiredOnOutputs
        {
            get { return this.Paths; } // this defaults it to be checked
            // The empty setter discards designer writes, so the set of required outcomes cannot be
            // changed from stored configuration.
            set { }
        }

        [PropertyClassification(4, "Optional Outcome Scenarios", new string[] { "Data" })]
        [StringList("OutcomePaths")]
        public string[] OptionalOnOutputs
        {
            get { return new string[] { }; } // this defaults it to be unchecked
            set { }
        }

        [PropertyHidden]
        public string[] OutcomePaths
        {
            // Names the same single outcome as Paths; the StringList attributes above use this
            // property as their option list.
            get { return new string[] { "Image Captured" }; }
            set { }
        }

        [WritableValue]
        [PropertyClassification(0, "DataName", new string[] { "Data" })]
        public string DataName
        {
            get { return dataName; }
            set { dataName = value; }
        }

        [PropertyHidden]
        public string[] Paths
        {
            get
            {
                // Builds a new one-element array on every read, whatever the setter was given.
                return new string[] {
                    "Image Captured"
                };
            }
            set { paths = value; }
        }

        public OutcomeScenarioData[] OutcomeScenarios
        {
            get
            {
                List<OutcomeScenarioData> data = new List<OutcomeScenarioData>();
                // The null guard covers a null RequiredOnOutputs; with the getter as written this
                // produces exactly one scenario, "Image Captured", describing a FileData under
                // DataName.
                foreach (string path in RequiredOnOutputs ?? new string[] { })
                {
                    data.Add(new OutcomeScenarioData(path, new DataDescription[] {
                new DataDescription(typeof(TorveNor.Data.DataTypes.FileData), DataName),
            }));
                }
                return data.ToArray();
            }
        }

        string[] ISilverFormDataProducer.RequiredOnOutputs { get { return Paths; } }
        string[] ISilverFormDataProducer.OptionalOnOutputs { get { return new string[] { }; } }
        public string[] PossibleOutcomeNames { get { return Paths; } }

        public void FillOutcomePaths()
        {
        }

        public Dictionary<string, object> ProduceData(string outcomePath)
        {
            try {
                // A null ValueObject, a string shorter than 22 characters or text that is not
                // valid base64 throws here and falls to the catch below; the decoded bytes are
                // also kept in the field.
                internalCapturedImageData = Convert.FromBase64String(ValueObject.ToString().Substring(22));
                var produced = new TorveNor.Data.DataTypes.FileData("CapturedImage.png", internalCapturedImageData);
                return new Dictionary<string, object>() {
            { DataName, produced },
        };
            } catch (Exception) { return new Dictionary<string, object>() {}; }
        }
    }
}
