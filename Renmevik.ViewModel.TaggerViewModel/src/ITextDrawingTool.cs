namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Interface for the drawing tools that create text (text, time code)
    /// </summary>
    public interface ITextDrawingTool : IDrawingTool, IBaseTextDrawingTool
    {
    }
}
