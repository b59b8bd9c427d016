// Stand-in for FluidKit's TransitionPresenter: only the members CaldaTec calls. It shows the first of
// its items; the animated transitions between them are not rebuilt.
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace FluidKit.Controls
{
    public class TransitionPresenter : ContentControl
    {
        public TransitionPresenter()
        {
            Items.CollectionChanged += (sender, args) =>
            {
                if (Content == null && Items.Count > 0) Content = Items[0];
            };
        }

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public event EventHandler TransitionCompleted;
    }
}
