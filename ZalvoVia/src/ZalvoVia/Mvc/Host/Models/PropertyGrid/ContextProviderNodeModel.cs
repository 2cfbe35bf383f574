/*
 * Holds a property-grid node snapshot with its path and editing context, plus editor display
 * settings. It also adds a Navigate extension that walks a node tree by child names.
 */
using System.Linq;
using System.Runtime.Serialization;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Actions.Common;

namespace ZalvoVia.Mvc.Host.Models.PropertyGrid {
  [DataContract]
  public class ContextProviderNodeModel {
    [DataMember]
    public ContextProviderNode ContextProviderNode { get; set; }
    [DataMember]
    public string[] Path { get; set; }
    [DataMember]
    public string EditingContextID { get; set; }
    /// <summary>
    /// The defaults are a 30 percent label column and inline editors. These two settings have no
    /// DataMember, so a data-contract serializer leaves them out.
    /// </summary>
    public ContextProviderNodeModel() {
      this.FormModeLabelWidthPercent = 30;
      this.EditorType = PropertyEditorType.Inline;
    }
    public PropertyEditorType EditorType { get; set; }
    public byte FormModeLabelWidthPercent { get; set; }
  }
  public static class Extensions {
    /// <summary>
    /// Resolves one path segment per call and recurses on the rest. For ["A","B"] it finds root's
    /// child named A, then A's child named B. An empty or null path returns root; a null root or a
    /// missing segment yields null.
    /// </summary>
    public static ContextProviderNode Navigate(this ContextProviderNode root, string[] path) {
      if (path == null || path.Length == 0) return root;
      if (root == null) return null;
      ContextProviderNode node = (root.Children ?? new ContextProviderNode[0]).FirstOrDefault(c => c != null && c.Node != null && c.Node.Name == path[0]);
      if (node == null) return null;
      return node.Navigate(path.Skip(1).ToArray());
    }
  }
}
