/*
 * Holds a single DataGrid with the entity search results.
 */
namespace ZalvoVia.Mvc.Host.Models.Search;


using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.ServiceLayer.Utilities;
using TorveNor.Utilities;



public class EntitySearchResultsViewModel {
	public DataGrid Report { get; set; }
}
