using System.Collections.Generic;

namespace DeliverynoteOnGlass.Interfaces
{
    public interface ICrossExpectedData
    {
        /// <summary>
        /// Returns a dictionary keyed by string for the requested values.
        /// </summary>
        Dictionary<string,string> TryGetExpectedData(List<string> expectedValues);
    }
}
