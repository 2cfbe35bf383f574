namespace TorveNor
{
    /// <summary>An object that checks itself; <see cref="TorveNor.Design.Properties.ValidationEngine"/> adds its issues to those of its rule attributes.</summary>
    public interface IValidationSource
    {
        ValidationIssue[] GetValidationIssues();
    }
}
