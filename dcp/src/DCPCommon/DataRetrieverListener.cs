/*
 * A listener to a data retriever, held for dcp's native half; what it listens to is in the native
 * half, which is absent.
 */
namespace DCPCommon
{
    internal class DataRetrieverListener
    {
    }
}
