/*
 * Contract for components told of form data changes at given data paths.
 */
namespace Decisions.Silverlight.UI.Core
{
    public interface IDataDependentComponent
    {
        void FormDataChanged(string[] dataPaths);
        bool RunFormDataChanged { get; set; }
        object FormDataChangedParameter { get; set; }
        DataDependentComponentHelper Data { get; set; }
    }
}
