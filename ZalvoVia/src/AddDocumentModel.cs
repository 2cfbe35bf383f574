/*
 * Holds the inputs for adding a document: a folder ID, an array of the documents already present,
 * an AddDocumentPart and an instance ID. Each is a plain field behind a get/set property, with no
 * validation, so any of them may be null.
 */
using TorveNor.ServiceLayer.Services.Document;
using Welnotec.Components.Page;

public class AddDocumentModel
{
    private string _FolderID;
    private Document[] _AllExistingDocument;
    private AddDocumentPart _addDocumentpart;
    private string _InstanceID;
    public string FolderID
    {
        get { return _FolderID; }
        set { _FolderID = value; }
    }
    public Document[] AllExistingDocument
    {
        get { return _AllExistingDocument; }
        set { _AllExistingDocument = value; }
    }
    public AddDocumentPart addDocumentpart
    {
        get { return _addDocumentpart; }
        set { _addDocumentpart = value; }
    }
    public string InstanceID
    {
        get { return _InstanceID; }
        set { _InstanceID = value; }
    }

}
