/*
 * Sets up explicit up/down navigation for a vertical column of Selectables, in list order. Only
 * items whose own GameObject is active are linked. Each item points up and down to its neighbours
 * and left and right to the given side selectables. Unless a top or bottom selectable is given,
 * the first and last items wrap to each other.
 */
using System.Collections.Generic;
using UnityEngine.UI;

namespace SELVILIN.Extensions
{
    public static class SelectableExtensions
    {
        public static void MapVerticalExplicitNavigation<T>(
            this IList<T> pSelectables,
            Selectable pLeftSelectable,
            Selectable pTopSelectable,
            Selectable pRightSelectable,
            Selectable pBottomSelectable) where T : Selectable
        {
            var list = new List<T>();

            for (int i = 0; i < pSelectables.Count; i++)
            {
                // Only activeSelf is checked, so an item under an inactive parent is still linked.
                if (pSelectables[i].gameObject.activeSelf)
                {
                    list.Add(pSelectables[i]);
                }
            }

            var last = list.Count - 1;

            // This map the node in a way that you can navigate from the first to the last being the first ..n with n being the last
            if (last >= 0)
            {
                // The null coalescing operator does not work so sadly the code is a bit more ugly
                var node = (Selectable)list[0];
                var nav = new Navigation();
                nav.selectOnLeft = pLeftSelectable;
                // With a single item and no top selectable, up is left null instead of pointing at
                // itself.
                nav.selectOnUp = pTopSelectable != null ? pTopSelectable : last != 0 ? list[last] : default(T);
                nav.selectOnRight = pRightSelectable;
                // With a single item, down goes to the bottom selectable, which may be null.
                nav.selectOnDown = last == 0 ? pBottomSelectable : list[1];
                nav.mode = Navigation.Mode.Explicit;
                node.navigation = nav;

                // This loop runs only with three or more items, and links the middle ones to both
                // neighbours.
                for (int i = 1; i < list.Count - 1; i++)
                {
                    node = list[i];
                    nav = new Navigation();
                    nav.selectOnLeft = pLeftSelectable;
                    nav.selectOnUp = list[i - 1];
                    nav.selectOnRight = pRightSelectable;
                    nav.selectOnDown = list[i + 1];
                    nav.mode = Navigation.Mode.Explicit;
                    node.navigation = nav;
                }

                // With one item, the first block already set its navigation, so this is skipped.
                if (last > 0)
                {
                    node = list[last];
                    nav = new Navigation();
                    nav.selectOnLeft = pLeftSelectable;
                    nav.selectOnUp = list[last - 1];
                    nav.selectOnRight = pRightSelectable;
                    // With three items and no top or bottom selectables, item 2 goes down to item
                    // 0, just as item 0 goes up to item 2.
                    nav.selectOnDown = pBottomSelectable != null ? pBottomSelectable : list[0];
                    nav.mode = Navigation.Mode.Explicit;
                    node.navigation = nav;
                }
            }
        }
    }
}
