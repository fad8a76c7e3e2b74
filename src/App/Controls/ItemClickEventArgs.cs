/*
 * Carries the ListEntry that ItemPanel reports through ItemClicked; the entry is set once at
 * construction and exposed read-only.
 */
using System;

namespace App.Controls
{
    public sealed class ItemClickEventArgs : EventArgs
    {
        private readonly ListEntry __item;

        public ItemClickEventArgs(ListEntry item)
        {
            this.__item = item;
        }

        public ListEntry Item
        {
            get
            {
                return this.__item;
            }
        }
    }
}
