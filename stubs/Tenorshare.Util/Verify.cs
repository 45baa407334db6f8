// Stand-in for Tenorshare.Util's Verify: the form checks of the register fields.
using System.Text.RegularExpressions;

namespace Tenorshare.Util
{
    public static class Verify
    {
        public static bool IsEmail(string text)
        {
            return text != null && Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        /// <summary>
        /// Letters and digits, in groups joined by single dashes.
        /// </summary>
        public static bool IsRegistrationCode(string text)
        {
            return text != null && Regex.IsMatch(text, @"^[A-Za-z0-9]+(-[A-Za-z0-9]+)*$");
        }
    }
}
