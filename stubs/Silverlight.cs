// Stand-in for the parts of the Silverlight runtime that the view model calls: MessageBox and the
// host page's JavaScript objects (HtmlPage.Window). Silverlight does not exist here.
using System;
using System.Collections.Generic;

namespace System.Windows
{
    public static class MessageBox
    {
        /// <summary>
        /// Writes the message to standard output, where the dialog would show it.
        /// </summary>
        public static void Show(string messageText)
        {
            Console.WriteLine(messageText);
        }
    }
}

namespace System.Windows.Browser
{
    /// <summary>
    /// A JavaScript object of the host page: a plain property bag, whose functions are delegates.
    /// </summary>
    public class ScriptObject
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        /// <summary>
        /// Null when the object has no such property, as for an undefined one in the page.
        /// </summary>
        public object GetProperty(string name)
        {
            object value;
            return _properties.TryGetValue(name, out value) ? value : null;
        }

        public void SetProperty(string name, object value)
        {
            _properties[name] = value;
        }

        /// <summary>
        /// Calls the function stored under that name.
        /// </summary>
        public object Invoke(string name, params object[] args)
        {
            return ((Delegate)GetProperty(name)).DynamicInvoke(args);
        }
    }

    public static class HtmlPage
    {
        /// <summary>
        /// The window of the page that hosts the application; the host puts its objects on it.
        /// </summary>
        public static ScriptObject Window { get; } = new ScriptObject();
    }
}
