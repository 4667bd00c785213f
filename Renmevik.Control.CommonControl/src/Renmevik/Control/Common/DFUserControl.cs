using System.Windows.Controls;
using System.Windows.Input;
using Renmevik.Windows.Input;

namespace Renmevik.Control.Common
{
    /// <summary>
    /// Base of the controls that show a view model. Init keeps the view model and adds its global
    /// command bindings to the bindings it is given (the window's); SetDataContext then shows it.
    /// </summary>
    public class DFUserControl : UserControl
    {
        private object m_viewModel;

        protected void Init(object viewModel, CommandBindingCollection commandBindings)
        {
            m_viewModel = viewModel;

            var commandBinding = viewModel as ICommandBinding;
            if (commandBinding != null && commandBindings != null)
            {
                commandBinding.AddGlobalCommandsTo(commandBindings);
            }
        }

        protected void SetDataContext()
        {
            DataContext = m_viewModel;
        }
    }
}
