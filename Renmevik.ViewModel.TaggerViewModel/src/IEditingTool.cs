using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
	/// <summary>
	/// Interface for editing tools
	/// </summary>
	public interface IEditingTool : IDrawingTool
	{
		INode EditedNode { get; }

		void Undo();
		void UndoAll();

		bool CanUndo { get; }
		bool CanUndoAll { get; }
	}
}
