using System;

namespace Renmevik.ViewModel
{
    /// <summary>
    /// The message boxes of the program's shell.
    /// </summary>
    public interface ILocalShellHandler
    {
        void Alert(string message);

        void Alert(string message, Exception exception);

        /// <summary>
        /// Asks the user; true when the confirm button is chosen.
        /// </summary>
        bool Confirm(string message, string confirmText, string cancelText);
    }
}
