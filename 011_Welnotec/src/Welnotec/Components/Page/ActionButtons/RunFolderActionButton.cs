/*
 * An action button that points at a folder and, within it, a page and an action. It stores the
 * folder id, name and path, the page name, and the action's unique name and display name. The
 * id-style setters raise change notification only on a real change. PageName and ActionName also
 * notify their derived Has flags, so anything bound to those flags reads them again.
 * GetElementUsages appends the folder, when one is set, to the base button's usages.
 */
using Decisions.Silverlight.UI.Controls;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using TorveNor.Design.ConfigurationStorage;
using TorveNor.Design;

namespace Welnotec.Components.Page.ActionButtons
{
    public sealed class RunFolderActionButton : ActionButtonBase
    {
        string folderId;
        string pageName;
        string actionUniqueName;
        string actionName;


        /// <summary>
        /// HasFolderId is computed from this field, but this setter notifies only FolderId.
        /// </summary>
        [PropertyHidden]
        [WritableValue]
        public string FolderId
        {
            get { return this.folderId; }
            set
            {
                if (this.folderId == value)
                    return;
                this.folderId = value;
                this.OnPropertyChanged("FolderId");
            }
        }

        /// <summary>
        /// FolderName and FolderPath are plain auto-properties, so setting them raises no change
        /// notification.
        /// </summary>
        [WritableValue]
        [ReadonlyEditor]
        [PropertyClassification(10, "Folder Name", new string[]{ "Link Information" })]
        [PropertyHiddenByValue("HasFolderId", true)]
        public string FolderName { get; set; }

        [PropertyClassification(15, "Path", new string[]{ "Link Information" })]
        [PropertyHiddenByValue("HasFolderId", true)]
        [ReadonlyEditor]
        [WritableValue]
        public string FolderPath { get; set; }

        [PropertyHidden]
        public bool HasFolderId
        {
            get { return !string.IsNullOrWhiteSpace(this.folderId); }
        }

        [ReadonlyEditor]
        [PropertyClassification(20, "Page Name", new string[]{ "Link Information" })]
        [PropertyHiddenByValue("HasPageName", true)]
        [WritableValue]
        public string PageName
        {
            get { return this.pageName; }
            set
            {
                if (this.pageName == value)
                    return;
                this.pageName = value;
                this.OnPropertyChanged("PageName");
                // HasPageName is derived from pageName, so it is announced here after the field is
                // assigned; listeners that read it on notification then see the new value.
                this.OnPropertyChanged("HasPageName");
            }
        }

        [PropertyHidden]
        public bool HasPageName
        {
            // Whitespace-only names count as absent, so a page name of " " gives false.
            get { return !string.IsNullOrWhiteSpace(this.pageName); }
        }

        [WritableValue]
        [PropertyHidden]
        public string ActionUniqueName
        {
            get { return this.actionUniqueName; }
            set
            {
                if (this.actionUniqueName == value)
                    return;
                this.actionUniqueName = value;
                this.OnPropertyChanged("ActionUniqueName");
            }
        }

        [ReadonlyEditor]
        [WritableValue]
        [PropertyHiddenByValue("HasActionName", true)]
        [PropertyClassification(30, "Action Name", new string[]{ "Link Information" })]
        public string ActionName
        {
            get { return this.actionName; }
            set
            {
                if (this.actionName == value)
                    return;
                this.actionName = value;
                this.OnPropertyChanged("ActionName");
                // This works the same way as PageName: each real change also announces the derived
                // HasActionName flag.
                this.OnPropertyChanged("HasActionName");
            }
        }

        [PropertyHidden]
        public bool HasActionName
        {
            get { return !string.IsNullOrWhiteSpace(this.actionName); }
        }

        public override ElementUsageData[] GetElementUsages()
        {
            List<ElementUsageData> datas = new List<ElementUsageData>();
            // A null from the base becomes an empty array, because AddRange throws on a null
            // collection.
            datas.AddRange(base.GetElementUsages() ?? new ElementUsageData[0]);
            // Only a non-blank folder id adds a usage. The page and action names are never
            // reported as usages.
            if (!string.IsNullOrWhiteSpace(this.FolderId))
                datas.Add(new ElementUsageData()
                {
                    ToEntityId = this.FolderId,
                    Role = "Folder"
                });
            return datas.ToArray();
        }
    }
}
