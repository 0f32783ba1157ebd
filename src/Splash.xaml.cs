/*
 * Splash is a plain window. DCSplash supplies warning lines taken from a resource, and a command
 * that sets and saves the Warn setting.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace RobotDiskRecovery
{
    /// <summary>
    /// Interaction logic for Splash.xaml
    /// </summary>
    public partial class Splash : Window
    {
        public Splash()
        {
            InitializeComponent();
        }
    }
    public class DCSplash: System.Windows.Input.ICommand
    {
        /// <summary>
        /// Each read builds a new list by splitting the resource string at every ';'.
        /// </summary>
        public List <String> warnings
        {
            get
            {
                var l = new List<string>();
                l.AddRange(Properties.Resources.STR_WARNINGS.Split(';'));
                return l;
            }
        }
        public System.Windows.Input.ICommand check
        {
            get
            {
                return this;
            }
        }

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public void Execute(object parameter)
        {
            // The parameter's text must parse as a boolean, and its negation is stored, so "True"
            // sets Warn to false. The setting is saved immediately.
            RobotDiskRecovery.Properties.Settings.Default.Warn = ! bool.Parse(parameter.ToString());
            RobotDiskRecovery.Properties.Settings.Default.Save();
        }

        #endregion
    }
}
