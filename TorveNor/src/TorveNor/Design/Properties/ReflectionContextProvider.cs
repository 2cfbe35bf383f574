using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace TorveNor.Design.Properties
{
	/// <summary>
	/// An object edited in place: its categories and properties are read from the [PropertyClassification] of its
	/// public properties ([PropertyHidden] ones left out), its issues from its validation rules.
	/// </summary>
	public class ReflectionContextProvider : IContextProvider
	{
		readonly object target;

		public ReflectionContextProvider(object target)
		{
			this.target = target;
		}

		public event ContextProviderEventHandler NodeChanged;
		public event ContextProviderEditCompleteEventHandler AfterEditComplete;

		public bool IsAsync => false;

		IEnumerable<Tuple<PropertyInfo, PropertyClassificationAttribute>> Properties =>
			target == null ? Enumerable.Empty<Tuple<PropertyInfo, PropertyClassificationAttribute>>() :
			target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(PropertyHiddenAttribute), true))
				.Select(p => Tuple.Create(p, (PropertyClassificationAttribute)p.GetCustomAttributes(typeof(PropertyClassificationAttribute), true).FirstOrDefault()))
				.Where(t => t.Item2 != null);

		public ContextNode[] GetRootNodes() => GetChildrenNodes(new string[0]);

		/// <summary>The categories and properties directly under the category path.</summary>
		public ContextNode[] GetChildrenNodes(string[] path)
		{
			path = path ?? new string[0];
			var nodes = new List<ContextNode>();
			foreach (var property in Properties)
			{
				var categories = property.Item2.Categories ?? new string[0];
				if (categories.Length < path.Length || !categories.Take(path.Length).SequenceEqual(path)) continue;
				if (categories.Length == path.Length)
				{
					var editor = (PropertyEditorAttribute)property.Item1.GetCustomAttributes(typeof(PropertyEditorAttribute), true).FirstOrDefault();
					nodes.Add(new ContextPropertyNode
					{
						Name = property.Item1.Name,
						DisplayLabel = property.Item2.Name ?? property.Item1.Name,
						Index = property.Item2.Order,
						EditorClassName = editor != null ? editor.EditorTypeName : property.Item1.PropertyType.FullName
					});
				}
				else
				{
					string category = categories[path.Length];
					var existing = nodes.OfType<ContextCategoryNode>().FirstOrDefault(n => n.Name == category);
					if (existing == null) nodes.Add(new ContextCategoryNode { Name = category, Index = property.Item2.Order });
					else existing.Index = Math.Min(existing.Index, property.Item2.Order);
				}
			}
			return nodes.OrderBy(n => n.Index).ThenBy(n => n.Name).ToArray();
		}

		public ValidationIssue[] GetInvalidReasons() => target == null ? new ValidationIssue[0] : ValidationEngine.RunRulesOnObject(target);

		public ObjectEditorInformation GetObjectEditors() => new ObjectEditorInformation { Editors = new EditorInformation[0] };

		public IContextProvider CreateContextForProperty(string[] path)
		{
			var value = ValueAt(path);
			return value == null ? null : new ReflectionContextProvider(value);
		}

		public IContextProvider CreateContextForProperty(string[] path, int index)
		{
			var list = ValueAt(path) as IList;
			return list == null || index < 0 || index >= list.Count || list[index] == null ? null : new ReflectionContextProvider(list[index]);
		}

		/// <summary>The value of the named setting on the property's attributes (for instance its editor attribute).</summary>
		public object GetEditorConfigurationValue(string[] path, string key)
		{
			var property = PropertyAt(path);
			if (property == null) return null;
			foreach (var attribute in property.GetCustomAttributes(true))
			{
				var setting = attribute.GetType().GetProperty(key, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (setting != null) return setting.GetValue(attribute, null);
			}
			return null;
		}

		public object GetValue(string[] path) => ValueAt(path);

		/// <summary>Sets the property and tells listeners that its node changed.</summary>
		public void SetValue(string[] path, object value)
		{
			var property = PropertyAt(path);
			if (property == null || !property.CanWrite) return;
			property.SetValue(target, value, null);
			if (NodeChanged != null)
				NodeChanged(this, new ContextProviderEventArgs(path, GetChildrenNodes(path.Take(path.Length - 1).ToArray()).FirstOrDefault(n => n.Name == property.Name)));
		}

		public void EditComplete(EditCompleteType result)
		{
			if (AfterEditComplete != null)
				AfterEditComplete(this, new ContextProviderEditCompleteEventArgs(result));
		}

		PropertyInfo PropertyAt(string[] path)
		{
			string name = path != null && path.Length > 0 ? path[path.Length - 1] : null;
			return name == null || target == null ? null : target.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
		}

		object ValueAt(string[] path)
		{
			var property = PropertyAt(path);
			return property == null ? null : property.GetValue(target, null);
		}
	}
}
