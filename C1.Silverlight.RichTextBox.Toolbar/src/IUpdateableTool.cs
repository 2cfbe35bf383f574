/*
 * Lets C1RichTextTool refresh a tool when its bound editor or that editor's state changes.
 */
namespace C1.Silverlight.RichTextBox
{
  public interface IUpdateableTool
  {
    void Update();
  }
}
