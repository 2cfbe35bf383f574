/*
 * Turns an action with a web form handler into a CLI command. The constructor checks the action,
 * then stores a command name and the handler's URL. Execute passes that URL and the console
 * streams to UIHelper.LaunchUrl.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Decisions.CLI.UI.Interfaces;
using Decisions.CLI.UI;
using TorveNor.ServiceLayer;
using TorveNor;
using TorveNor.ServiceLayer.Actions;
using TorveNor.ServiceLayer.Actions.Common;
using Decisions.CLI.Host.Utilities;

namespace Decisions.CLI.Host.Actions.Native
{
    class WebFormEntityActionCommand : ICommand
    {
        private static readonly Log log = new Log(typeof(CLIEntityActionCommand));
        private string url;
        private string name;

        public WebFormEntityActionCommand(TorveNor.ServiceLayer.Actions.BaseActionType action)
        {
            // Each check must pass before any field is set, so a half-built command is never
            // created.
            if (action == null) throw new ArgumentNullException("action");
            if (action.Name == null) throw new ArgumentException("action has no name", "action");
            if (action.WebFormActionHandler == null) throw new ArgumentException(String.Format("action '{0}' has no webform handler", action.Name));
            if (action.WebFormActionHandler.Url == null) throw new ArgumentException("WebFormActionHandler.Url cannot be null", "action");
            // Lowercases the name and strips spaces, so "Edit Record" becomes the command name
            // "editrecord".
            this.name = action.Name.ToLower().Replace(" ", "");
            this.url = action.WebFormActionHandler.Url;

        }

        /// <summary>
        /// The parsed arguments are ignored, so every invocation opens the same stored URL.
        /// </summary>
        public void Execute(Dictionary<String, Argument> args, TextReader input, TextWriter output)
        {
            UIHelper.LaunchUrl(url, input, output);
        }

        public string GetUsage()
        {
            // Returns an empty string because the command takes no arguments to describe.
            return String.Empty;
        }

        public string Name
        {
            get { return this.name; }
        }
    }
}
