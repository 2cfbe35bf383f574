/*
 * Reflection helpers over data contract attributes. ParseKnownTypes collects, starting from one
 * type, every type reached through its known-type declarations, data-contract base types and
 * data-member properties and fields. The result set doubles as the visited set, so each type is
 * expanded once and cycles end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace ZenreLia.ServicesClients.Utilities
{
	public class DataContractHelper
	{
		public static bool HasDataContractAttribute(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			return type.GetCustomAttributes(typeof(DataContractAttribute), false).Length > 0;
		}

		public static Type[] ParseKnownTypes(Type type)
		{
			if (type == null)
				throw new ArgumentNullException("type");

			HashSet<Type> result = new HashSet<Type>();
			ParseKnownTypes(type, result);

			return result.ToArray();
		}

		/// <summary>
		/// Generic types are neither added nor explored, so a List&lt;Foo&gt; member never leads to
		/// Foo. Enums are added but not explored further.
		/// </summary>
		private static void ParseKnownTypes(Type type, HashSet<Type> result)
		{
			if (type.IsGenericType)
				return;

			result.Add(type);

			if (type.IsEnum)
				return;

			KnownTypeAttribute[] attributes = (KnownTypeAttribute[]) type.GetCustomAttributes(typeof(KnownTypeAttribute), false);

			// With exactly one attribute naming a method, a public static parameterless method of
			// that name is invoked for the type list. Otherwise each attribute's Type is used, and
			// method names are ignored.
			if (attributes.Length == 1 && !string.IsNullOrEmpty(attributes[0].MethodName))
			{
				MethodInfo method = type.GetMethod(attributes[0].MethodName);
				if (method != null && method.IsStatic)
				{
					object obj = method.Invoke(null, new object[0]);
					if (obj != null && obj is IEnumerable<Type>)
					{
						foreach (Type inType in (IEnumerable<Type>)obj)
						{
							// Arrays are unwrapped one level: Foo[] gives Foo, while Foo[][] gives
							// Foo[], which is skipped below.
							Type t = inType.IsArray ? inType.GetElementType() : inType;

							if (t.IsArray)
								continue; // we can't serialize multidimensional arrays anyway

							if(t == typeof(Object))
								continue;

							if (!result.Contains(t))
								ParseKnownTypes(t, result);
						}
					}
				}
			}
			else
			{
				if (attributes.Length > 0)
				{
					foreach (KnownTypeAttribute attributeKnownType in attributes)
					{
						if (attributeKnownType.Type == null)
							continue;

						Type t = attributeKnownType.Type.IsArray ? attributeKnownType.Type.GetElementType() : attributeKnownType.Type;

						if (t == typeof(Object))
							continue;

						if (!result.Contains(t))
							ParseKnownTypes(t, result);
					}
				}
			}

			// A base type is followed only when the base itself carries DataContractAttribute;
			// object is never followed.
			if (type.BaseType != null && type.BaseType != typeof(object))
			{
				if (type.BaseType.GetCustomAttributes(typeof(DataContractAttribute), false).Length > 0)
				{
					if (!result.Contains(type.BaseType))
						ParseKnownTypes(type.BaseType, result);
				}
			}

			// Only public instance properties marked DataMember are followed, object-typed ones
			// excluded, with one level of array unwrapped.
			foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.SetProperty))
			{
				if (property.GetCustomAttributes(typeof(DataMemberAttribute), false).Length > 0 && property.PropertyType != typeof(object))
				{
					Type t = property.PropertyType.IsArray ? property.PropertyType.GetElementType() : property.PropertyType;

					if (!result.Contains(t))
						ParseKnownTypes(t, result);
				}
			}

			// Public instance fields marked DataMember are followed with the same rules as
			// properties.
			foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (field.GetCustomAttributes(typeof(DataMemberAttribute), false).Length > 0 && field.FieldType != typeof(object))
				{
					Type t = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;

					if (!result.Contains(t))
						ParseKnownTypes(t, result);
				}
			}
		}
	}
}
