/*
 * The window creates its own MainViewModel, binds it as DataContext, and on closing asks it to
 * exit, cancelling the close whenever TryExit returns false.
 */
using System.ComponentModel;
using System.Windows;
using ResXer.ViewModels;

namespace ResXer.Views {

    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {
        readonly MainViewModel viewModel = new MainViewModel();

        public MainWindow() {
            InitializeComponent();
            DataContext = viewModel;
        }

        private void Window_Closing(object sender, CancelEventArgs e) {
            // Änderungen speichern, sonst Schliessen abbrechen
            e.Cancel = !viewModel.TryExit();
        }
    }
}
