/*
 * Holds the state of restoring a disk from a backup folder and runs the restore through a
 * DiskFromBackup service. Choosing a backup or a missing product rebuilds Infos, the details shown
 * for the backup, and decides whether the backup is newer than this tool. StartWriteDisk collects
 * product folders and starts the service. The service reports back through SetStatus, which asks
 * for overwrite confirmation and turns each status into OperationStatus and the IsWriting,
 * InProgress, NeedAction and MissingProduct flags. Product folders and the service cache are
 * loaded from and saved to the application settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DRAVEVIO.Robotics.RIM;
using DRAVEVIO.Robotics.RIM.DiskAccess;
using System.Xml.XPath;
using System.Xml;
using System.IO;
using RobotDiskRecovery.Properties;
using System.Diagnostics;
using System.Windows.Threading;
using System.Reflection;
using System.Collections.ObjectModel;
using System.Text.RegularExpressions;
using System.Windows;
using System.Collections.Specialized;

namespace RobotDiskRecovery
{
    public partial class MainModel : NofifyPropertyImpl, IStatusUpdate
    {
        /// <summary>
        /// Created with this model as its IStatusUpdate, so the service's progress arrives in
        /// SetStatus.
        /// </summary>
        DiskFromBackup _disk;

        string _BackupDir;
        bool _AppTooOld = false;
        bool _IsWriting;
        bool _InProgress;
        string _statusText;
        bool _NeedAction;
        /// <summary>
        /// Null or blank means nothing is missing. Otherwise it holds the product the service could
        /// not find, which UpdateInfo shows and MainVM uses to enable the product browser.
        /// </summary>
        string _MissingProduct = null;
        /// <summary>
        /// Sent to InitiateDiskService on each start; TestRack toggles it between Panel and
        /// TestRack.
        /// </summary>
        PlatformType _targetPlatform = PlatformType.Panel; // Default type

        /// <summary>
        /// Every assignment rebuilds Infos, even with the same value; Abort uses that to refresh
        /// the display.
        /// </summary>
        public string BackupDir
        {
            get
            {
                return _BackupDir;
            }
            set
            {
                _BackupDir = value;
                firePropChanged("BackupDir");
                UpdateInfo();
            }
        }

        public bool AppTooOld
        {
            get
            {
                return _AppTooOld;
            }
            private set
            {
                // Set only by UpdateInfo, which is already rebuilding Infos; rebuilding again here
                // would list the backup details twice.
                if (_AppTooOld != value)
                {
                    _AppTooOld = value;
                    firePropChanged("AppTooOld");
                }
            }
        }

        /// <summary>
        /// Any platform other than TestRack reads as false, and writing false always selects Panel.
        /// </summary>
        public bool TestRack
        {
            get
            {
                return _targetPlatform == PlatformType.TestRack;
            }
            set
            {
                _targetPlatform = value ? PlatformType.TestRack : PlatformType.Panel;
                firePropChanged("TestRack");
            }
        }

        public bool IsWriting
        {
            get
            {
                return _IsWriting;
            }
            private set
            {
                _IsWriting = value;
                firePropChanged("IsWriting");
            }
        }

        public bool InProgress
        {
            get
            {
                return _InProgress;
            }
            private set
            {
                _InProgress = value;
                firePropChanged("InProgress");
            }
        }

        public string OperationStatus
        {
            get
            {
                return _statusText;
            }
            set
            {
                if (_statusText != value)
                {
                    _statusText = value;
                    firePropChanged("OperationStatus");
                }
            }
        }

        public ObservableCollection<string> ProductDirs
        {
            get;
            private set;
        }

        /// <summary>
        /// Removing any product folder calls RestoreCache with null; additions leave the cache as
        /// it is.
        /// </summary>
        private void ProductDirs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null && e.OldItems.Count > 0 && _disk != null)
            {
                _disk.RestoreCache(null);
            }
        }

        public bool NeedAction
        {
            get { return _NeedAction; }
            set
            {
                if(_NeedAction != value)
                {
                    _NeedAction = value;
                    firePropChanged("NeedAction");
                }
            }
        }

        public int ProgressPercent
        {
            // Read fresh from the service each time and never notified; MainVM polls it on a timer
            // while writing.
            get
            {
                return _disk.GetPercentage();
            }
        }

        public string MissingProduct
        {
            get
            {
                return _MissingProduct;
            }
            set
            {
                _MissingProduct = value;
                firePropChanged("MissingProduct");
                // Rebuilding shows or removes the locate-product entry at once.
                UpdateInfo();
            }
        }

        public ObservableCollection<Tuple<string, IEnumerable<string>>> Infos { get; set; }

        public MainModel()
        {
            // Infos must exist before the MissingProduct assignment below, since that setter runs
            // UpdateInfo. That call comes before _disk exists and works because BackupDir is still
            // null.
            Infos = new ObservableCollection<Tuple<string, IEnumerable<string>>>();
            NeedAction = false;
            TestRack = false;
            MissingProduct = null;
            IsWriting = false;
            InProgress = false;
            _disk = new DiskFromBackup(this);
            OperationStatus = Resources.STR_SELECT_BACKUP;

            ProductDirs = new ObservableCollection<string>();
            // Subscribed before loading, though only removals matter to the handler.
            ProductDirs.CollectionChanged += ProductDirs_CollectionChanged;

            if (Settings.Default.Products != null)
            {
                foreach (string prodDir in Settings.Default.Products)
                {
                    if (Directory.Exists(prodDir))
                    {
                        ProductDirs.Add(prodDir);
                    }
                }
            }

            // A value like "D:\p1;D:\p2" adds each existing folder that is not already listed.
            if(CommandLineParser.Args.ContainsKey("Products"))
            {
                string products = CommandLineParser.Args["Products"];
                foreach (string prodDir in products.Split(';'))
                {
                    if(Directory.Exists(prodDir) && !ProductDirs.Contains(prodDir))
                    {
                        ProductDirs.Add(prodDir);
                    }
                }
            }

            // A null or malformed Base64 value throws and is ignored, leaving the service's cache
            // untouched.
            try
            {
                var data = Convert.FromBase64String(Settings.Default.Cache);
                _disk.RestoreCache(new MemoryStream(data));
            }
            catch (Exception)
            { }

            if(CommandLineParser.Args.ContainsKey("Backup"))
            {
                string backupDir = CommandLineParser.Args["Backup"];
                // Auto-start happens only when the backup has system.xml, a BACKINFO folder and
                // BACKINFO\rw6system.xml, and, as for the Write disk button, is no newer than this
                // tool.
                if(File.Exists(backupDir + @"\system.xml") && Directory.Exists(backupDir + @"\BACKINFO") && File.Exists(backupDir + @"\BACKINFO\rw6system.xml"))
                {
                    // The setter runs UpdateInfo, so AppTooOld already reflects this backup when
                    // it is checked next.
                    BackupDir = backupDir;
                    if (!AppTooOld)
                    {
                        StartWriteDisk();
                    }
                }
                
            }
        }

        /// <summary>
        /// Rebuilds Infos from nothing. It shows one notice when no backup is chosen or a product
        /// is missing; otherwise it lists the creation date and the system.xml details.
        /// </summary>
        void UpdateInfo()
        {
            bool appTooOld = false;
            Infos.Clear();
            Dictionary<string, Tuple<string, IEnumerable<string>>> InfoMap = new Dictionary<string, Tuple<string, IEnumerable<string>>>();
            if(BackupDir == null)
            {
                Infos.Add(new Tuple<string, IEnumerable<string>>(Resources.STR_NO_BACKUP_SELECTED, new string[] { "" }));
            }
            else if(!string.IsNullOrWhiteSpace(MissingProduct))
            {
                Infos.Add(new Tuple<string, IEnumerable<string>>(Resources.STR_LOCATE_PRODUCT, new string[] { _disk.missingProducts[0] }));
            }
            else
            {
                try
                {
                    var lines = File.ReadAllLines(BackupDir + @"\BACKINFO\BACKINFO.txt");
                    // Scans the first ten lines of BACKINFO.txt for "#", whitespace, then a
                    // timestamp of the form yyyy-MM-dd HH:mm:ss.
                    for (int i = 0; i < 10; i++)
                    {
                        Regex rx = new Regex(@"[#]\s+(\d{4}[-]\d{2}[-]\d{2}\s+\d{2}[:]\d{2}[:]\d{2})");
                        var m = rx.Match(lines[i]);
                        if (m.Success)
                        {
                            Infos.Add(new Tuple<string, IEnumerable<string>>("Created Date", new[] { m.Groups[1].Value }));
                        }
                    }

                    XPathDocument xpathDoc = new XPathDocument(BackupDir + @"\system.xml");
                    XPathNavigator nav = xpathDoc.CreateNavigator();
                    // Matching elements are grouped by name in InfoMap, so several Option elements
                    // become one entry holding a list of values.
                    XPathNodeIterator items = nav.Select("//SystemName|//SerialNo|//UsedMedia/Media|//Option");
                    appTooOld = false;
                    if (items.Count > 0)
                    {
                        // Before the first MoveNext, Current is the context node, so the Root
                        // check skips the document itself.
                        do
                        {
                            XPathNavigator nodeNav = items.Current;
                            if (nodeNav.IsNode &&
                                nodeNav.NodeType != XPathNodeType.Root)
                            {
                                Tuple<string, IEnumerable<string>> tuple;
                                if (!InfoMap.ContainsKey(nodeNav.Name))
                                {
                                    tuple = new Tuple<string, IEnumerable<string>>(nodeNav.Name, new List<string>());
                                    InfoMap.Add(nodeNav.Name, tuple);
                                }
                                else
                                {
                                    tuple = InfoMap[nodeNav.Name];
                                }
                                // Elements with text contribute their value; empty ones contribute
                                // the first path or descr attribute instead.
                                if (!nodeNav.IsEmptyElement && !string.IsNullOrWhiteSpace(nodeNav.InnerXml))
                                {
                                    (tuple.Item2 as List<string>).Add(nodeNav.Value);
                                }
                                else if (nodeNav.MoveToFirstAttribute())
                                {
                                    do
                                    {
                                        if (nodeNav.LocalName == "path" || nodeNav.LocalName == "descr")
                                        {
                                            Regex rx = new Regex(@"RobotWare_(\d+)[.](\d+)");
                                            var m = rx.Match(nodeNav.Value);
                                            if(m.Success)
                                            {
                                                FileVersionInfo appVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
                                                int backupProductMajor = int.Parse(m.Groups[1].Value);
                                                int backupProductMinor = int.Parse(m.Groups[2].Value);
                                                // Compares the major.minor from the attribute with
                                                // the file version of this tool; for example, 6.10
                                                // against a file version 6.8 has equal majors and 10
                                                // > 8, so the backup counts as too new.
                                                if(backupProductMajor > appVersion.FileMajorPart || (backupProductMajor == appVersion.FileMajorPart && backupProductMinor > appVersion.FileMinorPart))
                                                {
                                                    appTooOld = true;
                                                }
                                            }
                                            (tuple.Item2 as List<string>).Add(nodeNav.Value);
                                            break;
                                        }
                                    }
                                    while (nodeNav.MoveToNextAttribute());
                                    // Returns the navigator from the attribute to its element
                                    // before the iterator advances.
                                    nodeNav.MoveToParent();
                                }
                            }
                        }
                        while (items.MoveNext());
                    }
                    // Reached only when the whole read succeeds; the other branches and the catch
                    // keep the previous AppTooOld.
                    AppTooOld = appTooOld;
                }
                catch (Exception)
                {
                    // Any failure to read or parse, including a missing file, ends here.
                    Infos.Add(new Tuple<string, IEnumerable<string>>(Resources.STR_BACKUP_CORRUPT, new string[] { Resources.STR_RESTORE_IMPOSSIBLE }));
                    OperationStatus = Resources.STR_SELECT_BACKUP;
                }
            }

            // Runs after the catch too, so details gathered before a failure are still listed.
            foreach(var part in InfoMap)
            {
                Infos.Add(part.Value);
            }
        }

        public void Abort()
        {
            MissingProduct = null;
            NeedAction = false;
            _disk.StopService();
            IsWriting = false;
            InProgress = false;
            // Reassigning raises BackupDir again and rebuilds Infos, which puts the display back
            // to the chosen backup.
            BackupDir = BackupDir;
        }

        public void StartWriteDisk()
        {
            // Clearing it also removes the locate-product notice before the service restarts.
            MissingProduct = null;
            // Search OS var 
            string commonAppPath = System.Environment.GetEnvironmentVariable("ProgramData");
            if (string.IsNullOrEmpty(commonAppPath))
            {
                // Find under windows XP
                commonAppPath = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
            }

            if (!string.IsNullOrEmpty(commonAppPath))
            {
                // Put all product rmfs in ProductDirs
                commonAppPath += @"\ABB Industrial IT\Robotics IT\DistributionPackages\";
                if (Directory.Exists(commonAppPath))
                {
                    IEnumerable<string> files = Directory.EnumerateFiles(commonAppPath, "*.rmf", SearchOption.AllDirectories);
                    foreach (string rmf in files)
                    {
                        // Each .rmf found adds the folder two levels above it; for example,
                        // "...\P1\sub\x.rmf" adds "...\P1".
                        string path = Path.GetDirectoryName(Path.GetDirectoryName(rmf));
                        if (!ProductDirs.Contains(path))
                        {
                            ProductDirs.Add(path);
                        }
                    }
                }
            }
            

            // Start diskaccess
            _disk.InitiateDiskService(BackupDir, ProductDirs, _targetPlatform);
        }

        #region IStatusUpdate Members

        /// <summary>
        /// Invoke runs the confirmation on the UI dispatcher and waits for it, so aborted is set
        /// before it is read.
        /// </summary>
        void IStatusUpdate.SetStatus(StateT state, Status status, string additional)
        {
            bool aborted = false;
            _uiDispatcher.Invoke(new Action(() =>
                {
                    // Asks once, on the first WRITING_DISK status, before anything is overwritten;
                    // answering No aborts, and the status is then not shown as writing.
                    if (IsWriting == false && status == Status.WRITING_DISK &&
                        MessageBox.Show(Application.Current.MainWindow, Resources.STR_CONFIRM_OVERWRITE, "Confirm!",
                                        MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        Abort();
                        aborted = true;
                    }
                }));
            if (aborted)
            {
                return;
            }
            string statusName = status.ToString();
            // GetString gives null for a status with no resource. With an empty additional text
            // the result is " ", which is whitespace, so the enum name is shown instead.
            OperationStatus = Resources.ResourceManager.GetString(statusName) + " " + additional;
            if (string.IsNullOrWhiteSpace(OperationStatus))
            {
                OperationStatus = statusName;
            }
            IsWriting = (status == Status.WRITING_DISK);
            // Every state except FAILURE counts as in progress, and only PROMPTING asks for user
            // action.
            InProgress = (state != StateT.FAILURE);
            NeedAction = (state == StateT.PROMPTING);
            if(status == Status.PRODUCT_DIR_ERROR)
            {
                // The setter rebuilds Infos, which then names _disk.missingProducts[0] for the
                // user to locate.
                MissingProduct = _disk.missingProducts.First();
            }
        }

        #endregion

        /// <summary>
        /// Stores the same two values the constructor reads back; writing the settings to disk is
        /// left to the caller.
        /// </summary>
        public void SaveSettings()
        {
            Settings.Default.Products = new System.Collections.Specialized.StringCollection();
            Settings.Default.Products.AddRange(ProductDirs.ToArray());

            MemoryStream cache = new MemoryStream();
            _disk.StoreCache(cache);
            Settings.Default.Cache = Convert.ToBase64String(cache.ToArray());
        }
    }
}
