/*
 * ObservableCollection that reorders itself in place by a key, ascending or descending or with a
 * custom comparer. Each Sort builds the ordered sequence with LINQ, and ApplySort moves items one
 * by one into place, so bindings receive Move notifications instead of a reset and keep the same
 * item instances.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;


namespace DeliverynoteOnGlass
{
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        public SortableObservableCollection()
            : base()
        {
        }

        public SortableObservableCollection(List<T> list) : base(list)
        {
        }

        public SortableObservableCollection(IEnumerable<T> collection) : base(collection)
        {
        }

        public void Sort<TKey>(Func<T, TKey> keySelector, ListSortDirection direction)
        {
            // A direction value outside the two named cases matches neither case and leaves the
            // order untouched.
            switch (direction)
            {
                case ListSortDirection.Ascending:
                    {
                        ApplySort(Items.OrderBy(keySelector));
                        break;
                    }

                case ListSortDirection.Descending:
                    {
                        ApplySort(Items.OrderByDescending(keySelector));
                        break;
                    }
            }
        }

        public void Sort<TKey>(Func<T, TKey> keySelector, IComparer<TKey> comparer)
        {
            ApplySort(Items.OrderBy(keySelector, comparer));
        }

        private void ApplySort(IEnumerable<T> sortedItems)
        {
            // Materialized first because the LINQ query is lazy and would otherwise re-read Items
            // while Move changes them.
            var sortedItemsList = sortedItems.ToList();

            // Zero or one item is already in order.
            if (sortedItemsList.Count <= 1)
            {
                return;
            }
            foreach (var item in sortedItemsList)
            {
                // Places items front to back, so earlier placements are not disturbed by later
                // moves. Example: [C,A,B] sorts to [A,B,C]; A moves 1→0 giving [A,C,B], B moves
                // 2→1 giving [A,B,C], and C is already at 2.
                Move(IndexOf(item), sortedItemsList.IndexOf(item));
            }
        }
    }
}
