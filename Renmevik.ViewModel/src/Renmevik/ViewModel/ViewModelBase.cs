using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using Renmevik.Common;
using Renmevik.Windows.Input;

namespace Renmevik.ViewModel
{
    /// <summary>
    /// Base of the view models: property change notifications, and the command bindings that
    /// the views add to their own CommandBindings (local) or to their window's (global).
    /// Nothing of WPF is touched before a command is bound, so that view models also load and
    /// work where WPF is absent.
    /// </summary>
    public class ViewModelBase : BindableObject, IViewModelBase, ICommandBinding
    {
        #region Private Fields

        // System.Windows.Input.CommandBinding instances.
        private readonly List<object> m_localCommandBindings = new List<object>();
        private readonly List<object> m_globalCommandBindings = new List<object>();

        #endregion

        #region Properties

        /// <summary>
        /// The program's UI handler, set once by the program for all the view models.
        /// </summary>
        public static ISystemUIHandler SystemUIHandlerStatic { get; set; }

        public ISystemUIHandler SystemUIHandler
        {
            get { return SystemUIHandlerStatic; }
        }

        #endregion

        #region Property Changes

        public void RaisePropertyChangedEx(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Told by the object that this view model extends (IAggregatedObject) that one of its
        /// properties changed: the view model announces the same property.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName)
        {
            RaisePropertyChanged(propertyName);
        }

        #endregion

        #region Command Bindings

        public void AddLocalCommandsTo(IList commandBindings)
        {
            foreach (object commandBinding in m_localCommandBindings)
            {
                commandBindings.Add(commandBinding);
            }
        }

        public void AddGlobalCommandsTo(IList commandBindings)
        {
            foreach (object commandBinding in m_globalCommandBindings)
            {
                commandBindings.Add(commandBinding);
            }
        }

        protected void AddLocalCommandBinding(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            m_localCommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        protected void AddGlobalCommandBinding(ICommand command, ExecutedRoutedEventHandler executed, CanExecuteRoutedEventHandler canExecute)
        {
            m_globalCommandBindings.Add(new CommandBinding(command, executed, canExecute));
        }

        /// <summary>
        /// Tells the views that the command may have become (un)available: a Renmevik routed
        /// command raises its CanExecuteChanged, any other makes WPF query its commands again.
        /// </summary>
        protected void RaiseCanExecuteChanged(ICommand command)
        {
            var routedCommand = command as Renmevik.Windows.Input.RoutedCommand;
            if (routedCommand != null)
            {
                routedCommand.RaiseCanExecuteChanged();
            }
            else
            {
                CommandManager.InvalidateRequerySuggested();
            }
        }

        #endregion
    }
}
