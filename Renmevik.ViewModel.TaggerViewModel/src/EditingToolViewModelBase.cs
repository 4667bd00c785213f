/*
 * Base view model that exposes an editing tool to the UI. It offers toolbar and button flags for
 * binding, plus Finish, Cancel and Undo commands that forward to the tool and raise
 * FinishRequested for whoever owns the tool's lifetime.
 */
namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Base class for  editing tool view models (IEditingToolViewModel).
    /// </summary>
    public class EditingToolViewModelBase : DisposableViewModelBase, IEditingToolViewModel
    {
        protected IEditingTool m_editingTool;

        private bool m_hasEditingToolbar;
        private bool m_hasDoneButton;
        private bool m_hasCancelButton;
        private bool m_hasUndoButton;

        public EditingToolViewModelBase(IEditingTool editingTool)
        {
            m_editingTool = editingTool;
        }

        protected override void DisposeDerived()
        {
            // After disposal the tool reference is null, so Cancel and Undo become no-ops while
            // Finish still raises the event.
            m_editingTool = null;
            base.DisposeDerived();
        }

        #region IEditingToolViewModel implementation

        /// <summary>
        /// Triggered when tool should finish (either by user action or tool restart, which 
        /// should have the same effect as the user clicking done).
        /// </summary>
        public event EditingToolFinishRequestedHandler FinishRequested;

        public IEditingTool EditingTool
        {
            get { return m_editingTool; }
        }

        public bool HasEditingToolbar
        {
            get { return m_hasEditingToolbar; }
            set
            {
                m_hasEditingToolbar = value;
                RaisePropertyChanged("HasEditingToolbar");
            }
        }

        public bool HasDoneButton
        {
            get { return m_hasDoneButton; }
            set
            {
                m_hasDoneButton = value;
                RaisePropertyChanged("HasDoneButton");
            }
        }

        public bool HasCancelButton
        {
            get { return m_hasCancelButton; }
            set
            {
                m_hasCancelButton = value;
                RaisePropertyChanged("HasCancelButton");
            }
        }

        public bool HasUndoButton
        {
            get { return m_hasUndoButton; }
            set
            {
                m_hasUndoButton = value;
                RaisePropertyChanged("HasUndoButton");
            }
        }

        /// <summary>
        /// Virtual so that derived view models can disable a command; the base allows all three.
        /// </summary>
        public virtual bool CanFinish { get { return true; } }
        public virtual bool CanCancel { get { return true; } }
        public virtual bool CanUndo { get { return true; } }

        public void Finish()
        {
            // Only raises the request; the tool itself is not called here, so committing is left
            // to the listener.
            RaiseFinishedRequested();
        }

        public void Cancel()
        {
            if (m_editingTool != null)
            {
                // Offsets are reverted before listeners hear the request, so they see the tool in
                // its undone state.
                m_editingTool.UndoAll();
            }
            RaiseFinishedRequested();
        }

        public void Undo()
        {
            if (m_editingTool != null)
            {
                m_editingTool.Undo();
            }
        }

        #endregion

        protected void RaiseFinishedRequested()
        {
            // The null-conditional call makes raising with no subscribers harmless.
            FinishRequested?.Invoke(this);
        }
    }
}
