/*
 * Holds the settings and data for a filtered, paged list of designer folder items: folder and
 * component ids, item and group lists, sort keys, paging numbers, a string-to-number map, image
 * bytes keyed by string, and an actions flag. Each property only reads or writes its backing
 * field. The class derives nothing, so callers set each value themselves, including the page
 * count.
 */
using System.Collections.Generic;

using System.Web;

using TorveNor.ServiceLayer.Services.ConfigurationStorage;



public class DesignerFilteredModel
{
    private string _FolderId;
    public string FolderId {
        get { return _FolderId; }
        set { _FolderId = value; }
    }

    private string _ComponentId;
    public string ComponentId {
        get { return _ComponentId; }
        set { _ComponentId = value; }
    }

    /// <summary>
    /// Neither list has an initializer, so both are null until a caller assigns them.
    /// </summary>
    private List<DesignerFolderItem> _itemSource;
    public List<DesignerFolderItem> itemSource {
        get { return _itemSource; }
        set { _itemSource = value; }
    }

    private List<DesignerFolderItem> _groupSource;
    public List<DesignerFolderItem> groupSource {
        get { return _groupSource; }
        set { _groupSource = value; }
    }

    private List<string> _SortByElement;
    public List<string> SortByElement {
        get { return _SortByElement; }
        set { _SortByElement = value; }
    }

    private string _InstanceId;
    public string InstanceId {
        get { return _InstanceId; }
        set { _InstanceId = value; }
    }

    /// <summary>
    /// The page index, page size and page count are stored separately, and nothing here checks that
    /// they agree.
    /// </summary>
    private int _currentPage;
    public int currentPage {
        get { return _currentPage; }
        set { _currentPage = value; }
    }

    private int _numberOfDesignerItemOnOnePage;
    public int numberOfDesignerItemOnOnePage {
        get { return _numberOfDesignerItemOnOnePage; }
        set { _numberOfDesignerItemOnOnePage = value; }
    }

    private int _numberOfPages;
    public int numberOfPages {
        get { return _numberOfPages; }
        set { _numberOfPages = value; }
    }

    private Dictionary<string, int> _itemFilterType;
    public Dictionary<string, int> itemFilterType {
        get { return _itemFilterType; }
        set { _itemFilterType = value; }
    }

    /// <summary>
    /// Whole byte arrays are held in memory for each key, so the model's size grows with every
    /// image added.
    /// </summary>
    private Dictionary<string, byte[]> _imagefile;
    public Dictionary<string, byte[]> imagefile {
        get { return _imagefile; }
        set { _imagefile = value; }
    }


    private bool _hasDesignerActions;
    public bool HasDesignerActions {
        get { return _hasDesignerActions; }
        set { _hasDesignerActions = value; }
    }


}
