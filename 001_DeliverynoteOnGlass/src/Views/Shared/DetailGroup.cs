using System.Collections.Generic;

namespace DeliverynoteOnGlass.Views.Shared
{
    /// <summary>
    /// A titled group of detail lines, shown as one group of the grouped detail list.
    /// </summary>
    public class DetailGroup : List<DetailInfo>
    {
        public DetailGroup(string header, bool printHeader, bool printContent, DetailInfoCollection items)
            : base(items)
        {
            this.Header = header;
            this.PrintHeader = printHeader;
            this.PrintContent = printContent;
        }

        public string Header { get; }
        public bool PrintHeader { get; set; }
        public bool PrintContent { get; set; }

        public void AddNotNull(DetailInfo info)
        {
            if (info != null)
                Add(info);
        }
    }
}
