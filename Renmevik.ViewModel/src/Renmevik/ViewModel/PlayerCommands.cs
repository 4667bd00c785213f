using Renmevik.Windows.Input;

namespace Renmevik.ViewModel
{
    /// <summary>
    /// The commands of the player.
    /// </summary>
    public class PlayerCommands
    {
        private static RoutedCommand m_StopCommand;
        private static RoutedCommand m_ToggleAudioPlayStopCommand;
        private static RoutedCommand m_TogglePresentationModeCommand;

        public static RoutedCommand StopCommand
        {
            get
            {
                if (m_StopCommand == null)
                {
                    m_StopCommand = new RoutedCommand("StopCommand", typeof(PlayerCommands));
                }
                return m_StopCommand;
            }
        }
        public static RoutedCommand ToggleAudioPlayStopCommand
        {
            get
            {
                if (m_ToggleAudioPlayStopCommand == null)
                {
                    m_ToggleAudioPlayStopCommand = new RoutedCommand("ToggleAudioPlayStopCommand", typeof(PlayerCommands));
                }
                return m_ToggleAudioPlayStopCommand;
            }
        }
        public static RoutedCommand TogglePresentationModeCommand
        {
            get
            {
                if (m_TogglePresentationModeCommand == null)
                {
                    m_TogglePresentationModeCommand = new RoutedCommand("TogglePresentationModeCommand", typeof(PlayerCommands));
                }
                return m_TogglePresentationModeCommand;
            }
        }
    }
}
