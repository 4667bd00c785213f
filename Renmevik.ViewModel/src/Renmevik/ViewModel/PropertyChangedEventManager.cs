using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Renmevik.ViewModel
{
    /// <summary>
    /// Delivers the changes of one named property of a source to weak listeners, which receive
    /// them in ReceiveWeakEvent with this manager's type.
    /// </summary>
    public class PropertyChangedEventManager : WeakEventManager
    {
        private PropertyChangedEventManager()
        {
        }

        public static void AddListener(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName)
        {
            CurrentManager.ChangeListener(source, listener, propertyName, true);
        }

        public static void RemoveListener(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName)
        {
            CurrentManager.ChangeListener(source, listener, propertyName, false);
        }

        private static PropertyChangedEventManager CurrentManager
        {
            get
            {
                var manager = (PropertyChangedEventManager)GetCurrentManager(typeof(PropertyChangedEventManager));
                if (manager == null)
                {
                    manager = new PropertyChangedEventManager();
                    SetCurrentManager(typeof(PropertyChangedEventManager), manager);
                }
                return manager;
            }
        }

        // The data kept for a source: a listener list per property name.
        private void ChangeListener(INotifyPropertyChanged source, IWeakEventListener listener, string propertyName, bool add)
        {
            using (WriteLock)
            {
                var lists = (Dictionary<string, ListenerList>)this[source];
                if (lists == null)
                {
                    if (!add)
                    {
                        return;
                    }
                    lists = new Dictionary<string, ListenerList>();
                    this[source] = lists;
                    StartListening(source);
                }

                ListenerList list;
                if (!lists.TryGetValue(propertyName, out list))
                {
                    if (!add)
                    {
                        return;
                    }
                    list = new ListenerList();
                }
                ListenerList.PrepareForWriting(ref list);
                if (add)
                {
                    list.Add(listener);
                }
                else
                {
                    list.Remove(listener);
                }
                lists[propertyName] = list;
            }
        }

        protected override void StartListening(object source)
        {
            ((INotifyPropertyChanged)source).PropertyChanged += OnPropertyChanged;
        }

        protected override void StopListening(object source)
        {
            ((INotifyPropertyChanged)source).PropertyChanged -= OnPropertyChanged;
        }

        protected override bool Purge(object source, object data, bool purgeAll)
        {
            var lists = (Dictionary<string, ListenerList>)data;
            bool foundDirt = false;
            if (!purgeAll && source != null)
            {
                foreach (string propertyName in new List<string>(lists.Keys))
                {
                    ListenerList list = lists[propertyName];
                    ListenerList.PrepareForWriting(ref list);
                    foundDirt |= list.Purge();
                    if (list.IsEmpty)
                    {
                        lists.Remove(propertyName);
                    }
                    else
                    {
                        lists[propertyName] = list;
                    }
                }
            }
            if (purgeAll || source == null || lists.Count == 0)
            {
                if (source != null)
                {
                    StopListening(source);
                    if (!purgeAll)
                    {
                        Remove(source);
                        foundDirt = true;
                    }
                }
            }
            return foundDirt;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ListenerList list;
            using (ReadLock)
            {
                var lists = (Dictionary<string, ListenerList>)this[sender];
                if (lists == null || e.PropertyName == null || !lists.TryGetValue(e.PropertyName, out list))
                {
                    return;
                }
                list.BeginUse();
            }
            try
            {
                DeliverEventToList(sender, e, list);
            }
            finally
            {
                list.EndUse();
            }
        }
    }
}
