using System.Windows;
using System.Windows.Controls;

namespace RobotDiskRecovery
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow : Window
    {
        /// <summary>
        /// Only hosts the product path list; its content comes through the list's ItemsSource.
        /// </summary>
        public SettingsWindow()
        {
            InitializeComponent();
        }
    }
}
