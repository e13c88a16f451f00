/*
 * A modal about box that shows the assembly version as major.minor.build under a localized title;
 * its button sets DialogResult, which closes the window.
 */
using System;
using System.Reflection;
using System.Windows;

namespace ResXer.Views {

    /// <summary>
    /// Interaktionslogik für WindowAbout.xaml
    /// </summary>
    public partial class WindowAbout : Window {

        public WindowAbout() {
            InitializeComponent();
            runVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            Title = ResXer.Resources.About;
        }

        private void Button_Click(object sender, RoutedEventArgs e) {
            DialogResult = true;
        }
    }
}
