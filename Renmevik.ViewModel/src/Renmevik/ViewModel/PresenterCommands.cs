using Renmevik.Windows.Input;

namespace Renmevik.ViewModel
{
    /// <summary>
    /// The commands that present, edit, search and filter presenter items, shared by the view models.
    /// </summary>
    public class PresenterCommands
    {
        private static RoutedCommand m_PresentMatchCommand;
        private static RoutedCommand m_PresentSceneCommand;
        private static RoutedCommand m_PresentSegmentCommand;
        private static RoutedCommand m_PresentNextSegmentCommand;
        private static RoutedCommand m_PresentPreviousSegmentCommand;
        private static RoutedCommand m_DeleteSegmentCommand;
        private static RoutedCommand m_EnterEditKeyPositionCommand;
        private static RoutedCommand m_OpenPresenterItemInfoEditorCommand;
        private static RoutedCommand m_ClosePresenterItemInfoEditorCommand;
        private static RoutedCommand m_SearchCommand;
        private static RoutedCommand m_SearchInSegmentCommand;
        private static RoutedCommand m_ClearSearchCommand;
        private static RoutedCommand m_ClearAllFilterCommand;

        public static RoutedCommand PresentMatchCommand
        {
            get
            {
                if (m_PresentMatchCommand == null)
                {
                    m_PresentMatchCommand = new RoutedCommand("PresentMatchCommand", typeof(PresenterCommands));
                }
                return m_PresentMatchCommand;
            }
        }
        public static RoutedCommand PresentSceneCommand
        {
            get
            {
                if (m_PresentSceneCommand == null)
                {
                    m_PresentSceneCommand = new RoutedCommand("PresentSceneCommand", typeof(PresenterCommands));
                }
                return m_PresentSceneCommand;
            }
        }
        public static RoutedCommand PresentSegmentCommand
        {
            get
            {
                if (m_PresentSegmentCommand == null)
                {
                    m_PresentSegmentCommand = new RoutedCommand("PresentSegmentCommand", typeof(PresenterCommands));
                }
                return m_PresentSegmentCommand;
            }
        }
        public static RoutedCommand PresentNextSegmentCommand
        {
            get
            {
                if (m_PresentNextSegmentCommand == null)
                {
                    m_PresentNextSegmentCommand = new RoutedCommand("PresentNextSegmentCommand", typeof(PresenterCommands));
                }
                return m_PresentNextSegmentCommand;
            }
        }
        public static RoutedCommand PresentPreviousSegmentCommand
        {
            get
            {
                if (m_PresentPreviousSegmentCommand == null)
                {
                    m_PresentPreviousSegmentCommand = new RoutedCommand("PresentPreviousSegmentCommand", typeof(PresenterCommands));
                }
                return m_PresentPreviousSegmentCommand;
            }
        }
        public static RoutedCommand DeleteSegmentCommand
        {
            get
            {
                if (m_DeleteSegmentCommand == null)
                {
                    m_DeleteSegmentCommand = new RoutedCommand("DeleteSegmentCommand", typeof(PresenterCommands));
                }
                return m_DeleteSegmentCommand;
            }
        }
        public static RoutedCommand EnterEditKeyPositionCommand
        {
            get
            {
                if (m_EnterEditKeyPositionCommand == null)
                {
                    m_EnterEditKeyPositionCommand = new RoutedCommand("EnterEditKeyPositionCommand", typeof(PresenterCommands));
                }
                return m_EnterEditKeyPositionCommand;
            }
        }
        public static RoutedCommand OpenPresenterItemInfoEditorCommand
        {
            get
            {
                if (m_OpenPresenterItemInfoEditorCommand == null)
                {
                    m_OpenPresenterItemInfoEditorCommand = new RoutedCommand("OpenPresenterItemInfoEditorCommand", typeof(PresenterCommands));
                }
                return m_OpenPresenterItemInfoEditorCommand;
            }
        }
        public static RoutedCommand ClosePresenterItemInfoEditorCommand
        {
            get
            {
                if (m_ClosePresenterItemInfoEditorCommand == null)
                {
                    m_ClosePresenterItemInfoEditorCommand = new RoutedCommand("ClosePresenterItemInfoEditorCommand", typeof(PresenterCommands));
                }
                return m_ClosePresenterItemInfoEditorCommand;
            }
        }
        public static RoutedCommand SearchCommand
        {
            get
            {
                if (m_SearchCommand == null)
                {
                    m_SearchCommand = new RoutedCommand("SearchCommand", typeof(PresenterCommands));
                }
                return m_SearchCommand;
            }
        }
        public static RoutedCommand SearchInSegmentCommand
        {
            get
            {
                if (m_SearchInSegmentCommand == null)
                {
                    m_SearchInSegmentCommand = new RoutedCommand("SearchInSegmentCommand", typeof(PresenterCommands));
                }
                return m_SearchInSegmentCommand;
            }
        }
        public static RoutedCommand ClearSearchCommand
        {
            get
            {
                if (m_ClearSearchCommand == null)
                {
                    m_ClearSearchCommand = new RoutedCommand("ClearSearchCommand", typeof(PresenterCommands));
                }
                return m_ClearSearchCommand;
            }
        }
        public static RoutedCommand ClearAllFilterCommand
        {
            get
            {
                if (m_ClearAllFilterCommand == null)
                {
                    m_ClearAllFilterCommand = new RoutedCommand("ClearAllFilterCommand", typeof(PresenterCommands));
                }
                return m_ClearAllFilterCommand;
            }
        }
    }
}
