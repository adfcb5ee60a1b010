using System.Windows;
using SelviRa.DDSComponents.ViewModels;

namespace SelviRa.DDSComponents.Resource.Styles
{
    /// <summary>
    /// The blocks' templates. A template cannot reach a block's method itself, so the controller's
    /// topic tree hands its selection to the controller here.
    /// </summary>
    public partial class DDSComponentsStyles : ResourceDictionary
    {
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ((DdsController)((FrameworkElement)sender).DataContext).TreeView_SelectedItemChanged(sender, e);
        }
    }
}
