/*
 * Carries the CCMCIP server, user name and app password taken from ClickToCallSettings. Those
 * fields are XmlIgnore there but serialized here under their own attribute names.
 */
using System;
using System.Xml;
using System.Xml.Serialization;

namespace Calranex.ClickToCall.Common.Core
{
	/// <summary/>
	[Serializable]
	public class UnifiedCredentials
	{
		/// <summary/>
		public UnifiedCredentials()
		{
			// ccmcipServer is left null until Clone sets it.
			appPassword = string.Empty;
			userName = string.Empty;
		}

		/// <summary/>
		public void Clone(ClickToCallSettings settings)
		{
			// Clone copies only the three credential fields. A null settings argument throws
			// NullReferenceException.
			ccmcipServer = settings.ccmcipServer;
			appPassword = settings.appPassword;
			userName  = settings.userName;
		}

		/// <summary/>
		[XmlAttribute("CCMCIPService")]
		public string ccmcipServer;

		/// <summary/>
		[XmlAttribute("USPW")]
		public string appPassword;
		
		/// <summary/>
		[XmlAttribute("USUN")]
		public string userName;

	}
}
