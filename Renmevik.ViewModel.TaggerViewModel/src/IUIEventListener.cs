/*
 * Receives pointer, on-screen keyboard and key events forwarded from the view; pointer events and
 * the cancel call carry a Vector2 position, keyboard display carries its Rect2, and key events
 * carry modifier keys.
 */
using System.Windows.Input;

using Renmevik.Math;

namespace Renmevik.ViewModel.Tagger
{
    public interface IUIEventListener
    {
        void RaiseMouseDown(Vector2 position);


        void RaiseMouseMove(Vector2 position);


        void RaiseMouseUp(Vector2 position);


        void CancelCurrentWork(Vector2 position);


        void RaiseKeyboardDisplayed(Rect2 keyboardRect);


        void RaiseKeyboardHidden();


        void RaiseKeyDown(Key key, ModifierKeys modifierKeys);


        void RaiseKeyUp(Key key, ModifierKeys modifierKeys);


        void RaiseCharPressed(char ch);
    }
}
