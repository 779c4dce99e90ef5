// Stand-in for the maker's general library uneX.Hurricane.Xaml (not to be had): bindable commands.
using System;
using System.Windows.Input;

namespace uneX.Hurricane.Xaml
{
    /// <summary>
    /// Command whose execution raises <see cref="OnExecution"/> with the typed parameter.
    /// </summary>
    public class GenericUiCommand<T> : ICommand
    {
        public event EventHandler<UiCommandEventArgs<T>> OnExecution;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            OnExecution?.Invoke(this, new UiCommandEventArgs<T>(parameter is T typed ? typed : default(T)));
        }

        /// <summary>
        /// Runs <paramref name="action"/> with the parameter on each execution.
        /// </summary>
        public GenericUiCommand<T> DoAction(Action<T> action)
        {
            OnExecution += (sender, e) => action(e.Parameter);
            return this;
        }
    }

    /// <summary>
    /// Command with an untyped parameter.
    /// </summary>
    public class UiCommand : GenericUiCommand<object>
    {
    }

    public class UiCommandEventArgs<T> : System.EventArgs
    {
        public UiCommandEventArgs(T parameter)
        {
            Parameter = parameter;
        }

        public T Parameter { get; }
    }
}
