/*
 * Draws a millimetre ruler as a 25-pixel strip, horizontal or vertical, with a tick every
 * millimetre, a longer one every 5 mm and a labelled tick every 10 mm showing the centimetre
 * count. OnPaint turns DPI and ScaleFactor into millimetres per pixel, then the drawer for the
 * current orientation steps one millimetre at a time along the control. At run time the ruler
 * takes its length from its parent minus 25 pixels and follows the parent's Resize event; in
 * design mode these size changes are skipped. Exceptions from size changes are caught and ignored,
 * leaving the ruler at its last size.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DalmeRio.UI.Controls
{
    /// <summary>
    /// 标尺组件，用于显示标签设计中的刻度
    /// </summary>
    [DesignerCategory("Panel")]
    [DefaultEvent("Paint")]
    [DefaultProperty("Orientation")]
    [ToolboxItem(true)]
    public class uc_Ruler : Panel
    {
        // 标尺方向
        private RulerOrientation orientation;

        // 使用字段存储值而不是属性定义，提高设计时的稳定性
        private float dpiX;
        private float dpiY;
        /// <summary>
        /// Millimetres per screen pixel; seeded from 96 DPI in the constructor and recomputed with
        /// the scale factor on every paint.
        /// </summary>
        private float mmPerPixelX;
        private float mmPerPixelY;
        /// <summary>
        /// Zoom applied to the ruler: 2.0 halves the millimetres per pixel, so each millimetre
        /// spans twice as many pixels; zero or below makes the drawers return without ticks.
        /// </summary>
        private float scaleFactor = 1.0f;

        /// <summary>
        /// 标尺方向属性
        /// </summary>
        public RulerOrientation Orientation
        {
            get { return orientation; }
            set 
            { 
                // Stored before resizing so the Invalidate below repaints with the new orientation
                // even when resizing throws or is skipped.
                orientation = value;
                // 设计时略过重新计算尺寸，避免资源冲突
                if (!DesignMode && Parent != null)
                {
                    try
                    {
                        if (orientation == RulerOrientation.Horizontal)
                        {
                            // Thickness is fixed at 25 pixels and the length is the parent's size
                            // minus 25.
                            Height = 25;
                            Width = Parent.Width - 25;
                        }
                        else
                        {
                            Width = 25;
                            Height = Parent.Height - 25;
                        }
                    }
                    catch (Exception)
                    {
                        // 忽略设置位置时的异常
                    }
                }
                Invalidate(); 
            }
        }

        /// <summary>
        /// 缩放比例
        /// </summary>
        public float ScaleFactor
        {
            get { return scaleFactor; }
            set
            {
                // Only an actual change repaints; assigning the current value does nothing.
                if (scaleFactor != value)
                {
                    scaleFactor = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public uc_Ruler() : this(RulerOrientation.Horizontal) { }

        /// <summary>
        /// 带方向的构造函数
        /// </summary>
        public uc_Ruler(RulerOrientation orientation)
        {
            this.orientation = orientation;

            // 启用双缓冲
            this.DoubleBuffered = true;
            this.SetStyle(ControlStyles.UserPaint |
                         ControlStyles.AllPaintingInWmPaint |
                         ControlStyles.OptimizedDoubleBuffer, true);

            // 使用try-catch包围任何可能导致设计时错误的操作
            try
            {
                // 默认DPI设置，避免设计时访问嵌套资源
                dpiX = 96;
                dpiY = 96;

                // 计算比例
                mmPerPixelX = 25.4f / dpiX;
                // 25.4 mm per inch divided by DPI: at 96 DPI one pixel is about 0.2646 mm.
                mmPerPixelY = 25.4f / dpiY;
            }
            catch (Exception)
            {
                // 忽略可能的异常
            }

            // 使用try-catch包围尺寸设置，避免设计时错误
            try
            {
                // A default length of 100 pixels holds until a parent supplies one through
                // OnParentChanged or the Orientation setter.
                if (orientation == RulerOrientation.Horizontal)
                {
                    Height = 25;
                    Width = 100;
                }
                else
                {
                    Width = 25;
                    Height = 100;
                }
            }
            catch (Exception)
            {
                // 忽略设置位置时的异常
            }

            BackColor = Color.LightGray;
        }

        /// <summary>
        /// 绘制标尺
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            Graphics g = e.Graphics;

            // 背景绘制为浅灰色
            g.FillRectangle(Brushes.LightGray, this.ClientRectangle);

            // 设计时不要访问Graphics_Object或者其他可能有问题的资源
            if (dpiX == 0 || dpiY == 0)
            {
                // A zero DPI is replaced here: at run time from a Graphics created on the control,
                // in design mode with 96.
                if (!this.DesignMode)
                {
                    using (Graphics gDpi = this.CreateGraphics())
                    {
                        dpiX = gDpi.DpiX;
                        dpiY = gDpi.DpiY;
                    }
                }
                else
                {
                    dpiX = 96;
                    dpiY = 96;
                }
            }

            // 更新比例尺
            mmPerPixelX = scaleFactor > 0 ? (25.4f / dpiX) / scaleFactor : 0;
            // Example at 96 DPI: ScaleFactor 1 gives 0.2646 mm per pixel and ScaleFactor 2 gives
            // 0.1323; a non-positive scale yields 0, which the drawers treat as nothing to draw.
            mmPerPixelY = scaleFactor > 0 ? (25.4f / dpiY) / scaleFactor : 0;

            // 根据方向调用相应的绘制方法
            if (orientation == RulerOrientation.Horizontal)
            {
                DrawHorizontalRuler(g);
            }
            else
            {
                DrawVerticalRuler(g);
            }
        }

        /// <summary>
        /// 绘制水平标尺
        /// </summary>
        private void DrawHorizontalRuler(Graphics g)
        {
            // 校验绘制区域
            int width = this.Width;
            int height = this.Height;

            // 检查宽度和高度是否有效
            if (width <= 0 || height <= 0)
                return;

            // 比例尺（每像素对应的毫米数）
            if (mmPerPixelX <= 0)
                return;

            // Pixels per millimetre: at 96 DPI and scale 1 about 3.78, so a 300-pixel ruler loops
            // i from 0 to 79 and puts the 10 mm tick at pixel 37.
            float scale = 1 / mmPerPixelX;

            // 绘制刻度线和文本
            for (float i = 0; i < width * mmPerPixelX; i += 1)
            {
                // 刻度线
                int pixelPos = (int)(i * scale);
                // Stops once a tick would land beyond the control's width.
                if (pixelPos > width)
                    break;

                // i starts at 0 and steps by exactly 1, so it is always a whole number and the
                // modulo tests are exact; testing 10 before 5 gives multiples of 10 only the long
                // tick.
                if (i % 10 == 0) // 每10mm一个大刻度
                {
                    // 大刻度
                    g.DrawLine(Pens.Black, pixelPos, height - 2, pixelPos, height - 10);

                    // 刻度数字 - 确保刻度整数部分不为负
                    int mmValue = (int)(i / 10);
                    // i / 10 truncated gives centimetres: i = 30 is labelled 3.
                    if (mmValue >= 0)
                    {
                        string text = mmValue.ToString(); // 显示厘米数

                        SizeF textSize = g.MeasureString(text, this.Font);

                        // 确保文本位置不会超出控件边界
                        float textX = Math.Max(0, pixelPos - textSize.Width / 2);
                        // Keeps the label inside the control: the 0 label at pixel 0 would
                        // otherwise start half its width to the left, and a label near the right
                        // edge is pulled back to end at the width.
                        textX = Math.Min(textX, width - textSize.Width);

                        // 刻度数字置于顶部
                        float textY = 0; 

                        g.DrawString(text, this.Font, Brushes.Black, textX, textY);
                    }
                }
                else if (i % 5 == 0) // 每5mm一个中刻度
                {
                    // Medium tick is 5 pixels long, against 8 for the labelled tick and 3 for the
                    // plain one, all starting 2 pixels above the bottom edge.
                    g.DrawLine(Pens.Black, pixelPos, height - 2, pixelPos, height - 7);
                }
                else // 每1mm一个小刻度
                {
                    g.DrawLine(Pens.Black, pixelPos, height - 2, pixelPos, height - 5);
                }
            }
        }

        /// <summary>
        /// 绘制垂直标尺
        /// </summary>
        private void DrawVerticalRuler(Graphics g)
        {
            // 校验绘制区域
            int width = this.Width;
            int height = this.Height;

            // 检查宽度和高度是否有效
            if (width <= 0 || height <= 0)
                return;

            // 比例尺（每像素对应的毫米数）
            if (mmPerPixelY <= 0)
                return;

            // Same arithmetic as the horizontal ruler, applied along the height with mmPerPixelY.
            float scale = 1 / mmPerPixelY;

            // 绘制刻度线和文本
            for (float i = 0; i < height * mmPerPixelY; i += 1)
            {
                // 刻度线
                int pixelPos = (int)(i * scale);
                if (pixelPos > height)
                    break;

                if (i % 10 == 0) // 每10mm一个大刻度
                {
                    // 大刻度
                    g.DrawLine(Pens.Black, width - 2, pixelPos, width - 10, pixelPos);

                    // 刻度数字 - 确保刻度整数部分不为负
                    int mmValue = (int)(i / 10);
                    if (mmValue >= 0)
                    {
                        // Saving lets the translate and rotate below apply only to this label;
                        // Restore returns the Graphics to its prior transform for the next tick,
                        // without which the transforms would pile up.
                        GraphicsState state = g.Save();

                        string text = mmValue.ToString(); // 显示厘米数

                        SizeF textSize = g.MeasureString(text, this.Font);

                        // 旋转文本
                        g.TranslateTransform(0, pixelPos + textSize.Height / 2);
                        // With the origin moved to the tick plus half the text height, a -90
                        // degree rotation draws the label reading bottom to top along the left
                        // edge.
                        g.RotateTransform(-90);

                        float textX = 0;

                        g.DrawString(text, this.Font, Brushes.Black, textX, 0);

                        g.Restore(state);
                    }
                }
                else if (i % 5 == 0) // 每5mm一个中刻度
                {
                    // Ticks run leftward from 2 pixels inside the right edge, with the same 8, 5
                    // and 3 pixel lengths as the horizontal ruler.
                    g.DrawLine(Pens.Black, width - 2, pixelPos, width - 7, pixelPos);
                }
                else // 每1mm一个小刻度
                {
                    g.DrawLine(Pens.Black, width - 2, pixelPos, width - 5, pixelPos);
                }
            }
        }

        /// <summary>
        /// 当父控件更改时，设置标尺位置和大小
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            try
            {
                base.OnParentChanged(e);

                if (Parent != null && !DesignMode)
                {
                    // Only the length follows the parent here; the 25-pixel thickness set in the
                    // constructor or Orientation setter is left as is.
                    if (orientation == RulerOrientation.Horizontal)
                    {
                        Width = Parent.Width - 25;
                    }
                    else
                    {
                        Height = Parent.Height - 25;
                    }

                    // 移除可能存在的事件处理器，避免重复订阅
                    Parent.Resize -= Parent_Resize;
                    // Removing before adding leaves a single subscription on this parent even if
                    // the ruler is attached to it more than once.
                    Parent.Resize += Parent_Resize;
                }
            }
            catch (Exception)
            {
                // 忽略设置位置时的异常
            }
        }

        /// <summary>
        /// 响应父控件的Resize事件
        /// </summary>
        private void Parent_Resize(object sender, EventArgs e)
        {
            try
            {
                // Parent is read again on each resize, so the length is taken from the ruler's
                // current parent.
                if (Parent != null && !DesignMode)
                {
                    if (orientation == RulerOrientation.Horizontal)
                    {
                        Width = Parent.Width - 25;
                    }
                    else
                    {
                        Height = Parent.Height - 25;
                    }
                    // Repaints because a new length changes how many millimetre ticks fit.
                    Invalidate();
                }
            }
            catch (Exception)
            {
                // 忽略设置位置时的异常
            }
        }
    }
}
