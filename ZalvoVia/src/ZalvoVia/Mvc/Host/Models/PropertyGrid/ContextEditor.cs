namespace ZalvoVia.Mvc.Host.Models.PropertyGrid
{
    /// <summary>
    /// What a property grid component hands the portal's view: the editor it opened (the Silverlight client's
    /// ContextEditor control is not part of the web host).
    /// </summary>
    public class ContextEditor
    {
        /// <summary>True when the grid edits an object it was given, false for an object of a type it made.</summary>
        public bool IsObject { get; set; }
        public string DynamicEditingContextId { get; set; }
        public int NodeCount { get; set; }

        /// <summary>Edits the context already registered under this provider id.</summary>
        public void SetContextBuilder(string contextProviderId)
        {
            IsObject = false;
            DynamicEditingContextId = contextProviderId;
        }
    }
}
