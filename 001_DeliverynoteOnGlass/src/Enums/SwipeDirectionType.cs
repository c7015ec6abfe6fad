/*
 * The four swipe directions: up, down, left and right.
 */
using System.Runtime.CompilerServices;

namespace DeliverynoteOnGlass.Enums
{
    public enum SwipeDirectionType
    {
        Up,
        Down,
        Left,
        Right
    }
}
