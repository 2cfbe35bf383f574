/*
 * Carries a data object with an output data name and a dynamic editing context id, as three
 * independent settable properties with no checks.
 */
using System.Web;
using ZalvoVia.Mvc.Host.Areas.HtmlPage.Controllers;

namespace ZalvoVia.Mvc.Host.Areas.HtmlPage.Models
{
    public class PropertyGridDynamicObject
    {
        /// <summary>
        /// Typed as object, so any value, including null, can be stored, and readers must cast it
        /// back themselves.
        /// </summary>
        private object _dataObject;
        private string _outputDataName;
        private string _dynamicEditingContextId;
 
        public object DataObject
        {
            get { return _dataObject; }
            set { _dataObject = value; }
        }
 
        public string OutputDataName
        {
            get { return _outputDataName; }
            set { _outputDataName = value; }
        }

        public string DynamicEditingContextId
        {
            get { return _dynamicEditingContextId; }
            set { _dynamicEditingContextId = value; }
        }
    }
}
