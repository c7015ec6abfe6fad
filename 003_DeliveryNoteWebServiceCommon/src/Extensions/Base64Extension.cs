using System;

namespace DeliveryNoteWebService.Common.Extensions
{
    /// <summary>
    /// Both methods swallow every exception and return an empty value.
    /// </summary>
    public static class Base64Extension
    {
        /// <summary>
        /// This method converts the base64 string value being called into a byte array.
        /// </summary>

        public static byte[] ConvertFromBase64String(this string value)
        {

            try
            {
                // Invalid base64 or null input gives an empty array, so an empty result cannot
                // tell bad data from empty data.
                return Convert.FromBase64String(value);
            }
            catch
            {
                return new byte[0];
            }
        }

        public static string ConvertToBase64String(this byte[] arrayBytes)
        {
            try
            {
                // A null array gives an empty string here.
                return Convert.ToBase64String(arrayBytes);
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
