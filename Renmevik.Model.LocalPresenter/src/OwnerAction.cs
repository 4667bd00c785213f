/*
 * Enum naming one of two actions: Add or Remove.
 */
namespace Renmevik.Model.LocalPresenter
{
    public enum OwnerAction
    {
        Add,
        Remove
    }
}
