/*
 * Holds the text node currently being edited, which callers can read and replace.
 */
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
	public interface IEditedTextNodeProvider
	{
		ITextNode EditedTextNode { get; set; }
	}
}
