/*
 * Provides two directory browser extensions. BrowseBackupVM treats a folder as a backup when it
 * holds the expected system files, and keeps the parent folders of detected backups in a recent
 * list capped at ten. It offers that list plus the desktop and documents folders as groups.
 * BrowseProductVM emphasises folders where DiskFromBackup finds ProductToFind and adds no groups.
 */
using DRAVEVIO.Robotics.RIM.DiskAccess;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;

namespace RobotDiskRecovery.ViewModels {
	/// <summary>
	/// Directory Extension controller for a backup folder
	/// </summary>
    public class BrowseBackupVM : NofifyPropertyImpl,Controls.DirectoryBrowser.IDirectoryExtension
	{
        string _selectedBackup;
        public string SelectedBackup
        {
            get { return _selectedBackup; }
            set
            {
                _selectedBackup = value;
                firePropChanged("SelectedBackup");
            }
        }
        /// <summary>
        /// Maps group titles to paths. The recent group is the same collection as
        /// _recentBackupDirs, so edits to the list appear in the group.
        /// </summary>
        IDictionary<string,ObservableCollection<string>> _Specials;
        public IDictionary<string,ObservableCollection<string>> Specials 
        { 
            get { return _Specials; }
            private set { _Specials = value;
            firePropChanged("Specials");
            }
        }
        /// <summary>
        /// Remember all backup folders, not only the real backup directory
        /// </summary>
        ObservableCollection<String> _recentBackupDirs = new ObservableCollection<string>();


        /// <summary>
        /// Only saved folders that still exist are loaded, each one once. The user group holds the
        /// desktop and personal documents folders.
        /// </summary>
        public BrowseBackupVM()
        {
            if (Properties.Settings.Default.Recent != null)
                foreach (string s in Properties.Settings.Default.Recent)
                    if (Directory.Exists(s) && !_recentBackupDirs.Contains(s))
                        _recentBackupDirs.Add(s);

            _Specials = new Dictionary<string, ObservableCollection<string>>();
            _Specials[Properties.Resources.STR_RECENT] = _recentBackupDirs;
            {
                var special = new ObservableCollection<string>();
                special.Add(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                special.Add(Environment.GetFolderPath(Environment.SpecialFolder.Personal));
                Specials[Properties.Resources.STR_USER] = special;                
                firePropChanged("Specials");
            }

        }
			
		/// <summary>
		/// A path that is not a backup clears SelectedBackup rather than keeping the earlier
		/// selection.
		/// </summary>
		public void Select(String Path)
		{
            if (isEmphazised(Path))
            SelectedBackup = Path;
            else
            SelectedBackup = null;

			firePropChanged("Status");
		}
        /// <summary>
        /// Only replaces the in-memory setting; nothing is written to disk until
        /// Settings.Default.Save runs.
        /// </summary>
        public void SaveSettings()
        {
            Properties.Settings.Default.Recent = new System.Collections.Specialized.StringCollection();
            Properties.Settings.Default.Recent.AddRange(_recentBackupDirs.ToArray());
        }
        public bool isEmphazised(string path)
        {
            
            var status =  File.Exists(path + "\\system.xml") && Directory.Exists(path + "\\BACKINFO") && File.Exists(path + "\\BACKINFO\\rw6system.xml");
            // Detection has a side effect. For C:\Backups\Robot1, C:\Backups moves to index 0.
            // Since the list holds no duplicates, removing Last trims it to ten. Because GetWeight
            // calls this method, merely displaying a backup folder reorders the list.
            if (status )
            {
                //move the parent directory to the top of the recent directories
                var parentdir = Path.GetDirectoryName(path);
                if (_recentBackupDirs.Contains(parentdir))
                    _recentBackupDirs.Remove(parentdir);
                _recentBackupDirs.Insert(0, parentdir);
                while (_recentBackupDirs.Count > 10) 
                    _recentBackupDirs.Remove(_recentBackupDirs.Last());
                firePropChanged("Specials");
            }
            return status;
        }
	}


    /// <summary>
    /// Directory browser controller to select a product directory
    /// </summary>
    public class BrowseProductVM : NofifyPropertyImpl, Controls.DirectoryBrowser.IDirectoryExtension
    {
        string _SelectedProductDir;
        public string SelectedProductDir
        {
            get { return _SelectedProductDir; }
            set
            {
                _SelectedProductDir = value;
                firePropChanged("SelectedProductDir");
            }
        }
        /// <summary>
        /// Paths without the product keep the previous selection.
        /// </summary>
        public void Select(String path)
        {
            if (isEmphazised(path)) SelectedProductDir = path;
        }
        public String ProductToFind
        { get; set; }
        public bool isEmphazised(String path)
        {
            if (DiskFromBackup.DirectoryContainsProduct(path, ProductToFind))
                return true;
            return false;
        }

        /// <summary>
        /// A new empty dictionary on each read, so this extension adds no groups.
        /// </summary>
        public IDictionary<string,ObservableCollection<string>> Specials
        {
            get { return new Dictionary<string, ObservableCollection<string>>(); }
        }


    }

}
