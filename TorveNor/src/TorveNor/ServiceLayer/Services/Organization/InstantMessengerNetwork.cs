namespace TorveNor.ServiceLayer.Services.Organization
{
	/// <summary>The network of an instant-messenger address.</summary>
	public enum InstantMessengerNetwork
	{
		IMSkype,
		MSN,
		GoogleTalk,
		IMOther
	}
}
