using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using DRAVEVIO.DriveStartup.Forms;

namespace DRAVEVIO.DriveStartup.Controls
{
    /// <summary>
    /// Displays the splash screen.
    /// </summary>
    public class SplashScreen : ScalableForm
    {
        #region private fields

        /// <summary>
        /// The form instance.
        /// </summary>
        private static SplashScreen form = null;

        /// <summary>
        /// The thread.
        /// </summary>
        private static Thread thread = null;

        /// <summary>
        /// The tick.
        /// </summary>
        private int tick;

        /// <summary>
        /// The start value.
        /// </summary>
        private double startValue = 0.08;

        /// <summary>
        /// The opacity change per timer tick.
        /// </summary>
        private double timer = 0.05;

        /// <summary>
        /// The components container.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The fade timer.
        /// </summary>
        private System.Windows.Forms.Timer fadeTimer;

        /// <summary>
        /// The status label.
        /// </summary>
        private DRAVEVIO.DriveStartup.Forms.Label labelStatus;

        /// <summary>
        /// The main title label.
        /// </summary>
        private DRAVEVIO.DriveStartup.Forms.Label labelMainTitle;

        /// <summary>
        /// The sub title label.
        /// </summary>
        private DRAVEVIO.DriveStartup.Forms.Label labelSubTitle;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SplashScreen"/> class.
        /// </summary>
        public SplashScreen()
        {
            InitializeComponent();
            // The form starts fully transparent so the fade-in begins from invisible rather than
            // flashing at full opacity.
            Opacity = 0d;
            fadeTimer.Start();
        }

        #region public properties

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        public static bool IsVisible
        {
            get
            {
                // This is false as soon as CloseForm runs, even while the old form is still fading
                // out.
                return form != null && form.Visible;
            }
        }

        /// <summary>
        /// Gets or sets the value of the main title.
        /// </summary>
        public virtual string MainTitle
        {
            get
            {
                return labelMainTitle.Text;
            }

            set
            {
                labelMainTitle.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the sub title.
        /// </summary>
        public virtual string SubTitle
        {
            get
            {
                return labelSubTitle.Text;
            }

            set
            {
                labelSubTitle.Text = value;
            }
        }

        /// <summary>
        /// Gets the version number with major, minor, and build.
        /// </summary>
        private string FullVersionNumber
        {
            get
            {
                return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(3);
            }
        }

        /// <summary>
        /// Gets the sub title including the full version number.
        /// </summary>
        private string SubTitleWithVersionNumber
        {
            get
            {
                return string.Format(SubTitle, FullVersionNumber); 
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Closes the form.
        /// </summary>
        public static void CloseForm()
        {
            if (form != null && !form.IsDisposed)
            {
                // A negative step sends FadeTimerTick into its fade-out branch. Opacity then drops
                // by 0.08 every 50 ms tick, so from 1.0 it reaches 0 after 13 ticks, about 650 ms,
                // and the form closes itself.
                form.timer = -form.startValue;
            }

            // Clearing the static references lets ShowSplashScreen start a new splash at once. The
            // old form keeps fading through its own timer on its own thread.
            thread = null;
            form = null;
        }

        /// <summary>
        /// Sets the status.
        /// </summary>
        /// <param name="newStatus">The new status.</param>
        public static void SetStatus(string newStatus)
        {
            // The splash runs on its own thread; with none shown there is no status to set.
            SplashScreen splash = form;
            if (splash != null && splash.IsHandleCreated)
            {
                splash.BeginInvoke(new Action(() => splash.labelStatus.Text = newStatus));
            }
        }

        /// <summary>
        /// Shows the splash screen.
        /// </summary>
        public static void ShowSplashScreen()
        {
            if (form == null)
            {
                thread = new Thread(new ThreadStart(ThreadShowForm));
                // A background thread does not keep the process alive if the application exits
                // while the splash is still showing.
                thread.IsBackground = true;
                // Windows Forms needs a single-threaded apartment on any thread that runs a
                // message loop.
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
        }

        /// <summary>
        /// Shows the splash screen.
        /// </summary>
        /// <param name="visualProperties">The visual properties.</param>
        public static void ShowSplashScreen(VisualProperties visualProperties)
        {
            if (form == null)
            {
                // The anonymous delegate captures visualProperties and hands it to the new thread,
                // since ThreadStart takes no arguments.
                thread = new Thread(delegate() { ThreadShowForm(visualProperties); });
                thread.IsBackground = true;
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
            }
        }
        
        #endregion

        #region protected methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container owns the fade timer, so disposing it stops and releases the
            // timer.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Threads the show form.
        /// </summary>
        private static void ThreadShowForm()
        {
            // The form is created on the splash thread, so it and its timer belong to that
            // thread's message loop.
            form = new SplashScreen();

            // This runs a separate message loop for the splash screen. It blocks this thread until
            // the form closes.
            Application.Run(form);
        }

        /// <summary>
        /// Threads the show form.
        /// </summary>
        /// <param name="visualProperties">The visual properties.</param>
        private static void ThreadShowForm(object visualProperties)
        {
            form = new SplashScreen();

            // The window text joins both titles with a space. It is not visible on the borderless
            // form, but it can still name the window.
            form.Text = string.Format("{0} {1}", ((VisualProperties)visualProperties).MainTitle, ((VisualProperties)visualProperties).SubTitle);
            form.MainTitle = ((VisualProperties)visualProperties).MainTitle;
            form.SubTitle = ((VisualProperties)visualProperties).SubTitle;

            if (((VisualProperties)visualProperties).BackGroundImage != null)
            {
                form.BackgroundImage = ((VisualProperties)visualProperties).BackGroundImage;
                // The client area is sized to the image, so with ImageLayout.Stretch the image is
                // shown at its own pixel size.
                form.ClientSize = ((VisualProperties)visualProperties).BackGroundImage.Size;
            }

            // Color.Empty means the caller gave no colour, so the designer colour stays.
            if (((VisualProperties)visualProperties).MainTitleColor != Color.Empty)
            {
                form.labelMainTitle.ForeColor = ((VisualProperties)visualProperties).MainTitleColor;
            }

            if (((VisualProperties)visualProperties).SubTitleColor != Color.Empty)
            {
                form.labelSubTitle.ForeColor = ((VisualProperties)visualProperties).SubTitleColor;
            }

            if (((VisualProperties)visualProperties).StatusColor != Color.Empty)
            {
                form.labelStatus.ForeColor = ((VisualProperties)visualProperties).StatusColor;
            }

            // This runs after the image sizing, so an explicit Size overrides the image size. Size
            // is the outer size, not the client area.
            if (!((VisualProperties)visualProperties).Size.IsEmpty)
            {
                form.Size = ((VisualProperties)visualProperties).Size;
            }

            Application.Run(form);
        }

        /// <summary>
        /// Handles the tick event of the fade timer.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void FadeTimerTick(object sender, EventArgs e)
        {
            labelStatus.Text = string.Empty;

            // A positive step means the form is fading in. At 0.05 per 50 ms tick, opacity goes
            // from 0 to 1 in 20 ticks, about one second, and then stays at 1.
            if (timer > 0d)
            {
                tick++;

                if (Opacity < 1d)
                {
                    Opacity += timer;
                }
            }
            else if (Opacity > 0d)
            {
                Opacity += timer;
            }
            else
            {
                // Closing the form ends the Application.Run loop on the splash thread, which lets
                // that thread finish.
                Close();
            }
        }

        /// <summary>
        /// Handles the double click event of the form.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The event arguments.</param>
        private void SplashScreenDoubleClick(object sender, EventArgs e)
        {
            // A double-click starts the same fade-out as a call to CloseForm.
            CloseForm();
        }

        /// <summary>
        /// Initializes the components.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            fadeTimer = new System.Windows.Forms.Timer(components);
            labelStatus = new DRAVEVIO.DriveStartup.Forms.Label();
            labelMainTitle = new DRAVEVIO.DriveStartup.Forms.Label();
            labelSubTitle = new DRAVEVIO.DriveStartup.Forms.Label();
            SuspendLayout();

            // fadeTimer
            fadeTimer.Interval = 50;
            fadeTimer.Tick += new EventHandler(FadeTimerTick);

            // labelStatus
            labelStatus.BackColor = Color.Transparent;
            labelStatus.DisabledColor = null;
            labelStatus.ForeColor = Color.FromArgb(128, 211, 237);
            labelStatus.Location = new Point(52, 243);
            labelStatus.Name = "labelStatus";
            labelStatus.Size = new Size(224, 20);
            labelStatus.TabIndex = 0;
            labelStatus.Text = "Loading...";
            labelStatus.TextAlign = ContentAlignment.MiddleLeft;

            // labelMainTitle
            labelMainTitle.BackColor = Color.Transparent;
            labelMainTitle.DisabledColor = null;
            labelMainTitle.Font = new Font("Arial", 24f, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            labelMainTitle.ForeColor = Color.White;
            labelMainTitle.Location = new Point(28, 45);
            labelMainTitle.Name = "labelMainTitle";
            labelMainTitle.Size = new Size(262, 43);
            labelMainTitle.TabIndex = 35;
            labelMainTitle.Text = "Main title";
            labelMainTitle.TextAlign = ContentAlignment.MiddleLeft;

            // labelSubTitle
            labelSubTitle.BackColor = Color.Transparent;
            labelSubTitle.DisabledColor = null;
            labelSubTitle.Font = new Font("Arial", 14.25f, FontStyle.Bold, GraphicsUnit.Point, (byte)238);
            labelSubTitle.ForeColor = Color.FromArgb(128, 211, 237);
            labelSubTitle.Location = new Point(51, 88);
            labelSubTitle.Name = "labelSubTitle";
            labelSubTitle.Size = new Size(224, 25);
            labelSubTitle.TabIndex = 34;
            labelSubTitle.Text = "Sub title";
            labelSubTitle.TextAlign = ContentAlignment.MiddleLeft;

            // SplashScreen
            BackColor = Color.LightGray;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(502, 332);
            Controls.Add(labelMainTitle);
            Controls.Add(labelSubTitle);
            Controls.Add(labelStatus);
            FormBorderStyle = FormBorderStyle.None;
            MinimizeBox = false;
            Name = "SplashScreen";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "SplashScreen";
            DoubleClick += new EventHandler(SplashScreenDoubleClick);
            ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Visual properties.
        /// </summary>
        public class VisualProperties
        {
            #region public properties

            /// <summary>
            /// Gets or sets the background image.
            /// </summary>
            public virtual System.Drawing.Image BackGroundImage { get; set; }

            /// <summary>
            /// Gets or sets the value of the main title.
            /// </summary>
            public virtual string MainTitle { get; set; }

            /// <summary>
            /// Gets or sets the main title color.
            /// </summary>
            public virtual Color MainTitleColor { get; set; }

            /// <summary>
            /// Gets or sets the size of the form.
            /// </summary>
            public virtual Size Size { get; set; }

            /// <summary>
            /// Gets or sets the value of the status color.
            /// </summary>
            public virtual Color StatusColor { get; set; }

            /// <summary>
            /// Gets or sets the value of the sub title.
            /// </summary>
            public virtual string SubTitle { get; set; }

            /// <summary>
            /// Gets or sets the sub title color.
            /// </summary>
            public virtual Color SubTitleColor { get; set; }

            #endregion 

            /// <summary>
            /// Initializes a new instance of the <see cref="VisualProperties"/> class.
            /// </summary>
            public VisualProperties()
            {
            }
        }
    }
}
