using System;
using System.IO;
using System.Xml.Linq;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// The subscription's last known state in an XML file, written again (whole, in its place) at
    /// each change, so that it survives a restart.
    /// </summary>
    public class myRenmevikSubscriptionSettings : ImyRenmevikSubscriptionSettings
    {
        public myRenmevikSubscriptionSettings(string filePath)
        {
            m_filePath = filePath;
            m_values = File.Exists(filePath) ? XElement.Load(filePath) : new XElement("myRenmevikSubscription");
        }

        public int AccountId
        {
            get { return (int?)m_values.Attribute("AccountId") ?? -1; }
            set { Save("AccountId", value); }
        }

        public long ChannelId
        {
            get { return (long?)m_values.Attribute("ChannelId") ?? -1; }
            set { Save("ChannelId", value); }
        }

        public bool HasSubscription
        {
            get { return (bool?)m_values.Attribute("HasSubscription") ?? false; }
            set { Save("HasSubscription", value); }
        }

        public bool IsValid
        {
            get { return (bool?)m_values.Attribute("IsValid") ?? false; }
            set { Save("IsValid", value); }
        }

        public bool HasExpired
        {
            get { return (bool?)m_values.Attribute("HasExpired") ?? false; }
            set { Save("HasExpired", value); }
        }

        public bool IsQuotaExceeded
        {
            get { return (bool?)m_values.Attribute("IsQuotaExceeded") ?? false; }
            set { Save("IsQuotaExceeded", value); }
        }

        public bool CanCreateCollection
        {
            get { return (bool?)m_values.Attribute("CanCreateCollection") ?? false; }
            set { Save("CanCreateCollection", value); }
        }

        public DateTime ExpirationDate
        {
            get { return (DateTime?)m_values.Attribute("ExpirationDate") ?? DateTime.MinValue; }
            set { Save("ExpirationDate", value); }
        }

        private void Save(string name, object value)
        {
            lock (m_values)
            {
                m_values.SetAttributeValue(name, value);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(m_filePath)));
                string written = m_filePath + ".new";
                m_values.Save(written);
                if (File.Exists(m_filePath))
                {
                    File.Replace(written, m_filePath, null);
                }
                else
                {
                    File.Move(written, m_filePath);
                }
            }
        }

        private readonly string m_filePath;
        private readonly XElement m_values;
    }
}
