using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Colymp.Tests
{
    /// <summary>
    /// Runs code that may open modal windows (message boxes, dialogs) and closes the newest one as soon
    /// as it shows, so that no test waits for a click. Returns the text of every window closed.
    /// </summary>
    internal static class Dialogs
    {
        public static List<string> CloseAll(Action action)
        {
            var closed = new List<string>();
            using (var timer = new Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    Form form = Application.OpenForms.Cast<Form>().LastOrDefault();
                    if (form != null && form.Visible)
                    {
                        closed.Add(form.Text + "|" + string.Join("|", Texts(form)));
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return closed;
        }

        static IEnumerable<string> Texts(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => new[] { c.Text }.Concat(Texts(c)));
    }
}
