// Stand-in for the AForge.NET video library (AForge.Video.DirectShow): a camera device. There is
// one device, whose frames are a plain generated bitmap raised from a background thread.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using AForge.Video;

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public FilterInfo(string name, string monikerString)
        {
            Name = name;
            MonikerString = monikerString;
        }

        public string Name { get; private set; }

        public string MonikerString { get; private set; }
    }

    public class FilterInfoCollection : IEnumerable
    {
        private readonly List<FilterInfo> items = new List<FilterInfo>();

        /// <summary>
        /// Yields one fixed device for the video input category and none otherwise, whereas the
        /// library lists the machine's DirectShow devices.
        /// </summary>
        public FilterInfoCollection(Guid category)
        {
            if (category == FilterCategory.VideoInputDevice)
                items.Add(new FilterInfo("Generated Camera", "generated-camera"));
        }

        public int Count
        {
            get { return items.Count; }
        }

        public FilterInfo this[int index]
        {
            get { return items[index]; }
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class VideoCapabilities
    {
        public VideoCapabilities(Size frameSize, int bitCount)
        {
            FrameSize = frameSize;
            BitCount = bitCount;
        }

        public Size FrameSize { get; private set; }

        public int BitCount { get; private set; }
    }

    public class VideoCaptureDevice
    {
        private Thread thread;
        private volatile bool stop;

        /// <summary>
        /// Ignores the moniker and offers fixed 320x240 and 640x480 sizes. The frames it sends are
        /// plain gray bitmaps, not camera images.
        /// </summary>
        public VideoCaptureDevice(string deviceMoniker)
        {
            VideoCapabilities = new[] { new VideoCapabilities(new Size(320, 240), 24), new VideoCapabilities(new Size(640, 480), 24) };
        }

        public event NewFrameEventHandler NewFrame;

        public VideoCapabilities[] VideoCapabilities { get; private set; }

        public VideoCapabilities VideoResolution { get; set; }

        public bool IsRunning
        {
            get { return thread != null && thread.IsAlive; }
        }

        public void Start()
        {
            if (IsRunning) return;
            stop = false;
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void SignalToStop()
        {
            stop = true;
        }

        public void WaitForStop()
        {
            stop = true;
            if (thread != null && thread != Thread.CurrentThread) thread.Join();
        }

        private void Run()
        {
            var size = (VideoResolution ?? VideoCapabilities[0]).FrameSize;
            while (!stop)
            {
                using (var frame = new Bitmap(size.Width, size.Height))
                {
                    using (var g = Graphics.FromImage(frame))
                    {
                        g.Clear(Color.Gray);
                    }
                    var handler = NewFrame;
                    if (handler != null) handler(this, new NewFrameEventArgs(frame));
                }
                Thread.Sleep(40);
            }
        }
    }
}
