/*
 * Scans an assembly for step classes, turns each marked type into an AutoRegisteredElement keyed
 * by its full type name, and stores them one by one through the ORM.
 */
using System;
using System.Linq;
using System.Reflection;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow;

namespace TorveNor.Design
{
    /// <summary>Registers the flow step classes of an assembly (those marked [AutoRegisterStep] or [AutoRegisterAgentFlowElementStep]).</summary>
    public static class AutoRegisterElementHelper
    {
        /// <summary>Stores (or updates) one row per marked class.</summary>
        public static void Process(Assembly assembly)
        {
            ORM<AutoRegisteredElement> orm = new ORM<AutoRegisteredElement>();
            string assemblyName = assembly.GetName().Name;
            Type[] types;
            // If some types fail to load, the ones that did load are still processed, rather than
            // the whole assembly being skipped.
            try { types = assembly.GetTypes(); }
            catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
            // Unmarked types give null and are dropped before storing.
            foreach (AutoRegisteredElement element in types.Select(t => Create(t, assemblyName)).Where(e => e != null))
                orm.Store(element);
        }

        private static AutoRegisteredElement Create(Type type, string assemblyName)
        {
            // The step attribute is checked first, so a type marked with both becomes a plain step
            // with IsAgentStep false; inherited attributes are not looked at.
            AutoRegisterStepAttribute step = (AutoRegisterStepAttribute)type.GetCustomAttributes(typeof(AutoRegisterStepAttribute), false).FirstOrDefault();
            if (step != null)
                return new AutoRegisteredElement { Id = type.FullName, EntityName = step.Name, Categories = step.Categories, AssemblyName = assemblyName };
            AutoRegisterAgentFlowElementStepAttribute agentStep = (AutoRegisterAgentFlowElementStepAttribute)type.GetCustomAttributes(typeof(AutoRegisterAgentFlowElementStepAttribute), false).FirstOrDefault();
            if (agentStep != null)
                return new AutoRegisteredElement { Id = type.FullName, EntityName = agentStep.Name, Categories = agentStep.Categories, AssemblyName = assemblyName, IsAgentStep = true };
            return null;
        }
    }
}
