/*
 * Models one node of a folder tree for a directory browser. The root node lists the local drives,
 * and every other node stands for one folder whose subfolders are read only when it is first
 * expanded. Until then a node holds a single dummy child so the tree shows it as expandable, and
 * IsExpanded swaps that dummy for the sorted subfolders that can be listed. Selection is reported
 * to the owning DirectoryBrowser, which also supplies each node's Weight. Refresh walks the built
 * part of the tree, and BrowseTo expands and selects a path one level at a time.
 */
using System;
using System.IO;
using static RobotDiskRecovery.Controls.DirectoryBrowser;
using System.Windows.Input;
using System.Windows;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RobotDiskRecovery.Controls
{
    public class TreeViewItemDirectory : NofifyPropertyImpl
    {
        DirectoryBrowser _parentBrowser;
        /// <summary>
        /// Marks the placeholder child; IsExpanded checks it on Children[0] to tell that the folder
        /// has not been listed yet.
        /// </summary>
        bool _isDummy;
        /// <summary>
        /// When set, IsExpanded refuses to collapse the node and raises IsExpanded again as true,
        /// so the view snaps back open.
        /// </summary>
        public bool _staticExpand = false;
        string _name;
        string _Path;
        /// <summary>
        /// Depth in the tree: the root is 0, drives are 1, and each listed subfolder is one more
        /// than its parent.
        /// </summary>
        int _level;
        bool _selected = false;
        public bool _isExpanded = false;

        public void Refresh()
        {
            // The foreach restarts after every removal, because removing from Children while
            // enumerating it would invalidate the enumerator. The dummy has a null path and is
            // never removed here.
            bool changed = true;
            while (changed)
            {
                changed = false;
                foreach (var child in Children)
                {
                    if (!String.IsNullOrEmpty(child._Path))
                    {
                        if (!Directory.Exists(child._Path))
                        {
                            Children.Remove(child);
                            changed = true;
                            break;
                        }
                    }
                }
            }


            // Only expanded nodes with a path look for new folders. The root has no path, so
            // drives added later are not picked up, and new folders go after the existing sorted
            // ones.
            if (!String.IsNullOrEmpty(_Path) && _isExpanded)
            {
                foreach (var it in Directory.EnumerateDirectories(_Path))
                {
                    try
                    {
                        // Probes each folder the same way IsExpanded does; one that throws on the
                        // probe is skipped.
                        Directory.EnumerateDirectories(it);
                        bool found = false;
                        foreach (var exist in Children)
                        {
                            if (exist._Path == it)
                            {
                                found = true;
                                break;
                            }
                        }
                        if(found == false)
                        {
                            Children.Add(new TreeViewItemDirectory(Path.GetFileName(it), it, _parentBrowser, _level + 1));
 
                        }
                        
                    }
                    catch (Exception)
                    { }
                }
            }
            // Recurses into every child, dummies included; a dummy has no path and no children, so
            // nothing happens for it.
            foreach(var child in Children)
            {
                child.Refresh();
            }
            // Makes bindings read Weight again, since the browser may now rate this path
            // differently.
            firePropChanged("Weight");
        }

        /// <summary>
        /// Asks the owning browser on every read, passing this node's path; a node without a
        /// browser reads as "Normal".
        /// </summary>
        public string Weight
        {
            get
            {
                if(_parentBrowser != null)
                {
                    return _parentBrowser.GetWeight(_Path);
                }
                else
                {
                    return "Normal";
                }
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                firePropChanged("Name");
            }
        }

        public ObservableCollection<TreeViewItemDirectory> Children { get; set; }

        public TreeViewItemDirectory(string name, string path, DirectoryBrowser parent, int level)
        {
            _parentBrowser = parent;
            _level = level;
            Name = name;
            _Path = path;
            Children = new ObservableCollection<TreeViewItemDirectory>();
            // The dummy gives each new folder node an expander before its contents are read.
            Children.Add(new TreeViewItemDirectory(_parentBrowser, true));
        }

        public TreeViewItemDirectory(DirectoryBrowser parent, bool isDummy)
        {
            _parentBrowser = parent;
            init(0, isDummy);
        }

        public TreeViewItemDirectory(DirectoryBrowser parent)
        {
            _parentBrowser = parent;
            init(0);
        }

        /// <summary>
        /// Without isDummy the node becomes the always-expanded root "Local drives". It gets one
        /// child per drive, named like "C:\(System)" from drive.Name "C:\" and its label, with the
        /// drive root "C:\" as its path.
        /// </summary>
        public void init(int level, bool isDummy = false)
        {
            _level = level;
            _isDummy = isDummy;
            Children = new ObservableCollection<TreeViewItemDirectory>();
            if(!isDummy)
            {
                Name = "Local drives";
                _isExpanded = true;
                foreach(var drive in DriveInfo.GetDrives())
                {
                    try
                    {
                        // Reading VolumeLabel can throw, for example for a drive that is not
                        // ready; such a drive is left out.
                        Children.Add(new TreeViewItemDirectory(drive.Name + "(" + drive.VolumeLabel + ")", drive.Name, _parentBrowser, level+1));
                    }
                    catch(Exception)
                    { }
                }
            }
        }

        public bool IsSelected
        {
            get {
                return _selected;
            }
            // Only selecting notifies the browser, through Select with this node's path; clearing
            // the flag just raises the change.
            set
            {
                _selected = value;
                firePropChanged("IsSelected");
                if (_parentBrowser != null)
                {
                    if (value == true)
                    {
                        _parentBrowser.Select(_Path);
                    }
                }
            }
        }

        public bool IsExpanded
        {
            get
            {
                return this._isExpanded;
            }
            set
            {
                try
                {
                    if (_staticExpand && value != true)
                    {
                        _isExpanded = true;
                        firePropChanged("IsExpanded");
                        return;
                    }
                    if (value != _isExpanded)
                    {
                        this._isExpanded = value;
                        firePropChanged("IsExpanded");
                    }
                    // Lists the folder only while the first child is still the dummy, so later
                    // expansions reuse the children already built.
                    if (_isExpanded && Children[0]._isDummy)
                    {
                        Mouse.OverrideCursor = Cursors.Wait;
                        var dirs = Directory.EnumerateDirectories(_Path);
                        // Sorting full paths orders siblings by name. ToList runs the enumeration
                        // now, so an error surfaces before Children is touched.
                        dirs = dirs.OrderBy(name => name).ToList();
                        // Cleared only once the folder is listed, so one that can't be listed keeps
                        // the dummy and is read again on the next expansion.
                        Children.Clear();
                        foreach (var dir in dirs)
                        {
                            try
                            {
                                Directory.EnumerateDirectories(dir);
                                Children.Add(new TreeViewItemDirectory(Path.GetFileName(dir), dir, _parentBrowser, _level + 1));
                            }
                            catch (Exception)
                            {
                            }
                        }
                        Mouse.OverrideCursor = null;
                    }
                }
                catch (Exception)
                {
                    // Any failure of the listing also resets the wait cursor set above.
                    Mouse.OverrideCursor = null;
                }
            }
        }

        /// <summary>
        /// Walks a path down the tree, selecting each node it passes. For example, from the root
        /// with prePath "" and SubPath "C:\Data\B", the root picks the child "C:\" and calls it
        /// with ("C:\", "\Data\B"). That child trims to "Data\B", picks "C:\Data" and calls it with
        /// ("C:\Data\", "\B"). That node picks "C:\Data\B", which gets an empty SubPath, so it is
        /// selected last and stops.
        /// </summary>
        public void BrowseTo(string prePath, string SubPath)
        {
            IsSelected = true;
            if (string.IsNullOrWhiteSpace(SubPath) == true)
            {
                return;
            }
            // Strips the separators left at the front by the parent's cut; "\Data\B" becomes
            // "Data\B".
            while (SubPath.Length > 0 && SubPath.First() == Path.DirectorySeparatorChar)
            {
                SubPath = SubPath.Substring(1);
            }
            if (IsExpanded == false)
            {
                IsExpanded = true;
            }
            string root = Path.GetPathRoot(SubPath);
            // Below drive level, GetPathRoot of a relative remainder is empty, so the first
            // segment is used instead.
            if(string.IsNullOrWhiteSpace(root))
            {
                root = SubPath.Split(Path.DirectorySeparatorChar)[0];
            }
            TreeViewItemDirectory next = null;
            try
            {
                // First throws when no child matches, which leaves next null and ends the walk at
                // this node.
                next = Children.First(it => it._Path == prePath + root);
            }
            catch (Exception)
            {
                // Normal when directory not exists
            }

            // A drive root such as "C:\" is cut to "C:", so the next prefix becomes "C:\" and the
            // remainder starts after the drive.
            if(root.Last() == Path.DirectorySeparatorChar)
            {
                root = root.Substring(0, root.Length-1);
            }
            if (next != null && root.Length > 0)
            {
                next.BrowseTo(prePath + root + Path.DirectorySeparatorChar, SubPath.Substring(root.Length));
            }
        }
    }
}
