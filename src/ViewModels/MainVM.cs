/*
 * Acts as the main window's view model over one shared MainModel and two browse view models. It
 * passes backup and product selections into the model and turns the model's property changes into
 * status text, visibility strings and enabled flags. Two timers poll write progress and animate a
 * blinking prompt. Buttons bind to it as one ICommand, choosing the action by the parameter text
 * "OK", "Cancel", "TestRack" or "Settings".
 */
using System;
using System.Windows.Input;
using static RobotDiskRecovery.Controls.DirectoryBrowser;
using DRAVEVIO.Robotics.RIM;
using System.Windows.Threading;
using System.IO;
using System.Threading;
using RobotDiskRecovery.Properties;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace RobotDiskRecovery.ViewModels
{
    public class MainVM : NofifyPropertyImpl, ICommand
    {
        /// <summary>
        /// Static, so every MainVM instance, including the one the settings window gets, drives the
        /// same model and disk service.
        /// </summary>
        static MainModel _mainModel = new MainModel();
        BrowseProductVM _productVM = new BrowseProductVM();
        BrowseBackupVM _backupVM = new BrowseBackupVM();
        string _BrowsePath = "";

        public ObservableCollection<Tuple<string, IEnumerable<string>>> Infos
        {
            get
            {
                return _mainModel.Infos;
            }
        }

        public string BrowsePath { get { return _BrowsePath; } set { _BrowsePath = value; firePropChanged("BrowsePath"); } }

        public MainVM()
        {
            _backupVM.PropertyChanged += _backupVM_PropertyChanged;
            _productVM.PropertyChanged += _productVM_PropertyChanged;
            _mainModel.PropertyChanged += mainModel_PropertyChanged;
            _progressTimer = new Timer(ProgressTimerCallback);
            _blinkTimer = new Timer(BlinkTimerCallback);
            if (CommandLineParser.Args.ContainsKey("Backup"))
            {
                BrowsePath = CommandLineParser.Args["Backup"];
            }
            StatusText = Resources.STR_SELECT_BACKUP;
        }

        /// <summary>
        /// A chosen product path adds its parent folder. If a product was reported missing, the
        /// write starts again so the service can use the new folder.
        /// </summary>
        void _productVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "SelectedProductDir")
            {
                var path = Path.GetDirectoryName(_productVM.SelectedProductDir);
                if (!_mainModel.ProductDirs.Contains(path))
                {
                    _mainModel.ProductDirs.Add(path);
                }
                if (!string.IsNullOrWhiteSpace(_mainModel.MissingProduct))
                {
                    _mainModel.StartWriteDisk();
                }
            }
        }

        void _backupVM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "SelectedBackup")
            {
                _mainModel.BackupDir = _backupVM.SelectedBackup;
            }
        }

        /// <summary>
        /// Both view models write into Settings.Default before the run is aborted, and everything
        /// is saved once at the end.
        /// </summary>
        public void Kill()
        {
            _backupVM.SaveSettings();
            _mainModel.SaveSettings();
            _mainModel.Abort();
            Settings.Default.Save();
        }

        public string Refresh_text { get { return Resources.STR_REFRESH + " (F5)"; } }
        public string Settings_tooltip { get { return Resources.STR_SETTINGS; } }

        public string Go_button_text { get { return Resources.STR_WRITE_DISK; } }
        public string Abort_button_text { get { return Resources.STR_ABORT; } }
        public string Delete_text { get { return Resources.STR_DELETE; } }

        bool _ShowSettingsWindow;
        public bool ShowSettings { get { return _ShowSettingsWindow; } private set { _ShowSettingsWindow = value; firePropChanged("ShowSettings"); } }

        double _blinkAlpha = 0;

        Timer _progressTimer;
        Timer _blinkTimer;
        private double _BlinkOpacity = 1;
        public double BlinkOpacity { get { return _BlinkOpacity; } private set { _BlinkOpacity = value; firePropChanged("BlinkOpacity"); } }

        int _Percentage;
        public int ProgressPercentage { get { return _Percentage; } private set { _Percentage = value; firePropChanged("ProgressPercentage"); } }

        string _StatusText;
        public string StatusText { get { return _StatusText; } private set { _StatusText = value; firePropChanged("StatusText"); } }

        public string ProgressVisibilty { get { return _ProgressVisibilty; } private set { _ProgressVisibilty = value; firePropChanged("ProgressVisibilty"); } }
        private string _ProgressVisibilty = "Collapsed";

        public string BrowseProductVisibilty { get { return _BrowseProductVisibilty; } private set { _BrowseProductVisibilty = value; firePropChanged("BrowseProductVisibilty"); } }
        private string _BrowseProductVisibilty = "Collapsed";

        public string TestRackVisibility { get { return _TestRackVisibility; } private set { _TestRackVisibility = value; firePropChanged("TestRackVisibility"); } }
        private string _TestRackVisibility = "Collapsed";

        public bool BrowseBackupEnabled { get { return _BrowseBackupEnabled; } private set { _BrowseBackupEnabled = value; firePropChanged("BrowseBackupEnabled"); } }
        private bool _BrowseBackupEnabled = true;

        public IDirectoryExtension DirectoryExtProduct { get { return _productVM; } }
        public IDirectoryExtension DirectoryExtBackup { get { return _backupVM; } }

        public ObservableCollection<string> ProductDirs { get { return _mainModel.ProductDirs; } }

        /// <summary>
        /// Write-only trigger: setting true saves and aborts, and reading always gives false.
        /// </summary>
        public bool MainWindowClosing { get { return false; } set { if (value) { Kill(); } } }

        private void BlinkTimerCallback(object state)
        {
            // Each 20 ms tick adds 0.1, so one full cosine cycle takes about 63 ticks. The opacity
            // is |cos(a)+0.5|: 1.5 at a=0, 0 near a=2.09 and 0.5 at a=π.
            _blinkAlpha += 0.1;
            BlinkOpacity = Math.Abs(Math.Cos(_blinkAlpha)*1.0+0.5);
        }

        private void ProgressTimerCallback(object state)
        {
            // Runs on a timer thread, every 200 ms while writing, because the model never notifies
            // a progress change.
            ProgressPercentage = _mainModel.ProgressPercent;
        }

        void mainModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch(e.PropertyName)
            {
                case "MissingProduct":
                    _productVM.ProductToFind = _mainModel.MissingProduct;
                    // While a product is missing, backup browsing is disabled and the product
                    // browser is shown.
                    BrowseBackupEnabled = string.IsNullOrWhiteSpace(_mainModel.MissingProduct);
                    BrowseProductVisibilty = BrowseBackupEnabled ? "Collapsed" : "Visible";
                    break;
                case "InProgress":
                    BrowseBackupEnabled = !_mainModel.InProgress;
                    break;
                case "TestRack":
                    TestRackVisibility = _mainModel.TestRack? "Visible" : "Collapsed";
                    break;
                case "IsWriting":
                    ProgressVisibilty = _mainModel.IsWriting? "Visible" : "Collapsed";
                    if (_mainModel.IsWriting)
                    {
                        // Due time 0 makes the first sample immediate; Timeout.Infinite disables
                        // the timer.
                        _progressTimer.Change(0, 200);
                    }
                    else
                    {
                        _progressTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    }
                    break;
                case "NeedAction":
                    if (_mainModel.NeedAction)
                    {
                        BlinkOpacity = 1;
                        _blinkAlpha = 0;
                        // Restarts the blink from full opacity with a 20 ms tick.
                        _blinkTimer.Change(0, 20);
                    }
                    else
                    {
                        _blinkTimer.Change(Timeout.Infinite, Timeout.Infinite);
                        BlinkOpacity = 1.0;
                    }
                    break;
                case "BackupDir":
                    if (string.IsNullOrWhiteSpace(_mainModel.BackupDir))
                    {
                        StatusText = Resources.STR_SELECT_BACKUP;
                    }
                    else
                    {
                        StatusText = Resources.STR_BACKUP_OK;
                    }
                    break;
                case "AppTooOld":
                    // Only the true case sets a status; false leaves whatever BackupDir or
                    // OperationStatus set last.
                    if (_mainModel.AppTooOld)
                    {
                        StatusText = Resources.STR_APP_TOO_OLD;
                    }
                    break;
                case "OperationStatus":
                    StatusText = _mainModel.OperationStatus;
                    break;
            }

            // Raised on the UI thread: the model's firePropChanged hands every change to the
            // dispatcher of the thread that created it, even one made on a disk service thread.
            if(CanExecuteChanged != null)
            {
                CanExecuteChanged(this, new EventArgs());
            }
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Determines whether this instance [can execute] the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// 	<c>true</c> if this instance [can execute] the specified parameter; otherwise, <c>false</c>.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            switch(parameter.ToString())
            {
                case "Cancel":
                    // Cancel is available while a run is active or while a missing product is
                    // awaited.
                    return _mainModel.InProgress || !string.IsNullOrWhiteSpace(_mainModel.MissingProduct);
                case "OK":
                    // OK needs an idle model, a chosen backup, no missing product and a backup no
                    // newer than this tool, the same checks the command-line auto-start uses.
                    return !_mainModel.InProgress && _mainModel.BackupDir != null && string.IsNullOrWhiteSpace(_mainModel.MissingProduct) && !_mainModel.AppTooOld;
                case "TestRack":
                case "Settings":
                    return true;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Execute(object parameter)
        {
            switch (parameter.ToString())
            {
                case "Cancel":
                    _mainModel.Abort();
                    break;
                case "OK":
                    _mainModel.StartWriteDisk();
                    break;
                case "TestRack":
                    _mainModel.TestRack = !_mainModel.TestRack;
                    break;
                case "Settings":
                    // Each click raises true then false. The window opens the dialog on true, and
                    // ending on false lets the next click count as a change again.
                    ShowSettings = true;
                    ShowSettings = false;
                    break;
                default:
                    break;
            }
        }
    }
}
