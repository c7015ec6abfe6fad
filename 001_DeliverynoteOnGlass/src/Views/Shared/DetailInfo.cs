/*
 * Holds one labelled value for a detail view, with flags for printing its description and content,
 * its container, minimized or expandable display, and an optional header image.
 */
using Xamarin.Forms;

namespace DeliverynoteOnGlass.Views.Shared
{
    public class DetailInfo
    {
        /// <summary>
        /// PrintHeader and HeaderImage are not set here, so they start as false and null until
        /// assigned.
        /// </summary>
        public DetailInfo(string description, string value, bool printContent = true, bool printDescription = true, string container = "", bool minimizedValue = false, bool detailCanBeExpanded = false)
        {
            this.Description = description;
            this.Value = value;
            this.PrintContent = printContent;
            this.PrintDescription = printDescription;
            this.Container = container;
            this.MinimizedValue = minimizedValue;
            this.DetailCanBeExpanded = detailCanBeExpanded;
        }

        public string Container { get; set; }

        public string Description { get; set; }
        public string Value { get; set; }
        public bool PrintDescription { get; set; }
        public bool PrintContent { get; set; }
        public bool PrintHeader { get; set; }
        public bool MinimizedValue { get; set; }
        public bool DetailCanBeExpanded { get; set; }

        public ImageSource HeaderImage { get; set; }

        /// <summary>
        /// Computed on every read, so it turns true as soon as HeaderImage is assigned.
        /// </summary>
        public bool ShowImage => HeaderImage != null;
    }
}
