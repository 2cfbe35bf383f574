/*
 * Holds a component id together with a function parameter of any type.
 */
namespace ZalvoVia.Mvc.Host.Helpers
{
    public class FormDataChangedControls
    {
        private string componentId;
        private object functionParameter;
        public string ComponentId { get { return componentId; } set { componentId = value; } }

        public object FunctionParameter { get { return functionParameter; } set { functionParameter = value; } }
    }
}
