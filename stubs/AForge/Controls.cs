// Stand-in for the AForge.NET controls library (AForge.Controls): the control that shows a
// camera's frames and keeps the latest one.
using System.Drawing;
using System.Windows.Forms;
using AForge.Video;
using AForge.Video.DirectShow;

namespace AForge.Controls
{
    public class VideoSourcePlayer : Control
    {
        private readonly object sync = new object();
        private Bitmap current;
        private VideoCaptureDevice videoSource;

        /// <summary>
        /// This stub accepts only a VideoCaptureDevice, whereas the library's player takes any
        /// IVideoSource. It also raises no NewFrame event of its own.
        /// </summary>
        public VideoCaptureDevice VideoSource
        {
            get { return videoSource; }
            set
            {
                if (videoSource != null) videoSource.NewFrame -= OnNewFrame;
                videoSource = value;
                if (videoSource != null) videoSource.NewFrame += OnNewFrame;
            }
        }

        public bool IsRunning
        {
            get { return videoSource != null && videoSource.IsRunning; }
        }

        public void Start()
        {
            if (videoSource != null) videoSource.Start();
        }

        public void SignalToStop()
        {
            if (videoSource != null) videoSource.SignalToStop();
        }

        public void WaitForStop()
        {
            if (videoSource != null) videoSource.WaitForStop();
        }

        public Bitmap GetCurrentVideoFrame()
        {
            lock (sync)
            {
                return current == null ? null : (Bitmap)current.Clone();
            }
        }

        private void OnNewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            lock (sync)
            {
                if (current != null) current.Dispose();
                current = (Bitmap)eventArgs.Frame.Clone();
            }
            if (IsHandleCreated) BeginInvoke(new MethodInvoker(Invalidate));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            lock (sync)
            {
                if (current != null) e.Graphics.DrawImage(current, ClientRectangle);
            }
            base.OnPaint(e);
        }
    }
}
