/*
 * Form design document stored through the writable-storage attributes. Simple settings and rule
 * arrays are marked as writable values, but the root container is stored by hand. Save writes the
 * container's assembly-qualified type name under "rootType" and the container under "root". Read
 * resolves that name to a Type and asks the stream for "root" as that type.
 */
using System;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Page;
using Decisions.Silverlight.UI.Core.FormDesignerModel;

namespace TorveNor.ComponentData
{
	[WritableAttribute]
    public sealed  class FormSurface: IWritable
    {
        [WritableValue]
        public string FormTitle { get; set; }

        [WritableValue]
        public string FormBackgroundId { get; set; }

        [WritableValue]
        public PDFPageOrientation PDFPageOrientation { get; set; }

        [WritableValue]
        public PDFPageSize PDFPageSize { get; set; }

        [WritableValue]
        public string DefaultPrintTemplate { get; set; }

        [WritableValue]
        public FormCustomRule[] CustomRules { get; set; }

        [WritableValue]
        public FormVisibilityRule[] VisibilityRules { get; set; }

        [WritableValue]
        public string[] RunOutcomeRulesAtStartup { get; set; }

        [WritableValue]
        public FormInputDataDescription[] InputData { get; set; }


        [WritableValue]
        public FormDataFlow[] DataFlows { get; set; }


        [WritableValue]
        public FormOutcomeRuleGroup[] OutcomeRuleGroups { get; set; }

        /// <summary>
        /// Starts as NaN until a size is set.
        /// </summary>
        [WritableValue]
        private double designerWidth = Double.NaN;
        public double DesignerWidth { get { return designerWidth; } set { designerWidth = value; } }

        [WritableValue]
        private double designerHeight = Double.NaN;
        public double DesignerHeight { get { return designerHeight; } set { designerHeight = value; } }

        /// <summary>
        /// Not marked writable, so it persists only through Read and Save.
        /// </summary>
        public IFormContainer RootContainer { get; set; }

		public void Read(ReadStream stream)
        {
			if (stream.ContainsValue("rootType"))
			{
				Type t = Type.GetType(stream.GetValue<string>("rootType"));
				RootContainer = (IFormContainer) stream.GetValue("root", t);
			}
        }

        public void Save(WriteStream stream)
		{
			IFormContainer c = RootContainer;
			// With no root container nothing is written, so a later Read finds no "rootType" and
			// leaves RootContainer unchanged.
			if (c == null)
				return;
			stream.Add("rootType", c.GetType().AssemblyQualifiedName);
			stream.Add("root", c);
        }
    }
}
