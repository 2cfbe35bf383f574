/*
 * Carries the action panel type for a mobile view, set through the one-argument constructor or the
 * setter.
 */
namespace ZalvoVia.Mvc.Host.Models
{
    public class MobileActionPanelModel
    {
        public MobileActionPanelModel()
        {
            
        }
        public MobileActionPanelModel(ActionPanelType panelType)
        {
            PanelType = panelType;
        }
        public ActionPanelType PanelType { get; set; }
    }
}
