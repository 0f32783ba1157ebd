/*
 * A base for view models that raises PropertyChanged on the dispatcher of the constructing thread,
 * so changes made on worker threads reach bindings on that thread.
 */
using System;
using System.Windows.Threading;
using System.Runtime.CompilerServices;

namespace RobotDiskRecovery
{
	/// <summary>
	/// Default implementation of INotifyPropertyChanged interface.
	/// </summary>
	public class NofifyPropertyImpl : System.ComponentModel.INotifyPropertyChanged
	{
		protected Dispatcher _uiDispatcher;

		public NofifyPropertyImpl()
		{
			_uiDispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
		}
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		public void firePropChanged([CallerMemberName] string name = "nothing")
		{
			var handler = this.PropertyChanged;
			if (handler != null)
				try
				{
					// Runs synchronously on the captured dispatcher, and any exception from the
					// handlers or the invoke is swallowed.
					_uiDispatcher.Invoke(() => { handler(this, new System.ComponentModel.PropertyChangedEventArgs(name)); });					
				}
				catch(Exception)
				{ 
				}
		}
	}

}
