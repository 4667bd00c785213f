/*
 * Lets the user drag horizontally to shift a data graph's offset. Activate attaches mouse handlers
 * to a drawing event source. A mouse down starts a drag, and each move turns the horizontal
 * distance into an offset change, which goes to the data source manager, the graph's channels and
 * the drawing group. Mouse up or Finish then commits the drag or rolls it back. The offsets
 * applied are tallied per drag and since activation, so Undo and UndoAll can apply the opposite
 * amount.
 */
using Renmevik.Math;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Tool to perform an offset editing for data graphs.
    /// </summary>
    public class DataGraphSynchroTool : DrawingToolBase, IDrawingTool, IEditingTool
    {
        /// <summary>
        /// Optional; when null, offset changes still reach the graph's channels and the drawing
        /// group, but no data source.
        /// </summary>
        private Model.Data.IDataSourceManager m_dataSourceManager;

        private Model.Drawing.IGroup m_drawingGroup;
        private Model.Drawing.IDataGraph m_dataGraph;
        protected Vector2 m_downPosition;

        /// <summary>
        /// True from mouse down until mouse up, rollback or Finish; move and up events are ignored
        /// while it is false.
        /// </summary>
        private bool m_isWorking;

        /// <summary>
        /// Net offset applied since activation, used by UndoAll; m_lastDeltaOffset holds only the
        /// part applied since the latest mouse down, used by Undo.
        /// </summary>
        private long m_totalDeltaOffset;
        private long m_lastDeltaOffset;

        private const double LENGTH_THRESHOLD = 1.0;    // 1m

        /// <summary>
        /// Constructor.
        /// </summary>
        public DataGraphSynchroTool(Model.Drawing.IDataGraph dataGraph, Model.Drawing.IGroup drawingGroup, Model.Data.IDataSourceManager dataSourceManager)
        {
            Id = DrawingToolIdsEnum.DataGraphSynchro;
            m_dataGraph = dataGraph;
            m_drawingGroup = drawingGroup;
            m_dataSourceManager = dataSourceManager;
        }

        #region Drawing attributes

        public Model.Drawing.LineAttribute LineAttribute { get; set; }
        public Model.Drawing.FillAttribute FillAttribute { get; set; }

        #endregion

        #region IDrawingTool implementation

        public DrawingToolIdsEnum Id { get; private set; }

        /// <summary>
        /// Called when tool is activated. It initializes;
        /// </summary>
        /// <param name="drawingEventSource"></param>
        public void Activate(IDrawingEventSource drawingEventSource)
        {
            // Deinitialize
            if (m_drawingEventSource != null)
            {
                // Removing a freshly created delegate works because delegate equality compares
                // target and method, so these lines detach the handlers that the previous
                // activation added.
                m_drawingEventSource.MouseDown -= new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp -= new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove -= new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
                FinishEditing();
            }

            // Passing null leaves the tool detached; activating with a source restarts both
            // tallies, so offsets applied before that point are outside UndoAll's reach.
            m_drawingEventSource = drawingEventSource;

            // Initialize
            if (m_drawingEventSource != null)
            {
                StartEditing();
                m_drawingEventSource.MouseDown += new MouseDrawingEventHandler(m_drawingEventSource_MouseDown);
                m_drawingEventSource.MouseUp += new MouseDrawingEventHandler(m_drawingEventSource_MouseUp);
                m_drawingEventSource.MouseMove += new MouseDrawingEventHandler(m_drawingEventSource_MouseMove);
            }
        }

        #endregion

        public void Finish()
        {
            // Runs the mouse-up path with synthesized arguments, so a drag in progress is
            // committed or rolled back as if the button were released; the handler never reads the
            // sender, so null is passed.
            m_drawingEventSource_MouseUp(null, CreateFinishMouseDrawingEventArgs());
            m_isWorking = false;
        }

        public bool IsWorking
        {
            get { return m_isWorking; }
        }

        public Model.Drawing.INode EditedNode
        {
            get { return m_dataGraph; }
        }

        public void Undo()
        {
            // Applies the opposite of the current drag's offset. ModifyOffset also adds that
            // negative amount to both tallies, so after drags of +300 and then +200, Undo leaves
            // the total at 300 and the last at 0.
            ModifyOffset(-m_lastDeltaOffset);
            m_lastDeltaOffset = 0;
        }

        public void UndoAll()
        {
            // ModifyOffset already brings the total to zero; the explicit resets also clear the
            // last-drag tally, which would otherwise hold last minus total.
            ModifyOffset(-m_totalDeltaOffset);
            m_totalDeltaOffset = 0;
            m_lastDeltaOffset = 0;
        }

        public bool CanUndo
        {
            get { return false; }
        }

        public bool CanUndoAll
        {
            get { return false; }
        }

        private void StartEditing()
        {
            m_totalDeltaOffset = 0;
            m_lastDeltaOffset = 0;
        }

        private void FinishEditing()
        {
        }

        private void ModifyOffsetByDrawingUnits(double delta)
        {
            Model.Data.DataTime dataTime = GetTime();
            double graphDrawingLength = m_dataGraph.P1.GetValue(dataTime).X - m_dataGraph.P0.GetValue(dataTime).X;
            // The ratio of the graph's width in drawing units to its displayed duration converts a
            // drag into an offset. For example, a width of 50, past plus future of 10000 and a
            // 5-unit drag give 5 / 50 * 10000 = 1000. The cast truncates toward zero, so a move
            // worth less than one unit is dropped; if P1 lies left of P0, the sign flips.
            long deltaOffset = (long)(delta / graphDrawingLength * (double)(m_dataGraph.PastDuration + m_dataGraph.FutureDuration));
            ModifyOffset(deltaOffset);
        }

        private void ModifyOffset(long deltaOffset)
        {
            // Update data source manager
            if (m_dataSourceManager != null)
            {
                m_dataSourceManager.ModifyOffset(deltaOffset);
            }

            // Mark all channels of the data graph so that they recalculate their variables
            for (int i = 0; i < m_dataGraph.ChannelCount; i++)
            {
                // Set with a bitwise OR, so any other temp flags already on the channel are kept.
                m_dataGraph.Channels[i].TempFlags |= Model.Drawing.DataGraphChannelTempFlags.ModifyDataFlagNotify;
            }

            // Update drawing properties
            Model.Drawing.GroupVisitor modifyOffsetVisitor = new Model.Drawing.ModifyTimeOffsetVisitor(deltaOffset);
            // The visitor receives the whole drawing group, not only this graph, with the same
            // offset.
            modifyOffsetVisitor.Visit(m_drawingGroup);

            // Total
            m_totalDeltaOffset += deltaOffset;
            m_lastDeltaOffset += deltaOffset;
        }

        #region event management
        /// <summary>
        /// Listener to mouse down events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_drawingEventSource_MouseDown(object sender, MouseDrawingEventArgs e)
        {
            DoMouseDown();

            m_downPosition = e.Position;
            m_position = e.Position;
            // Resetting here makes Undo cover only the drag that starts now.
            m_lastDeltaOffset = 0;
            m_isWorking = true;
            m_drawingEventSource.PushDocument(true);
        }

        /// <summary>
        /// Listener to mouse move events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_drawingEventSource_MouseMove(object sender, MouseDrawingEventArgs e)
        {
            if (!m_isWorking)
            {
                return;
            }

            // The delta is taken against m_position as it stands after DoMouseMove, and only X
            // counts, so vertical motion changes nothing.
            Vector2 previousPosition = m_position;
            DoMouseMove(e.Position);
            ModifyOffsetByDrawingUnits(m_position.X - previousPosition.X);
            m_dataGraph.Commit();
        }

        /// <summary>
        /// Listener to mouse up events.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_drawingEventSource_MouseUp(object sender, MouseDrawingEventArgs e)
        {
            if (!m_isWorking)
                return;
            DoMouseUp();

            Model.Data.DataTime dataTime = GetTime();
            // On rollback the flag is cleared without committing either the graph or the event
            // source.
            if (MustRollback(e))
            {
                m_isWorking = false;
                return;
            }

            m_dataGraph.Commit();   // Commit must be sent to the data graph itself to force cached values to be recalculated
            m_drawingEventSource.Commit();
            m_isWorking = false;
        }
        #endregion
    }
}
