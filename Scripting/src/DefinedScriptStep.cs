/*
 * A flow step that invokes the method compiled from a saved script entity, which it references by
 * id rather than holding. It reports the script's compile error as a fatal issue on ScriptCode,
 * and it exports the script entity along with itself.
 */
using TorveNor;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Flow;
using TorveNor.Design.Flow.StepImplementations;
using TorveNor.ServiceLayer.Actions.Common;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.Linq;
using System.Reflection;
using TorveNor.Data.ORMapper;

namespace Scripting
{
    [Writable]
    public class DefinedScriptStep : InvokeMethodStep, IValidationSource, IExportable
    {
        /// <summary>
        /// The persisted link to the script; if no cached script has this id, storage is null and
        /// the step exposes no method.
        /// </summary>
        [WritableValue]
        private string storageId;

        private ScriptStorage storage
        {
            get
            {
                EntityCache<ScriptStorage> cache = EntityCache<ScriptStorage>.GetCache();
                return cache.FindAll(s => s.Id == storageId).FirstOrDefault();
            }
        }

        public DefinedScriptStep() { }

        public DefinedScriptStep(ScriptStorage storage)
        {
            this.storageId = storage.Id;
        }

        public override MethodInfo GetMethodInfo()
        {
            if (storage == null)
                return null;

            if(storage.GetAssembly() == null)
                return null;
            
            
            Type type = storage.GetAssembly().GetType("MethodNamespace.MethodClass");
            // GetMethods returns public members, including those inherited from object; keeping
            // only those declared on MethodClass leaves the script's own first method.
            return type.GetMethods().Where(m => m.DeclaringType == type).FirstOrDefault();

        }

        public override ValidationIssue[] GetValidationIssues()
        {
            if (storage != null && storage.GetError() != null)
            {
                return new ValidationIssue[]{ new ValidationIssue(this, storage.GetError(), "", BreakLevel.Fatal, "ScriptCode") };
            }
            return null;
        }


        public IORMEntity[] GetExportEntities(IORMEntity[] entities)
        {
            if (storage != null)
                return new IORMEntity[] { storage };
            return null;
        }
    }
}
