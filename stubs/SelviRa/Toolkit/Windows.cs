// Stand-in for the host SDK's windows (SelviRa.Toolkit.Windows, SelviRa.Common.Controls).
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.Toolkit.Windows
{
    /// <summary>
    /// The window that presents a block's setting template, with the block as its DataContext.
    /// </summary>
    public class SettingView : Window
    {
        public SettingView(ControlTemplate template, object dataContext)
        {
            Title = (dataContext as FrameworkElement)?.Name ?? dataContext?.GetType().Name;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            DataContext = dataContext;
            Content = new Control { Template = template };
        }
    }
}

namespace SelviRa.Common.Controls
{
    public static class MessageBoxEx
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon, MessageBoxResult defaultResult)
        {
            return MessageBox.Show(messageBoxText, caption, button, icon, defaultResult);
        }
    }
}
