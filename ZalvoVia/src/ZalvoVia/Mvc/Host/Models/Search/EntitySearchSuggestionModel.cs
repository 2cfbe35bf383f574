/*
 * Flattens either an entity header or a subfolder into one suggestion shape, and identifies
 * folders by the Folder class name.
 */
namespace ZalvoVia.Mvc.Host.Models.Search;

using System;

using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer.Services.Folder;


public class EntitySearchSuggestionModel {
	public String FolderId { get; set; }
	public String EntityName { get; set; }
	public String EntityType { get; set; }
	public String Description { get; set; }
	public String EntityId { get; set; }
	public String EntityTypeName { get; set; }
	public String[] EntityTags { get; set; }

	public EntitySearchSuggestionModel(EntityHeaderData entityHeaderData) {
		// A folder's FolderId is its own Id rather than its parent's FolderID, so a folder
		// suggestion points at itself.
		if ( entityHeaderData.ShortTypeName == typeof( Folder ).Name )
			this.FolderId = entityHeaderData.Id;
		else
			this.FolderId = entityHeaderData.FolderID;
		
		this.EntityName	   = entityHeaderData.EntityName;
		this.EntityType	   = entityHeaderData.ShortTypeName;
		this.Description   = entityHeaderData.EntityDescription;
		this.EntityId	   = entityHeaderData.Id;
		this.EntityTypeName = entityHeaderData.TypeName;
	}

	/// <summary>
	/// Runs the header constructor first, then attaches the tags.
	/// </summary>
	public EntitySearchSuggestionModel(EntityHeaderData entityHeaderData, String[] tags) : this( entityHeaderData ) {
		this.EntityTags = tags;
	}
	
	/// <summary>
	/// Subfolder suggestions leave Description and EntityTags null and use the folder id for both
	/// ids.
	/// </summary>
	public EntitySearchSuggestionModel(SubFolderData subFolderData) {
		this.FolderId		= subFolderData.FolderId;
		this.EntityName		= subFolderData.FolderDisplayName;
		this.EntityType		= typeof( Folder ).Name;
		this.EntityId		= subFolderData.FolderId;
		this.EntityTypeName = typeof( Folder ).FullName;
	}
}
