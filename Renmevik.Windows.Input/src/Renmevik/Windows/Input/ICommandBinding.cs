using System.Collections;

namespace Renmevik.Windows.Input
{
    /// <summary>
    /// An object that binds commands to its handlers: the local bindings serve the control that
    /// shows it, the global ones the whole window. Each is added to a CommandBindingCollection
    /// (taken as an IList, so that the object also loads where WPF is absent).
    /// </summary>
    public interface ICommandBinding
    {
        void AddLocalCommandsTo(IList commandBindings);

        void AddGlobalCommandsTo(IList commandBindings);
    }
}
