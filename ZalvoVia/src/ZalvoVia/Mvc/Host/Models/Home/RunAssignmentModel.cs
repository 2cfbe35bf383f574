/*
 * Model for running an assignment, adding the assignment id, an action name, login-link and guest
 * flags, and the list of available actions.
 */
using TorveNor.ServiceLayer.Actions;
using System.Collections.Generic;

namespace ZalvoVia.MVC.Host.Models.Home
{
    public class RunAssignmentModel : OpenElementRegistrationModel
    {
        public string AssignmentId { get; set; }
        public string ActionUniqueName { get; set; }
        public bool ShowLoginAsLink { get; set; }
        public bool IsAssignedToGuest { get; set; }

        public List<ActionHeader> AssignmentActions { get; set; }

        public RunAssignmentModel()
        {
        }

        /// <summary>
        /// Only this constructor creates the empty action list; the parameterless one leaves
        /// AssignmentActions null.
        /// </summary>
        public RunAssignmentModel(string sizeX, string sizeY) : base(sizeX, sizeY)
        {
            this.AssignmentActions = new List<ActionHeader>();
        }
    }
}
