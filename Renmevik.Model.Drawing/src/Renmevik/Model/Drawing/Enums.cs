using System;

namespace Renmevik.Model.Drawing
{
    /// <summary>
    /// Flags of a node that live only while it is edited and shown; they are not part of the
    /// drawing.
    /// </summary>
    [Flags]
    public enum TempNodeFlags
    {
        None = 0,
        /// <summary>A helper shape of the editing tools (as the selection frame): never hit, dumped or kept.</summary>
        NeverSet = 1,
        /// <summary>Asks the compositor to restart the node's drawing object time (replays its animation).</summary>
        ResetDrawingObjectTime = 2,
        /// <summary>Tells the compositor that the node's times were replaced in this change.</summary>
        DrawingTimeIsReplaced = 4,
        /// <summary>Editing helpers (anchors): skipped by Accept, hit testing, cloning and dumping.</summary>
        IgnoreInAccept = 8,
        /// <summary>Asks the compositor to take the document's changes at once.</summary>
        ForceSynchronousCommit = 16,
        /// <summary>Made by the compositor to preview a video source.</summary>
        CreatedFromPreviewSource = 32
    }

    /// <summary>
    /// Lasting flags of a node.
    /// </summary>
    [Flags]
    public enum NodeFlags
    {
        None = 0,
        /// <summary>The node's content may not be edited.</summary>
        Locked = 1,
        /// <summary>The node's content changes with time and must be redrawn on every tick.</summary>
        UpdateOnTick = 2
    }

    [Flags]
    public enum DataGraphChannelTempFlags
    {
        None = 0,
        /// <summary>The channel's data changed (offset): its values must be read again.</summary>
        ModifyDataFlagNotify = 1
    }

    /// <summary>
    /// The FontWeight* names are the ones the native drawing device reads.
    /// </summary>
    public enum FontWeight
    {
        Normal,
        Bold,
        FontWeightLight,
        FontWeightBold = Bold
    }

    public enum HorizontalAlignment
    {
        Left,
        Center,
        Right
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom
    }

    public enum ArrowTypeEnum
    {
        Single
    }

    /// <summary>
    /// Acute: the angle shown is the one between the two arms, at most 180 degrees.
    /// </summary>
    public enum AngleTypeEnum
    {
        Acute
    }

    public enum AngleTextPlacementEnum
    {
        ArcMiddleOutwards
    }

    public enum AudioAnnotationNodeState
    {
        Recording,
        Stopped
    }
}
