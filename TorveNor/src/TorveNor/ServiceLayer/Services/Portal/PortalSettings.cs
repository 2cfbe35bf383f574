using System.Runtime.Serialization;

namespace TorveNor.ServiceLayer.Services.Portal
{
	/// <summary>Portal-wide settings the client reads.</summary>
	[DataContract]
	public class PortalSettings
	{
		/// <summary>Size of the property editor window; 0 lets the client pick its default.</summary>
		[DataMember] public int DefaultEditorWidth { get; set; }
		[DataMember] public int DefaultEditorHeight { get; set; }
	}
}
