// Stand-in for GalaSoft.MvvmLight.Command.RelayCommand and RelayCommand<T> (MvvmLight, not served by
// any registry here): an ICommand that runs the action it was given.
using System;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.Command
{
    public class RelayCommand : ICommand
    {
        private readonly Action _Execute;

        public RelayCommand(Action execute)
        {
            _Execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        /// <summary>
        /// Always true in this stub; MvvmLight's RelayCommand also accepts an optional canExecute
        /// function that decides this.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _Execute();
    }

    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> _Execute;

        public RelayCommand(Action<T> execute)
        {
            _Execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _Execute(parameter is T value ? value : default(T));
    }
}
