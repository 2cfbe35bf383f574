/*
 * Reads each module's Module.xml from a Modules folder relative to the current directory and
 * orders module names by their declared dependencies. SortModules builds a name-to-dependencies
 * graph, passes it to GraphUtilities for a topological order, and maps that order back to the
 * caller's own names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TorveNor.ServiceLayer.Services.Module;
using TorveNor.Utilities.Data;

namespace RenroNix.Modules
{
	public static class ModulesHelper
	{
		public static string[] GetModuleDependencies(string moduleName)
		{
			var moduleDirectory = Path.Combine(".\\Modules", moduleName);
			var moduleXmlPath = Path.Combine(moduleDirectory, "Module.xml");
			// A module without Module.xml counts as having no dependencies rather than as an
			// error.
			if (!File.Exists(moduleXmlPath))
				return new string[0];
			var moduleInfo = ModuleInfo.Read(moduleXmlPath);
			return moduleInfo.DependsOn;
		}

		public static string[] SortModules(string[] modulesNames)
		{
			if (modulesNames == null)
				throw new ArgumentNullException("modulesNames");
			if (modulesNames.Length == 0)
				return new string[0];
			var graph = new Dictionary<string, HashSet<string>>();
			// A name repeated in the input makes Dictionary.Add throw ArgumentException.
			foreach (var name in modulesNames)
			{
				var moduleDirectory = Path.Combine(".\\Modules", name);
				var moduleXmlPath = Path.Combine(moduleDirectory, "Module.xml");
				if (!File.Exists(moduleXmlPath))
					graph.Add(name, new HashSet<string>());
				else
				{
					var moduleInfo = ModuleInfo.Read(moduleXmlPath);
					graph.Add(name, new HashSet<string>(moduleInfo.DependsOn ?? new string[0]));
				}
			}
			var sortedNames = new HashSet<string>();
			foreach (var name in GraphUtilities.GetTopologicalOrder(graph))
			{
				// Matching ignores case, so the caller's spelling is returned; dependency names
				// not in the input give null and are dropped.
				var moduleName = modulesNames.FirstOrDefault(x => string.Compare(name, x, true) == 0);
				if (moduleName != null && !sortedNames.Contains(moduleName))
					sortedNames.Add(moduleName);
			}
			return sortedNames.ToArray();
		}
	}
}
