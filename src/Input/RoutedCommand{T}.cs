/*
 * Wraps a typed action as an ICommand that is available only while its CanExecute flag is true and
 * the parameter is null or a T; changing the flag raises CanExecuteChanged.
 */
using System;
using System.Windows.Input;

namespace Common.Input
{
    public class RoutedCommand<T> : ICommand
        where T : class
    {
        private Action<T> action;

        bool _CanExecute = true;
        public bool CanExecute
        {
            set
            {
                if (value != _CanExecute)
                {
                    _CanExecute = value;
                    if (CanExecuteChanged != null)
                    {
                        CanExecuteChanged(this, EventArgs.Empty);
                    }
                }
            }

            get
            {
                return _CanExecute;
            }
        }

        public RoutedCommand(Action<T> action)
        {
            this.action = action;
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute && (parameter == null || parameter is T);
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            // The cast passes null through as null, which the class constraint on T allows.
            action((T)parameter);
        }
    }
}
