/*
 * Runs an action once for each index tuple of an array of any rank, with positions supplied by an
 * ArrayTraverse.
 */
using System;

namespace DeliverynoteOnGlass.Extensions.ArrayExtensions
{
    public static class ArrayExtensions
    {
        public static void ForEach(this Array array, Action<Array, int[]> action)
        {
            // Without this return, the do-while would call the action once on an empty array.
            if (array.LongLength == 0)
            {
                return;
            }

            ArrayTraverse walker = new ArrayTraverse(array);
            do action(array, walker.Position);
            while (walker.Step());
        }
    }
}
