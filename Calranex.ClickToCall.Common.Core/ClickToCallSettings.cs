/*
 * Holds the click-to-call client configuration, mostly as strings, mapped to XML attributes for
 * XmlSerializer. Fields marked XmlIgnore (ccmcipServer, appPassword, userName, decodedAppPassword)
 * never reach that XML; UnifiedCredentials copies the first three into its own serializable form.
 * The constructor seeds defaults from IClickToCall constants. Clone overwrites this instance field
 * by field from another one.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

namespace Calranex.ClickToCall.Common.Core
{
	/// <summary/>
	[Serializable]
	public class ClickToCallSettings
	{
		/// <summary/>
		public ClickToCallSettings()
		{
            // Ports and ringtone lengths are kept as text, so every reader has to parse them back
            // into numbers.
            ipcPort = IClickToCall.DefaultIpcPort.ToString();
			ccmServer = string.Empty;
            ccmPort = IClickToCall.DefaultCCMPort.ToString();
            // XmlSerializer builds instances through this parameterless constructor. XmlIgnore
            // fields therefore come back as these empty strings after deserialization, not as
            // whatever values were set before saving.
            ccmcipServer = string.Empty;
            // These flags are the string "true" rather than a bool, so they serialize as attribute
            // text and must be compared or parsed as strings.
            changeCCM = "true";
            changeCCMCIP = "true";
			appPassword = string.Empty;
			userName = string.Empty;
			deviceName = string.Empty;
			lineNumber = string.Empty;
            lines = string.Empty;
            phoneType = string.Empty;
            phoneDescription = string.Empty;
			emDevice = false;
			// emDevice and EMUser are separate flags, each mapped to its own attribute (EMDevice
			// and EMUser).
			EMUser = false;
            phones = string.Empty;
            culture = IClickToCall_Culture.DEFAULT;
            maxRingtoneLength = IClickToCall.DefaultMaxRingtoneLength.ToString();
            minRingtoneLength = IClickToCall.DefaultMinRingtoneLength.ToString();
			softPhoneDeviceName = string.Empty;
            softPhoneLineNumber = string.Empty;
            softPhoneLines = string.Empty;
            softPhoneType = string.Empty;
            softPhoneDescription = string.Empty;
            deskPhoneDeviceName = string.Empty;
            deskPhoneLineNumber = string.Empty;
            deskPhoneLines = string.Empty;
            deskPhoneType = string.Empty;
            deskPhoneDescription = string.Empty;
            decodedAppPassword = string.Empty;
			// Items in this list must be PhoneDeviceInfo, the only item type declared for the
			// UsersPhones array; XmlSerializer throws on serialization if any other type is in it.
			// unsupportedPhones, outsideLine and internationalPrefix are not set here, so they
			// stay null until assigned or deserialized.
			usersPhones = new ArrayList();
		}

		/// <summary/>
		public void Clone(ClickToCallSettings settings)
		{
			// Clone copies into the existing object instead of returning a new one. A null
			// settings argument throws NullReferenceException on this first read.
			ipcPort = settings.ipcPort;
			ccmServer = settings.ccmServer;
            ccmPort = settings.ccmPort;
            ccmcipServer = settings.ccmcipServer;
            changeCCM = settings.changeCCM;
            changeCCMCIP = settings.changeCCMCIP;
            userName = settings.userName;
			emDevice = settings.emDevice;
            appPassword = settings.appPassword;
            decodedAppPassword = settings.decodedAppPassword;
			deviceName = settings.deviceName;
            lineNumber = settings.lineNumber;
            lines = settings.lines;
            phoneType = settings.phoneType;
            phoneDescription = settings.phoneDescription;
            phones = settings.phones;
            culture = settings.culture;
            maxRingtoneLength = settings.maxRingtoneLength;
            minRingtoneLength = settings.minRingtoneLength;
			EMUser = settings.EMUser;
			softPhoneDeviceName = settings.softPhoneDeviceName;
            softPhoneLineNumber = settings.softPhoneLineNumber;
            softPhoneLines = settings.softPhoneLines;
            softPhoneType = settings.softPhoneType;
            softPhoneDescription = settings.softPhoneDescription;
            deskPhoneDeviceName = settings.deskPhoneDeviceName;
            deskPhoneLineNumber = settings.deskPhoneLineNumber;
            deskPhoneLines = settings.deskPhoneLines;
            deskPhoneType = settings.deskPhoneType;
            deskPhoneDescription = settings.deskPhoneDescription;
            // The two ArrayList fields are assigned by reference, so after Clone both objects
            // share the same lists, and adding to one shows up in the other.
            unsupportedPhones = settings.unsupportedPhones;
            outsideLine = settings.outsideLine;
            internationalPrefix = settings.internationalPrefix;
            usersPhones = settings.usersPhones;
            // These two bools serialize under the attribute names IsDialRuleConfigured and
            // IsDialRuleConfigurable, which differ from the field names.
            isDialingCodeConfigured = settings.isDialingCodeConfigured;
            isDialingCodeConfigurable = settings.isDialingCodeConfigurable; 
		}

		/// <summary/>
		[XmlAttribute("IpcPort")]
		public string ipcPort;

		/// <summary/>
		[XmlAttribute("CCMServer")]
		public string ccmServer;
       
        /// <summary/>
        [XmlAttribute("CCMPort")]
        public string ccmPort;

        /// <summary/>
        [XmlIgnore]
        public string ccmcipServer;

        /// <summary/>
        [XmlAttribute("ChangeCCM")]
        public string changeCCM;

        /// <summary/>
        [XmlAttribute("ChangeCCMCIP")]
        public string changeCCMCIP;

		/// <summary/>
		[XmlIgnore]
		public string appPassword;
		
		/// <summary/>
		[XmlIgnore]
		public string userName;
		
		/// <summary/>
		[XmlAttribute("DeviceName")]
		public string deviceName;

		/// <summary/>
		[XmlAttribute("LineNumber")]
		public string lineNumber;
		
		/// <summary/>
		[XmlAttribute("EMDevice")]
		public bool emDevice;
       
        /// <summary/>
        [XmlAttribute("Lines")]
        public string lines;

       /// <summary/>
        [XmlAttribute("PhoneType")]
        public string phoneType;

       /// <summary/>
        [XmlAttribute("PhoneDescription")]
        public string phoneDescription;

       /// <summary/>
		[XmlAttribute("Phones")]
		public string phones;
		
		/// <summary/>
		[XmlAttribute("Culture")]
		public string culture;

		/// <summary/>
		[XmlAttribute("MaxRingtoneLength")]
		public string maxRingtoneLength;

		/// <summary/>
		[XmlAttribute("MinRingtoneLength")]
		public string minRingtoneLength;

		/// <summary/>
		[XmlAttribute("SoftPhoneDeviceName")]
		public string softPhoneDeviceName;

		/// <summary/>
        [XmlAttribute("SoftPhoneLineNumber")]
        public string softPhoneLineNumber;

		/// <summary/>
        [XmlAttribute("SoftPhoneLines")]
        public string softPhoneLines;

		/// <summary/>
        [XmlAttribute("SoftPhoneType")]
        public string softPhoneType;

		/// <summary/>
        [XmlAttribute("SoftPhoneDescription")]
        public string softPhoneDescription;

		/// <summary/>
		[XmlAttribute("DeskPhoneDeviceName")]
		public string deskPhoneDeviceName;

		/// <summary/>
        [XmlAttribute("DeskPhoneLineNumber")]
        public string deskPhoneLineNumber;

		/// <summary/>
        [XmlAttribute("DeskPhoneLines")]
        public string deskPhoneLines;

		/// <summary/>
        [XmlAttribute("DeskPhoneType")]
        public string deskPhoneType;

		/// <summary/>
		[XmlAttribute("EMUser")]
		public bool EMUser;
		
		/// <summary/>
        [XmlAttribute("DeskPhoneDescription")]
        public string deskPhoneDescription;

		/// <summary/>
		[XmlAttribute("OutsideLine")]
		public string outsideLine;

        /// <summary/>
        [XmlIgnore]
        public string decodedAppPassword;

		/// <summary/>
		[XmlAttribute("InternationalPrefix")]
		public string internationalPrefix ;

		/// <summary/>
		[XmlArray("UsersPhones")]
		[XmlArrayItem("UsersPhone",typeof(PhoneDeviceInfo))]
		public ArrayList usersPhones ;

        /// <summary/>
        [XmlAttribute("IsDialRuleConfigured")]
        public bool isDialingCodeConfigured;

        /// <summary/>
        [XmlAttribute("IsDialRuleConfigurable")]
        public bool isDialingCodeConfigurable;

        /// <summary/>
        [XmlArray("UnsupportedPhones")]
        [XmlArrayItem("UnsupportedPhone", typeof(UnsupportedPhone))]
        public ArrayList unsupportedPhones;
	}
}
