/*
 * Stores the design-time link settings of an action button that targets a folder, a page and an
 * action, and reports the folder as a dependency. Each id or name is kept in a backing field. Its
 * setter returns early on an unchanged value and otherwise raises property-changed notifications.
 * The Has* flags are computed from those fields on every read. GetElementUsages builds on the base
 * class's usages and adds a "Folder" entry when a folder id is set.
 */
using System;
using System.Collections.Generic;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace Welnotec.Components.Page.ActionButtons
{
	public sealed class RunFolderActionButton : ActionButtonBase
	{
		private string folderId;
		private string pageName;
		private string actionUniqueName;
		private string actionName;


		[WritableValue, PropertyHidden]
		public string FolderId
		{
			get { return folderId; }
			set
			{
				// Assigning the same id again returns here, so no change notification is raised.
				if (folderId == value)
					return;

				folderId = value;
				OnPropertyChanged(nameof(FolderId));
			}
		}

		[WritableValue, ReadonlyEditor, PropertyHiddenByValue(nameof(HasFolderId), true), PropertyClassification(10, "Folder Name", "Link Information")]
		public string FolderName { get; set; }

		[WritableValue, ReadonlyEditor, PropertyHiddenByValue(nameof(HasFolderId), true), PropertyClassification(15, "Path", "Link Information")]
		public string FolderPath { get; set; }

		[PropertyHidden]
		public bool HasFolderId => !string.IsNullOrWhiteSpace(folderId);

		[WritableValue, ReadonlyEditor, PropertyHiddenByValue(nameof(HasPageName), true), PropertyClassification(20, "Page Name", "Link Information")]
		public string PageName
		{
			get { return pageName; }
			set
			{
				if (pageName == value)
					return;

				pageName = value;
				OnPropertyChanged(nameof(PageName));
				// HasPageName is derived from pageName, so its change is raised as well for the
				// attributes bound to it.
				OnPropertyChanged(nameof(HasPageName));
			}
		}

		[PropertyHidden]
		public bool HasPageName => !string.IsNullOrWhiteSpace(pageName);

		[WritableValue, PropertyHidden]
		public string ActionUniqueName
		{
			get { return actionUniqueName; }
			set
			{
				if (actionUniqueName == value)
					return;

				actionUniqueName = value;
				OnPropertyChanged(nameof(ActionUniqueName));
			}
		}

		[WritableValue, ReadonlyEditor, PropertyHiddenByValue(nameof(HasActionName), true), PropertyClassification(30, "Action Name", "Link Information")]
		public string ActionName
		{
			get { return actionName; }
			set
			{
				if (actionName == value)
					return;

				actionName = value;
				OnPropertyChanged(nameof(ActionName));
				OnPropertyChanged(nameof(HasActionName));
			}
		}

		[PropertyHidden]
		public bool HasActionName => !string.IsNullOrWhiteSpace(actionName);


		public override TorveNor.Design.ElementUsageData[] GetElementUsages()
		{
			// A null base result is treated as an empty array, so the returned array is never
			// null.
			var usages = new List<TorveNor.Design.ElementUsageData>(base.GetElementUsages() ?? new TorveNor.Design.ElementUsageData[0]);

			if (!string.IsNullOrWhiteSpace(FolderId))
				usages.Add(new TorveNor.Design.ElementUsageData
				{
					ToEntityId = FolderId,
					Role = "Folder",
				});

			return usages.ToArray();
		}
	}
}
