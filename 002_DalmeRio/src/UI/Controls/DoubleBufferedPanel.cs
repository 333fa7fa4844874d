/*
 * Supplies a Panel that paints through an off-screen buffer: both constructors turn on user
 * painting, painting only during WM_PAINT and optimized double buffering, then apply the styles
 * with UpdateStyles.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace DalmeRio.UI.Controls
{
    /// <summary>
    /// 双缓冲Panel组件，用于防止控件重绘闪烁
    /// </summary>
    [DesignerCategory("Panel")]
    [DefaultEvent("Paint")]
    [DefaultProperty("Text")]
    [ToolboxItem(true)]
    public class DoubleBufferedPanel : Panel
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public DoubleBufferedPanel()
        {
            InitializeDoubleBuffering();
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public DoubleBufferedPanel(IContainer container)
        {
            // Adds the panel to the designer container so it is disposed together with the
            // container's other components.
            container.Add(this);
            InitializeDoubleBuffering();
        }

        /// <summary>
        /// 初始化双缓冲
        /// </summary>
        private void InitializeDoubleBuffering()
        {
            // 启用双缓冲
            this.DoubleBuffered = true;

            // 设置控件样式
            this.SetStyle(ControlStyles.UserPaint | 
                         ControlStyles.AllPaintingInWmPaint | 
                         ControlStyles.OptimizedDoubleBuffer, true);

            // 应用控件样式
            this.UpdateStyles();
        }
    }
} 
