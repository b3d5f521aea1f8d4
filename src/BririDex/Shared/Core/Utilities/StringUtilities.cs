using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace BririDex.Shared.Core.Utilities
{
    /// <summary>
    /// String helpers used across the app.
    /// </summary>
    public static class StringUtilities
    {
        /// <summary>
        /// Returns the string, or sDefault when it is null.
        /// </summary>
        public static string ForceString(this string sValue, string sDefault = "")
        {
            return sValue ?? sDefault;
        }

        /// <summary>
        /// Returns the object's text, or sDefault when it is null.
        /// </summary>
        public static string ForceString(this object oValue, string sDefault = "")
        {
            return oValue?.ToString() ?? sDefault;
        }

        /// <summary>
        /// Renders an object as "Type{Name=Value,...}" from its public properties, or a dictionary
        /// from its entries; null gives "null".
        /// </summary>
        public static string GetProperties(object oValue)
        {
            if (oValue == null)
            {
                return "null";
            }
            StringBuilder oBuilder = new StringBuilder(oValue.GetType().Name).Append('{');
            if (oValue is IDictionary oDictionary)
            {
                oBuilder.Append(string.Join(",", oDictionary.Keys.Cast<object>().Select(k => k + "=" + oDictionary[k])));
            }
            else
            {
                oBuilder.Append(string.Join(",", oValue.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.GetIndexParameters().Length == 0)
                    .Select(p => p.Name + "=" + p.GetValue(oValue))));
            }
            return oBuilder.Append('}').ToString();
        }

        /// <summary>
        /// True when the whole string matches the pattern, where * is any run of characters and ?
        /// one character.
        /// </summary>
        public static bool MatchesWildcard(this string sValue, string sPattern)
        {
            string sRegex = "^" + Regex.Escape(sPattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
            return sValue != null && Regex.IsMatch(sValue, sRegex);
        }
    }
}
