namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>What a phone number is for.</summary>
	public enum PhoneType
	{
		Phone,
		Pager,
		Fax
	}
}
