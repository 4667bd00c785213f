/*
 * Builds the view model for an editing session when the user acts on a drawing node, and prepares
 * the on-canvas sync button for data graphs. Only data graphs get a tool: the synchro feature must
 * be enabled, the special action index must be 0 and the mode must be Playback. Otherwise null is
 * returned, sometimes after an alert. The video player view model and the tagger mode must be
 * supplied through their setters first, because the Sync path reads the player's current section
 * to find a data source manager.
 */
using Renmevik.Math;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Class responsible for creating editing tools and providing their view models.
    /// </summary>
    public class TaggerEditingToolFactory : ITaggerEditingToolFactory
    {
        Media.IVideoPlayerViewModel m_videoPlayerViewModel;
        /// <summary>
        /// Until SetTaggerMode is called, this holds the enum's default value.
        /// </summary>
        TaggerMode m_taggerMode;
        ISystemUIHandler m_systemUIHandler;
        ITaggerViewModelStringProvider m_stringProvider;
        bool m_isDataGraphSynchroToolEnabled;

        /// <summary>
        /// Constructor.
        /// </summary>
        public TaggerEditingToolFactory(ISystemUIHandler systemUIHandler, 
                                        ITaggerViewModelStringProvider stringProvider,
                                        bool isDataGraphSynchroToolEnabled)
        {
            m_systemUIHandler = systemUIHandler;
            m_stringProvider = stringProvider;
            m_isDataGraphSynchroToolEnabled = isDataGraphSynchroToolEnabled;
        }

        #region Providing resources

        /// <summary>
        /// Sets the video player view model.
        /// </summary>
        /// <param name="videoPlayerViewModel"></param>
        public void SetVideoPlayerViewModel(Media.IVideoPlayerViewModel videoPlayerViewModel)
        {
            m_videoPlayerViewModel = videoPlayerViewModel;
        }

        /// <summary>
        /// Sets the tagger mode.
        /// </summary>
        /// <param name="taggerMode"></param>
        public void SetTaggerMode(TaggerMode taggerMode)
        {
            m_taggerMode = taggerMode;
        }

        #endregion

        /// <summary>
        /// Creates the editing tool based on the node that was clicked.
        /// </summary>
        public IEditingToolViewModel CreateEditingToolViewModel(Model.Drawing.IGroup drawingGroup
                                                              , Model.Drawing.INode node
                                                              , int specialActionIndex)
        {
            if (node is Model.Drawing.IDataGraph)
            {
                Model.Drawing.IDataGraph dataGraph = node as Model.Drawing.IDataGraph;

                if (!m_isDataGraphSynchroToolEnabled)
                {
                    // The alert needs both a UI handler and a string provider; with either one
                    // missing the request is refused silently, but null is returned in both cases.
                    if (m_systemUIHandler != null && m_stringProvider != null)
                    {
                        m_systemUIHandler.LocalShellHandler.Alert("Data graph synchronization is not available in this edition");
                    }
                    return null;
                }

                if (specialActionIndex == 0)    // "Sync"
                {
                    if (m_taggerMode != TaggerMode.Playback)
                    {
                        if (m_systemUIHandler != null && m_stringProvider != null)
                        {
                            m_systemUIHandler.LocalShellHandler.Alert("Data graph synchronization is not available when editing a stillshot");
                        }
                        return null;
                    }

                    // m_videoPlayerViewModel is dereferenced without a null check, so
                    // SetVideoPlayerViewModel must already have been called. A section that is not
                    // a presenter item scene leaves the manager null, and the tool then skips the
                    // data source update.
                    Model.Presenter.IPresenterItemScene presenterItemScene = m_videoPlayerViewModel.CurrentSection as Model.Presenter.IPresenterItemScene;
                    Model.Data.IDataSourceManager dataSourceManager = null;
                    if (presenterItemScene != null)
                    {
                        dataSourceManager = presenterItemScene.DataSourceManager;
                    }

                    TaggerEditingToolViewModelBase viewModel = new TaggerEditingToolViewModelBase(new DataGraphSynchroTool(dataGraph, drawingGroup, dataSourceManager ));
                    // The toolbar offers Done and Cancel but no Undo button, and hides the match
                    // navigator, navigation bar, drawing toolbar and large timeline while keeping
                    // the playback controls.
                    viewModel.HasEditingToolbar = true;
                    viewModel.HasDoneButton = true;
                    viewModel.HasCancelButton = true;
                    viewModel.HasUndoButton = false;
                    viewModel.ShowMatchNavigator = false ;
                    viewModel.ShowPlaybackControls = true ;
                    viewModel.ShowPlaybackToolbar = true ;
                    viewModel.ShowNavigationBar = false;
                    viewModel.ShowDrawingToolbar = false;
                    viewModel.ShowLargeTimeline = false;
                    viewModel.AllowSectorNavigation = false;

                    return viewModel;
                }

                // Any other special action index on a data graph gets no tool.
                return null;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Updates the temporary editing attributes in the drawing group.
        /// </summary>
        public void UpdateTemporaryAttributes(Model.Drawing.IGroup drawingGroup)
        {
            if (drawingGroup == null)
            {
                return;
            }

            // Created only when a selected child is found, so it stays null when nothing is
            // selected.
            Model.Drawing.NodeList selectedNodes = null;

            foreach (Model.Drawing.INode node in drawingGroup.Children)
            {
                if (node.IsSelected)
                {
                    if (selectedNodes == null)
                    {
                        selectedNodes = new Model.Drawing.NodeList();
                    }
                    selectedNodes.Add(node);
                }
            }

            // Update the temporary editing attributes.
            foreach (Model.Drawing.INode node in drawingGroup.Children)
            {
                // Only direct children of the group are examined, both in the selection count and
                // in this update pass.
                UpdateTemporaryAttributes(node, selectedNodes);
            }
        }

        private void UpdateTemporaryAttributes(Model.Drawing.INode node, Model.Drawing.NodeList selectedNodes)
        {
            if (node is Model.Drawing.IDataGraph)
            {
                // Update temporary attributes displayed when we are in editing mode.
                Model.Drawing.IDataGraph dataGraph = node as Model.Drawing.IDataGraph;

                // Cleared first for every data graph, so a button set by an earlier call
                // disappears when any check below fails.
                dataGraph.SyncButtonText = null;
                dataGraph.SyncButtonTextAttribute = null;

                if (!m_isDataGraphSynchroToolEnabled)
                {
                    return;
                }

                if (m_taggerMode != TaggerMode.Playback)
                {
                    return;
                }

                if (!dataGraph.IsSelected)
                {
                    return;
                }
                
                // Exactly one selected direct child is required; a graph selected together with a
                // rectangle gives a count of 2 and no button.
                if (selectedNodes == null || selectedNodes.Count != 1)
                {
                    return;
                }

                // Select sync text
                if (m_stringProvider != null)
                {
                    // The button text depends only on whether a string provider was supplied.
                    dataGraph.SyncButtonText = "[Sync]";
                }
                else
                {
                    dataGraph.SyncButtonText = "Sync (TO BE LOCALILZED)";
                }

                // A fresh attribute object is created on each call; the text is bold, size 4, and
                // anchored at its horizontal center and bottom.
                dataGraph.SyncButtonTextAttribute = new Model.Drawing.TextAttribute()
                {
                    FontFamily = "System",
                    FontWeight = Model.Drawing.FontWeight.Bold,
                    Italic = false,
                    Underline = false,
                    Size = 4,
                    Stroke = new Model.Drawing.SolidColorBrush(new Model.Drawing.Color(0, 1, 0, 1)),
                    HorizontalAlignment = Model.Drawing.HorizontalAlignment.Center,
                    VerticalAlignment = Model.Drawing.VerticalAlignment.Bottom
                };
            }
        }
    }
}
