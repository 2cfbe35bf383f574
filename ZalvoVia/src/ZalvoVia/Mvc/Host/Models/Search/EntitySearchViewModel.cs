/*
 * Search form model whose attributes set display labels, prompts and editor templates. Dates are
 * nullable and flags default to false, so every filter can be left unset.
 */
namespace ZalvoVia.Mvc.Host.Models.Search;

using System;
using System.ComponentModel.DataAnnotations;


public class EntitySearchViewModel {
	public String[] EntityType { get; set; }

	[UIHint( "Search" )]
	public String TextToSearch { get; set; }

	/// <summary>
	/// The custom DataType name selects an editor template of that name for the tag array.
	/// </summary>
	[DataType( "CommaSeperatedStringArray" )]
	[Display( Prompt = "[type here to search by tags]" )]
	public String[] Tags { get; set; }

	[Display( Name = "Search Descriptions" )]
	public Boolean SearchDescription { get; set; }

	[Display( Name = "Exclude Hidden" )]
	public Boolean ExcludeHidden { get; set; }

	[Display( Name = "Created by Me" )]
	public Boolean CreatedByMe { get; set; }

	[Display( Name = "Last Updated By Me" )]
	public Boolean LastUpdatedByMe { get; set; }

	[Display( Name = "Older Than" )]
	[DataType( DataType.DateTime )]
	public DateTime? OlderThan { get; set; }

	[DataType( DataType.DateTime )]
	[Display( Name = "Newer Than" )]
	public DateTime? NewerThan { get; set; }

	/// <summary>
	/// UpdatedWithinDays and NotUpdatedWithinDays hold DateTime values, shown as Updated After and
	/// Not Updated After.
	/// </summary>
	[DataType( DataType.DateTime )]
	[Display( Name = "Updated After" )]
	public DateTime? UpdatedWithinDays { get; set; }

	[Display( Name = "Not Updated After" )]
	[DataType( DataType.DateTime )]
	public DateTime? NotUpdatedWithinDays { get; set; }
}
