/*
 * Receives the events of editing a reference measure, held for dcp's native half; what it receives
 * is in the native half, which is absent.
 */
namespace dcp
{
    internal class EditReferenceMeasureEventReceiver
    {
    }
}
