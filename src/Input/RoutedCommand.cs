/*
 * Wraps a delegate as an ICommand whose availability combines a settable CanExecute flag with an
 * optional validator on the command parameter. Setting the flag to a new value raises
 * CanExecuteChanged, so bound controls query again, and PropertyChanged, so bindings to the flag
 * itself update.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

namespace Common.Input
{
    public class RoutedCommand : ICommand, INotifyPropertyChanged
    {
        private Action<object> action;
        private Func<object, bool> validator;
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
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("CanExecute"));
                    }
                }
            }

            get
            {
                return _CanExecute;
            }
        }

        public RoutedCommand(Action<object> action)
        {
            this.action = action;
        }

        public RoutedCommand(Action<object> action, Func<object, bool> validator)
            : this(action)
        {
            this.validator = validator;
        }

        /// <summary>
        /// A null validator accepts any parameter; while the flag is false the validator is not
        /// called at all, since &amp;&amp; stops at the first false.
        /// </summary>
        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute && (validator == null || validator(parameter));
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            action(parameter);
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
