namespace TorveNor.Design.Properties
{
    /// <summary>The member an editor is opened for, handed to <see cref="PropertyEditorDataProviderAttribute.GetEditorData"/>.</summary>
    public class MemberInformation
    {
    }
}
