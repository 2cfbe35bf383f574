/*
 * Builds tree nodes for data descriptions fetched from a rule-edit service within a session. A
 * DataDefinitionTreeModel loads the descriptions under its data path and sorts them by SortIndex.
 * Each description becomes either a DataDefinitionNodeModel, which owns a child tree model one
 * path level deeper, or a DataDefinitionLeafNodeModel with a dummy model. Both node types share
 * the base class, which derives a type label and keeps linking flags. Children load only when
 * Initialize is called on a tree model, so the tree is filled one level at a time.
 */
using System;
using System.Collections.Generic;
using ZalvoVia.Mvc.Host.Models.Tree;
using ZalvoVia.Mvc.Host.Tree;
using TorveNor.Design.Flow.Mapping;
using TorveNor.Utilities.Data;
using TorveNor.Design.Flow.Service;
using System.Linq;
using ZalvoVia.Security;

namespace ZalvoVia.Mvc.Host.Models.PropertyGrid {
  public abstract class DataDefinitionNodeModelBase<TModel> : HtmlNodeModelBase<TModel>, IHtmlLinkableNode
      where TModel : IHtmlTreeModel {
    public DataDescription Data { get; private set; }
    public string DataName { get; private set; }

    /// <summary>
    /// data must not be null. DataName becomes the short type name in braces, such as "{Order[]}",
    /// or stays empty when no type name is found. Label prefers DisplayName and falls back to Name.
    /// </summary>
    public DataDefinitionNodeModelBase(TModel model, DataDescription data, string dataPath)
        : base(model) {
      if (data == null) throw new ArgumentNullException("data");
      this.Data = data;
      this.DataPath = dataPath;
      this.DataName = DataDefinitionNodeModel.GetDataName(this.Data);
      if (!string.IsNullOrWhiteSpace(this.DataName)) this.DataName = string.Format("{{{0}}}", DataName);
      this.Label = string.IsNullOrWhiteSpace(Data.DisplayName) ? Data.Name : Data.DisplayName;
    }
    /// <summary>
    /// Gives the same short type name as DataName, but in parentheses and without braces, such as
    /// "(Order[])"; an empty name gives "()".
    /// </summary>
    public string Information {
      get { return string.Format("({0})", DataDefinitionNodeModel.GetDataName(Data)); }
    }
    private bool isLinked = false;
    /// <summary>
    /// A temporary link makes this read true without changing the stored value, so clearing the
    /// temporary flag brings back the earlier state.
    /// </summary>
    public bool IsLinked {
      get { return isTemporaryLinked ? true : isLinked; }
      set {
        if (isLinked == value) return;
        isLinked = value;
      }
    }
    private bool isTarget = false;
    public bool IsTarget {
      get { return isTarget; }
      set {
        if (isTarget == value) return;
        isTarget = value;
      }
    }
    private bool isTemporaryLinked = false;
    /// <summary>
    /// Write-only; its effect is seen only through IsLinked.
    /// </summary>
    public bool IsTemporaryLinked {
      set {
        if (isTemporaryLinked == value) return;
        isTemporaryLinked = value;
      }
    }
    private bool hasLinkedChildren = false;
    public bool HasLinkedChildren {
      get { return hasLinkedChildren; }
      set {
        if (hasLinkedChildren == value) return;
        hasLinkedChildren = value;
      }
    }
    public string[] TemplateChildren {
      get {
        return new[] { "LinkTarget" };
      }
    }
    public string DataPath { get; private set; }
  }
  public sealed class DataDefinitionNodeModel : DataDefinitionNodeModelBase<DataDefinitionTreeModel> {
    public DataDefinitionNodeModel(DataDescription data, string sessionId, string dataPath, DataDescriptionType descriptionType)
        : base(new DataDefinitionTreeModel(sessionId, dataPath, descriptionType), data, dataPath) {
    }
    /// <summary>
    /// Trims an assembly-qualified type name to its simple name. "Models.Order, Models" is cut at
    /// the comma to "Models.Order", then after the last dot to "Order", and becomes "Order[]" when
    /// IsList is set. Null data or a missing type gives an empty string.
    /// </summary>
    internal static string GetDataName(DataDescription data) {
      if (data == null) return string.Empty;
      string typeName = (data.Type == null ? string.Empty : (data.Type.Name ?? string.Empty));
      if (typeName.Contains(',')) typeName = typeName.Substring(0, typeName.IndexOf(','));
      if (typeName.Contains('.')) typeName = typeName.Substring(typeName.LastIndexOf('.') + 1);
      if (data.IsList) typeName += "[]";
      return typeName;
    }
  }
  public sealed class DataDefinitionLeafNodeModel : DataDefinitionNodeModelBase<DummyTreeModel> {
    public DataDefinitionLeafNodeModel(DataDescription data, string dataPath)
        : base(new DummyTreeModel(), data, dataPath) {
    }
  }

  public sealed class DataDefinitionTreeModel : IHtmlTreeAsyncModel, IHtmlTreeModel, IDisposable {
    private string sessionId, dataPath;
    private IHtmlNodeModel[] nodes;
    private DataDescriptionType descriptionType;
    public string DataPath {
      get { return this.dataPath; }
    }
    /// <summary>
    /// sessionId is required and is passed on to every child node's tree model; dataPath may be
    /// empty for the root level.
    /// </summary>
    public DataDefinitionTreeModel(string sessionId, string dataPath, DataDescriptionType descriptionType) {
      if (sessionId == null) throw new ArgumentNullException("sessionId");
      this.sessionId = sessionId;
      this.dataPath = dataPath;
      this.descriptionType = descriptionType;
    }
    public IHtmlNodeModel[] Nodes {
      get { return this.nodes; }
    }
    /// <summary>
    /// Loads only once. IsInitialized turns true only when nodes is set, so a failed load leaves it
    /// false and a later call tries again.
    /// </summary>
    public void Initialize() {
      if (this.IsInitialized) return;
      this.InitializeAsync();
    }
    event EventHandler initialized;
    public event EventHandler Initialized {
      add { this.initialized += value; }
      remove { this.initialized -= value; }
    }
    event EventHandler<HtmlTreeAsyncModelErrorArgs> initializeError;
    public event EventHandler<HtmlTreeAsyncModelErrorArgs> InitializeError {
      add { this.initializeError += value; }
      remove { this.initializeError -= value; }
    }
    public bool IsInitialized {
      get { return !(this.nodes == null); }
    }
    /// <summary>
    /// Runs on the calling thread. Any exception goes to InitializeError subscribers and is
    /// otherwise swallowed, leaving nodes null.
    /// </summary>
    private void InitializeAsync() {
      DataDescription[] dataDescriptions;
      try {
        dataDescriptions = this.GetDataDescriptions();
        if (dataDescriptions == null || dataDescriptions.Length == 0) {
          this.nodes = new IHtmlNodeModel[0];
        } else {
          DataDefinitionTreeModel source = this;
          DataDescription[] array = dataDescriptions.OrderBy<DataDescription, int>(a => a.SortIndex).ToArray<DataDescription>();
          Func<DataDescription, IHtmlNodeModel> selector = (d => {
            // Extends this level's path with a dot, so "Customer" and "Address" give
            // "Customer.Address"; at the root the child name is used alone.
            string dataPath = string.IsNullOrEmpty(this.dataPath) ? d.Name : string.Format("{0}.{1}", this.dataPath, d.Name);
            // Only entries with sub-elements for the tree's readable or writeable mode become
            // expandable nodes; the rest become leaves.
            bool hasSubElements = (descriptionType == DataDescriptionType.readable && d.HasReadableSubElements)
                || (descriptionType == DataDescriptionType.writeable && d.HasWritableSubElements);
            if (hasSubElements) return new DataDefinitionNodeModel(d, sessionId, dataPath, descriptionType);
            return new DataDefinitionLeafNodeModel(d, dataPath);
          });
          source.nodes = array.Select<DataDescription, IHtmlNodeModel>(selector).ToArray<IHtmlNodeModel>();
        }
      } catch (Exception ex) {
        if (this.initializeError != null) this.initializeError(this, new HtmlTreeAsyncModelErrorArgs(ex));
      }
    }
    /// <summary>
    /// Walks from a mapping node up through its parents and puts each name in front. Street under
    /// Address under Customer yields "Customer.Address.Street".
    /// </summary>
    internal static string GetDataPath(IMappingToNode node) {
      if (node == null) return string.Empty;
      string result = string.Empty;
      while (node != null) {
        if (result.Length == 0) result = node.Data.Name;
        else result = node.Data.Name + "." + result;
        node = node.ParentNode;
      }
      return result;
    }
    /// <summary>
    /// Only the readable mode queries the service; any other mode returns an empty array. A blank
    /// path asks for top-level descriptions, and a set path asks for the sub-descriptions of
    /// dataPath.
    /// </summary>
    public DataDescription[] GetDataDescriptions() {
      if (this.descriptionType != DataDescriptionType.readable) return new DataDescription[0];
      RuleEditServiceClient service = new RuleEditServiceClient();
      return string.IsNullOrWhiteSpace(this.dataPath) ? service.GetDataDescriptions(ContextHolder.GetCurrentUserContext(), this.sessionId) : service.GetSubDataDescriptions(ContextHolder.GetCurrentUserContext(), this.sessionId, this.dataPath);
    }
    public void Dispose() {
      this.sessionId = null;
    }
  }
}
