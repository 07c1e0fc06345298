/*
 * Wraps an array of PhoneDeviceInfo, serialized as an XML Phones list.
 */
using System;
using System.Xml.Serialization;

namespace Calranex.ClickToCall.Common.Core
{
	/// <summary/>
	[Serializable]
	public class UserPhoneDevices
	{
		[XmlArray("Phones")]
		public PhoneDeviceInfo[] phones;
	}	
}
