// Stand-in for Xceed's MessageBox from Extended.Wpf.Toolkit, which the package registry does not serve.
// Only the member that ResXer calls; it hands on to WPF's System.Windows.MessageBox, which does the same work.
using System.Windows;

namespace Xceed.Wpf.Toolkit {
    public static class MessageBox {
        public static MessageBoxResult Show(string messageText, string caption, MessageBoxButton button, MessageBoxImage icon) {
            return System.Windows.MessageBox.Show(messageText, caption, button, icon);
        }
    }
}
