/*
 * A drawing tool that also exposes a settable arrow attribute.
 */
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    public interface IArrowDrawingTool : IDrawingTool
	{
		ArrowAttribute ArrowAttribute { get; set; }
	}
}
