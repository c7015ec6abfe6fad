/*
 * Four assertion conditions: true, false, null and not null.
 */
using System.Runtime.CompilerServices;

namespace DeliverynoteOnGlass
{
    public enum AssertionConditionType
    {
        IS_TRUE,
        IS_FALSE,
        IS_NULL,
        IS_NOT_NULL
    }
}
