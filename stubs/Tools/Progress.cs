// Stands in for the maker's Tools library (Tools.Windows.Forms progress window), which is not shipped: only the members the three parts call.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tools.Windows.Forms
{
    /// <summary>
    /// Thrown by InnerProgress.CheckReguestToCloseAndThrowException once the user has closed the progress window.
    /// </summary>
    public class ProgressCloseException : Exception
    {
        public ProgressCloseException()
            : base("Prerušené používateľom.")
        {
        }
    }

    /// <summary>
    /// Shows the progress window. The work runs on the caller's thread, so the window is made on that thread
    /// and its messages are processed whenever a value is set.
    /// </summary>
    public class InnerProgress
    {
        private static readonly ProgressForm progressForm = new ProgressForm();

        public static ProgressForm ProgressForm
        {
            get { return progressForm; }
        }

        public void StartProgress(bool activate)
        {
            progressForm.Open(activate);
        }

        public void StopProgress()
        {
            progressForm.Close();
        }

        public static void CheckReguestToCloseAndThrowException()
        {
            progressForm.DoEvents();
            if (progressForm.closeRequested)
            {
                progressForm.closeRequested = false;
                throw new ProgressCloseException();
            }
        }
    }

    /// <summary>
    /// The state of the progress window; the window itself exists only between StartProgress and StopProgress
    /// (or until the user closes it).
    /// </summary>
    public class ProgressForm
    {
        internal bool closeRequested;
        private Window window;
        private string text = "";
        private string caption = "";
        private int value;
        private int maximum = 100;
        private Point location;
        private FormStartPosition startPosition = FormStartPosition.CenterScreen;

        public string ProgressText
        {
            get { return text; }
            set
            {
                text = value ?? "";
                if (window != null) window.label.Text = text;
                DoEvents();
            }
        }

        public int ProgressValue
        {
            get { return value; }
            set
            {
                this.value = value;
                if (window != null) window.bar.Value = Math.Max(0, Math.Min(maximum, value));
                DoEvents();
            }
        }

        public FormStartPosition StartPositionForm
        {
            get { return startPosition; }
            set { startPosition = value; }
        }

        public Point LocationFomr
        {
            get { return window != null ? window.Location : location; }
            set
            {
                location = value;
                if (window != null) window.Location = value;
            }
        }

        public void ProgressSet(int max, string caption)
        {
            this.caption = caption ?? "";
            maximum = Math.Max(0, max);
            value = 0;
            if (window != null)
            {
                window.Text = this.caption;
                window.bar.Maximum = maximum;
                window.bar.Value = 0;
            }
            DoEvents();
        }

        public void ProgressAddLog(string log)
        {
            if (window != null)
            {
                window.log.Items.Add(log);
                window.log.TopIndex = window.log.Items.Count - 1;
            }
            DoEvents();
        }

        public void ProgressReset()
        {
            value = 0;
            if (window != null)
            {
                window.bar.Value = 0;
                window.log.Items.Clear();
            }
            DoEvents();
        }

        internal void Open(bool activate)
        {
            if (window == null)
            {
                closeRequested = false;
                Window w = new Window(!activate);
                w.Text = caption;
                w.label.Text = text;
                w.bar.Maximum = maximum;
                w.bar.Value = Math.Max(0, Math.Min(maximum, value));
                w.StartPosition = startPosition;
                if (startPosition == FormStartPosition.Manual) w.Location = location;
                w.FormClosed += delegate(object sender, FormClosedEventArgs e)
                {
                    // Closed while still the current window: the user closed it, not StopProgress.
                    if (window == w)
                    {
                        closeRequested = true;
                        location = w.Location;
                        window = null;
                    }
                };
                window = w;
                window.Show();
            }
            if (activate) window.Activate();
            DoEvents();
        }

        internal void Close()
        {
            if (window != null)
            {
                Window w = window;
                location = w.Location;
                window = null;
                w.Close();
                w.Dispose();
                Application.DoEvents();
            }
        }

        internal void DoEvents()
        {
            if (window != null) Application.DoEvents();
        }

        internal class Window : Form
        {
            internal readonly Label label = new Label();
            internal readonly ProgressBar bar = new ProgressBar();
            internal readonly ListBox log = new ListBox();
            private readonly bool withoutActivation;

            public Window(bool withoutActivation)
            {
                this.withoutActivation = withoutActivation;
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = false;
                MinimizeBox = false;
                ShowInTaskbar = false;
                TopMost = true;
                ClientSize = new Size(400, 200);
                label.SetBounds(10, 10, 380, 40);
                bar.SetBounds(10, 55, 380, 20);
                log.SetBounds(10, 85, 380, 105);
                Controls.AddRange(new Control[] { label, bar, log });
            }

            protected override bool ShowWithoutActivation
            {
                get { return withoutActivation; }
            }
        }
    }
}
