/*
 * Builds trees of ContextProviderNode from a context provider so a property grid can show
 * categories, property values and validation issues. Both builders start at the provider's root
 * nodes when the path is null or empty, and otherwise at the children of that path. They recurse
 * into category nodes with the path extended, keep property nodes, and drop null children,
 * children named "ExtensionData" and any other node kind. The reflection variant reads values
 * straight off the provider's target and runs validation rules on it, while the other asks the
 * provider for values, invalid reasons and editor settings by full path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using ZalvoVia.Mvc.Host.Helpers;
using TorveNor;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;
using TorveNor.ServiceLayer.Services.ContextData;
using TorveNor.ServiceLayer.Services.Folder;
using ZalvoVia.Mvc.Host.Models.PropertyGrid;

namespace ZalvoVia.Mvc.Host.Models
{
    public class Helpers
    {
        public static string GetTypedComponentStyle(object model)
        {
            return string.Empty;
        }
        /// <summary>
        /// Each returned node wraps its kept children, and its own Node is a new ContextRootNode; a
        /// category's result has that Node replaced by the category node once the caller adds it.
        /// </summary>
        public static ContextProviderNode GetDynamicObjectNodes(ReflectionContextProvider provider, string[] path)
        {
            var childrens = path != null && path.Length != 0 ? provider.GetChildrenNodes(path) : provider.GetRootNodes();
            var dynamicObjectNodes = new ContextProviderNode();
            var nodeList = new List<ContextProviderNode>();
            if (childrens != null && childrens.Length > 0)
            {
                // Children are ordered alphabetically by Name, so the output order does not depend
                // on the order the provider returns them in.
                childrens = childrens.OrderBy(p => p.Name).ToArray();
                foreach (var childNode in childrens)
                {
                    if (childNode == null || string.Equals(childNode.Name, "ExtensionData"))
                    {
                        continue;
                    }
                    // The child path is the parent path plus this child's name, so a nested
                    // category is looked up by its full path.
                    var complexName = (path ?? new string[0]).Concat(new[] { childNode.Name }).ToArray();

                    ContextProviderNode node;

                    // The recursive call returns a wrapper whose Node is a ContextRootNode; the
                    // assignment further down swaps that for this category node.
                    if (childNode is ContextCategoryNode)
                        node = GetDynamicObjectNodes(provider, complexName);
                    else if (childNode is ContextPropertyNode)
                    {
                        // The rules run against the whole target, and only issues whose
                        // ReferenceProperty equals this child's name are kept; a null rule result
                        // counts as no issues.
                        var propertyNode = new ContextProviderNode
                        {
                            ValidationIssues = (ValidationEngine.RunRulesOnObject(provider.Target) ?? new ValidationIssue[0]).Where(vi => vi != null && vi.ReferenceProperty == childNode.Name).ToArray()
                        };
                        node = propertyNode;
                        // List properties get no Value. For any other property, the value is read
                        // by reflection from the public property of the same name on the target's
                        // runtime type.
                        if (!(childNode is ContextListPropertyNode))
                        {
                            var prop = provider.Target.GetType().GetProperty(childNode.Name);
                            var childValue = prop.GetValue(provider.Target, null);
                            node.Value = new DataPair("value", childValue);
                        }
                    }
                    else
                    {
                        // Nodes that are neither categories nor properties are left out of the
                        // tree.
                        continue;
                    }

                    node.Node = childNode;
                    nodeList.Add(node);
                }
            }

            dynamicObjectNodes.Children = nodeList.ToArray();
            dynamicObjectNodes.Node = new ContextRootNode();
            return dynamicObjectNodes;
        }
        /// <summary>
        /// Same tree shape as the reflection builder, but children keep the provider's order, and
        /// value, invalid reasons and editor settings are all fetched by the full path (parent path
        /// plus child name).
        /// </summary>
        public static ContextProviderNode GetContextProviderNode(IContextProvider provider, string[] path, bool? canCancel = null)
        {
            var returnNode = new ContextProviderNode();
            var childrens = path != null && path.Length != 0 ? provider.GetChildrenNodes(path) : provider.GetRootNodes();

            var nodeList = new List<ContextProviderNode>();
            if (childrens != null && childrens.Length > 0)
            {
                foreach (var childNode in childrens)
                {
                    if (childNode == null || string.Equals(childNode.Name, "ExtensionData"))
                    {
                        continue;
                    }
                    var complexName = (path ?? new string[0]).Concat(new[] { childNode.Name }).ToArray();

                    ContextProviderNode node;

                    if (childNode is ContextCategoryNode)
                        node = GetContextProviderNode(provider, complexName);
                    else if (childNode is ContextPropertyNode)
                    {
                        // A null editor-configuration dictionary becomes an empty DataPair array
                        // through ToDataPairArray.
                        node = new ContextProviderNode
                        {
                            ValidationIssues = provider.GetInvalidReasons(complexName),
                            EditorConfigurationValues = provider.GetEditorConfigurationValue(complexName).ToDataPairArray()
                        };
                        if (!(childNode is ContextListPropertyNode))
                            node.Value = new DataPair("value", provider.GetValue(complexName));
                    }
                    else
                    {
                        continue;
                    }

                    node.Node = childNode;
                    nodeList.Add(node);
                }
            }

            returnNode.Children = nodeList.ToArray();
            returnNode.Node = new ContextRootNode();
            return returnNode;
        }
    }
    public static class Extenders
    {
        /// <summary>
        /// Each entry becomes a DataPair, with the key as Name and the value as OutputValue; a null
        /// dictionary gives an empty array rather than null.
        /// </summary>
        public static DataPair[] ToDataPairArray(this IDictionary<string, object> data)
        {
            return data == null ? new DataPair[0] : data.Select(p => new DataPair { Name = p.Key, OutputValue = p.Value }).ToArray();
        }
    }
}
