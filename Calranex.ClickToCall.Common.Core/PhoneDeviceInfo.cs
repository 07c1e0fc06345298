/*
 * Describes one phone device offered to a user; instances sit in ClickToCallSettings.usersPhones
 * and UserPhoneDevices.phones. The parameterless constructor is the one XmlSerializer uses. The
 * other overloads each add one more argument, and the field initializers for alias and emDevice
 * run before any constructor body.
 */
using System;

namespace Calranex.ClickToCall.Common.Core
{
	/// <summary/>
	[Serializable]
	public class PhoneDeviceInfo
	{
		/// <summary/>
		public PhoneDeviceInfo(){}

		/// <summary/>
		public PhoneDeviceInfo(string deviceName,string model,string description)
		{
			// selectedNumber stays null here, and alias keeps its "" initializer.
			this.deviceName=deviceName;
			this.model=model;
			this.description=description;
			this.selected=false;
			this.emDevice=false;
		}

		/// <summary/>
		public PhoneDeviceInfo(string deviceName,string model,string description,bool selected)
		{
			// As in the three-argument overload, selectedNumber stays null and alias stays "".
			this.deviceName=deviceName;
			this.model=model;
			this.description=description;
			this.selected=selected;
			this.emDevice=false;
		}

		/// <summary/>
        public PhoneDeviceInfo(string deviceName,string model,string description,bool selected,string selectedNumber)
		{
			// alias keeps its "" initializer. Only the six- and seven-argument overloads set it.
			this.deviceName=deviceName;
			this.model=model;
			this.description=description;
			this.selected=selected;
            this.selectedNumber = selectedNumber;
			this.emDevice=false;
		}


		/// <summary/>
		public PhoneDeviceInfo(string deviceName,string model,string description,bool selected,string selectedNumber,string alias)
		{
			this.deviceName=deviceName;
			this.model=model;
			this.description=description;
			this.selected=selected;
            this.selectedNumber = selectedNumber;
			this.alias=alias;
            this.emDevice=false;
		}
		
		/// <summary/>
		public PhoneDeviceInfo(string deviceName,string model,string description,bool selected,string selectedNumber,string alias, bool emDevice)
		{
			// This is the only overload that takes emDevice from its argument; every other one
			// forces it to false.
			this.deviceName=deviceName;
			this.model=model;
			this.description=description;
			this.selected=selected;
            this.selectedNumber = selectedNumber;
			this.alias=alias;
            this.emDevice = emDevice;
		}
		
		/// <summary/>
		public string deviceName;

		/// <summary/>
		public string model;

		/// <summary/>
		public string description;

		/// <summary/>
		public bool selected;

		/// <summary/>
        public string selectedNumber;

		/// <summary/>
		public string alias="";
		
		/// <summary/>
		public bool emDevice=false;
	}
}
