using System.Collections.Generic;

namespace DeliverynoteOnGlass.Views.Shared
{
    /// <summary>
    /// The lines a detail group starts with.
    /// </summary>
    public class DetailInfoCollection : List<DetailInfo>
    {
    }
}
