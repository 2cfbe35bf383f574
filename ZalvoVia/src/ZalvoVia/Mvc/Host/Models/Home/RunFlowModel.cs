/*
 * Model for running a flow, built only through the sized base constructor and adding the flow id
 * and a restart-on-complete flag.
 */
namespace ZalvoVia.MVC.Host.Models.Home
{
    public class RunFlowModel : OpenElementRegistrationModel
    {
        public RunFlowModel(string sizeX, string sizeY) : base(sizeX, sizeY)
        {
        }

        public bool AutoRestartOnComplete { get; set; }
        public string FlowId { get; set; }
    }
}
