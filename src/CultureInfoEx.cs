/*
 * Extends CultureInfo so that a culture created from a name can report a display name for its
 * language. The constructor sorts the name into CHINA, TAIWAN or OTHERS. DisplayLanName returns
 * fixed simplified or traditional Chinese labels for the first two and the culture's NativeName
 * for any other.
 */
using System;
using Microsoft.Win32;
using System.Windows;
using System.Globalization;
using System.Management;

namespace Dragon
{			
	#region general data

    /// <summary>
    /// The languages provided in the DLL
    /// </summary>
    public class CultureInfoEx : CultureInfo
    {
        /// <summary>
        /// UNDEFINED is only the field's initial value; every constructor path replaces it.
        /// </summary>
        private enum CountryCode : int { OTHERS = 0, CHINA = 86, TAIWAN = 886, UNDEFINED = 255 }
        private CountryCode countryCode = CountryCode.UNDEFINED;

        // Default local language
        public CultureInfoEx(string strCountry) : base(strCountry)
        {            
            // The base constructor has already parsed strCountry; these comparisons ignore case,
            // so "ZH-cn" counts as CHINA, and any other name, such as zh-HK, becomes OTHERS.
            if (String.Compare(strCountry, "zh-CN", true) == 0)
            {
                countryCode = CountryCode.CHINA;
                return;
            }
            if (String.Compare(strCountry, "zh-TW", true) == 0)
            {
                countryCode = CountryCode.TAIWAN;
                return;
            }
            countryCode = CountryCode.OTHERS;
        }

        public string DisplayLanName
        {
            get
            {
                // The base culture's NativeName is the fallback kept for OTHERS.
                string strLanName = NativeName;
                switch (countryCode)
                {
                    case CountryCode.CHINA:
                        strLanName = "简体中文";
                        break;

                    case CountryCode.TAIWAN:
                        strLanName = "繁體中文";
                        break;
                }
                return strLanName;
            }
        }
    }
    
    #endregion
    
}
