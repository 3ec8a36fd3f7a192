using System.Threading;
using System.Windows.Forms;
using Com.Aldevia.Framework.Plugin.Util;

namespace Com.Aldevia.Framework.Plugin.UI
{
    /// <summary>
    /// Runs the callback off the UI thread under a marquee bar, and closes when it returns.
    /// </summary>
    public class DynmaicProgressForm : Form
    {
        private DynmaicProgressCallback callback;
        private object arg;

        public DynmaicProgressForm(DynmaicProgressCallback callback, object arg)
        {
            this.callback = callback;
            this.arg = arg;
            Text = UIHelper.Title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(320, 40);
            ProgressBar bar = new ProgressBar();
            bar.Style = ProgressBarStyle.Marquee;
            bar.Dock = DockStyle.Fill;
            Controls.Add(bar);
            Shown += delegate { ThreadPool.QueueUserWorkItem(_Run); };
        }

        private void _Run(object state)
        {
            callback(this, arg);
            // Closes on the UI thread.
            UIHelper.UpdateUI(this, delegate { Close(); });
        }
    }
}
