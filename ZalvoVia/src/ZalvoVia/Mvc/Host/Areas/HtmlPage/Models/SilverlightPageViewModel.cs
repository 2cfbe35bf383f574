using System;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design.Form;
using TorveNor.ServiceLayer.Services.Folder;
using Decisions.Silverlight.UI.Forms;
using TorveNor.Utilities;
using ZalvoVia.Mvc.Host.Models;
using Decisions.Silverlight.UI.Core.FormDesignerModel;
using TorveNor.Design.Page;
using TorveNor.Design.Page.Layouts;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    /// <summary>
    /// Model of data required to generate DecisionsSilverlight page.
    /// </summary>
    public sealed class SilverlightPageViewModel : IWritable, IReadComplete, IPrintExport
    {
        /// <summary>
        /// Gets or sets the <see cref="FolderView"/> of the page.
        /// </summary>
        public FolderViewData ViewData
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the Id of the folder containing the page.
        /// </summary>
        public string FolderId
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the name of the page.
        /// </summary>
        public string PageName
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets or sets the background image id.
        /// </summary>
        /// <value>
        /// The form background id.
        /// </value>
        public string FormBackgroundId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the root.
        /// </summary>
        /// <value>
        /// The root.
        /// </value>
        public SilverFormComponentBase Root
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has all views.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has all views; otherwise, <c>false</c>.
        /// </value>
        public bool HasAllViews
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the input data.
        /// </summary>
        /// <value>
        /// The input data.
        /// </value>
        public FormInputDataDescription[] InputData
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the data flows.
        /// </summary>
        /// <value>
        /// The data flows.
        /// </value>
        public FormDataFlow[] DataFlows
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the designed width.
        /// </summary>
        /// <value>
        /// The designed width.
        /// </value>
        public double DesignedWidth
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the designed height.
        /// </summary>
        /// <value>
        /// The designed height.
        /// </value>
        public double DesignedHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the outcome rule groups.
        /// </summary>
        /// <value>
        /// The outcome rule groups.
        /// </value>
        public FormOutcomeRuleGroup[] OutcomeRuleGroups
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the custom rules.
        /// </summary>
        /// <value>
        /// The custom rules.
        /// </value>
        public FormCustomRule[] CustomRules
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the visibility rules.
        /// </summary>
        /// <value>
        /// The visibility rules.
        /// </value>
        public FormVisibilityRule[] VisibilityRules
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has visibility rules.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has visibility rules; otherwise, <c>false</c>.
        /// </value>
        public bool HasVisibilityRules
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the title of the form page.
        /// </summary>
        /// <value>
        /// The form title.
        /// </value>
        public string FormTitle
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets the output data rules to run at startup of the form page.
        /// </summary>
        /// <value>
        /// The output data rules to run at startup.
        /// </value>
        public string[] RunOutcomeRulesAtStartup
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the form was designed for silverlight use.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the form was designed for use with silverlight; otherwise, <c>false</c>.
        /// </value>
        public bool IsSLPage
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the mobile navigation behaviour.
        /// </summary>
        /// <value>
        ///  The options available are TabBars, Navigation
        /// </value>
        public string NavigationBehaviour
        {
            get;
            set;
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance has no views.
        /// </summary>
        /// <value>
        /// If true, indicates that none of the views specified in the <see cref="ViewData"/> are available by the active user.
        /// </value>
        public bool NoViewAvailable
        {
            get;
            set;
        }

        #region Implementation of IWritable

        /// <summary>
        /// Reads the specified reader.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void Read(ReadStream stream)
        {
            // NaN stands for "size not stored". ReadComplete then leaves the root's requested size
            // untouched.
            DesignedWidth = stream.GetValue("designerWidth", double.NaN);
            DesignedHeight = stream.GetValue("designerHeight", double.NaN);
            
            // Each optional key is checked first, so an absent key keeps the property's current
            // value (null for the arrays) instead of the empty default.
            if (stream.ContainsValue("FormBackgroundId"))
            {
                FormBackgroundId = stream.GetValue<string>("FormBackgroundId");    
            }

            // The root's type name must be read before the root, because GetValue needs the
            // runtime type to deserialize it. If the result is not a SilverFormComponentBase, the
            // as cast leaves Root null.
            if (stream.ContainsValue("rootType"))
            {
                string rootTypeName = stream.GetValue<string>("rootType");
                Type rootType = TypeUtilities.FindTypeByFullName(rootTypeName, true);
                Root = stream.GetValue("root", rootType) as SilverFormComponentBase;
            }

            if (stream.ContainsValue("CustomRules"))
            {
                CustomRules = stream.GetValue("CustomRules", new FormCustomRule[0]);
            }
            if (stream.ContainsValue("VisibilityRules"))
            {
                VisibilityRules = stream.GetValue("VisibilityRules", new FormVisibilityRule[0]);
            }
            if (stream.ContainsValue("HasVisibilityRules"))
            {
                HasVisibilityRules = stream.GetValue("HasVisibilityRules", false);
            }
            if (stream.ContainsValue("FormTitle"))
            {
                FormTitle = stream.GetValue<string>("FormTitle");
            }
            if(stream.ContainsValue("RunOutcomeRulesAtStartup"))
            {
                HasVisibilityRules = stream.GetValue("HasVisibilityRules", false);
            }
            if (stream.ContainsValue("RunOutcomeRulesAtStartup"))
            {
                RunOutcomeRulesAtStartup = stream.GetValue("RunOutcomeRulesAtStartup", new string[0]);
            }

            if (stream.ContainsValue("InputData"))
            {
                InputData = stream.GetValue("InputData", new FormInputDataDescription[0]);
            }
            if (stream.ContainsValue("DataFlows"))
            {
                DataFlows = stream.GetValue("DataFlows", new FormDataFlow[0]);
            }
            if (stream.ContainsValue("OutcomeRuleGroups"))
            {
                OutcomeRuleGroups = stream.GetValue("OutcomeRuleGroups", new FormOutcomeRuleGroup[0]);
            }
        }

        /// <summary>
        /// Notifies the implementer that a new <see cref="T:TorveNor.Design.ConfigurationStorage.ReadStream" /> object has been created to hold the
        /// newly deserialized configuration information.  The implementer of the IReadComplete interface is give the chance
        /// to perform additional actions when the object is finished being deserialized.
        /// </summary>
        public void ReadComplete()
        {
            // Only finite sizes are pushed onto Root. This runs after Read, once both Root and the
            // sizes are known.
            if (Root != null && !Double.IsNaN(DesignedWidth) && !Double.IsInfinity(DesignedWidth))
                Root.RequestedWidth = DesignedWidth;
            if (Root != null && !Double.IsNaN(DesignedHeight) && !Double.IsInfinity(DesignedHeight))
                Root.RequestedHeight = DesignedHeight;
        }
        
        /// <summary>
        /// Saves the specified writer.
        /// </summary>
        /// <param name="stream">The stream.</param>
        public void Save(WriteStream stream)
        {
            // Save writes only the root and its type. Any other property, including the designed
            // size, is not persisted by this method, so a Save and Read round trip restores only
            // Root.
            object root = Root;
            if (root != null)
            {
                // Key names here must match the "rootType" and "root" keys that Read looks for.
                // The type is written first so Read can resolve it before the value.
                stream.Add("rootType", root.GetType().AssemblyQualifiedName);
                stream.Add("root", root);
            }
        }

        #endregion

        /// <summary>The page printed (PrintExportService, a page's RegistrationId): its root's print layout.</summary>
        public ExportElement Export(PrintExportContext context)
        {
            return (Root as IPrintExport)?.Export(context);
        }
    }
}
