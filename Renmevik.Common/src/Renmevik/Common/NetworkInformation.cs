using System.ComponentModel;
using System.Net.NetworkInformation;

namespace Renmevik.Common
{
    /// <summary>
    /// Tells whether the machine has a network, and raises PropertyChanged when that changes.
    /// A desktop has no cellular data: any network counts as Wi-Fi.
    /// </summary>
    public class NetworkInformation : INotifyPropertyChanged
    {
        private static NetworkInformation s_instance;
        private bool m_isNetworkAvailable;

        private NetworkInformation()
        {
            m_isNetworkAvailable = NetworkInterface.GetIsNetworkAvailable();
            NetworkChange.NetworkAvailabilityChanged += (sender, e) =>
            {
                m_isNetworkAvailable = e.IsAvailable;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsNetworkAvailable"));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsWifiNetworkAvailable"));
            };
        }

        public static NetworkInformation Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new NetworkInformation();
                }
                return s_instance;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsNetworkAvailable
        {
            get { return m_isNetworkAvailable; }
        }

        public bool IsWifiNetworkAvailable
        {
            get { return m_isNetworkAvailable; }
        }
    }
}
