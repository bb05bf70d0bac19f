#region Using Directives

using System;
using System.Windows.Input;

#endregion Using Directives

namespace Intel.Misc.Utilities
{
	/// <summary>
	///  ICommand implementation that relays Execute and CanExecute to the supplied delegates and re-queries
	///  its state through the CommandManager.
	/// </summary>
	public class RelayCommand : ICommand
	{
		#region Instance Fields

		private readonly Action<object> execute;
		private readonly Predicate<object> canExecute;

		#endregion Instance Fields

		#region Constructors and Destructor

		/// <summary>
		///  Initializes a new instance of the <see cref="RelayCommand"/> class.
		/// </summary>
		public RelayCommand(Action<object> execute) : this(execute, null)
		{
		}

		/// <summary>
		///  Initializes a new instance of the <see cref="RelayCommand"/> class.
		/// </summary>
		public RelayCommand(Action<object> execute, Predicate<object> canExecute)
		{
			// Execute is mandatory, but canExecute may be null. A null predicate means the command
			// is always enabled.
			if (null == execute)
				throw new ArgumentNullException("execute");
			this.execute = execute;
			this.canExecute = canExecute;
		}

		#endregion Constructors and Destructor

		#region ICommand Members

		public bool CanExecute(object parameter)
		{
			// When no predicate was given this returns true without calling anything.
			return null == this.canExecute || this.canExecute(parameter);
		}

		/// <summary>
		/// Handlers are attached to the global RequerySuggested event, so they are re-queried
		/// whenever WPF suggests it and are never raised by this instance itself.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public void Execute(object parameter)
		{
			this.execute(parameter);
		}

		#endregion ICommand Members
	}
}
