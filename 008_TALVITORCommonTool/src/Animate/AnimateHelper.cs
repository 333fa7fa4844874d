/*
 * Moves a value (an int, float or double, or both coordinates of a Point) from a start toward a
 * target over repeated System.Timers.Timer ticks, and passes each intermediate value to a
 * callback. Each public method creates its own timer. The timer's Elapsed lambda captures the from
 * parameter and overwrites it on every tick, so that closure variable is the animation's only
 * state. The matching private ComputeFromTo overload moves by the remaining distance divided by
 * level, with a minimum step, which gives an ease-out curve that ends exactly on the target.
 * Callbacks run on thread-pool threads, not on the caller's thread.
 */
using System;
using System.Drawing;
using System.Timers;

namespace TALVITOR.CommonTool.Animate
{
    /// <summary>
    /// 动画帮助类
    /// </summary>
    public class AnimateHelper
    {
        /// <summary>
        /// 使用时间插值模拟点的渐变动画。
        /// </summary>
        /// <param name="interval">渐变的时间间隔。固定值</param>
        /// <param name="level">渐变的级数，值越大变化越平缓</param>
        public void PointAnimate(Point from, Point to, Action<Point> func, double interval = 10, int level = 4)
        {
            // No SynchronizingObject is set, so Elapsed fires on thread-pool threads and func must
            // marshal any UI work itself.
            System.Timers.Timer timerAnim = new System.Timers.Timer(interval);
            bool working = false;
            timerAnim.Elapsed += new System.Timers.ElapsedEventHandler((sender, e) =>
            {
                // While one tick's callback is still running, overlapping ticks return at once
                // instead of advancing the value a second time.
                if (working) return;
                working = true;

                // Each axis converges on its own. With level 4 from (0,0) to (100,40), the first
                // tick gives (25,10) and the next (43,17). The animation ends only when both axes
                // equal the target.
                from.X = ComputeFromTo(from.X, to.X, level);
                from.Y = ComputeFromTo(from.Y, to.Y, level);

                if (from.X == to.X && from.Y == to.Y)
                {
                    // The final callback always receives to itself. working is left true, so a
                    // tick already queued after Stop also returns without calling func.
                    func.Invoke(to);
                    timerAnim.Stop();
                    return;
                }
                else
                {
                    func.Invoke(from);
                }
                working = false;
            });
            timerAnim.AutoReset = true;
            timerAnim.Enabled = true;
            timerAnim.Start();
        }

        /// <summary>
        /// 数值渐变动画 Int32
        /// </summary>
        public void ValueAnimate(int from, int to, Action<int> func, double interval = 10, int level = 10)
        {
            System.Timers.Timer timerAnim = new System.Timers.Timer(interval);
            bool working = false;
            timerAnim.Elapsed += new System.Timers.ElapsedEventHandler((sender, e) =>
            {
                if (working) return;
                working = true;

                // With the default level 10, animating 0 to 100 gives 10, 19, 27, 34 and so on.
                // Once the remaining distance is 10 or less the step floors at 1, so the last
                // values are 97, 98, 99 and 100.
                from = ComputeFromTo(from, to, level);

                if (from == to)
                {
                    func.Invoke(to);
                    timerAnim.Stop();
                    return;
                }
                else
                {
                    func.Invoke(from);
                }
                working = false;
            });
            timerAnim.AutoReset = true;
            timerAnim.Enabled = true;
            timerAnim.Start();
        }

        /// <summary>
        /// 数值渐变动画 Single
        /// </summary>
        public void ValueAnimate(float from, float to, Action<float> func, double interval = 10, float level = 10)
        {
            System.Timers.Timer timerAnim = new System.Timers.Timer(interval);
            bool working = false;
            timerAnim.Elapsed += new System.Timers.ElapsedEventHandler((sender, e) =>
            {
                if (working) return;
                working = true;

                // Steps never drop below 0.5, so the value reaches the target in a finite number
                // of ticks. The clamp in ComputeFromTo makes the last value exactly equal to to,
                // which is what lets the == test succeed.
                from = ComputeFromTo(from, to, level);

                if (from == to)
                {
                    func.Invoke(to);
                    timerAnim.Stop();
                    return;
                }
                else
                {
                    func.Invoke(from);
                }
                working = false;
            });
            timerAnim.AutoReset = true;
            timerAnim.Enabled = true;
            timerAnim.Start();
        }

        /// <summary>
        /// 数值渐变动画 Double
        /// </summary>
        public void ValueAnimate(double from, double to, Action<double> func, double interval = 10, double level = 10)
        {
            System.Timers.Timer timerAnim = new System.Timers.Timer(interval);
            bool working = false;
            timerAnim.Elapsed += new System.Timers.ElapsedEventHandler((sender, e) =>
            {
                if (working) return;
                working = true;

                from = ComputeFromTo(from, to, level);

                if (from == to)
                {
                    func.Invoke(to);
                    timerAnim.Stop();
                    Console.WriteLine("stop");
                    return;
                }
                else
                {
                    func.Invoke(from);
                }
                working = false;
            });
            timerAnim.AutoReset = true;
            timerAnim.Enabled = true;
            timerAnim.Start();
        }

        /// <summary>
        /// Returns from moved one step toward to. The step is the remaining distance divided by
        /// level, truncated, at least 1, and the result never passes to. Equal inputs come back
        /// unchanged. A level of 0 throws DivideByZeroException.
        /// </summary>
        private static Int32 ComputeFromTo(Int32 from, Int32 to, Int32 level = 10)
        {
            Int32 v = 0;

            if (from > to)
            {
                v = (from - to) / level;
            }
            else
            {
                v = (to - from) / level;
            }

            // Without this floor, a remaining distance smaller than level would truncate to a step
            // of 0 and the value would stop short of the target.
            if (v < 1)
            {
                v = 1;
            }

            Int32 newResult = 0;
            if (from > to)
            {
                newResult = from - v;
                if (newResult < to)
                {
                    newResult = to;
                }
            }
            else
            {
                newResult = from + v;
                if (newResult > to)
                {
                    newResult = to;
                }
            }

            return newResult;
        }

        /// <summary>
        /// Takes the distance over level, raised to 0.5 when smaller, then clamped at to. From 0 to
        /// 10 with level 10 it yields 1, 1.9, 2.71, and the last steps are 0.5 each until the clamp
        /// lands on 10.
        /// </summary>
        private static Single ComputeFromTo(Single from, Single to, Single level = 10)
        {
            Single v = 0;

            if (from > to)
            {
                v = (from - to) / level;
            }
            else
            {
                v = (to - from) / level;
            }

            if (v <= 0.5)
            {
                v = 0.5F;
            }

            Single newResult = 0;
            if (from > to)
            {
                newResult = from - v;
                if (newResult < to)
                {
                    newResult = to;
                }
            }
            else
            {
                newResult = from + v;
                if (newResult > to)
                {
                    newResult = to;
                }
            }

            return newResult;
        }

        /// <summary>
        /// Double counterpart of the float step, with the same 0.5 floor and clamp.
        /// </summary>
        private static Double ComputeFromTo(Double from, Double to, Double level = 10)
        {
            Double v = 0;

            if (from > to)
            {
                v = (from - to) / level;
            }
            else
            {
                v = (to - from) / level;
            }

            if (v <= 0.5)
            {
                v = 0.5;
            }

            Double newResult = 0;
            if (from > to)
            {
                newResult = from - v;
                if (newResult < to)
                {
                    newResult = to;
                }
            }
            else
            {
                newResult = from + v;
                if (newResult > to)
                {
                    newResult = to;
                }
            }

            return newResult;
        }
    }
}
