/*
 * Shows a directory tree of TreeViewItemDirectory roots, extended by an optional
 * IDirectoryExtension. Assigning DirectoryExtension replaces the extension's groups in RootItems,
 * and assigning BrowseToPath asks the "Local drives" root to browse there. Executing the control
 * as an ICommand refreshes every root. GetWeight and Select both defer to the extension. A
 * button's margin follows the inner ScrollViewer so it stays beside the visible content.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;

namespace RobotDiskRecovery.Controls
{
    /// <summary>
    /// Interaction logic for DirectoryBrowser.xaml
    /// </summary>
    public partial class DirectoryBrowser : UserControl,System.Windows.Input.ICommand
    {
        /// <summary>
        /// Inner ScrollViewer of the tree, found lazily on a size change once the template has
        /// produced one; it is null until then.
        /// </summary>
        ScrollViewer _scroll;

        public static readonly DependencyProperty BrowseToPathProperty =
            DependencyProperty.Register(
            "BrowseToPath",
            typeof(string),
            typeof(DirectoryBrowser),
            new PropertyMetadata(""));
        public static readonly DependencyProperty RefreshTooltipProperty =
            DependencyProperty.Register(
            "RefreshTooltip",
            typeof(string),
            typeof(DirectoryBrowser),
            new PropertyMetadata(""));
        public static readonly DependencyProperty DirectoryExtensionProperty =
            DependencyProperty.Register(
            "DirectoryExtension",
            typeof(IDirectoryExtension),
            typeof(DirectoryBrowser),
            new PropertyMetadata(null));

        public string BrowseToPath
        {
            get { return (string)GetValue(BrowseToPathProperty); }
            set { SetValue(BrowseToPathProperty, value); }
        }
        public string RefreshTooltip
        {
            get { return (string)GetValue(RefreshTooltipProperty); }
            set { SetValue(RefreshTooltipProperty, value); }
        }
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // The property is matched by name: the tree background is white when enabled and light
            // gray (240, 240, 240) when disabled.
            if (e.Property.ToString() == "IsEnabled")
            {
                if ((bool)e.NewValue)
                    _treeView.Background = new SolidColorBrush(Color.FromRgb(255, 255, 255));
                else
                    _treeView.Background = new SolidColorBrush(Color.FromRgb(240, 240, 240));
            }

            if (e.Property == DirectoryBrowser.DirectoryExtensionProperty)
            {
                // Groups left by a previous extension are removed, so they are not shown twice.
                foreach (var old in RootItems.Where(it => it._staticExpand).ToList())
                    RootItems.Remove(old);
            }

            // One group node is built per Specials key, with an empty second argument and marked
            // as statically expanded. Its children are replaced by one node per entry, and each
            // such node gets the entry string as both its first and second argument.
            if (e.Property == DirectoryBrowser.DirectoryExtensionProperty && DirectoryExtension != null)
            {
                var specials = DirectoryExtension.Specials;
                foreach (var special in specials.Keys)
                {
                    var sp = new TreeViewItemDirectory(special, "", this,1);
                    sp._staticExpand = true;
                    sp._isExpanded = true;
                    sp.Children.Clear();
                    foreach (var item in specials[special])
                        sp.Children.Add(new TreeViewItemDirectory(item, item, this,1));
                    // Each group is put at the front of RootItems, but the tree also applies the
                    // ascending Name sort added in the constructor.
                    RootItems.Insert(0,sp);
                }
            }

            if (e.Property == DirectoryBrowser.BrowseToPathProperty)
            {
                // First throws when no root is named "Local drives". That exception, and any
                // thrown by BrowseTo, is swallowed, so an unmatched or failing path is silently
                // ignored.
                TreeViewItemDirectory pc=null;
                try
                {
                    pc = RootItems.First(delegate(TreeViewItemDirectory it) { return (it.Name == "Local drives"); });
                    if (pc != null)
                        pc.BrowseTo("",BrowseToPath);
                }
                catch (Exception) { }
            }
        }
        private ObservableCollection<TreeViewItemDirectory> _RootItems = new ObservableCollection<TreeViewItemDirectory>();
        public System.Collections.ObjectModel.ObservableCollection<TreeViewItemDirectory> RootItems
        {
            get { return _RootItems; }
        }
        /// <summary>
        /// Returns a font weight name: "Bold" only when an extension is attached and reports the
        /// path as emphasised, otherwise "Normal".
        /// </summary>
        public string GetWeight(String path)
        {
            if (DirectoryExtension != null && DirectoryExtension.isEmphazised(path))
                return "Bold";
            return "Normal";
        }


        /// <summary>
        /// Select receives the chosen path, isEmphazised decides bold display, and Specials maps
        /// each group title to the paths listed under it.
        /// </summary>
        public interface IDirectoryExtension
        {
            void Select(String Path);
            bool isEmphazised(String path);
            IDictionary<string,ObservableCollection<string>> Specials { get;}
        }
        
        public void Select(string path)
        {
            if (DirectoryExtension != null) DirectoryExtension.Select(path);
        }

        

        public IDirectoryExtension DirectoryExtension
        {
            get { return (IDirectoryExtension)GetValue(DirectoryExtensionProperty); }
            set { SetValue(DirectoryExtensionProperty, value); }
        }

        #region ICommand Members

        bool System.Windows.Input.ICommand.CanExecute(object parameter)
        {
            return true;
        }

        event EventHandler System.Windows.Input.ICommand.CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <summary>
        /// The parameter is ignored, and extension groups are refreshed along with the other roots.
        /// </summary>
        void System.Windows.Input.ICommand.Execute(object parameter)
        {
            foreach (TreeViewItemDirectory it in RootItems)
            {
                it.Refresh();
            }
        }

        #endregion


        public DirectoryBrowser()
        {
            InitializeComponent();

            RootItems.Add(new TreeViewItemDirectory(this));
            _treeView.Items.SortDescriptions.Add(new SortDescription("Name", ListSortDirection.Ascending));
        }

        /// <summary>
        /// Marking the event handled keeps it from bubbling to ancestor items, which would
        /// otherwise bring themselves into view instead.
        /// </summary>
        private void EventBringInFocus(object sender, RoutedEventArgs e)
        {
            var tvi = sender as TreeViewItem;
            if (tvi != null)
            {
                tvi.BringIntoView();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Depth-first search: each child is tested before its own descendants, and the first match
        /// is returned; null means no match.
        /// </summary>
        T FindChildOfType<T>(DependencyObject obj) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is T) return (T)child;
                T childType = FindChildOfType<T>(child);
                if (childType != null) return childType;
            }
            return null;
        }
        /// <summary>
        /// Sets the button's right margin to the viewer width minus the content width. For example,
        /// 300 − 283 = 17 when a vertical scrollbar takes space. The viewer's Content must be an
        /// ItemsPresenter.
        /// </summary>
        void moveRefresh()
        {
            Btn.Margin = new Thickness(0, 0, _scroll.ActualWidth - ((ItemsPresenter)_scroll.Content).ActualWidth, 0);
        }
        /// <summary>
        /// Only the first ScrollViewer found is used, and its handler is attached once; until one
        /// exists, each size change searches again.
        /// </summary>
        private void _treeView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (_scroll == null)
            {
                _scroll = FindChildOfType<ScrollViewer>(this);
                if (_scroll != null)
                    _scroll.ScrollChanged += new ScrollChangedEventHandler(_scroll_ScrollChanged);
            }
        }

        void _scroll_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            moveRefresh();
        }

    }
}
