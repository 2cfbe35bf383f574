/*
 * Supplies the flow toolbox with a fixed Integration, then Scripting, category path and one entry
 * for each saved script that compiles, keyed by SCRIPT: plus the script id. CreateStep maps such a
 * key back to the cached script and wraps it in a DefinedScriptStep. Search, data-description and
 * favorite queries always return empty arrays.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Flow;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Scripting
{
    public class ScriptStepFactory : IFlowEntityFactory
    {
        

        public string[] GetRootCategories(string flowId, string folderId)
        {
            return new string[] { "Integration" };
        }

        public string[] GetSubCategories(string[] nodes, string flowId, string folderId)
        {
            // Scripting is offered only beneath the single node Integration.
            if (nodes.Length == 1 && nodes[0] == "Integration")
                return new string[] { "Scripting" };
                
            return new string[0];
        }

        public FlowStepToolboxInformation[] GetStepsInformation(string[] nodes, string flowId, string folderId)
        {
            // No signature check is made here: any script with an assembly is listed, whatever its
            // return or parameter types.
            if (nodes.Length == 2 && nodes[0] == "Integration" && nodes[1] == "Scripting")
            {
                List<FlowStepToolboxInformation> steps = new List<FlowStepToolboxInformation>();

                foreach (ScriptStorage storage in EntityCache<ScriptStorage>.GetCache().AllEntities)
                {
                    if (storage.GetAssembly() != null)
                    {
                        steps.Add(new FlowStepToolboxInformation(storage.EntityName, new string[] { "Integration", "Scripting" }, "SCRIPT:" + storage.Id));
                    }
                }

                return steps.ToArray();

            }

            return new FlowStepToolboxInformation[0];
        }

        public IFlowEntity CreateStep(string[] nodes, string stepId)
        {
            // An id without the prefix gives null, as does a prefixed id whose script is no longer
            // in the cache.
            if (!stepId.StartsWith("SCRIPT:"))
                return null;

            EntityCache<ScriptStorage> cache = EntityCache<ScriptStorage>.GetCache();
            ScriptStorage storage = cache.FindAll(s => "SCRIPT:" + s.Id == stepId).FirstOrDefault();

            if(storage == null)
                return null;

            return new DefinedScriptStep(storage);
        }

        public FlowStepToolboxInformation[] SearchSteps(string flowId, string folderId, string searchString, int maxRecords)
        {
            return new FlowStepToolboxInformation[0];
        }

        public FlowStepToolboxInformation[] GetStepsInformationForDataDescription(TorveNor.Design.Flow.Mapping.DataDescription dataDescription, string flowId, string folderId)
        {
            return new FlowStepToolboxInformation[0];
        }

        public FlowStepToolboxInformation[] GetFavoriteSteps(string flowId, string folderId)
        {
            return new FlowStepToolboxInformation[0];
        }
    }
}
