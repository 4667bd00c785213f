using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
	/// <summary>
	/// Interface for a drawing tool in the palette
	/// </summary>
	public interface IDrawingTool
	{
		void Activate(IDrawingEventSource drawingEventSource);
		void Finish();

		bool IsWorking { get; }

		LineAttribute LineAttribute { get; set; }
		FillAttribute FillAttribute { get; set; }
		DrawingToolIdsEnum Id { get; }
	}
}
