/*
 * Shows a bindable list of strings and serves as its own delete command. Command returns the
 * control itself, and executing it with an item string removes that item from ItemsSource.
 * DeleteText is a bindable string that defaults to empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RobotDiskRecovery.Controls
{
    /// <summary>
    /// Interaction logic for AddRemoveList.xaml
    /// </summary>
    public partial class AddRemoveList : UserControl, System.Windows.Input.ICommand 
    {
        public static readonly DependencyProperty DeleteTextProperty =
            DependencyProperty.Register(
            "DeleteText",
            typeof(string),
            typeof(AddRemoveList),
            new PropertyMetadata(""));
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(
            "ItemsSource",
            typeof(ObservableCollection<string>),
            typeof(AddRemoveList),
            new PropertyMetadata(null));
        public string DeleteText 
        { 
            get { return (string)GetValue(DeleteTextProperty); }
            set { SetValue(DeleteTextProperty, value); }        
        }
        public ObservableCollection<string> ItemsSource
        {
            get { return (ObservableCollection<string>)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }
        /// <summary>
        /// Returns the control itself, so XAML can bind to one ICommand instance without creating a
        /// separate command object.
        /// </summary>
        public ICommand Command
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
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            
        }

        /// <summary>
        /// Subscriptions are discarded and the event is never raised. Because CanExecute always
        /// returns true, bound controls stay enabled.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove{}
        }

        /// <summary>
        /// Removes the first element equal to the parameter, and an absent string leaves the list
        /// unchanged. ItemsSource must be set, and the parameter must be a string or null for the
        /// cast to succeed.
        /// </summary>
        public void Execute(object parameter)
        {
            ItemsSource.Remove((string)parameter);
        }

        #endregion


        public AddRemoveList()
        {
            InitializeComponent();
        }
    }
}
