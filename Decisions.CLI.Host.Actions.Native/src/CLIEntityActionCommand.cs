/*
 * Exposes a BaseActionType as an ICommand by resolving its CLI handler class name to a type that
 * implements ICLIEntityAction. The constructor validates the action, resolves and
 * test-instantiates the handler to cache its usage text, and derives the command name. Execute
 * needs a logged-in Global.UserContext and creates a fresh handler for each call. It passes that
 * handler the user context, the action and the selected entity or folder from Global state, in
 * that order, then runs it. A failure at any step is logged and rethrown wrapped in an exception
 * whose message names that step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Decisions.CLI.Host.Utilities;
using Decisions.CLI.UI;
using Decisions.CLI.UI.Interfaces;
using TorveNor;
using TorveNor.Data.ORMapper;
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Services.Folder;
using TorveNor.Utilities;

namespace Decisions.CLI.Host.Actions.Native
{
    /// <summary>
    /// Holds no per-run state: everything Execute needs comes from Global or from the fields set
    /// once in the constructor.
    /// </summary>
    internal class CLIEntityActionCommand : ICommand
    {
        /// <summary>
        /// Resolved once in the constructor and guaranteed there to be non-null and assignable to
        /// ICLIEntityAction, so each later cast succeeds.
        /// </summary>
        private readonly Type _targetClass;
        private readonly string _name;
        private readonly string _usage;
        /// <summary>
        /// The action definition is kept so that each new handler instance can receive it through
        /// SetEntityAction.
        /// </summary>
        private readonly BaseActionType _action;

        private static readonly Log log = new Log(typeof (CLIEntityActionCommand));

        /// <summary>
        /// Throws ArgumentNullException or ArgumentException on bad input, and a plain Exception
        /// when the handler type cannot be found, does not implement the interface, cannot be
        /// created or has a null Name.
        /// </summary>
        public CLIEntityActionCommand(BaseActionType action)
        {
            if (action == null)
                throw new ArgumentNullException("action");
            if (action.Name == null)
                throw new ArgumentException("action has no name", "action");
            if (action.CLIActionHandler == null)
                throw new ArgumentException(string.Format("action '{0}' has no cli handler", action.Name));
            if (action.CLIActionHandler.ClassName == null)
                throw new ArgumentException("CLIActionHandler.ClassName cannot be null", "action");

            Exception ex;

            try
            {
                _targetClass = TypeUtilities.FindTypeByFullName(action.CLIActionHandler.ClassName);
            }
            catch (Exception e)
            {
                ex = e;
                log.LogError(null, ex, string.Format("error looking for cli action class '{0}'", action.CLIActionHandler.ClassName));
                throw new Exception(string.Format("error looking for cli action class '{0}'", action.CLIActionHandler.ClassName), ex);
            }
            // A lookup that returns null instead of throwing is also reported as a missing class.
            if (_targetClass == null)
            {
                log.LogError(null, string.Format("could not find cli action class '{0}'", action.CLIActionHandler.ClassName));
                throw new Exception(string.Format("could not find cli action class '{0}'", action.CLIActionHandler.ClassName));
            }
            if (!typeof(ICLIEntityAction).IsAssignableFrom(_targetClass))
            {
                log.LogError(null, string.Format("cli action class '{0}' does not implements ICLIEntityAction", _targetClass));
                throw new Exception(string.Format("cli action class '{0}' does not implements ICLIEntityAction", _targetClass));
            }

            ICLIEntityAction targetClassInstance;

            try
            {
                // This instance exists only to check Name and read the usage text. It is discarded
                // when the constructor ends, and Activator needs the type to have a public
                // parameterless constructor.
                targetClassInstance = (ICLIEntityAction)Activator.CreateInstance(TargetClass);
            }
            catch (Exception e)
            {
                ex = e;
                log.LogError(null, ex, string.Format("error instanciating action class '{0}'", _targetClass));
                throw new Exception(string.Format("error instanciating action class '{0}'", _targetClass), ex);
            }
            // The handler's Name is only checked for null here; the command name below comes from
            // the action, not from the handler.
            if (targetClassInstance.Name == null)
            {
                log.LogError(null, "the Name of the action is null");
                throw new Exception("the Name of the action is null");
            }

            // Category takes precedence over Name. For example, Category null and Name "Run Flow"
            // gives "runflow", while Category "Data Tools" gives "datatools" whatever the Name is.
            _name = ((action.Category ?? action.Name) ?? "").ToLower().Replace(" ", "");
            log.LogDebug(null, "calling GetUsage for cli action '{0}'", targetClassInstance);
            // A null usage becomes an empty string, so GetUsage never returns null.
            _usage = targetClassInstance.GetUsage() ?? "";
            _action = action;
        }

        public void Execute(Dictionary<string, Argument> args, TextReader input, TextWriter output)
        {
            // This check runs before any handler is created, so an unauthenticated call has no
            // side effects.
            if (Global.UserContext == null)
                throw new Exception("authentication is needed. Please use 'login' command");

            ICLIEntityAction targetClassInstance;

            Exception ex;

            try
            {
                // A new handler is created on every run, so no state from one execution leaks into
                // the next.
                targetClassInstance = (ICLIEntityAction)Activator.CreateInstance(TargetClass);
            }
            catch (Exception e)
            {
                ex = e;
                log.LogError(null, ex, string.Format("error instanciating action class '{0}'", TargetClass));
                throw new Exception(string.Format("error instanciating action class '{0}'", TargetClass), ex);
            }

            log.LogDebug(null, "executing action '{0}' : setting UserContext '{1}'", targetClassInstance, Global.UserContext == null ? "<NULL>" : Global.UserContext.ToString());
            try
            {
                targetClassInstance.SetUserContext(Global.UserContext);
            }
            catch (Exception e)
            {
                ex = e;
                log.LogError(null, ex, "error setting user context");
                throw new Exception("error setting user context", ex);
            }

            log.LogDebug(null, "executing action '{0}' : setting Action", targetClassInstance);
            try
            {
                // The user context and the action are both supplied before the entity id, matching
                // the order the handler receives them in every run.
                targetClassInstance.SetEntityAction(_action);
            }
            catch (Exception e)
            {
                ex = e;
                log.LogError(null, ex, "error setting action");
                throw new Exception("error setting action", ex);
            }

            try
            {
                // A selected entity wins. Otherwise the current folder is used, with the Folder
                // type's full name as the type name. If neither is set, both values passed are
                // null.
                if (Global.CurrentEntity == null)
                {
                    if (Global.CurrentFolder == null)
                    {
                        log.LogDebug(null, "executing action '{0}' : no entity is selected. Setting null entity id and type name", targetClassInstance);
                        targetClassInstance.SetEntityID(null, null);
                    }
                    else
                    {
                        log.LogDebug(null, "executing action '{0}' : currentFolder = '{1}'", targetClassInstance, Global.CurrentFolder.FolderID ?? "<NULL>");
                        targetClassInstance.SetEntityID(Global.CurrentFolder.FolderID, typeof(Folder).FullName);
                    }
                }
                else
                {
                    log.LogDebug(null, "executing action '{0}' : entityId = '{1}', entityTypeName = '{2}'", targetClassInstance, Global.CurrentEntity.Id ?? "<NULL>", Global.CurrentEntity.TypeName ?? "<NULL>");
                    targetClassInstance.SetEntityID(Global.CurrentEntity.Id, Global.CurrentEntity.TypeName);
                }
            }
            catch (Exception e)
            {
                ex = e;
                log.LogError(null, ex, "error setting entity id and typename");
                throw new Exception("error setting entity id and typename", ex);
            }

            log.LogDebug(null, "executing action '{0}' : executing action...", targetClassInstance);
            try
            {
                // The parsed arguments and the input and output streams are handed to the handler
                // unchanged.
                targetClassInstance.Execute(args, input, output);
            }
            catch (Exception e)
            {
                ex = e;
                log.LogError(null, ex, string.Format("error executing action '{0}'", targetClassInstance));
                throw new Exception(string.Format("error executing action '{0}'", targetClassInstance), ex);
            }
        }

        /// <summary>
        /// Returns the text cached at construction; the handler is not asked again.
        /// </summary>
        public string GetUsage()
        {
            return _usage;
        }

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Used by both the constructor and Execute to create handler instances.
        /// </summary>
        public Type TargetClass
        {
            get { return _targetClass; }
        }
    }
}
