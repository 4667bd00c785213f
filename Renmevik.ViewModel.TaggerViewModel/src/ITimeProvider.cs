/*
 * Supplies a DataTime value through its single method, GetTime.
 */
using Renmevik.Model.Data;

namespace Renmevik.ViewModel.Tagger
{
    public interface ITimeProvider
    {
        DataTime GetTime();
    }
}
