/*
 * Holds one phone's saved settings as an XML-serializable record. Each public field maps to a
 * named XML attribute, and Clone copies every field from another instance into this one.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using Calranex.ClickToCall.Common;
using Calranex.ClickToCall.Common.Core;

namespace Calranex.ClickToCall.ClickToCall.Preferences
{
    [Serializable()]
    internal class PhoneDetails
    {
        [System.Xml.Serialization.XmlAttribute("LineNumber")]
        public string lineNumber;
        [System.Xml.Serialization.XmlAttribute("PhoneType")]
        public string phoneType;
        [System.Xml.Serialization.XmlAttribute("PhoneDescription")]
        public string phoneDescription;
        [System.Xml.Serialization.XmlAttribute("DeviceName")]
        public string deviceName;
        [System.Xml.Serialization.XmlAttribute("SoftPhoneSelection")]
        public bool softPhoneSelection;
        /// <summary>
        /// The XML attribute name comes from this attribute, not the field name, so renaming the
        /// field keeps the saved XML format.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("ControlledSelection")]
        public bool controlledPhone;
        [System.Xml.Serialization.XmlAttribute("AliasName")]
        public string phoneAlias;
        [System.Xml.Serialization.XmlAttribute("EMDevice")]
        public bool emDevice;

        /// <summary>
        /// phoneAlias is not set here, so it stays null on a new instance.
        /// </summary>
        public PhoneDetails()
        {
            lineNumber = string.Empty;
            phoneType = string.Empty;
            phoneDescription = string.Empty;
            deviceName = string.Empty;
            softPhoneSelection = false;
            controlledPhone = false;
            emDevice = false;
        }
        /// <summary>
        /// Overwrites this instance in place rather than returning a new object. It copies all
        /// eight fields, including phoneAlias.
        /// </summary>
        public void Clone(PhoneDetails phone)
        {
            this.lineNumber = phone.lineNumber;
            this.phoneType = phone.phoneType;
            this.phoneDescription = phone.phoneDescription;
            this.deviceName = phone.deviceName;
            this.softPhoneSelection = phone.softPhoneSelection;
            this.controlledPhone = phone.controlledPhone;
            this.phoneAlias = phone.phoneAlias;
            this.emDevice = phone.emDevice;
        }
    }
}
