/*
 * Access flags; UpdatedContent (6) includes ModifyExistingContent (2) plus bit 4.
 */
using System;
using System.Runtime.CompilerServices;

namespace DeliverynoteOnGlass
{
    [Flags]
    public enum CollectionAccessType
    {
        None = 0,
        Read = 1,
        ModifyExistingContent = 2,
        UpdatedContent = 6
    }
}
