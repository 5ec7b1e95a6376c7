// Stand-in for UIWidgets: the observable list and a list view that selects rows by index.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace UIWidgets
{
    public class ObservableList<T> : List<T>
    {
        public ObservableList()
        {
        }

        public ObservableList(bool observeItems)
        {
        }

        public ObservableList(IEnumerable<T> items, bool observeItems) : base(items)
        {
        }
    }

    public class ListViewItem : MonoBehaviour
    {
        public ListViewBase Owner;
    }

    public class ListViewBaseEvent : UnityEvent<int, ListViewItem>
    {
    }

    public abstract class ListViewBase : MonoBehaviour
    {
        public ListViewBaseEvent OnSelect = new ListViewBaseEvent();

        /// <summary>Raises OnSelect with the row's index and an item of this list.</summary>
        public void Select(int index)
        {
            OnSelect.Invoke(index, new ListViewItem { Owner = this });
        }
    }

    public class ListViewCustom<TItem> : ListViewBase
    {
        public ObservableList<TItem> DataSource;

        /// <summary>The rows are drawn from DataSource each time the screen is drawn: nothing to redo.</summary>
        public void UpdateItems()
        {
        }
    }
}
