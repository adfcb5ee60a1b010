// Stand-in for Telerik UI for WPF (not served by the registry): a tree list built on a standard WPF control.
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.TreeListView")]

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
    }
}

namespace Telerik.Windows.Controls
{
    public class SelectionChangeEventArgs : RadRoutedEventArgs
    {
    }

    public class GridViewPreparingCellForEditEventArgs : CancelEventArgs
    {
    }

    public class RadTreeListView : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(IEnumerable), typeof(RadTreeListView));

        public static readonly DependencyProperty AutoExpandItemsProperty =
            DependencyProperty.Register(nameof(AutoExpandItems), typeof(bool), typeof(RadTreeListView));

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public bool AutoExpandItems
        {
            get { return (bool)GetValue(AutoExpandItemsProperty); }
            set { SetValue(AutoExpandItemsProperty, value); }
        }

        public Style RowStyle { get; set; }

        public bool IsReadOnly { get; set; }

        public object SelectedItem { get; set; }

        public IList SelectedItems { get; } = new ArrayList();

        public object CurrentItem { get; set; }

        public ItemCollection Items => null;

        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public event EventHandler<GridViewPreparingCellForEditEventArgs> PreparingCellForEdit;

        public event EventHandler<GridView.RowEventArgs> RowActivated;
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class RowEventArgs : RadRoutedEventArgs
    {
    }
}

namespace Telerik.Windows.Controls.TreeListView
{
    public class TreeListViewRow : Control
    {
    }
}
