namespace TorveNor.Design.Properties
{
    /// <summary>How <see cref="SelectStringEditorAttribute"/> offers its values; the parts' copies use several spellings.</summary>
    public enum SelectStringEditorType
    {
        Dropdown,
        DropDown = Dropdown,
        ComboBox = Dropdown,
        DropdownList,
        List = DropdownList,
        TextBox,
        StringOnly = TextBox,
        TextAndValue,
        instanceMethodReturningStringArray
    }
}
