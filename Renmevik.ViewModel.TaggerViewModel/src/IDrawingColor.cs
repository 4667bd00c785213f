using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
	/// <summary>
	/// Interface for a drawing color entry in the palette
	/// </summary>
	public interface IDrawingColor
	{
		Color Color { get; }
		DrawingColorIdsEnum Id{ get; }
	}
}
