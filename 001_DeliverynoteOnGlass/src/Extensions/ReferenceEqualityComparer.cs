/*
 * Equality comparer over objects that counts two values as equal only when both refer to the same
 * instance.
 */
using System.Collections.Generic;

namespace DeliverynoteOnGlass.Extensions
{
    public class ReferenceEqualityComparer : EqualityComparer<object>
    {
        public override bool Equals(object x, object y)
        {
            return x == y;
        }

        public override int GetHashCode(object obj)
        {
            return obj == null ? 0 : obj.GetHashCode();
        }
    }
}
