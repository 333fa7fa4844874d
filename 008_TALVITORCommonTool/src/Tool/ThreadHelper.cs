/*
 * Runs actions on System.Timers.Timer ticks, which fire on thread-pool threads: either once after
 * a delay, or repeatedly with a choice made on each tick.
 */
using System;
using System.Timers;

namespace TALVITOR.CommonTool.Tool
{
    public static class ThreadHelper
    {
        public static void SetTimeout(double interval, Action action)
        {
            var t = new Timer(interval);

            t.Elapsed += (sender, e) => { action(); };

            t.Enabled = true;

            // AutoReset false makes the timer fire only once.
            t.AutoReset = false;

            t.Start();
        }

        public static Timer SetInterval(double interval, Func<bool> doInvertalAction,  Func<Timer, bool> isFinish, Action action,Action actionInterval)
        {
            var t = new Timer(interval);

            t.Elapsed += (sender, e) => {
                // isFinish receives the timer so it can stop it. While it returns true, ticks do
                // nothing, and the timer keeps ticking unless it is stopped.
                if(!isFinish(t))
                {
                    if (doInvertalAction())
                    {
                        actionInterval();
                    }
                    else
                    {
                        action();
                    }
                }
            };

            t.Enabled = true;

            t.AutoReset = true;
            // Returned so the caller can Stop or Dispose it.
            return t;
        }


   
    }
}
