using System.Collections.Generic;

namespace DeliverynoteOnGlass.Views.Shared
{
    /// <summary>
    /// The detail groups of a note; groups that were not built (null) are left out.
    /// </summary>
    public class DetailGroupCollection : List<DetailGroup>
    {
        public void AddNotNull(DetailGroup group)
        {
            if (group != null)
                Add(group);
        }
    }
}
