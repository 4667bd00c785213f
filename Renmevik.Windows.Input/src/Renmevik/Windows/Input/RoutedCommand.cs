using System;
using System.Windows.Input;

namespace Renmevik.Windows.Input
{
    /// <summary>
    /// A WPF routed command whose CanExecuteChanged is raised by its owner (RaiseCanExecuteChanged)
    /// rather than on every requery of the command manager, so that a listener may itself ask WPF
    /// to requery without being called back.
    /// </summary>
    public class RoutedCommand : System.Windows.Input.RoutedCommand, ICommand
    {
        public RoutedCommand(string name, Type ownerType)
            : base(name, ownerType)
        {
        }

        public new event EventHandler CanExecuteChanged;

        event EventHandler ICommand.CanExecuteChanged
        {
            add { CanExecuteChanged += value; }
            remove { CanExecuteChanged -= value; }
        }

        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
