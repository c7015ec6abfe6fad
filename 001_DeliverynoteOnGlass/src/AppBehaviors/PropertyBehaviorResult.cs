/*
 * Gathers messages from property behavior checks; any message at all counts as an error. AddRange
 * appends another result's messages and skips a null result or a null list.
 */
using System.Collections.Generic;

namespace DeliverynoteOnGlass.AppBehaviors
{
    public class PropertyBehaviorResult
    {
        public PropertyBehaviorResult()
        {
            Messages = new List<string>();
        }

        public List<string> Messages { get; set; }
        /// <summary>
        /// Throws if Messages was set to null.
        /// </summary>
        public bool HaveError => Messages.Count > 0;

        public void AddResult(string message)
        {
            Messages.Add(message);
        }

        public void AddRange(PropertyBehaviorResult behaviorResult)
        {
            if (behaviorResult == null || behaviorResult.Messages == null)
                return;

            Messages.AddRange(behaviorResult.Messages);
        }
    }
}
