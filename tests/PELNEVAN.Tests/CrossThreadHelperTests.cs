/*
 * Checks that the CrossThreadHelper setters change a label, a button and a form's cursor when they
 * are called from a worker thread. The UI thread pumps its message loop while the worker runs, so
 * calls marshalled back to it can complete.
 */
using System.Threading;
using System.Windows.Forms;
using TELSALIA.Infra.Controls.Utils;
using Xunit;

namespace PELNEVAN.Tests
{
    public class CrossThreadHelperTests
    {
        [Fact]
        public void SetsControlStateFromWorkerThread()
        {
            using (var f = new Form())
            {
                var lbl = new Label();
                var btn = new Button();
                f.Controls.Add(lbl);
                f.Controls.Add(btn);
                // Showing the form creates the window handles. Without handles, InvokeRequired
                // would be false on the worker and the helpers would not need to marshal at all.
                f.Show();
                bool invokeRequired = false;
                var t = new Thread(() =>
                {
                    invokeRequired = lbl.InvokeRequired;
                    CrossThreadHelper.SetControlText(lbl, "from worker");
                    CrossThreadHelper.SetControlVisible(lbl, false);
                    CrossThreadHelper.SetControlEnabled(btn, false);
                    CrossThreadHelper.SetWaitCursor(f);
                });
                t.Start();
                // Join with a 10 ms timeout rather than a plain Join: the UI thread must keep
                // processing messages, or calls marshalled from the worker would never run.
                while (!t.Join(10))
                    Application.DoEvents();

                Assert.True(invokeRequired);
                Assert.Equal("from worker", lbl.Text);
                Assert.False(lbl.Visible);
                Assert.False(btn.Enabled);
                Assert.Equal(Cursors.WaitCursor, f.Cursor);

                t = new Thread(() => CrossThreadHelper.SetDefaultCursor(f));
                t.Start();
                while (!t.Join(10))
                    Application.DoEvents();
                Assert.Equal(Cursors.Default, f.Cursor);
            }
        }
    }
}
