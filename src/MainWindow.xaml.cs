/*
 * Connects the main window to its MainVM and parses the process command line into named options
 * that the view model and MainModel read.
 */
using System;
using System.Collections.Generic;
using DRAVEVIO.Robotics.RIM;
using DRAVEVIO.Robotics.RIM.DiskAccess;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Xml.Serialization;
using Microsoft.Win32;
using System.Windows.Media.Animation;
using System.Windows.Controls;
using System.Windows;
using RobotDiskRecovery.ViewModels;

namespace RobotDiskRecovery
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The DataContext comes from the window markup and must be a MainVM, or this cast
            // throws.
            var vm = (MainVM)DataContext;
            // Saves the settings and aborts a run.
            Closing += (sender, e) => vm.MainWindowClosing = true;
            // Only the change to true opens the settings dialog, which shares this view model.
            vm.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == "ShowSettings" && vm.ShowSettings)
                {
                    new SettingsWindow { Owner = this, DataContext = vm }.ShowDialog();
                }
            };
            // Shows the splash after the first render, and only while the Warn setting is on.
            ContentRendered += (sender, e) =>
            {
                if (Properties.Settings.Default.Warn)
                {
                    new Splash { Owner = this }.ShowDialog();
                }
            };
        }
    }

    public class CommandLineParser
    {
        static public Dictionary<string, string> Args = new Dictionary<string, string>();

        /// <summary>
        /// Runs once, before Args is first used. For app.exe -Backup "C:\B 1" -Products D:\p, the
        /// first match gives Backup from the quoted group 4, with the rest in group 6. The next
        /// match gives Products = "D:\p" from group 5, and a flag without a value gets "". A later
        /// duplicate overwrites an earlier one.
        /// </summary>
        static CommandLineParser()
        {
            string str = System.Environment.CommandLine;

            Regex rx = new Regex(@"[-](\S*)\s*((\""([^""]+)\"")|([^""-]\S*)|)(.*)");

            Match m;

            do
            {
                m = rx.Match(str);
                if (m.Success == true && m.Groups[1].Success == true)
                {
                    if (m.Groups[4].Success == true)
                    {
                        Args[m.Groups[1].Value] = m.Groups[4].Value;
                    }
                    else if (m.Groups[5].Success == true)
                    {
                        Args[m.Groups[1].Value] = m.Groups[5].Value;
                    }
                    else
                    {
                        Args[m.Groups[1].Value] = "";
                    }
                    str = m.Groups[6].Value;
                }
            }
            while (m.Success == true && m.Groups[1].Success == true);
        }
    }
}
