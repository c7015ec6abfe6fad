/*
 * Collects the string extras of MainActivity's launch intent for the requested keys, leaving out
 * keys that have no extra.
 */
using DeliverynoteOnGlass.Classes.Enums;
using DeliverynoteOnGlass.Interfaces;
using System.Collections.Generic;
using Xamarin.Forms;
using Activity = Android.App.Activity;

namespace DeliverynoteOnGlass.Droid
{
    public class CrossExpectedData : ICrossExpectedData
    {
        public Dictionary<string, string> TryGetExpectedData(List<string> expectedValues)
        {
            Dictionary<string, string> keyValues = new Dictionary<string, string>();

            foreach (string expectedValue in expectedValues)
            {
                string result = ((Activity)MainActivity.MyConext).Intent?.GetStringExtra(expectedValue);
                // A missing extra or a null Intent both give null, and that key is skipped; a key
                // repeated in expectedValues makes Add throw.
                if (result != null)
                {
                    keyValues.Add(expectedValue, result);
                }
            }

            return keyValues;
        }
    }
}
