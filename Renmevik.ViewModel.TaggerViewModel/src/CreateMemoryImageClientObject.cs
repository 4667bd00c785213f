/*
 * Adds nothing to CreateImageClientObjectBase; only its type sets it apart.
 */
using Renmevik.Component.Media;

namespace Renmevik.ViewModel.Tagger
{
    public class CreateMemoryImageClientObject : CreateImageClientObjectBase, ICreateMemoryImageClientObject
    {
    }
}
