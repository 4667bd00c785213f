/*
 * The other half of FrameCanvasHandle: its release, and FrameCanvasRef, the handle that holds a drawing canvas.
 */
using df_ImageDrawing;

public partial class FrameCanvasHandle
{
    protected unsafe void Release()
    {
        IFrameCanvas* p = this.Pointer;
        this.Pointer = null;
        if (p != null)
        {
            p->Release();
        }
    }
}

public class FrameCanvasRef : FrameCanvasHandle
{
}
