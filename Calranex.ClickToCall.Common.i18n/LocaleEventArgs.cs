using System;
using System.Globalization;

namespace Calranex.ClickToCall.Common.i18n
{
    /// <summary>
    /// Carries a culture with an event; it is set only in the constructor.
    /// </summary>
    public class LocaleEventArgs : EventArgs
    {
        // member data for Culture property
        private CultureInfo culture;
        
        // implements a simple read-only property
        // that simply returns the value of culture
        public CultureInfo Culture
        {
            get { return culture; } 
        }

        /// <summary>
        /// Null is not rejected; it is stored and returned by Culture unchanged.
        /// </summary>
        public LocaleEventArgs(CultureInfo culture)
        {
            this.culture = culture;
        }
    }
}
