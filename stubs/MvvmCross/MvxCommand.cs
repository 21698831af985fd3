// Small working replacement for MvvmCross's commands (MvvmCross is not served here):
// IMvxCommand, MvxCommand and MvxCommand<T> as ICommand over an action and an optional can-execute check.
using System;
using System.Globalization;
using System.Windows.Input;

namespace MvvmCross.Commands
{
    public interface IMvxCommand : ICommand
    {
    }

    /// <summary>
    /// As MvvmCross does on WPF, a command is queried again whenever WPF's CommandManager suggests
    /// it; where WPF is not loaded there is nothing to forward to.
    /// </summary>
    internal static class RequerySuggested
    {
        private static readonly System.Reflection.EventInfo Event = Type.GetType("System.Windows.Input.CommandManager, PresentationCore")?.GetEvent("RequerySuggested");

        internal static void Add(EventHandler handler) => Event?.AddEventHandler(null, handler);

        internal static void Remove(EventHandler handler) => Event?.RemoveEventHandler(null, handler);
    }

    public class MvxCommand : IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add => RequerySuggested.Add(value); remove => RequerySuggested.Remove(value); }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute();
            }
        }
    }

    public class MvxCommand<T> : IMvxCommand
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged { add => RequerySuggested.Add(value); remove => RequerySuggested.Remove(value); }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(Convert(parameter));

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                _execute(Convert(parameter));
            }
        }

        // A XAML CommandParameter arrives as a string ("True"); null gives default(T).
        private static T Convert(object parameter)
        {
            if (parameter == null)
            {
                return default;
            }
            if (parameter is T value)
            {
                return value;
            }
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (type.IsEnum)
            {
                return (T)Enum.Parse(type, parameter.ToString(), true);
            }
            return (T)System.Convert.ChangeType(parameter, type, CultureInfo.InvariantCulture);
        }
    }
}
