/*
 * Enumerates every index tuple of an array of any rank like an odometer: Position starts at all
 * zeros and is read before each Step, which advances the lowest dimension and carries into the
 * higher ones.
 */
using System;

namespace DeliverynoteOnGlass.Extensions.ArrayExtensions
{

    //https://stackoverflow.com/questions/634875/how-do-i-efficiently-iterate-over-each-entry-in-a-2d-array

    internal class ArrayTraverse
    {
        public int[] Position;
        private int[] maxLengths;

        public ArrayTraverse(Array array)
        {
            maxLengths = new int[array.Rank];
            for (int i = 0; i < array.Rank; ++i)
            {
                maxLengths[i] = array.GetLength(i) - 1;
            }
            Position = new int[array.Rank];
        }

        /// <summary>
        /// For a 2×3 array it yields (1,0), (0,1), (1,1), (0,2), (1,2), then returns false.
        /// </summary>
        public bool Step()
        {
            for (int i = 0; i < Position.Length; ++i)
            {
                if (Position[i] < maxLengths[i])
                {
                    Position[i]++;
                    for (int j = 0; j < i; j++)
                    {
                        Position[j] = 0;
                    }
                    return true;
                }
            }
            return false;
        }
    }
}
