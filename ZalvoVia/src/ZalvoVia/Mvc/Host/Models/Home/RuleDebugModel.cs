using System;

namespace ZalvoVia.Mvc.Host.Models.Home
{
    public class RuleDebugModel
    {
        public RuleDebugModel()
        {
            // Each instance gets a new 32-character hex id with no dashes.
            this.Id = Guid.NewGuid().ToString("N");
        }

        public string Id { get; private set; }

        /// <summary>
        /// The id of the rule being edited.
        /// </summary>
        public string RuleId { get; set; }

        /// <summary>
        /// The session id of the build version of the rule being edited.
        /// </summary>
        public string RuleSessionId { get; set; }
    }
}
