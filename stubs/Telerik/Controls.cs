// Stand-in for Telerik UI for WPF (not served by the registry): a tree list built on the standard TreeView, and a menu item.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Telerik.Windows.Controls.TreeListView;

[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.telerik.com/2008/xaml/presentation", "Telerik.Windows.Controls.TreeListView")]

namespace Telerik.Windows
{
    public class RadRoutedEventArgs : RoutedEventArgs
    {
        public RadRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}

namespace Telerik.Windows.Controls
{
    public class SelectionChangeEventArgs : RadRoutedEventArgs
    {
        public SelectionChangeEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }

    public class GridViewPreparingCellForEditEventArgs : CancelEventArgs
    {
    }

    /// <summary>
    /// A menu item whose Click carries RadRoutedEventArgs.
    /// </summary>
    public class RadMenuItem : MenuItem
    {
        public new event EventHandler<RadRoutedEventArgs> Click;

        protected override void OnClick()
        {
            base.OnClick();
            Click?.Invoke(this, new RadRoutedEventArgs(ClickEvent, this));
        }
    }

    /// <summary>
    /// A column whose cells edit the bound member of the row in a text box.
    /// </summary>
    public class GridViewDataColumn : GridViewColumn
    {
        private BindingBase dataMemberBinding;

        public BindingBase DataMemberBinding
        {
            get { return dataMemberBinding; }
            set
            {
                dataMemberBinding = value;
                RelativeSource tree = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(RadTreeListView), 1);
                FrameworkElementFactory cell = new FrameworkElementFactory(typeof(TextBox));
                cell.SetBinding(TextBox.TextProperty, value);
                cell.SetBinding(TextBoxBase.IsReadOnlyProperty, new Binding(nameof(RadTreeListView.IsReadOnly)) { RelativeSource = tree });
                cell.SetBinding(FrameworkElement.ContextMenuProperty, new Binding(nameof(ContextMenu)) { RelativeSource = tree });
                cell.SetValue(FrameworkElement.MinWidthProperty, 80.0);
                CellTemplate = new DataTemplate { VisualTree = cell };
            }
        }
    }

    /// <summary>
    /// A tree whose rows show a cell per column under a header row. The children of a row are its
    /// item's ChildItemsPath member. Ctrl+click adds a row to the selection, or takes it out.
    /// </summary>
    public class RadTreeListView : TreeView
    {
        public static readonly DependencyProperty AutoExpandItemsProperty =
            DependencyProperty.Register(nameof(AutoExpandItems), typeof(bool), typeof(RadTreeListView));

        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register(nameof(IsReadOnly), typeof(bool), typeof(RadTreeListView));

        public RadTreeListView()
        {
            FrameworkElementFactory header = new FrameworkElementFactory(typeof(GridViewHeaderRowPresenter));
            header.SetValue(DockPanel.DockProperty, Dock.Top);
            header.SetValue(GridViewHeaderRowPresenter.ColumnsProperty, Columns);
            FrameworkElementFactory rows = new FrameworkElementFactory(typeof(ScrollViewer));
            rows.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            FrameworkElementFactory panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(header);
            panel.AppendChild(rows);
            Template = new ControlTemplate(typeof(RadTreeListView)) { VisualTree = panel };
        }

        public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

        public string ChildItemsPath { get; set; }

        public bool AutoExpandItems
        {
            get { return (bool)GetValue(AutoExpandItemsProperty); }
            set { SetValue(AutoExpandItemsProperty, value); }
        }

        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        public Style RowStyle
        {
            get { return ItemContainerStyle; }
            set { ItemContainerStyle = value; }
        }

        public new object SelectedItem
        {
            get { return base.SelectedItem; }
            set { Select(this, value); }
        }

        /// <summary>
        /// The selected row's item and those added to it with Ctrl+click.
        /// </summary>
        private readonly List<object> selectedItems = new List<object>();

        public IList SelectedItems => selectedItems;

        public object CurrentItem => SelectedItem;

        public event EventHandler<SelectionChangeEventArgs> SelectionChanged;

        public event EventHandler<GridViewPreparingCellForEditEventArgs> PreparingCellForEdit;

        public event EventHandler<GridView.RowEventArgs> RowActivated;

        /// <summary>
        /// Selects the row of the item among the realised rows under the given rows.
        /// </summary>
        private static void Select(ItemsControl rows, object item)
        {
            foreach (object child in rows.Items)
            {
                if (rows.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem row)
                {
                    if (child == item)
                    {
                        row.IsSelected = true;
                    }
                    else
                    {
                        Select(row, item);
                    }
                }
            }
        }

        /// <summary>
        /// Shows the realised rows under the given rows whose items are in SelectedItems as selected.
        /// </summary>
        private void ShowSelection(ItemsControl rows)
        {
            foreach (object child in rows.Items)
            {
                if (rows.ItemContainerGenerator.ContainerFromItem(child) is TreeViewItem row)
                {
                    row.Background = selectedItems.Contains(child) ? SystemColors.HighlightBrush : Brushes.Transparent;
                    ShowSelection(row);
                }
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(GridViewRowPresenter));
            row.SetValue(GridViewRowPresenter.ColumnsProperty, Columns);
            row.SetBinding(GridViewRowPresenter.ContentProperty, new Binding());
            ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding(ChildItemsPath), VisualTree = row };
            base.OnInitialized(e);
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewRow();
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                selectedItems.Clear();
            }
            if (e.NewValue != null && !selectedItems.Contains(e.NewValue))
            {
                selectedItems.Add(e.NewValue);
            }
            ShowSelection(this);
            SelectionChanged?.Invoke(this, new SelectionChangeEventArgs(SelectedItemChangedEvent, this));
        }

        /// <summary>
        /// Ctrl+click on a selected row other than the current one takes it out of the selection.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            object item = (ContainerFromElement(null, (DependencyObject)e.OriginalSource) as TreeViewItem)?.DataContext;
            if (Keyboard.Modifiers == ModifierKeys.Control && item != SelectedItem && selectedItems.Remove(item))
            {
                ShowSelection(this);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A cell about to be edited selects its row; the edit is refused when a handler cancels it.
        /// </summary>
        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnPreviewGotKeyboardFocus(e);
            if (e.NewFocus is TextBox cell)
            {
                GridViewPreparingCellForEditEventArgs args = new GridViewPreparingCellForEditEventArgs();
                PreparingCellForEdit?.Invoke(this, args);
                e.Handled = args.Cancel;
                if (ContainerFromElement(null, cell) is TreeViewItem row)
                {
                    row.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Enter commits the edited cell and activates the selected row.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                (e.OriginalSource as TextBox)?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
                RowActivated?.Invoke(this, new GridView.RowEventArgs(e.RoutedEvent, this));
            }
            base.OnKeyDown(e);
        }
    }
}

namespace Telerik.Windows.Controls.GridView
{
    public class RowEventArgs : RadRoutedEventArgs
    {
        public RowEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source)
        {
        }
    }
}

namespace Telerik.Windows.Controls.TreeListView
{
    /// <summary>
    /// A row of the tree list; it is expanded while the tree's AutoExpandItems is set, until the
    /// user toggles it.
    /// </summary>
    public class TreeListViewRow : TreeViewItem
    {
        public TreeListViewRow()
        {
            SetBinding(IsExpandedProperty, new Binding(nameof(RadTreeListView.AutoExpandItems))
            {
                Mode = BindingMode.OneWay,
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(RadTreeListView), 1)
            });
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListViewRow();
        }
    }
}
