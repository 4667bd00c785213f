/*
 * Handles key, character and mouse-down input for text editing.
 */
using System.Windows.Input;

using Renmevik.Math;

namespace Renmevik.ViewModel.Tagger
{
    public interface ITextInputHandler
    {
        void ProcessKeyDown(Key key, ModifierKeys modifierKeys);

        /// <summary>
        /// Takes the character as an int, while IUIEventListener.RaiseCharPressed passes a char.
        /// </summary>
        void ProcessChar(int ch);

        bool ProcessMouseDown(Vector2 position, ModifierKeys modifierKeys);
    }
}
