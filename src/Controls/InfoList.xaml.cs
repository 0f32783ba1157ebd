/*
 * Copies ItemsSource, a collection of header and lines tuples, into DisplayInfo, a collection of
 * InfoElement objects. Any change to the source collection, even when raised on another thread,
 * rebuilds DisplayInfo through the dispatcher of the thread that created the control.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace RobotDiskRecovery.Controls
{
	/// <summary>
	/// Interaction logic for InfoList.xaml
	/// </summary>
	public partial class InfoList : UserControl
	{
		System.Windows.Threading.Dispatcher _uiDispatcher;

		public static readonly DependencyProperty ItemsSourceProperty =
			DependencyProperty.Register(
			"ItemsSource",
			typeof(ObservableCollection<Tuple<string, IEnumerable<string>>>),
			typeof(InfoList),
			new PropertyMetadata(null));
		public ObservableCollection<Tuple<string, IEnumerable<string>>> ItemsSource
		{
			get { return (ObservableCollection<Tuple<string, IEnumerable<string>>>)GetValue(ItemsSourceProperty); }
			set { SetValue(ItemsSourceProperty, value); }
		}



		public class InfoElement
		{
			public string Header { get; set; }
			public System.Collections.ObjectModel.ObservableCollection<String> Contents { get { return _contents; } }
			private System.Collections.ObjectModel.ObservableCollection<String> _contents = new System.Collections.ObjectModel.ObservableCollection<string>();
		}
		/// <summary>
		/// One instance is set in the constructor and then only cleared and refilled, so bindings
		/// follow it through its collection events.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<InfoElement> DisplayInfo
		{
			get;
			set;
		}
		/// <summary>
		/// Rebuilds everything instead of applying single changes. A null ItemsSource leaves
		/// DisplayInfo empty, and a null Item2 yields an element with no contents.
		/// </summary>
		void refill()
		{
			DisplayInfo.Clear();
			if (this.ItemsSource == null)
				return;
			foreach (var ie in this.ItemsSource)
			{
				var di = new InfoElement();
				di.Header = ie.Item1;
				if (ie.Item2 != null)
					foreach (var i in ie.Item2)
						di.Contents.Add(i);
				this.DisplayInfo.Add(di);
			}
		}
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			base.OnPropertyChanged(e);
			// The old collection is unsubscribed before the new one is hooked up, so a replaced
			// source no longer triggers refills.
			if (e.Property.ToString() == "ItemsSource")
			{
				var old = e.OldValue as ObservableCollection<Tuple<string, IEnumerable<string>>>;
				if (old != null)
					old.CollectionChanged -= DisplayInfo_CollectionChanged;
				this.refill();
				if (this.ItemsSource != null)
					this.ItemsSource.CollectionChanged += new NotifyCollectionChangedEventHandler(DisplayInfo_CollectionChanged);
			}
		}
		public InfoList()
		{
			this.DisplayInfo = new ObservableCollection<InfoElement>();
			_uiDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
			InitializeComponent();
		}

		void DisplayInfo_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Invoke blocks the raising thread until the refill has finished on the control's
			// dispatcher.
			_uiDispatcher.Invoke(() => { this.refill(); });
		}
	}
}
