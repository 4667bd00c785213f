namespace Renmevik.ViewModel.Tagger
{
    // string provider intended in particular for internalizing the resource strings in SessionBB
    public interface ITaggerViewModelStringProvider
    {
        // method returning the internalized resource string matching the given id
        string GetResourceString(string id);

    }
}
