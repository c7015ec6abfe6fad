/*
 * Returns the device's Android ID from secure settings, read through the current Forms context, or
 * a fixed message string if that lookup throws.
 */
using DeliverynoteOnGlass.Interfaces;
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Droid
{
    public class AndroidDevice : IDevice
    {
        public string GetUniqueDeviceId()
        {
            try
            {
                return Android.Provider.Settings.Secure.GetString(Forms.Context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
            }
            catch (System.Exception)
            {
                return "Not abpe to obtain device id";
            }
        }
    }
}
