/*
 * Validates an editor for a dialog result, returning an array of strings.
 */
namespace Decisions.Silverlight.UI.Dialogs
{
    public interface IValidableEditor
    {
        string[] Validate(bool? dialogResult);
    }
}
