/*
 * Code-behind for the DDS start configuration view. Clicking a filter condition's panel toggles
 * that condition's IsCheck, and clicking its check box makes its FilterConiditionDisplayViewModel
 * refresh the list of selected topic names. Each handler takes the view model from the DataContext
 * of the sender.
 */
using SelviRa.DDSComponents.ViewModels;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace SelviRa.DDSComponents.Views
{
    /// <summary>
    /// DdsStartConfigView.xaml 的交互逻辑
    /// </summary>
    public partial class DdsStartConfigView : System.Windows.Controls.UserControl
    {
        public DdsStartConfigView()
        {
            InitializeComponent();
        }

        private void ListBoxItem_Click(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem selectedItem = listBox.SelectedItem as ListBoxItem;

        }

        private void StackPanel_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The sender's DataContext is expected to be a FilterConiditionDisplayViewModel.
            FilterConiditionDisplayViewModel filterConidition = (sender as FrameworkElement).DataContext as FilterConiditionDisplayViewModel;
            // Only true becomes false. Both false and null become true.
            filterConidition.IsCheck = filterConidition.IsCheck == true ? false : true;
        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            FilterConiditionDisplayViewModel filterConidition = (sender as FrameworkElement).DataContext as FilterConiditionDisplayViewModel;
            // The refresh runs after the check box has already changed its bound state.
            filterConidition.UpdateSelectTopicNameList();
        }
    }
}
