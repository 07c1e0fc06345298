/*
 * A hand-built typed DataSet with one table, PhoneDevice, whose seven columns hold a phone's type,
 * number, name, selection flag, device name, alias and an EMDevice flag. The table overrides
 * GetRowType and NewRowFromBuilder so that every row it creates is a PhoneDeviceRow, which gives
 * typed properties over those columns. AddPhoneDeviceRow builds a row and appends it in one call.
 */
using System;
using System.Data;

namespace Calranex.ClickToCall.ClickToCall.Preferences
{
    /// <summary>
    /// The typed data set behind the Preferences phone grid: one PhoneDevice row per phone line.
    /// </summary>
    public class PhoneList : DataSet
    {
        private readonly PhoneDeviceDataTable phoneDevice = new PhoneDeviceDataTable();

        public PhoneList()
        {
            DataSetName = "PhoneList";
            // Adding the table to Tables ties it to this set, so operations on the set see it.
            Tables.Add(phoneDevice);
        }

        public PhoneDeviceDataTable PhoneDevice
        {
            get { return phoneDevice; }
        }

        public class PhoneDeviceDataTable : DataTable
        {
            /// <summary>
            /// PhoneDeviceRow uses these column names as string keys, so the two must stay in step.
            /// </summary>
            public PhoneDeviceDataTable() : base("PhoneDevice")
            {
                Columns.Add("PhoneType", typeof(string));
                Columns.Add("PhoneNumber", typeof(string));
                Columns.Add("PhoneName", typeof(string));
                Columns.Add("Selected", typeof(bool));
                Columns.Add("DeviceName", typeof(string));
                Columns.Add("Alias", typeof(string));
                Columns.Add("EMDevice", typeof(bool));
            }

            public PhoneDeviceRow AddPhoneDeviceRow(string PhoneType, string PhoneNumber, string PhoneName, bool Selected,
                string DeviceName, string Alias, bool EMDevice)
            {
                PhoneDeviceRow row = (PhoneDeviceRow)NewRow();
                // ItemArray follows column order, so the arguments must match the order in which
                // the columns were added.
                row.ItemArray = new object[] { PhoneType, PhoneNumber, PhoneName, Selected, DeviceName, Alias, EMDevice };
                Rows.Add(row);
                return row;
            }

            protected override Type GetRowType()
            {
                return typeof(PhoneDeviceRow);
            }

            /// <summary>
            /// NewRow calls this, and it returns the typed row that the cast in AddPhoneDeviceRow
            /// relies on.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PhoneDeviceRow(builder);
            }
        }

        public class PhoneDeviceRow : DataRow
        {
            internal PhoneDeviceRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// Each getter casts the stored value, so reading a column that holds DBNull throws
            /// InvalidCastException; the Is...Null methods let callers test first.
            /// </summary>
            public string PhoneType { get { return (string)this["PhoneType"]; } set { this["PhoneType"] = value; } }
            public string PhoneNumber { get { return (string)this["PhoneNumber"]; } set { this["PhoneNumber"] = value; } }
            public string PhoneName { get { return (string)this["PhoneName"]; } set { this["PhoneName"] = value; } }
            public bool Selected { get { return (bool)this["Selected"]; } set { this["Selected"] = value; } }
            public string DeviceName { get { return (string)this["DeviceName"]; } set { this["DeviceName"] = value; } }
            public string Alias { get { return (string)this["Alias"]; } set { this["Alias"] = value; } }
            public bool EMDevice { get { return (bool)this["EMDevice"]; } set { this["EMDevice"] = value; } }

            /// <summary>
            /// Null tests exist for four columns; PhoneName, DeviceName and EMDevice have none.
            /// </summary>
            public bool IsPhoneTypeNull() { return IsNull("PhoneType"); }
            public bool IsPhoneNumberNull() { return IsNull("PhoneNumber"); }
            public bool IsSelectedNull() { return IsNull("Selected"); }
            public bool IsAliasNull() { return IsNull("Alias"); }
        }
    }
}
