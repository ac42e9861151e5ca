using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.Helpers;

namespace DYMO.CrossPlatform.Common.Helpers
{
	/// <summary>
	/// Tells every command to ask again whether it can run (their CanExecuteChanged), e.g. after the screen changed.
	/// </summary>
	public class DYMOCommandManager
	{
		public static DYMOCommandManager Instance { get; } = new DYMOCommandManager ();

		public event EventHandler RequerySuggested;

		public void InvalidateRequerySuggested ()
		{
			RequerySuggested?.Invoke (this, EventArgs.Empty);
		}
	}
}

namespace DYMO.CrossPlatform.Common.MVVM
{
	/// <summary>
	/// Raises PropertyChanged for the property that calls OnPropertyChanged.
	/// </summary>
	public class BasePropertyNotify : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged ([CallerMemberName] string propertyName = null)
		{
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs (propertyName));
		}
	}

	public class BaseViewModel : BasePropertyNotify
	{
		/// <summary>True unless the other object is this view model (e.g. a screen's button lit only while its view model is the active one).</summary>
		public bool IsNotSameAs (object other) => !ReferenceEquals (other, this);

		/// <summary>The way back of IsNotSameAs: this view model where it was the same, else null.</summary>
		public object ReverseConvertBack (bool isNotSame) => isNotSame ? null : this;
	}

	/// <summary>
	/// A command that runs an action; it can run while canExecute says so (always, without one). CanExecuteChanged
	/// follows DYMOCommandManager.RequerySuggested.
	/// </summary>
	public class DelegateCommand : ICommand
	{
		readonly Action _execute;
		readonly Func<bool> _canExecute;

		public DelegateCommand (Action execute, Func<bool> canExecute = null)
		{
			_execute = execute ?? throw new ArgumentNullException (nameof (execute));
			_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged {
			add => DYMOCommandManager.Instance.RequerySuggested += value;
			remove => DYMOCommandManager.Instance.RequerySuggested -= value;
		}

		public bool CanExecute (object parameter) => _canExecute == null || _canExecute ();

		public void Execute (object parameter) => _execute ();
	}

	/// <summary>
	/// A command whose action takes the command parameter as a T.
	/// </summary>
	public class DelegateCommand<T> : ICommand
	{
		readonly Action<T> _execute;
		readonly Func<T, bool> _canExecute;

		public DelegateCommand (Action<T> execute, Func<T, bool> canExecute = null)
		{
			_execute = execute ?? throw new ArgumentNullException (nameof (execute));
			_canExecute = canExecute;
		}

		public event EventHandler CanExecuteChanged {
			add => DYMOCommandManager.Instance.RequerySuggested += value;
			remove => DYMOCommandManager.Instance.RequerySuggested -= value;
		}

		public bool CanExecute (object parameter) => _canExecute == null || _canExecute (Cast (parameter));

		public void Execute (object parameter) => _execute (Cast (parameter));

		static T Cast (object parameter) => parameter == null ? default (T) : (T)parameter;
	}
}
