/*
 * Extension methods that convert bytes to Base64 text and back through System.Convert; malformed
 * text throws FormatException.
 */
using System;

namespace NorroBex.Classes.Encryption
{
    public static class Base64Extensions
    {
        public static string ToBase64(this byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        public static byte[] FromBase64(this string base64)
        {
            return Convert.FromBase64String(base64);
        }
    }
}
