/*
 * Offers saved scripts as rule steps, limited to scripts whose compiled method returns bool and
 * takes the anchor data's type as its first parameter. GetRootCategories shows Scripting only when
 * at least one script qualifies. GetStepsInformation lists each qualifying script under an id made
 * of the SCRIPT: prefix plus the script id. CreateStep turns such an id back into a
 * DefinedScriptRuleStep. Subcategories and search always return empty arrays.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.CoreRuleSteps;
using TorveNor.Design.Flow.Mapping;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TorveNor.Design.Flow.StepImplementations;

namespace Scripting
{
    public class ScriptRuleEntityFactory : IRuleStepFactory
    {

        public string[] GetRootCategories(string flowId, DataDescription anchorData, string folderId)
        {
            bool shouldDisplayScripts = false;

            // The loop visits every cached script without stopping early; a single match is enough
            // to show the category.
            foreach (ScriptStorage storage in EntityCache<ScriptStorage>.GetCache().AllEntities)
            {
                if (storage.GetAssembly() != null)
                {
                    Type type = storage.GetAssembly().GetType("MethodNamespace.MethodClass");
                    MethodInfo method = type.GetMethods().Where(m => m.DeclaringType == type).FirstOrDefault();
                    // A bool Check(Order o) script qualifies only when the anchor type name equals
                    // Order's full name; a void method, or one with no parameters, never
                    // qualifies.
                    if (method != null && method.ReturnType == typeof(bool) && method.GetParameters().Length > 0 && method.GetParameters()[0].ParameterType.FullName == anchorData.Type.GetTypeName())
                        shouldDisplayScripts = true;
                }
            }

            if (!shouldDisplayScripts)
                return new string[] { };

            return new string[] { "Scripting" };
        }

        public string[] GetSubCategories(string[] nodes, string flowId, DataDescription anchorData, string folderId)
        {
            return new string[] { };
        }

        public FlowStepToolboxInformation[] GetStepsInformation(string[] nodes, string flowId, DataDescription anchorData, string folderId)
        {
            // Steps exist only at the one-level path Scripting; any other path yields an empty
            // array.
            if (nodes.Length == 1 && nodes[0] == "Scripting")
            {
                List<FlowStepToolboxInformation> steps = new List<FlowStepToolboxInformation>();

                foreach (ScriptStorage storage in EntityCache<ScriptStorage>.GetCache().AllEntities)
                {
                    if (storage.GetAssembly() != null)
                    {
                        Type type = storage.GetAssembly().GetType("MethodNamespace.MethodClass");
                        MethodInfo method = type.GetMethods().Where(m => m.DeclaringType == type).FirstOrDefault();
                        if (method != null && method.ReturnType == typeof(bool) && method.GetParameters().Length > 0 && method.GetParameters()[0].ParameterType.FullName == anchorData.Type.GetTypeName())
                            steps.Add(new FlowStepToolboxInformation(storage.EntityName, new string[] { "Scripting" }, "SCRIPT:" + storage.Id));
                    }
                }

                return steps.ToArray();
            }

            return new FlowStepToolboxInformation[0];
        }

        public IRuleStep CreateStep(string[] nodes, DataDescription anchorData, string stepId)
        {
            if (!stepId.StartsWith("SCRIPT:"))
                return null;

            EntityCache<ScriptStorage> cache = EntityCache<ScriptStorage>.GetCache();
            // The prefixed id is rebuilt for each cached script, so an id for a script that is no
            // longer cached gives null.
            ScriptStorage storage = cache.FindAll(s => "SCRIPT:" + s.Id == stepId).FirstOrDefault();

            if (storage == null)
                return null;

            return new DefinedScriptRuleStep(storage);
        }


        public FlowStepToolboxInformation[] SearchSteps(string flowId, string folderId, string searchString, int maxRecords)
        {
            return new FlowStepToolboxInformation[0];
        }
    }
}
