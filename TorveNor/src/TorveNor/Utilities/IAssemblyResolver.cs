namespace TorveNor.Utilities
{
	/// <summary>Resolves the assemblies an application loads on demand.</summary>
	public interface IAssemblyResolver
	{
	}
}
