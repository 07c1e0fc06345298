/*
 * Keeps one process-wide culture, created on first access to Instance, whose starting value is the
 * LCID read from the Language value under HKLM\SOFTWARE\Calranex\ClickToCall, with 1033 used when
 * that read fails. Callers may later replace the culture and ask whether its text runs right to
 * left.
 */
using System;
using System.Globalization;

using Microsoft.Win32;

namespace Calranex.ClickToCall.Common.i18n
{
    public class Locale
    {
        // MARK: MEMBER DATA
        private const string DEFAULT_CULTURE = "en";
        private CultureInfo currentCulture;
        private static Locale instance = null;
        private static readonly object localelock = new Object();

        public CultureInfo CurrentCulture
        {
            get
            {
                return currentCulture;
            }
            set
            {
                if (value == currentCulture)
                    return;

                currentCulture = value;
            }
        }

        // return true if field at FlowDirection.RightToLeft, 
        // false for FlowDirection.LeftToRight
        public bool IsRightToLeft()
        {
            return currentCulture.TextInfo.IsRightToLeft;
        }

        private Locale()
        {
            // If the LCID is unknown to the system, this constructor throws, and Instance stays
            // null so the next access retries.
            currentCulture = new CultureInfo(ClickToCallLocaleValue);
        }
        public static Locale Instance
        {
            get
            {
                // The lock lets only one thread construct the Locale, so the registry is read
                // once.
                lock (localelock)
                {
                    if (instance == null)
                    {
                        instance = new Locale();
                    }
                    return instance;
                }
            }
        }

        public int ClickToCallLocaleValue
        {
            get
            {
                int cultureRegion = 1033;
                try
                {
                    using (RegistryKey calranexUCPolicyRegKey = Registry.LocalMachine.OpenSubKey(calranexUCPolicyKey))
                    {
                        // A missing value returns the boxed int default and a DWORD value returns
                        // an int; either fails the string cast, lands in the catch, and leaves
                        // 1033 (en-US).
                        string languageStr = (string)calranexUCPolicyRegKey.GetValue("Language", 1033);
                        cultureRegion = int.Parse(languageStr);
                    }
                }
                catch (Exception)
                {
                }
                return cultureRegion;
            }
        }

        private static string calranexUCPolicyKey = @"SOFTWARE\Calranex\ClickToCall";


    }
}
