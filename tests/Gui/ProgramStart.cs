using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SelsaRen.Enforce.Model;

namespace SelsaRen.Enforce.Tests.Gui
{
    /// <summary>The process-wide state of the one Controller, set back as the program starts.</summary>
    internal static class ProgramStart
    {
        /// <summary>
        /// As at the program's start: no closed window's handlers on the Controller (it calls them for the program's
        /// life), no server (earlier tests leave it on a stand-in that has stopped), no result sets.
        /// </summary>
        public static void Reset()
        {
            Controller dc = Controller.Instance;
            foreach (FieldInfo field in typeof(Controller).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
            {
                Delegate handlers = (Delegate)field.GetValue(dc);
                foreach (Delegate handler in handlers?.GetInvocationList() ?? new Delegate[0])
                    if ((handler.Target as Control)?.IsDisposed == true)
                        handlers = Delegate.Remove(handlers, handler);
                field.SetValue(dc, handlers);
            }
            typeof(Controller).GetField("server", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dc, null);
            dc.Resultsets.Clear();
        }
    }
}
