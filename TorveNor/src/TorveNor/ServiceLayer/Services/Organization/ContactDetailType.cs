namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>The kinds of contact detail a contact editor can add.</summary>
	public enum ContactDetailType
	{
		Phone,
		Pager,
		Fax,
		Email,
		IMSkype,
		MSN,
		GoogleTalk,
		IMOther
	}
}
