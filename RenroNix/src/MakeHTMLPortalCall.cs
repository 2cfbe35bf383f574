/*
 * A boot step registered as "Initialize HTML Portal" for the Hosting, Application and Console
 * hosts, in the Middle phase at ordinal 1040. Being IInstanceAware, it carries a settable
 * InstanceType.
 */
using TorveNor.ServiceLayer;
using TorveNor.ServiceLayer.Utilities;
using System;
using TorveNor.ServiceLayer.Services.Portal;
using TorveNor;

namespace RenroNix
{
	public class MakeHTMLPortalCall : IBootInitializable, IInstanceAware
	{
		public void Initialize()
		{
		}

		public int Ordinal
		{
			get
			{
				return 1040;
			}
		}

		public InitializableHost[] Environments
		{
			get
			{
				return new InitializableHost[]{
					InitializableHost.Hosting,
					InitializableHost.Application,
					InitializableHost.Console
				};
			}
		}

		public InitializablePhase Phase
		{
			get
			{
				return InitializablePhase.Middle;
			}
		}

		public string Name
		{
			get { return "Initialize HTML Portal"; }
		}

		public InstanceType InstanceType
		{
			get; set;
		}
	}
}
