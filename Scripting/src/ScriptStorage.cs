/*
 * A persisted, folder-held entity holding a script's id and source, which compiles its own source
 * on demand through a private CompilerHelper. Validation, GetAssembly and GetError each call
 * CompileCode first. As a result, they recompile only after ScriptCode has changed, and otherwise
 * reuse the previous result.
 */
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.Design.Properties;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using System;
using System.Reflection;

namespace Scripting
{
    [ORMEntity]
    [Exportable]
    public class ScriptStorage : AbstractFolderEntity, IValidationSource
    {
        [ORMPrimaryKeyField]
        private string id;

        [ORMField(typeof(TextFieldConverter))]
        private string script;

        [PropertyHidden]
        public string Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }

        [PropertyClassification("Script")]
        [LongTextPropertyEditor(250)]
        public string ScriptCode
        {
            get
            {
                return this.script;
            }
            set
            {
                this.script = value;
            }
        }

        /// <summary>
        /// The helper has no ORM attribute, so compiled output is rebuilt from the stored text in
        /// each new instance.
        /// </summary>
        private CompilerHelper h = new CompilerHelper();

        public virtual ValidationIssue[] GetValidationIssues()
        {
            // A script that fails to compile is reported as a fatal issue on the ScriptCode
            // property.
            h.CompileCode(ScriptCode);
            if (h.error != null)
            {
                return new ValidationIssue[] { new ValidationIssue(this, h.error, "", BreakLevel.Fatal, "ScriptCode") };
            }
            return null;
        }

        public virtual Assembly GetAssembly()
        {
            h.CompileCode(ScriptCode);
            return h.assembly;
        }

        public virtual String GetError()
        {
            h.CompileCode(ScriptCode);
            return h.error;
        }
    }
}
