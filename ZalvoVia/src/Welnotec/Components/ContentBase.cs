/*
 * Declares an empty abstract generic base over SilverFormComponentBase; no member here uses T.
 */
using Decisions.Silverlight.UI.Forms;
using TorveNor.Design.Properties;
using TorveNor.Design.ConfigurationStorage.Attributes;
using TorveNor.Design.Properties.Attributes;
using TorveNor.ServiceLayer.Services.ConfigurationStorage;

namespace Welnotec.Components
{
	public abstract class ContentBase<T>: SilverFormComponentBase
	{
	}
}
