using Renmevik.Common;

namespace Renmevik.Start
{
    /// <summary>
    /// The life cycle of a console program: it never runs in the background.
    /// </summary>
    public class ConsoleApplicationLifeCycle : BindableObject, IApplicationLifeCycle
    {
        public bool IsInBackground
        {
            get { return false; }
        }

        public bool PreventDeviceSleep { get; set; }
    }
}
