// Part of the Mono.Android stand-in (the framework's internal menu class): the items of an options menu.
using System.Collections.Generic;
using System.Linq;

namespace Android.Views
{
    internal sealed class Menu : IMenu
    {
        public List<Item> Items { get; } = new List<Item>();

        public IMenuItem FindItem(int iId)
        {
            return Items.FirstOrDefault(i => i.ItemId == iId);
        }

        internal sealed class Item : IMenuItem
        {
            public int ItemId { get; set; }

            public string Title { get; set; }
        }
    }
}
