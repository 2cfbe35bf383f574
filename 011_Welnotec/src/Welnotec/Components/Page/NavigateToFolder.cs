/*
 * Configures a button whose only own setting is a required folder, chosen through a folder picker
 * and stored through the base class's ChangeProperty. GetElementUsages adds that folder, when
 * non-blank, to the base class's usages with the role Folder, and treats a null base result as an
 * empty list.
 */
namespace Welnotec.Components.Page
{
	using Welnotec.Components.Page.Components;
	using TorveNor.Design;
	using TorveNor.Design.ConfigurationStorage.Attributes;
	using TorveNor.Design.Properties;
	using TorveNor.Design.Properties.Attributes;

	/// <summary>
	/// Navigate Button that will navigate to a Hub folder.
	/// </summary>
	public class NavigateToFolder : ConfigurableButton
	{
		string folder;

		[WritableValueAttribute]
		[RequiredProperty("Please Pick Folder")]
		[PropertyClassificationAttribute(0, "Folder", new string[] { "Folder Settings" })]
		[FolderPickerEditor]
		public string Folder
		{
			get { return folder; }
			set { ChangeProperty(ref folder, value, "Folder"); }
		}

		public override ElementUsageData[] GetElementUsages()
		{
			var list = new System.Collections.Generic.List<ElementUsageData>(base.GetElementUsages() ?? new ElementUsageData[0]);

			if (!string.IsNullOrWhiteSpace(Folder))
				list.Add(new ElementUsageData
				{
					ToEntityId = Folder,
					Role = "Folder"
				});

			return list.ToArray();
		}
	}
}
