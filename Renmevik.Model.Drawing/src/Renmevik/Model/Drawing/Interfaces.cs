using System;
using System.Collections.Generic;
using System.ComponentModel;
using Renmevik.Math;
using Renmevik.Model.Data;

namespace Renmevik.Model.Drawing
{
    public interface IObjectBase : ICloneable
    {
        /// <summary>
        /// Makes target, an object of the same type, a deep copy of this one (its place in its
        /// parent stays).
        /// </summary>
        void DeepCopyTo(IObjectBase target);
    }

    /// <summary>
    /// A node of a drawing. Start and End bound it in its parent's time (long.MinValue and
    /// long.MaxValue: unbounded); AbsoluteStart and AbsoluteEnd are in the document's time.
    /// Anchors are the handles by which its geometry is edited.
    /// </summary>
    public interface INode : IObjectBase
    {
        bool IsSelected { get; set; }
        bool IsVisible { get; set; }
        TempNodeFlags TempFlags { get; set; }
        long Start { get; set; }
        long End { get; set; }
        long AbsoluteStart { get; }
        long AbsoluteEnd { get; }
        IGroup Parent { get; }

        /// <summary>
        /// Hands the node's changes on to whoever shows it.
        /// </summary>
        void Commit();

        /// <summary>
        /// Calls the visitor's Visit for the most specific node interface it handles.
        /// </summary>
        void Accept(IVisitor visitor);

        int AnchorCount { get; }
        IList<Anchor> Anchors { get; }
        Vector2 GetAnchorPos(int index, DataTime time);
        void SetAnchorPos(int index, DataTime time, Vector2 pos);

        void SetFlags(NodeFlags flags);
        bool IsFlagSet(NodeFlags flag);
    }

    public interface IGroup : INode
    {
        NodeList Children { get; }
        int ChildCount { get; }
        void AddChild(INode node);
        void RemoveChild(INode node);
        bool ContainsChild(INode node);
        string TempName { get; set; }
    }

    /// <summary>
    /// The root group of a drawing; ViewBox is the drawn area in model coordinates.
    /// </summary>
    public interface IDocument : IGroup
    {
        Rect2 ViewBox { get; set; }
    }

    public interface IStoryboard : IGroup
    {
    }

    public interface ISectionNode : IGroup
    {
    }

    public interface IProxyNode : INode
    {
        INode Node { get; }
    }

    public interface IShape : INode
    {
        LineAttribute LineAttribute { get; set; }
        FillAttribute FillAttribute { get; set; }
    }

    public interface ILine : IShape
    {
        IData<Vector2> P0 { get; set; }
        IData<Vector2> P1 { get; set; }
        ArrowAttribute EndArrowAttribute { get; set; }
    }

    public interface IRectangle : IShape
    {
        IData<Vector2> P0 { get; set; }
        IData<Vector2> P1 { get; set; }
    }

    /// <summary>
    /// A measured line. The reference measure gives the scale: Length is its real length in
    /// Unit (0: not given, its drawn length counts). The others show their drawn length in the
    /// reference's scale and unit.
    /// </summary>
    public interface IMeasure : ILine
    {
        bool IsReference { get; set; }
        LengthUnit Unit { get; set; }
        double Length { get; set; }
    }

    /// <summary>
    /// A text box at Position (its top left corner). CharBoundingBoxes holds a box per character
    /// and one for the caret after the last; SelectionStart and SelectionLength (negative when
    /// the selection runs backwards) mark the selected text while editing.
    /// </summary>
    public interface ITextNode : IShape
    {
        IData<Vector2> Position { get; }
        IData<Vector2> TextBoxSize { get; }
        IData<string> Text { get; set; }
        TextAttribute TextAttribute { get; set; }
        bool IsEditing { get; set; }
        int SelectionStart { get; set; }
        int SelectionLength { get; set; }
        List<Rect2> CharBoundingBoxes { get; }
        Rect2 RenderedBoundingBox { get; }
    }

    public interface IKeywordNode : ITextNode
    {
        string KeywordString { get; set; }
    }

    public delegate void AudioAnnotationNodeActionTriggeredHandler(IAudioAnnotationNode audioAnnotationNode);

    public interface IAudioAnnotationNode : INode, INotifyPropertyChanged
    {
        IData<Vector2> Position { get; }
        IData<Vector2> Size { get; }
        AudioAnnotationNodeState State { get; set; }
        Uri AudioUrl { get; set; }
        event AudioAnnotationNodeActionTriggeredHandler ActionTriggered;
    }

    public interface IImageNode : INode
    {
        string Path { get; set; }
        IData<Rect2> SourceRect { get; set; }
        IData<Rect2> DestRect { get; set; }
    }

    public interface IVideoNode : INode
    {
        IData<Rect2> SourceRect { get; }
        IData<Rect2> DestRect { get; }
        string PreviewImagePath { get; }
    }

    /// <summary>
    /// A graph of captured data around the current time (PastDuration before, FutureDuration
    /// after), drawn between P0 and P1; TimeOffset shifts the data against the video.
    /// </summary>
    public interface IDataGraph : INode
    {
        IData<Vector2> P0 { get; }
        IData<Vector2> P1 { get; }
        long PastDuration { get; }
        long FutureDuration { get; }
        long TimeOffset { get; set; }
        int ChannelCount { get; }
        IList<IDataGraphChannel> Channels { get; }
        string SyncButtonText { get; set; }
        TextAttribute SyncButtonTextAttribute { get; set; }
    }

    public interface IDataGraphChannel
    {
        DataGraphChannelTempFlags TempFlags { get; set; }
    }

    /// <summary>
    /// A node that stands for an item of the library (ReferenceId), bound to its owner.
    /// </summary>
    public interface ILibraryItemNode : INode
    {
        int ReferenceId { get; }
        IDrawingDocumentOwner DrawingDocumentOwner { get; set; }
    }

    public interface IDrawingDocumentOwner
    {
        IDocument DrawingDocument { get; set; }
        bool HasDrawingDocument { get; }
    }

    /// <summary>
    /// Gives the drawing object time (see DataTime) at which a node is seen.
    /// </summary>
    public interface INodeTimeProvider
    {
        long GetNodeTime(INode node);
    }

    /// <summary>
    /// Lets a tool move a node itself; returns false to leave the move to MoveVisitor.
    /// </summary>
    public interface ICustomMoveCallback
    {
        bool MoveNode(INode node, DataTime time, Vector2 offset);
    }

    public interface IVisitor
    {
    }

    public interface IVisitor<T> : IVisitor
    {
        void Visit(T node);
    }
}
