namespace TorveNor.ServiceLayer.Services.ConfigurationStorage
{
	/// <summary>A registered designed element (flow, form, rule...) as the designers receive it.</summary>
	public class ElementRegistration
	{
	}
}
