// Stand-in for the host SDK's windows (SelviRa.Toolkit.Windows, SelviRa.Common.Controls).
using System.Windows;
using System.Windows.Controls;
using SelviRa.Toolkit.ViewMdoels;

namespace SelviRa.Toolkit.Windows
{
    /// <summary>
    /// The window that presents a block's setting template, with the block as its DataContext.
    /// </summary>
    public class SettingView : Window
    {
        public SettingView(ControlTemplate template, EditorItemBase dataContext)
        {
            Title = dataContext.DisplayName;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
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
