/*
 * Declares acquiring and releasing a document lock, each call reporting its outcome as a bool.
 */
namespace Renmevik.ViewModel.Tagger
{
	public interface IDocumentLocking
	{
		bool TryAcquireLock();

		bool ReleaseLock();
	}
}
