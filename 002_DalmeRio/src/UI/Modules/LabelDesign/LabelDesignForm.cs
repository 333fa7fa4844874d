/*
 * Runs an interactive editor for printable labels measured in millimetres: a LabelDesign is
 * created, opened or imported, data item names are dragged from a button list onto a canvas, and
 * the resulting LabelElement objects are moved, resized, rotated and restyled. All geometry is
 * stored in millimetres and turned into screen pixels through pixelsPerMmX/Y, which are screen DPI
 * divided by 25.4 times the zoom factor. A mouse edit runs MouseDown (hit test, choose move or
 * resize), then MouseMove (incremental deltas through ProcessDrag), then MouseUp (round to 0.1
 * mm). The shared fields currentLabel, selectedElement, isLabelModified and isImportedLabel decide
 * which commands are enabled, and labels are saved as JSON with the background embedded as base64.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using DalmeRio.PrintSDK.Rendering;
using DalmeRio.UI.Controls;
using DalmeRio.Common;
using DalmeRio.Common.Enums;
using DalmeRio.Common.Logger;
using DalmeRio.Properties;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using Color = System.Drawing.Color;
using Image = System.Drawing.Image;

namespace DalmeRio.UI.Modules.LabelDesign
{
    public partial class LabelDesignForm : Form
    {
        /// <summary>
        /// Builds the toolbox names fresh on every read, so the list reflects
        /// Config.DatabaseVersion at the moment it is read; InitializeToolbox reads it once to
        /// create the buttons. The fixed list has 17 names, EnterpriseMember adds one and ProMember
        /// adds two, giving 17, 18 or 19 buttons.
        /// </summary>
        private List<string> toolboxItems
        {
            get
            {
                // The order of this list is the top-to-bottom order of the toolbox buttons, and
                // each string is also the drag payload that designAreaPanel_DragDrop switches on,
                // so a renamed entry here needs the matching case there.
                var items = new List<string> { "门店名称","商品名称", "商品简称", "商品条码", "店内编码", "单位", "零售价", "会员价", "销售数量", "销售金额", "规格", "保质期", "产地", "生产日期", "包装日期", "厂商", "自定义备注" };
                if (DalmeRio.Common.Config.DatabaseVersion == DatabaseVersion.EnterpriseMember)
                {
                    // IndexOf + 1 places the new name right after its anchor: "规格" sits at index
                    // 10 of the fixed list, so "商品等级" lands at index 11, ahead of "保质期".
                    items.Insert(items.IndexOf("规格") + 1, "商品等级");
                }
                else if (DalmeRio.Common.Config.DatabaseVersion == DatabaseVersion.ProMember)
                {
                    // The two inserts are chained: "售价2" goes in at index 7 right after "零售价"
                    // (index 6), then "售价3" goes in after "售价2" at index 8, so the list reads 零售价,
                    // 售价2, 售价3, 会员价.
                    items.Insert(items.IndexOf("零售价") + 1, "售价2");
                    items.Insert(items.IndexOf("售价2") + 1, "售价3");
                }
                
                return items;
            }
        }
        /// <summary>
        /// The label being edited; null means no label is open, which makes every canvas handler
        /// return early, refuses drops, and makes UpdateToolStripButtonsState enable only New,
        /// Import and Exit.
        /// </summary>
        private LabelDesign currentLabel;
        /// <summary>
        /// The single element targeted by mouse drags, arrow keys, rotate, font, align and delete
        /// commands; null means the label itself is in focus, and Paint then draws the label's own
        /// corner resize square instead of element handles.
        /// </summary>
        private LabelElement selectedElement;
        private List<LabelElement> selectedElements;
        /// <summary>
        /// True from a MouseDown that starts a move or resize until the next MouseUp; MouseMove
        /// changes geometry only while it is set and updates hover cursors only while it is clear.
        /// </summary>
        private bool isDragging;
        /// <summary>
        /// Holds the mouse position of the previous MouseMove (or of the press), so each move
        /// applies only the pixel distance travelled since the last event, not since the button
        /// went down.
        /// </summary>
        private Point dragStartPoint;
        /// <summary>
        /// Last pointer position over the canvas, kept so Paint can draw the red guide lines and
        /// the millimetre size readout while the label's corner is being dragged.
        /// </summary>
        private Point currentMousePos;
        /// <summary>
        /// Which handle is being dragged; None while isDragging means the selected element is
        /// moved, and BottomRight with no selected element means the label itself is resized.
        /// </summary>
        private ResizeMode resizeMode = ResizeMode.None;
        /// <summary>
        /// Screen pixels per label millimetre horizontally at the current zoom, e.g. 96 DPI / 25.4
        /// × 2.0 ≈ 7.56; every millimetre-to-pixel conversion in hit testing, painting and dropping
        /// multiplies or divides by this pair.
        /// </summary>
        private float pixelsPerMmX;
        private float pixelsPerMmY;
        /// <summary>
        /// Scale applied on top of the DPI ratio and to font sizes in Paint; 1.0 draws a label
        /// millimetre as one millimetre at the DPI the form's Graphics reports.
        /// </summary>
        private float currentZoomFactor = 1.0f;
        /// <summary>
        /// Whether Paint draws the 2 mm grid; the menu item loads it from and saves it to the
        /// application settings, while the quick-action button only flips this in-memory value.
        /// </summary>
        private bool showGrid = true;
        private uc_Ruler horizontalRuler;
        private uc_Ruler verticalRuler;
        private Panel quickActionsPanel;
        private Button btnToggleGrid;
        /// <summary>
        /// Declared in this file but created, placed on toolStrip1 and wired to
        /// btnPrintPreview_Click inside InitializeComponent together with the other toolbar
        /// buttons.
        /// </summary>
        private ToolStripButton btnPrintPreview;
        private Button btnIncreaseFont;
        private Button btnDecreaseFont;
        private Button btnAlignLeft;
        private Button btnAlignCenter;
        private Button btnAlignRight;
        private Button btnSetBackground;
        private Button btnClearBackground;
        private Button btnToggleToolbox;
        private Button btnToggleProperties;
        private Button btnDeselect;
        private Button btnRotateLeft;
        private Button btnRotateRight;
        private ToolTip toolTip;
        private Label zoomLabel;
        /// <summary>
        /// The slider and text box mirror each other in percent, 50 to 500; either path sets
        /// currentZoomFactor to value / 100 and recomputes pixelsPerMmX/Y before repainting.
        /// </summary>
        private TrackBar zoomTrackBar;
        private TextBox zoomTextBox;
        
        // 当前标签文件路径
        private string currentLabelFilePath;
        // 标签是否被修改
        private bool isLabelModified = false;
        // 标签是否是导入而来
        private bool isImportedLabel = false;
        
        /// <summary>
        /// Order matters here: InitializeComponent creates every control the later steps touch,
        /// InitializeDesignArea moves rulerPanel and builds the quick-action bar, and only
        /// afterwards does the default zoom replace the 1.0 factor InitializeDesignArea used for
        /// its first sizing pass.
        /// </summary>
        public LabelDesignForm()
        {
            InitializeComponent();
            
            // 设置选中的元素列表
            selectedElements = new List<LabelElement>();
            
            // 设置splitContainer的固定面板
            splitContainer1.FixedPanel = FixedPanel.Panel2;
            // With the property side fixed above and the toolbox side fixed here, growing the form
            // gives all extra width to the middle design panel instead of splitting it by the
            // splitter ratio.
            splitContainer2.FixedPanel = FixedPanel.Panel1;
            
            // Everything inside builds runtime-only UI and wiring; the designer surface shows only
            // what InitializeComponent creates.
            if (!DesignMode)
            {
                InitializeToolbox();
                InitializeDesignArea();
                // InitializeMenu runs after InitializeDesignArea, so the quick-action grid button
                // built there took its text from showGrid's initial true before the saved setting
                // is read here.
                InitializeMenu();
                InitializeToggleButtons();
                
                // 设置键盘事件处理
                this.KeyPreview = true;
                // KeyPreview lets the form's KeyDown see Esc, Delete and Ctrl+arrow presses before
                // the focused child control does; bare arrow keys are taken even earlier in
                // ProcessCmdKey.
                this.KeyDown += LabelDesignForm_KeyDown;
                
                // 初始化时计算默认缩放比例
                currentZoomFactor = CalculateDefaultZoomFactor();
                
                // 计算像素与毫米的换算比例
                RecalculatePixelsPerMm(currentZoomFactor);
                // Re-fits the canvas to the ruler panel; it recomputes the px/mm ratios from the
                // same currentZoomFactor that the line above just used, so both calls agree.
                UpdateDesignAreaSize();
                // 初始化工具栏按钮状态
                UpdateToolStripButtonsState();
                // 更新状态栏提示
                UpdateStatus("欢迎使用标签设计工具，请新建或导入标签开始设计");
            }
        }
        
        // 初始化隐藏/显示按钮
        private void InitializeToggleButtons()
        {
            // 创建工具提示组件
            toolTip = new ToolTip();
            // Delays are in milliseconds: a tip appears after 1 s, stays for 5 s and re-appears
            // after 0.5 s when moving between controls; ShowAlways keeps tips working while the
            // form is inactive.
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;

            // 数据项区域隐藏/显示按钮
            btnToggleToolbox = new Button();
            // Docked to the right edge of the toolbox's split panel, so it sits on the boundary
            // between the data-item list and the design area; its arrow text flips between "<" and
            // ">" on each click.
            btnToggleToolbox.Dock = DockStyle.Right;
            btnToggleToolbox.Size = new Size(20, 20);
            btnToggleToolbox.Text = "<";
            btnToggleToolbox.Name = "btnToggleToolbox";
            btnToggleToolbox.Font = new Font("微软雅黑", 9);
            toolTip.SetToolTip(btnToggleToolbox, "隐藏数据项区域");
            btnToggleToolbox.Click += btnToggleToolbox_Click;
            // TabStop is false so Tab never stops on the toggle, which keeps keyboard focus on the
            // form and the canvas where arrow and Delete keys act on elements.
            btnToggleToolbox.TabStop = false;
            splitContainer2.Panel1.Controls.Add(btnToggleToolbox);

            // 属性区域隐藏/显示按钮
            btnToggleProperties = new Button();
            // Docked to the left edge of the property side's split panel, mirroring the toolbox
            // toggle on the opposite side of the design area.
            btnToggleProperties.Dock = DockStyle.Left;
            btnToggleProperties.Size = new Size(20, 20);
            btnToggleProperties.Text = ">";
            btnToggleProperties.Name = "btnToggleProperties";
            btnToggleProperties.Font = new Font("微软雅黑", 9);
            toolTip.SetToolTip(btnToggleProperties, "隐藏属性区域");
            btnToggleProperties.Click += btnToggleProperties_Click;
            btnToggleProperties.TabStop = false;
            splitContainer1.Panel2.Controls.Add(btnToggleProperties);
        }
        
        // 初始化菜单（读取网格显示设置）
        private void InitializeMenu()
        {
            // 运行时从设置读取网格显示状态，设计器中总是显示网格
            if (!DesignMode)
            {
                // Reads the persisted grid setting and mirrors it on the checkable menu item so
                // the check mark and the painted grid agree; Form1_Load calls this again after
                // construction.
                showGrid = DalmeRio.Properties.Settings.Default.ShowGrid;
                显示网格ToolStripMenuItem.Checked = showGrid;
            }
            else
            {
                showGrid = true;
            }
        }
        
        // 显示网格
        private void 显示网格ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already flipped Checked by the time Click fires, so the new state
            // is read from the item instead of being toggled a second time here.
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem != null)
            {
                showGrid = menuItem.Checked;
                designAreaPanel.Invalidate();
                // 保存设置
                DalmeRio.Properties.Settings.Default.ShowGrid = showGrid;
                // Saving writes the choice to the user settings store, so the next session's
                // InitializeMenu starts with the same grid state.
                DalmeRio.Properties.Settings.Default.Save();
            }
        }
        
        // 窗体加载事件
        private void Form1_Load(object sender, EventArgs e)
        {
            // 重新初始化菜单，确保菜单选项与当前showGrid状态一致
            InitializeMenu();
            
            // 使用标签目录作为打开/保存对话框的默认目录
            string labelsDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels");
            // Both file dialogs open in a Labels folder beside the executable; building it from
            // BaseDirectory keeps it independent of the process's current working directory.
            openFileDialog1.InitialDirectory = labelsDir;
            saveFileDialog1.InitialDirectory = labelsDir;
            
            // 设置窗口最大化
            WindowState = FormWindowState.Maximized;
        }
        
        // 初始化工具箱
        private void InitializeToolbox()
        {
            // 移除原始listView
            toolboxPanel.Controls.Remove(toolboxListView);
            
            // 添加一个panel来容纳自定义的工具箱项目
            toolboxPanel.AllowDrop = true;
            // Answers Copy only for text drags and only while a label is open; the effect chosen
            // here sets the drag cursor shown over the toolbox area.
            toolboxPanel.DragEnter += (sender, e) =>
            {
                if (e.Data.GetDataPresent(DataFormats.Text))
                {
                    if (currentLabel != null)
                    {
                        e.Effect = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            };
            // DragOver repeats the DragEnter test because Windows Forms asks for the effect again
            // on every mouse move during the drag.
            toolboxPanel.DragOver += (sender, e) =>
            {
                if (e.Data.GetDataPresent(DataFormats.Text))
                {
                    if (currentLabel != null)
                    {
                        e.Effect = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            };
            
            // 添加空白区域点击事件，用于取消选择
            toolboxPanel.Click += (sender, e) =>
            {
                // 取消焦点从工具箱项目，返回到窗体
                this.Focus();
            };
            
            // 创建一个面板来容纳所有项目，并添加滚动条
            Panel itemsPanel = new Panel();
            // Fill docking is only temporary; further down the panel is given explicit bounds
            // under the header and anchored on all four sides.
            itemsPanel.Dock = DockStyle.Fill;
            itemsPanel.AutoScroll = true;
            itemsPanel.Padding = new Padding(5);
            itemsPanel.BackColor = Color.FromArgb(255, 255, 255);
            
            // 当itemsPanel大小改变时，重新调整所有项目的宽度
            itemsPanel.SizeChanged += (sender, e) =>
            {
                // Only Button children are resized; subtracting 10 px matches the 5 px left offset
                // each button is placed at, leaving the same margin on the right.
                Panel panel = sender as Panel;
                foreach (Control ctrl in panel.Controls)
                {
                    if (ctrl is Button)
                    {
                        ctrl.Width = panel.ClientSize.Width - 10; // 减去padding的空间
                    }
                }
            };
            
            // 创建每个项目的样式
            int itemHeight = 32; // 缩小高度
            // Buttons are stacked by absolute position: item n sits at y = 6 + n × 38 because
            // height 32 plus gap 6 is added after each, giving 6, 44, 82 and so on.
            int itemMargin = 6;  // 缩小间距
            int currentY = itemMargin;
            
            foreach (string item in toolboxItems)
            {
                Button itemButton = new Button();
                itemButton.Text = item;
                // The panel has no parent yet, so this width comes from its default size; the
                // SizeChanged handler above re-fits every button once the panel is placed and laid
                // out.
                itemButton.Size = new Size(itemsPanel.ClientSize.Width - 10, itemHeight);
                itemButton.Location = new Point(5, currentY);
                itemButton.Margin = new Padding(2); // 缩小按钮之间的间距
                itemButton.BackColor = Color.FromArgb(230, 240, 255);
                itemButton.FlatStyle = FlatStyle.Flat;
                itemButton.FlatAppearance.BorderSize = 0;
                itemButton.Cursor = Cursors.Hand;
                itemButton.Font = new Font("微软雅黑", 13, FontStyle.Regular); // 加大字体
                itemButton.TextAlign = ContentAlignment.MiddleLeft;
                itemButton.Padding = new Padding(10, 0, 0, 0);
                // Keeps Tab off the toolbox buttons so keyboard focus is not parked on one of them
                // between drags.
                itemButton.TabStop = false; // 防止Tab键选中控件
                
                // 悬浮效果
                itemButton.MouseEnter += (sender, e) =>
                {
                    // Hover colour; MouseLeave restores the resting colour set at creation, so the
                    // two literals have to change together.
                    itemButton.BackColor = Color.FromArgb(180, 210, 255);
                };
                
                itemButton.MouseLeave += (sender, e) =>
                {
                    itemButton.BackColor = Color.FromArgb(230, 240, 255);
                };
                
                // 拖拽效果
                itemButton.MouseDown += (sender, e) =>
                {
                    // The item's name is the drag payload: a plain string passed to DoDragDrop is
                    // offered as DataFormats.Text, which every drop target here checks, and
                    // designAreaPanel_DragDrop switches on this exact string. The foreach variable
                    // is captured per iteration, so each button drags its own name.
                    if (e.Button == MouseButtons.Left)
                    {
                    DoDragDrop(item, DragDropEffects.Copy);
                }
                };
                
                itemsPanel.Controls.Add(itemButton);
                currentY += itemHeight + itemMargin;
            }
            
            // 清除toolboxPanel中所有控件
            Control[] controlsToMove = new Control[toolboxPanel.Controls.Count];
            // By now toolboxPanel holds only the header, since the ListView was removed at the
            // top; copying into an array lets the collection be cleared and then selectively
            // refilled without changing it while it is being iterated.
            toolboxPanel.Controls.CopyTo(controlsToMove, 0);
            toolboxPanel.Controls.Clear();
            
            // 将标题栏添加到toolboxPanel
            bool headerAdded = false;
            foreach (Control ctrl in controlsToMove)
            {
                if (ctrl == toolboxHeaderLabel)
                {
                    toolboxPanel.Controls.Add(ctrl);
                    headerAdded = true;
                }
            }
            
            // 如果没有找到toolboxHeaderLabel，创建一个新的
            if (!headerAdded)
            {
                // Fallback header styled like the designer's; it is built only if the designer
                // header was not among the controls saved above.
                toolboxHeaderLabel = new Label();
                toolboxHeaderLabel.Dock = DockStyle.Top;
                toolboxHeaderLabel.Height = 35;
                toolboxHeaderLabel.Text = "  数据项";
                toolboxHeaderLabel.TextAlign = ContentAlignment.MiddleLeft;
                toolboxHeaderLabel.BackColor = Color.FromArgb(200, 200, 200);
                toolboxHeaderLabel.BorderStyle = BorderStyle.None;
                toolboxHeaderLabel.Font = new Font("微软雅黑", 11, FontStyle.Bold);
                toolboxHeaderLabel.Margin = new Padding(0);
                toolboxPanel.Controls.Add(toolboxHeaderLabel);
            }
            
            // 添加itemsPanel
            itemsPanel.Dock = DockStyle.None;
            // Starts right under the header and is anchored on all sides so it stretches with
            // toolboxPanel; the SizeChanged handler below re-applies the size so the header height
            // stays subtracted.
            itemsPanel.Location = new Point(0, toolboxHeaderLabel.Height);
            itemsPanel.Size = new Size(toolboxPanel.ClientSize.Width, toolboxPanel.ClientSize.Height - toolboxHeaderLabel.Height);
            itemsPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            // Added after the header; because the header is docked to the top and this panel
            // starts at the header's height, the two never overlap.
            toolboxPanel.Controls.Add(itemsPanel);
            
            // 调整大小
            toolboxPanel.SizeChanged += (sender, e) =>
            {
                if (itemsPanel != null && toolboxHeaderLabel != null)
                {
                    // Height is the panel height minus the header, e.g. 523 − 35 = 488 px at the
                    // designer's initial size.
                    itemsPanel.Size = new Size(toolboxPanel.ClientSize.Width, toolboxPanel.ClientSize.Height - toolboxHeaderLabel.Height);
                }
            };
        }
        
        // 自定义绘制工具箱项目
        private void toolboxListView_DrawItem(object sender, DrawListViewItemEventArgs e)
        {
            // Owner-draw routine for list items: background first, then the text inset from the
            // left, then a 3 px accent bar when the item is selected.
            Rectangle bounds = e.Bounds;
            
            // 绘制背景
            e.Graphics.FillRectangle(new SolidBrush(toolboxListView.BackColor), bounds);
            
            // 先绘制文本
            TextFormatFlags flags = TextFormatFlags.VerticalCenter;
            // Text starts 12 px in and is 15 px narrower, so the 3 px selection bar on the left
            // never overlaps the first character.
            Rectangle textRect = new Rectangle(bounds.X + 12, bounds.Y, bounds.Width - 15, bounds.Height);
            
            Color textColor;
            if (e.Item.Selected)
            {
                textColor = Color.FromArgb(0, 102, 204);
            }
            else
            {
                textColor = Color.FromArgb(64, 64, 64);
            }
            
            TextRenderer.DrawText(e.Graphics, e.Item.Text, toolboxListView.Font, textRect, textColor, flags);
            
            // 再绘制选中状态的矩形（确保不会覆盖文字）
            if (e.Item.Selected)
            {
                int selectedWidth = 3; // 缩小选中框宽度
                // The accent bar is inset 4 px at top and bottom, making it 8 px shorter than the
                // row.
                Rectangle selectedRect = new Rectangle(bounds.X, bounds.Y+4, selectedWidth, bounds.Height-8);
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(0, 102, 204)))
                {
                    e.Graphics.FillRectangle(brush, selectedRect);
                }
            }
            
            // DrawDefault false stops the list view from painting its own default rendering over
            // this one.
            e.DrawDefault = false;
        }
        
        // 设置控件的双缓冲
        private void SetDoubleBuffered(Control control, bool value)
        {
            // 使用反射设置DoubleBuffered属性
            typeof(Control).GetProperty("DoubleBuffered", 
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(control, value, null);
            
            // 启用WM_PAINT消息的双缓冲
            typeof(Control).GetMethod("SetStyle", 
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { ControlStyles.UserPaint 
                    | ControlStyles.AllPaintingInWmPaint | 
                    ControlStyles.OptimizedDoubleBuffer, value });
            
            // 更新控件样式
            typeof(Control).GetMethod("UpdateStyles", 
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, null);
        }
        
        // 初始化设计区域
        private void InitializeDesignArea()
        {
            // 初始化自定义绘图区域
            SetDoubleBuffered(designAreaPanel, true);
            // DoubleBuffered and SetStyle are protected on Control, hence the reflection helper;
            // with OptimizedDoubleBuffer the canvas paints into a back buffer, which avoids
            // flicker from the 100 ms repaint timer and from repaints on every mouse move.
            designAreaPanel.AutoScroll = true;
            
            // 启用拖放
            designAreaPanel.AllowDrop = true;
            // The canvas is the main drop target: DragDrop creates the element, while DragEnter
            // and DragLeave only choose the effect and the status text.
            designAreaPanel.DragEnter += designAreaPanel_DragEnter;
            designAreaPanel.DragLeave += designAreaPanel_DragLeave;
            designAreaPanel.DragDrop += designAreaPanel_DragDrop;
            
            // 启用鼠标事件
            designAreaPanel.MouseDown += designAreaPanel_MouseDown;
            // These three handlers form the drag cycle: MouseDown hit-tests and sets isDragging
            // and resizeMode, MouseMove applies pixel deltas, and MouseUp rounds the result and
            // ends the drag.
            designAreaPanel.MouseMove += designAreaPanel_MouseMove;
            designAreaPanel.MouseUp += designAreaPanel_MouseUp;
            designAreaPanel.Click += designAreaPanel_Click;

            // 绑定绘图事件
            designAreaPanel.Paint += designAreaPanel_Paint;
            // A canvas size change only needs a repaint, because element geometry is held in
            // millimetres and does not depend on the canvas size.
            designAreaPanel.Resize += designAreaPanel_Resize;
            
            // 绑定属性变化事件
            propertyGrid.PropertyValueChanged += propertyGrid_PropertyValueChanged;
            
            // 绑定属性网格键盘事件
            propertyGrid.KeyDown += propertyGrid_KeyDown;
            
            // 添加属性网格失去焦点事件
            propertyGrid.LostFocus += propertyGrid_LostFocus;
            
            // 添加属性网格鼠标事件
            propertyGrid.MouseDown += propertyGrid_MouseDown;
            
            // 为工具箱添加鼠标事件，取消选中
            toolboxListView.MouseDown += toolboxListView_MouseDown;
            
            // 启用属性网格的实时编辑
            SetupPropertyGridRealTimeEdit();
            
            // 绑定标尺面板Resize事件，调整内部标尺宽度
            rulerPanel.Resize += rulerPanel_Resize;
            
            // 为rulerPanel添加拖拽支持，确保整个设计区域都能接收拖拽元素
            rulerPanel.AllowDrop = true;
            // The ruler panel surrounds the canvas, so drags passing over the ruler strips get the
            // same Copy-or-None answer as the canvas itself.
            rulerPanel.DragEnter += (sender, e) =>
            {
                if (e.Data.GetDataPresent(DataFormats.Text))
                {
                    if (currentLabel != null)
                    {
                        e.Effect = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            };
            rulerPanel.DragOver += (sender, e) =>
            {
                if (e.Data.GetDataPresent(DataFormats.Text))
                {
                    if (currentLabel != null)
                    {
                        e.Effect = DragDropEffects.Copy;
                    }
                    else
                    {
                        e.Effect = DragDropEffects.None;
                    }
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            };
            
            // 创建内部标尺
            if (!DesignMode)
            {
                // 横向标尺
                horizontalRuler = new uc_Ruler(RulerOrientation.Horizontal);
                // Each ruler is 25 px thick and starts 25 px in, so the two meet around an empty
                // corner square; the same 25 px is subtracted again in rulerPanel_Resize and
                // UpdateDesignAreaSize.
                horizontalRuler.Location = new Point(25, 0);
                horizontalRuler.Name = "horizontalRuler";
                horizontalRuler.Size = new Size(rulerPanel.Width - 25, 25);
                horizontalRuler.TabIndex = 0;
            
                // 纵向标尺
                verticalRuler = new uc_Ruler(RulerOrientation.Vertical);
                verticalRuler.Location = new Point(0, 25);
                verticalRuler.Name = "verticalRuler";
                verticalRuler.Size = new Size(25, rulerPanel.Height - 25);
                verticalRuler.TabIndex = 1;
                
                // 将標尺添加到rulerPanel
                rulerPanel.Controls.Add(verticalRuler);
                rulerPanel.Controls.Add(horizontalRuler);
            
                // 设计区域位置也需要调整，留出标尺空间
                designAreaPanel.Location = new Point(25, 25);
                
                // 初始化时设置设计区域大小
                UpdateDesignAreaSize();
                
                // 计算网格对应毫米关系
                RecalculatePixelsPerMm();
            }
            
            // 初始化快捷操作工具栏
            InitializeQuickActionsPanel();
        }
        
        // 设计区域Resize事件
        private void designAreaPanel_Resize(object sender, EventArgs e)
        {
            // 当设计区域大小改变时，重绘以确保所有元素正确显示
            designAreaPanel.Invalidate();
        }
        
        /// <summary>
        /// Keeps each ruler spanning the panel minus the 25 px corner, then re-fits the canvas into
        /// the remaining space with the current zoom.
        /// </summary>
        private void rulerPanel_Resize(object sender, EventArgs e)
        {
            // 更新标尺尺寸
            if (horizontalRuler != null)
            {
                horizontalRuler.Size = new Size(rulerPanel.Width - 25, horizontalRuler.Height);
            }
            
            if (verticalRuler != null)
            {
                verticalRuler.Size = new Size(verticalRuler.Width, rulerPanel.Height - 25);
            }
            
            // 调整设计区域大小
            UpdateDesignAreaSize();
        }
        
        // 初始化快捷操作工具栏
        private void InitializeQuickActionsPanel()
        {
            // The header label is hidden rather than removed; the quick-action bar built below
            // takes its place at the top of designPanel.
            designHeaderLabel.Visible = false;
            
            // 初始化工具提示
            if (toolTip == null)
            {
                // Created here only if no tooltip exists yet; in the constructor this method runs
                // before InitializeToggleButtons, so this branch is the one that runs at start-up.
                toolTip = new ToolTip();
                toolTip.AutoPopDelay = 5000;
                toolTip.InitialDelay = 1000;
                toolTip.ReshowDelay = 500;
                toolTip.ShowAlways = true;
            }
            
            // 创建包含工具栏和设计区域的布局面板
            TableLayoutPanel mainLayout = new TableLayoutPanel();
            mainLayout.Dock = DockStyle.Fill;
            mainLayout.RowCount = 2;
            mainLayout.ColumnCount = 1;
            // Row 0 sizes to the flow panel's content, so when the buttons wrap onto a second line
            // the bar grows taller and row 1, holding the canvas, keeps whatever height is left.
            mainLayout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            mainLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            mainLayout.Name = "mainLayout";
            mainLayout.TabIndex = 0;
            
            // 创建工具栏
            FlowLayoutPanel toolBoxFlowPanel = new FlowLayoutPanel();
            toolBoxFlowPanel.Dock = DockStyle.Fill;
            toolBoxFlowPanel.FlowDirection = FlowDirection.LeftToRight;
            // Wrapping plus AutoSize with GrowAndShrink lets the bar become taller when the design
            // panel is too narrow for one row of buttons, and shrink back when it widens.
            toolBoxFlowPanel.WrapContents = true; // 允许换行
            toolBoxFlowPanel.AutoSize = true;
            toolBoxFlowPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink; // 自动调整大小
            toolBoxFlowPanel.Padding = new Padding(10, 8, 10, 8);
            toolBoxFlowPanel.BackColor = Color.FromArgb(220, 220, 220);
            toolBoxFlowPanel.Name = "toolBoxFlowPanel";
            
            // 创建新的设计区域面板
            Panel designAreaContainer = new Panel();
            designAreaContainer.Dock = DockStyle.Fill;
            designAreaContainer.Name = "designAreaContainer";
            
            // 分离rulerPanel
            if (rulerPanel.Parent != null)
            {
                // rulerPanel is moved out of designPanel into the table's second row; because it
                // is now docked to fill, its Resize event, and so UpdateDesignAreaSize, follows
                // the table layout.
                rulerPanel.Parent.Controls.Remove(rulerPanel);
            }
            rulerPanel.Dock = DockStyle.Fill;
            
            // 将rulerPanel添加到新容器中
            designAreaContainer.Controls.Add(rulerPanel);
            
            // 添加到designPanel
            designPanel.Controls.Add(mainLayout);
            // Single-column table: the button bar goes in row 0 and the canvas container in row 1.
            mainLayout.Controls.Add(toolBoxFlowPanel, 0, 0);
            mainLayout.Controls.Add(designAreaContainer, 0, 1);
            
            // The flow panel is kept in a field so the bar can be reached after setup.
            this.quickActionsPanel = toolBoxFlowPanel;
            
            // 统一按钮尺寸
            int buttonWidth = 40;
            // Sizes in pixels: 40 wide for the A+ and A- buttons, 90 for fixed-width text buttons,
            // 32 high for all; buttons with AutoSize ignore the width and fit their text and
            // image.
            int numberButtonWidth = 90;
            int buttonHeight = 32; // 进一步缩小高度
            int margin = 6; // 缩小间距
            
            Button btnDelete;
            
            // 1. 添加网格显示按钮 (带图标)
            btnToggleGrid = new Button();
            btnToggleGrid.AutoSize = true;
            btnToggleGrid.Height = buttonHeight;
            btnToggleGrid.Margin = new Padding(0, 2, margin, 2);
            // Text and tooltip reflect showGrid at build time; btnToggleGrid_Click keeps them in
            // step with the flag afterwards.
            btnToggleGrid.Text = showGrid ? "隐藏网格" : "显示网格";
            btnToggleGrid.Image = CreateGridIcon();
            btnToggleGrid.ImageAlign = ContentAlignment.MiddleCenter;
            btnToggleGrid.TextAlign = ContentAlignment.MiddleCenter;
            btnToggleGrid.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnToggleGrid.Padding = new Padding(4, 0, 4, 0);
            btnToggleGrid.Name = "btnToggleGrid";
            toolTip.SetToolTip(btnToggleGrid, showGrid ? "隐藏网格" : "显示网格");
            btnToggleGrid.Click += btnToggleGrid_Click;
            btnToggleGrid.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnToggleGrid);
            
            // 2. 添加字体增加按钮
            btnIncreaseFont = new Button();
            btnIncreaseFont.Size = new Size(buttonWidth, buttonHeight);
            btnIncreaseFont.Margin = new Padding(0, 2, margin, 2);
            btnIncreaseFont.Text = "A+";
            btnIncreaseFont.Font = new Font("Arial", 11, FontStyle.Bold);
            btnIncreaseFont.TextAlign = ContentAlignment.MiddleCenter;
            btnIncreaseFont.Name = "btnIncreaseFont";
            toolTip.SetToolTip(btnIncreaseFont, "字体加大");
            btnIncreaseFont.Click += btnIncreaseFont_Click;
            btnIncreaseFont.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnIncreaseFont);
            
            // 3. 添加字体减小按钮
            btnDecreaseFont = new Button();
            btnDecreaseFont.Size = new Size(buttonWidth, buttonHeight);
            btnDecreaseFont.Margin = new Padding(0, 2, margin, 2);
            btnDecreaseFont.Text = "A-";
            btnDecreaseFont.Font = new Font("Arial", 11, FontStyle.Bold);
            btnDecreaseFont.TextAlign = ContentAlignment.MiddleCenter;
            btnDecreaseFont.Name = "btnDecreaseFont";
            toolTip.SetToolTip(btnDecreaseFont, "字体减小");
            btnDecreaseFont.Click += btnDecreaseFont_Click;
            btnDecreaseFont.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnDecreaseFont);
            
            // 4. 添加文字对齐按钮（左对齐）- 带图标
            btnAlignLeft = new Button();
            btnAlignLeft.Size = new Size(36, buttonHeight); // 缩小宽度
            btnAlignLeft.Margin = new Padding(0, 2, margin, 2);
            // Empty text so only the drawn icon shows; the tooltip carries the meaning of the
            // button.
            btnAlignLeft.Text = "";
            btnAlignLeft.Image = CreateAlignLeftIcon();
            btnAlignLeft.ImageAlign = ContentAlignment.MiddleCenter;
            btnAlignLeft.Name = "btnAlignLeft";
            toolTip.SetToolTip(btnAlignLeft, "文字靠左对齐");
            btnAlignLeft.Click += btnAlignLeft_Click;
            btnAlignLeft.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnAlignLeft);
            
            // 5. 添加文字对齐按钮（居中）- 带图标
            btnAlignCenter = new Button();
            btnAlignCenter.Size = new Size(36, buttonHeight); // 缩小宽度
            btnAlignCenter.Margin = new Padding(0, 2, margin, 2);
            btnAlignCenter.Text = "";
            btnAlignCenter.Image = CreateAlignCenterIcon();
            btnAlignCenter.ImageAlign = ContentAlignment.MiddleCenter;
            btnAlignCenter.Name = "btnAlignCenter";
            toolTip.SetToolTip(btnAlignCenter, "文字居中对齐");
            btnAlignCenter.Click += btnAlignCenter_Click;
            btnAlignCenter.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnAlignCenter);
            
            // 6. 添加文字对齐按钮（右对齐）- 带图标
            btnAlignRight = new Button();
            btnAlignRight.Size = new Size(36, buttonHeight); // 缩小宽度
            btnAlignRight.Margin = new Padding(0, 2, margin, 2);
            btnAlignRight.Text = "";
            btnAlignRight.Image = CreateAlignRightIcon();
            btnAlignRight.ImageAlign = ContentAlignment.MiddleCenter;
            btnAlignRight.Name = "btnAlignRight";
            toolTip.SetToolTip(btnAlignRight, "文字靠右对齐");
            btnAlignRight.Click += btnAlignRight_Click;
            btnAlignRight.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnAlignRight);

            // 增加取消选择按钮
            btnDeselect = new Button();
            btnDeselect.Size = new Size(numberButtonWidth, buttonHeight);
            btnDeselect.Margin = new Padding(0, 2, margin, 2);
            btnDeselect.Text = "取消选择";
            btnDeselect.Name = "btnDeselect";
            toolTip.SetToolTip(btnDeselect, "取消当前选中的元素");
            btnDeselect.Click += btnDeselect_Click;
            btnDeselect.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnDeselect);

            // 7. 添加删除元素按钮（带图标）
            btnDelete = new Button();
            btnDelete.AutoSize = true;
            btnDelete.Height = buttonHeight;
            btnDelete.Margin = new Padding(0, 2, margin, 2);
            btnDelete.Text = "删除元素";
            btnDelete.Image = CreateDeleteIcon();
            btnDelete.ImageAlign = ContentAlignment.MiddleCenter;
            btnDelete.TextAlign = ContentAlignment.MiddleCenter;
            btnDelete.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnDelete.Padding = new Padding(4, 0, 4, 0);
            btnDelete.Name = "btnDelete";
            toolTip.SetToolTip(btnDelete, "删除选中的标签元素");
            btnDelete.Click += btnDelete_Click;
            btnDelete.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnDelete);

            // 9. 添加左旋按钮（带文字）
            btnRotateLeft = new Button();
            btnRotateLeft.AutoSize = true;
            btnRotateLeft.Height = buttonHeight;
            btnRotateLeft.Margin = new Padding(0, 2, margin, 2);
            btnRotateLeft.Text = "左转";
            btnRotateLeft.Image = CreateRotateLeftIcon();
            btnRotateLeft.ImageAlign = ContentAlignment.MiddleCenter;
            btnRotateLeft.TextAlign = ContentAlignment.MiddleCenter;
            btnRotateLeft.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnRotateLeft.Padding = new Padding(4, 0, 4, 0);
            btnRotateLeft.Name = "btnRotateLeft";
            toolTip.SetToolTip(btnRotateLeft, "左旋90度（逆时针）");
            btnRotateLeft.Click += btnRotateLeft_Click;
            btnRotateLeft.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnRotateLeft);

            // 10. 添加右旋按钮（带文字）
            btnRotateRight = new Button();
            btnRotateRight.AutoSize = true;
            btnRotateRight.Height = buttonHeight;
            btnRotateRight.Margin = new Padding(0, 2, margin, 2);
            btnRotateRight.Text = "右转";
            btnRotateRight.Image = CreateRotateRightIcon();
            btnRotateRight.ImageAlign = ContentAlignment.MiddleCenter;
            btnRotateRight.TextAlign = ContentAlignment.MiddleCenter;
            btnRotateRight.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnRotateRight.Padding = new Padding(4, 0, 4, 0);
            btnRotateRight.Name = "btnRotateRight";
            toolTip.SetToolTip(btnRotateRight, "右旋90度（顺时针）");
            btnRotateRight.Click += btnRotateRight_Click;
            btnRotateRight.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnRotateRight);
            
            // 11. 添加设置背景图按钮（画布图标）
            btnSetBackground = new Button();
            btnSetBackground.AutoSize = true;
            btnSetBackground.Height = buttonHeight;
            btnSetBackground.Margin = new Padding(0, 2, margin, 2);
            btnSetBackground.Text = "设置背景";
            btnSetBackground.Image = CreateSetBackgroundIcon();
            btnSetBackground.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnSetBackground.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnSetBackground.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnSetBackground.Padding = new Padding(4, 0, 4, 0);
            btnSetBackground.Name = "btnSetBackground";
            toolTip.SetToolTip(btnSetBackground, "设置标签背景");
            btnSetBackground.Click += btnSetBackground_Click;
            btnSetBackground.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnSetBackground);
            
            // 12. 添加清除背景按钮
            btnClearBackground = new Button();
            btnClearBackground.AutoSize = true;
            btnClearBackground.Height = buttonHeight;
            btnClearBackground.Margin = new Padding(0, 2, margin, 2);
            btnClearBackground.Text = "清除背景";
            btnClearBackground.Image = CreateClearBackgroundIcon();
            btnClearBackground.ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnClearBackground.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            btnClearBackground.TextImageRelation = TextImageRelation.ImageBeforeText;
            btnClearBackground.Padding = new Padding(4, 0, 4, 0);
            btnClearBackground.Name = "btnClearBackground";
            toolTip.SetToolTip(btnClearBackground, "清除标签背景");
            btnClearBackground.Click += btnClearBackground_Click;
            btnClearBackground.TabStop = false;
            toolBoxFlowPanel.Controls.Add(btnClearBackground);
            
            // 13. 添加缩放文本
            zoomLabel = new Label();
            zoomLabel.Size = new Size(40, buttonHeight);
            zoomLabel.Margin = new Padding(0, 2, margin, 2);
            zoomLabel.Text = "缩放:";
            zoomLabel.Name = "zoomLabel";
            zoomLabel.Font = new Font("微软雅黑", 10, FontStyle.Regular);
            zoomLabel.ForeColor = Color.FromArgb(64, 64, 64);
            zoomLabel.TabStop = false;
            zoomLabel.TextAlign = ContentAlignment.MiddleCenter;
            toolBoxFlowPanel.Controls.Add(zoomLabel);
            
            // 14. 添加缩放滑块
            Panel zoomTrackBarPanel = new Panel();
            // The track bar sits in its own 100 px panel so it can fill that box independently of
            // the flow layout's row height.
            zoomTrackBarPanel.Size = new Size(100, buttonHeight);
            zoomTrackBarPanel.Margin = new Padding(0, 2, margin, 2);
            zoomTrackBarPanel.BackColor = Color.Transparent;
            
            zoomTrackBar = new TrackBar();
            zoomTrackBar.Dock = DockStyle.Fill;
            zoomTrackBar.Location = new Point(0, -5);
            // 调整缩放范围为50%-500%
            zoomTrackBar.Minimum = 50; // 50%缩放
            zoomTrackBar.Maximum = 500; // 500%缩放
            // Value is set before ValueChanged is attached below, so these start-up assignments
            // never run the zoom handler and currentZoomFactor is not touched here.
            zoomTrackBar.Value = 200;   // 默认200%缩放
            // SmallChange is the step for arrow keys and LargeChange for Page keys or clicks
            // beside the thumb, in percentage points.
            zoomTrackBar.SmallChange = 5;  // 鼠标滚动时每次变化5%
            zoomTrackBar.LargeChange = 10; // 点击拖动条时每次变化10%
            zoomTrackBar.TickStyle = TickStyle.None; // 去掉刻度，更简洁
            zoomTrackBar.Name = "zoomTrackBar";
            zoomTrackBar.ValueChanged += zoomTrackBar_ValueChanged;
            zoomTrackBar.TabStop = false;
            zoomTrackBarPanel.Controls.Add(zoomTrackBar);
            toolBoxFlowPanel.Controls.Add(zoomTrackBarPanel);
            
            // 15. 添加缩放文本框 - 支持直接输入缩放数字
            zoomTextBox = new TextBox();
            zoomTextBox.Size = new Size(60, buttonHeight);
            zoomTextBox.Margin = new Padding(0, 2, margin, 2);
            // Starts at the same 200 the slider was given.
            zoomTextBox.Text = "200";
            zoomTextBox.Name = "zoomTextBox";
            zoomTextBox.Font = new Font("微软雅黑", 11, FontStyle.Bold);
            zoomTextBox.ForeColor = Color.FromArgb(0, 102, 204);
            zoomTextBox.BackColor = Color.White;
            zoomTextBox.BorderStyle = BorderStyle.FixedSingle;
            zoomTextBox.TextAlign = HorizontalAlignment.Center;
            // The typed zoom is applied only when the box loses focus or on Enter; typing digits
            // alone changes nothing.
            zoomTextBox.Leave += zoomTextBox_Leave;
            zoomTextBox.KeyPress += zoomTextBox_KeyPress;
            toolBoxFlowPanel.Controls.Add(zoomTextBox);
        }
        // 创建网格图标
        private Bitmap CreateGridIcon()
        {
            // Draws three vertical and three horizontal black lines at 4, 8 and 12 px on a
            // transparent 16×16 bitmap.
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                Pen pen = new Pen(Color.Black, 1);
                
                // 绘制网格图标
                for (int i = 4; i < 16; i += 4)
                {
                    g.DrawLine(pen, i, 0, i, 15);
                    g.DrawLine(pen, 0, i, 15, i);
                }
            }
            return bitmap;
        }
        
        // 创建左旋图标（使用Segoe UI Symbol字体）
        private Bitmap CreateRotateLeftIcon()
        {
            // 先创建高精度的图标
            Bitmap originalBitmap = new Bitmap(96, 96);
            // Renders the arrow glyph large on a 96×96 bitmap and then scales it down to 24×24;
            // the 4:1 reduction with bicubic filtering gives smoother edges than drawing the glyph
            // at 24 px.
            using (Graphics g = Graphics.FromImage(originalBitmap))
            {
                g.Clear(Color.Transparent);
                
                // 设置最高质量的绘图
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                
                // 调整字体大小，使其在进行高质量缩放后能够完整显示
                using (Font font = new Font("Segoe UI Symbol", 80, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    using (Brush brush = new SolidBrush(Color.Black))
                    {
                        string rotatingArrow = "↺";
                        SizeF textSize = g.MeasureString(rotatingArrow, font);
                        // Centres the glyph by its measured box: x = (96 − measured width) / 2,
                        // and likewise for y.
                        float x = (originalBitmap.Width - textSize.Width) / 2;
                        float y = (originalBitmap.Height - textSize.Height) / 2;
                        
                        // 绘制大尺寸的图标
                        g.DrawString(rotatingArrow, font, brush, x, y);
                    }
                }
            }
            
            // 创建最终使用的24x24图标，使用高质量缩放算法
            Bitmap bitmap = new Bitmap(24, 24);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                
                // 设置高质量的缩放质量
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                
                // 将高精度的大图标缩放到24x24
                g.DrawImage(originalBitmap, 0, 0, 24, 24);
            }
            
            // 释放原始位图
            originalBitmap.Dispose();
            
            return bitmap;
        }
        
        // 创建右旋图标（使用Segoe UI Symbol字体）
        private Bitmap CreateRotateRightIcon()
        {
            // 先创建高精度的图标
            Bitmap originalBitmap = new Bitmap(96, 96);
            // Same two-step render as the left-turn icon, using the clockwise arrow glyph.
            using (Graphics g = Graphics.FromImage(originalBitmap))
            {
                g.Clear(Color.Transparent);
                
                // 设置最高质量的绘图
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                
                // 调整字体大小，使其在进行高质量缩放后能够完整显示
                using (Font font = new Font("Segoe UI Symbol", 80, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    using (Brush brush = new SolidBrush(Color.Black))
                    {
                        string rotatingArrow = "↻";
                        SizeF textSize = g.MeasureString(rotatingArrow, font);
                        float x = (originalBitmap.Width - textSize.Width) / 2;
                        float y = (originalBitmap.Height - textSize.Height) / 2;
                        
                        // 绘制大尺寸的图标
                        g.DrawString(rotatingArrow, font, brush, x, y);
                    }
                }
            }
            
            // 创建最终使用的24x24图标，使用高质量缩放算法
            Bitmap bitmap = new Bitmap(24, 24);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                
                // 设置高质量的缩放质量
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                
                // 将高精度的大图标缩放到24x24
                g.DrawImage(originalBitmap, 0, 0, 24, 24);
            }
            
            // 释放原始位图
            originalBitmap.Dispose();
            
            return bitmap;
        }
        
        // 创建字体增加图标（大A+号）
        private Bitmap CreateFontIncreaseIcon()
        {
            // 先创建一个更大的图标，然后缩小到16x16，以获得高质量的图标
            Bitmap originalBitmap = new Bitmap(32, 32);
            // Draws an "A" and a plus on a 32×32 bitmap, then halves it to 16×16; the plus is two
            // 3 px strokes crossing at (24, 16), which become about 1.5 px after scaling.
            using (Graphics g = Graphics.FromImage(originalBitmap))
            {
                g.Clear(Color.Transparent);
                
                // 设置高质量的绘图属性
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                
                // 绘制大A
                using (Font largeA = new Font("Arial", 16, FontStyle.Bold))
                {
                    g.DrawString("A", largeA, Brushes.Black, 2, 2);
                }
                
                // 绘制+号
                using (Pen pen = new Pen(Brushes.Black, 3))
                {
                    g.DrawLine(pen, 20, 16, 28, 16);
                    g.DrawLine(pen, 24, 12, 24, 20);
                }
            }
            
            // 缩小为16x16图标
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(originalBitmap, 0, 0, 16, 16);
            }
            
            return bitmap;
        }
        
        // 创建字体减小图标（大A-号）
        private Bitmap CreateFontDecreaseIcon()
        {
            // 先创建一个更大的图标，然后缩小到16x16，以获得高质量的图标
            Bitmap originalBitmap = new Bitmap(32, 32);
            // Same as the increase icon except only the horizontal stroke is drawn, so the two
            // icons differ only by the vertical bar.
            using (Graphics g = Graphics.FromImage(originalBitmap))
            {
                g.Clear(Color.Transparent);
                
                // 设置高质量的绘图属性
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                
                // 绘制大A
                using (Font largeA = new Font("Arial", 16, FontStyle.Bold))
                {
                    g.DrawString("A", largeA, Brushes.Black, 2, 2);
                }
                
                // 绘制-号
                using (Pen pen = new Pen(Brushes.Black, 3))
                {
                    g.DrawLine(pen, 20, 16, 28, 16);
                }
            }
            
            // 缩小为16x16图标
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                g.SmoothingMode = SmoothingMode.AntiAlias;
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                g.DrawImage(originalBitmap, 0, 0, 16, 16);
            }
            
            return bitmap;
        }
        
        // 创建文字靠左对齐图标
        private Bitmap CreateAlignLeftIcon()
        {
            // Three lines of decreasing length, all starting at x = 2, suggest left-aligned text.
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                Pen pen = new Pen(Color.Black, 1);
                
                // 绘制靠左对齐的文字线条
                g.DrawLine(pen, 2, 4, 14, 4);
                g.DrawLine(pen, 2, 8, 12, 8);
                g.DrawLine(pen, 2, 12, 10, 12);
            }
            return bitmap;
        }
        
        // 创建文字居中对齐图标
        private Bitmap CreateAlignCenterIcon()
        {
            // The midpoints of all three lines are at x = 8 (4–12, 3–13, 5–11), so the strokes
            // read as centred text.
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                Pen pen = new Pen(Color.Black, 1);
                
                // 绘制居中对齐的文字线条
                g.DrawLine(pen, 4, 4, 12, 4);
                g.DrawLine(pen, 3, 8, 13, 8);
                g.DrawLine(pen, 5, 12, 11, 12);
            }
            return bitmap;
        }
        
        // 创建文字靠右对齐图标
        private Bitmap CreateAlignRightIcon()
        {
            // All three lines end at x = 14 while their starts move right, giving the
            // right-aligned look.
            Bitmap bitmap = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                Pen pen = new Pen(Color.Black, 1);
                
                // 绘制靠右对齐的文字线条
                g.DrawLine(pen, 2, 4, 14, 4);
                g.DrawLine(pen, 4, 8, 14, 8);
                g.DrawLine(pen, 6, 12, 14, 12);
            }
            return bitmap;
        }
        
        // 创建删除图标
        private Bitmap CreateDeleteIcon()
        {
            // 创建位图
            Bitmap bitmap = new Bitmap(16, 16);
            // Two 2 px red diagonals from corner to corner form an X.
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                Pen pen = new Pen(Color.Red, 2);
                
                // 绘制X形状的删除图标
                g.DrawLine(pen, 2, 2, 14, 14);
                g.DrawLine(pen, 14, 2, 2, 14);
            }
            return bitmap;
        }
        
        // 创建设置背景图图标（画布）
        private Bitmap CreateSetBackgroundIcon()
        {
            // 创建位图
            Bitmap bitmap = new Bitmap(16, 16);
            // A light grey square with four coloured 3×3 blocks stands for a picture on the
            // canvas.
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                
                // 绘制画布形状
                g.FillRectangle(Brushes.LightGray, 2, 2, 12, 12);
                g.DrawRectangle(Pens.Black, 2, 2, 12, 12);
                
                // 绘制几个彩色方块表示图片
                g.FillRectangle(Brushes.Red, 4, 4, 3, 3);
                g.FillRectangle(Brushes.Green, 8, 4, 3, 3);
                g.FillRectangle(Brushes.Blue, 4, 8, 3, 3);
                g.FillRectangle(Brushes.Yellow, 8, 8, 3, 3);
            }
            return bitmap;
        }
        
        // 创建清除背景图图标
        private Bitmap CreateClearBackgroundIcon()
        {
            // 创建位图
            Bitmap bitmap = new Bitmap(16, 16);
            // An empty outline crossed by a single red diagonal.
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
                
                // 绘制画布形状
                g.DrawRectangle(Pens.Black, 2, 2, 12, 12);
                
                // 绘制红色斜线
                Pen pen = new Pen(Color.Red, 2);
                g.DrawLine(pen, 2, 2, 14, 14);
            }
            return bitmap;
        }
        
        // 网格显示按钮点击事件
        private void btnToggleGrid_Click(object sender, EventArgs e)
        {
            // Flips only the in-memory flag; unlike the menu item it neither saves the setting nor
            // changes the menu's check mark.
            showGrid = !showGrid;
            btnToggleGrid.Text = showGrid ? "隐藏网格" : "显示网格";
            // 更新工具提示文本
            toolTip.SetToolTip(btnToggleGrid, showGrid ? "隐藏网格" : "显示网格");
            designAreaPanel.Invalidate();
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }
        
        // 删除按钮点击事件
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // 如果有选中的元素，删除它
            DeleteSelectedElements();
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }
        
        // 取消选择按钮点击事件
        private void btnDeselect_Click(object sender, EventArgs e)
        {
            // 清除当前选中元素
            if (selectedElement != null)
            {
                // Clearing selectedElement changes what Paint draws: the red selection box and
                // handles disappear and the label's corner resize square comes back.
                selectedElement = null;
                // 重置属性网格为标签属性以提示用户未选中元素
                propertyGrid.SelectedObject = currentLabel;
                designAreaPanel.Invalidate();
                UpdateStatus("已取消选择");
                // 更新按钮状态（由于没有选中元素，大部分按钮将被禁用）
                UpdateToolStripButtonsState();
                UpdateStatus("标签已新建成功，请将左侧元素拖入到标签内开始设计");
            }
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }

        // 应用元素旋转，90/270度变化时交换宽高并保持中心点不变
        private void ApplyElementRotation(LabelElement element, int newRotation)
        {
            if (element == null) return;
            
            newRotation = RotationHelper.Normalize(newRotation);
            int oldRotation = element.Rotation;
            // Nothing happens when the normalized angle equals the current one, so there is no
            // repaint or button update either.
            if (newRotation == oldRotation) return;
            
            // Delta is the clockwise turn folded into 0–359: adding 360 before the second % makes
            // negative differences positive, e.g. new 0 and old 90 give ((−90 % 360) + 360) % 360
            // = 270.
            int delta = ((newRotation - oldRotation) % 360 + 360) % 360;
            // Only quarter turns swap width and height; a 180° turn keeps the box as it is and
            // only the angle changes.
            if (delta == 90 || delta == 270)
            {
                float oldWidth = element.Width;
                float oldHeight = element.Height;
                // Swaps the box around its centre: X=10, Y=20, W=30, H=10 has centre (25, 25),
                // becomes W=10, H=30, and then X=20, Y=10, so the element turns in place.
                float centerX = element.X + oldWidth / 2f;
                float centerY = element.Y + oldHeight / 2f;
                element.Width = oldHeight;
                element.Height = oldWidth;
                element.X = centerX - element.Width / 2f;
                element.Y = centerY - element.Height / 2f;
            }
            
            element.Rotation = newRotation;
            // Refresh makes the grid show the swapped size and new angle, since these properties
            // were changed in code rather than through the grid.
            propertyGrid.Refresh();
            designAreaPanel.Invalidate();
            UpdateToolStripButtonsState();
        }

        // 旋转按钮点击事件
        private void btnRotateLeft_Click(object sender, EventArgs e)
        {
            // Does nothing without a selection; UpdateToolStripButtonsState also disables both
            // rotate buttons then.
            if (selectedElement == null) return;
            // Subtracts 90 and lets RotationHelper.Normalize fold the result into its canonical
            // range before ApplyElementRotation compares it with the current angle.
            int newRot = RotationHelper.Normalize(selectedElement.Rotation - 90);
            ApplyElementRotation(selectedElement, newRot);
            UpdateStatus($"元素已左旋90度，当前角度: {selectedElement.Rotation}");
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }

        private void btnRotateRight_Click(object sender, EventArgs e)
        {
            if (selectedElement == null) return;
            // Adds 90 for a clockwise turn and follows the same normalize-then-apply path as the
            // left turn.
            int newRot = RotationHelper.Normalize(selectedElement.Rotation + 90);
            ApplyElementRotation(selectedElement, newRot);
            UpdateStatus($"元素已右旋90度，当前角度: {selectedElement.Rotation}");
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }
        
        // 字体增加按钮点击事件
        private void btnIncreaseFont_Click(object sender, EventArgs e)
        {
            if (selectedElement != null && selectedElement.Font != null)
            {
                // Font objects are immutable, so a new Font of the same family and style is built
                // one point larger and replaces the old one on the element.
                float newSize = selectedElement.Font.Size + 1;
                selectedElement.Font = new Font(selectedElement.Font.FontFamily, newSize, selectedElement.Font.Style);
                designAreaPanel.Invalidate();
                propertyGrid.Refresh();
            }
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }
        
        // 字体减小按钮点击事件
        private void btnDecreaseFont_Click(object sender, EventArgs e)
        {
            if (selectedElement != null && selectedElement.Font != null)
            {
                // Never goes below 5 points: 5.5 pt becomes 5, and 5 pt stays 5.
                float newSize = Math.Max(5f, selectedElement.Font.Size - 1);
                selectedElement.Font = new Font(selectedElement.Font.FontFamily, newSize, selectedElement.Font.Style);
                designAreaPanel.Invalidate();
                propertyGrid.Refresh();
            }
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }
        
        // 对齐按钮点击事件
        private void btnAlignLeft_Click(object sender, EventArgs e)
        {
            if (selectedElement != null)
            {
                // TextAlign is handed straight to StringFormat.Alignment in Paint, where Near puts
                // left-to-right text against the element's left edge.
                selectedElement.TextAlign = System.Drawing.StringAlignment.Near; // 对应左对齐的枚举值
                designAreaPanel.Invalidate();
                propertyGrid.Refresh();
            }
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }
        
        private void btnAlignCenter_Click(object sender, EventArgs e)
        {
            if (selectedElement != null)
            {
                // Center is also what the price, quantity and barcode items get when dropped.
                selectedElement.TextAlign = System.Drawing.StringAlignment.Center; // 对应居中对齐的枚举值
                designAreaPanel.Invalidate();
                propertyGrid.Refresh();
            }
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }
        
        private void btnAlignRight_Click(object sender, EventArgs e)
        {
            if (selectedElement != null)
            {
                // Far puts left-to-right text against the element's right edge.
                selectedElement.TextAlign = System.Drawing.StringAlignment.Far; // 对应右对齐的枚举值
                designAreaPanel.Invalidate();
                propertyGrid.Refresh();
            }
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }
        
        // 设置背景图按钮点击事件
        private void btnSetBackground_Click(object sender, EventArgs e)
        {
            if (currentLabel != null)
            {
                // Without an open label the dialog is never shown and only focus moves back to the
                // canvas.
                if (openBackgroundImageDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Image.FromFile keeps the source file open for as long as the image
                        // object lives; SaveLabelToJson later copies it into a new Bitmap before
                        // encoding.
                        currentLabel.BackgroundImage = Image.FromFile(openBackgroundImageDialog.FileName);
                        designAreaPanel.Invalidate();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导入背景图片失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }
        
        // 清除背景图按钮点击事件
        private void btnClearBackground_Click(object sender, EventArgs e)
        {
            if (currentLabel != null)
            {
                // Only the in-memory image is cleared; SaveLabelToJson sees the null image and
                // writes no image data.
                currentLabel.BackgroundImage = null;
                designAreaPanel.Invalidate();
            }
            // 点击后将焦点返回到设计区域，避免按钮获取焦点
            designAreaPanel.Focus();
        }

        // 数据项区域隐藏/显示按钮点击事件
        private void btnToggleToolbox_Click(object sender, EventArgs e)
        {
            // Hides or shows the toolbox panel and changes the canvas and ruler panel widths by
            // the toolbox width in the matching direction; the arrow text and tooltip flip with
            // it.
            if (toolboxPanel.Visible)
            {
                // 隐藏数据项区域
                toolboxPanel.Visible = false;
                btnToggleToolbox.Text = ">";
                toolTip.SetToolTip(btnToggleToolbox, "显示数据项区域");
                
                // 扩大设计区域
                designAreaPanel.Width = designAreaPanel.Width + toolboxPanel.Width;
                                rulerPanel.Width = rulerPanel.Width + toolboxPanel.Width;
            }
            else
            {
                // 显示数据项区域
                toolboxPanel.Visible = true;
                btnToggleToolbox.Text = "<";
                toolTip.SetToolTip(btnToggleToolbox, "隐藏数据项区域");
                
                // 缩小设计区域，为数据项区域留出空间
                designAreaPanel.Width = designAreaPanel.Width - toolboxPanel.Width;
                                rulerPanel.Width = rulerPanel.Width - toolboxPanel.Width;
            }
        }

        // 属性区域隐藏/显示按钮点击事件
        private void btnToggleProperties_Click(object sender, EventArgs e)
        {
            // Same pattern on the property side, except that the PropertyGrid itself is hidden,
            // leaving the property panel and its header in place.
            if (propertyGrid.Visible)
            {
                // 隐藏属性区域
                propertyGrid.Visible = false;
                btnToggleProperties.Text = "<";
                toolTip.SetToolTip(btnToggleProperties, "显示属性区域");
                
                // 扩大设计区域
                designAreaPanel.Width = designAreaPanel.Width + propertyGrid.Width;
                                rulerPanel.Width = rulerPanel.Width + propertyGrid.Width;
            }
            else
            {
                // 显示属性区域
                propertyGrid.Visible = true;
                btnToggleProperties.Text = ">";
                toolTip.SetToolTip(btnToggleProperties, "隐藏属性区域");
                
                // 缩小设计区域，为属性区域留出空间
                designAreaPanel.Width = designAreaPanel.Width - propertyGrid.Width;
                                rulerPanel.Width = rulerPanel.Width - propertyGrid.Width;
            }
        }

        // 窗体Resize事件
        private void Form1_Resize(object sender, EventArgs e)
        {
            // Form resizes feed the same canvas re-fit that rulerPanel_Resize performs.
            UpdateDesignAreaSize();
        }
        
        // 更新设计区域大小
        private void UpdateDesignAreaSize()
        {
            if (rulerPanel != null && designAreaPanel != null)
            {
                // 计算可用空间
                int availableWidth = rulerPanel.ClientSize.Width - 25; // 减去纵向标尺宽度
                // Subtracts the 25 px ruler bands from the ruler panel's client area: a 501×484
                // panel gives a 476×459 canvas.
                int availableHeight = rulerPanel.ClientSize.Height - 25; // 减去横向标尺高度
                
                // 设置最小尺寸
                availableWidth = Math.Max(100, availableWidth);
                // Never smaller than 100×100 px, even when the ruler panel collapses.
                availableHeight = Math.Max(100, availableHeight);
                
                // 更新设计区域大小
                designAreaPanel.Size = new Size(availableWidth, availableHeight);
                
                // 重新计算缩放比例
                RecalculatePixelsPerMm(currentZoomFactor);
                
                designAreaPanel.Invalidate();
            }
        }
        
        // 根据屏幕分辨率和尺寸计算默认缩放比例
        private float CalculateDefaultZoomFactor()
        {
            // 获取屏幕分辨率
            int screenWidth = Screen.PrimaryScreen.Bounds.Width;
            int screenHeight = Screen.PrimaryScreen.Bounds.Height;
            
            // 获取DPI设置
            float dpiX;
            float dpiY;
            // The form's own Graphics supplies the DPI; RecalculatePixelsPerMm reads the same
            // values, so zoom choice and px/mm ratios share one source.
            using (Graphics g = this.CreateGraphics())
            {
                dpiX = g.DpiX;
                dpiY = g.DpiY;
            }
            
            // 计算屏幕尺寸（英寸）
            double diagonalInches = Math.Sqrt(screenWidth * screenWidth + screenHeight * screenHeight) / dpiX;
            
            // 根据屏幕分辨率计算适合的缩放比例
            double screenDiagonal = Math.Sqrt(screenWidth * screenWidth + screenHeight * screenHeight);
            // diagonalInches is the pixel diagonal divided by dpiX, so dividing the diagonal by it
            // again gives dpiX back: ppi here always equals the horizontal DPI.
            double ppi = screenDiagonal / diagonalInches; // 像素密度（PPI）
            
            // 根据不同的屏幕分辨率和PPI设置不同的缩放比例
            float defaultZoom = 1.0f;
            
            // 根据屏幕分辨率和PPI调整缩放比例
            if (ppi < 100) // 低PPI显示器，如普通1080p显示器
            {
                // At 96 DPI, ppi is 96 and the base zoom is 2.0.
                defaultZoom = 2.0f; // 200%缩放
            }
            else if (ppi < 150) // 中PPI显示器，如2K显示器
            {
                defaultZoom = 1.5f; // 150%缩放
            }
            else if (ppi < 200) // 高PPI显示器，如4K显示器
            {
                defaultZoom = 1.25f; // 125%缩放
            }
            else // 超高PPI显示器，如8K显示器
            {
                defaultZoom = 1.0f; // 100%缩放
            }
            
            // 根据屏幕尺寸调整缩放比例
            if (diagonalInches < 13) // 小尺寸屏幕
            {
                // Small screens get 20% more: a base of 1.25 becomes 1.5, which the quarter-step
                // rounding below keeps.
                defaultZoom *= 1.2f;
            }
            else if (diagonalInches > 24) // 大尺寸屏幕
            {
                // Large screens get 20% less: 2.0 becomes 1.6, which the rounding below turns into
                // 1.5 (1.6 × 4 = 6.4 → 6 → 1.5).
                defaultZoom *= 0.8f;
            }
            
            // 确保缩放比例在50%-500%范围内
            defaultZoom = Math.Max(0.5f, Math.Min(5.0f, defaultZoom));
            
            // 四舍五入到最接近的25%的倍数
            defaultZoom = (float)Math.Round(defaultZoom * 4) / 4;
            
            // Worked traces: 1920×1080 at 96 DPI has a 2202.9 px diagonal, about 22.9 in, so no
            // size change and the result is 2.0; 2560×1440 at 144 DPI gives base 1.5 and about
            // 20.4 in, so 1.5.
            return defaultZoom;
        }
        
        // 计算毫米与设计区域像素的换算比例
        private void RecalculatePixelsPerMm()
        {
            // The parameterless form uses zoom 1.0, i.e. physical millimetres at screen DPI; the
            // constructor later replaces these values with the default zoom.
            RecalculatePixelsPerMm(1.0f);
        }
        
        // 计算毫米与设计区域像素的换算比例（带缩放因子）
        private void RecalculatePixelsPerMm(float zoomFactor)
        {
            using (Graphics g = this.CreateGraphics())
            {
                // 获取屏幕DPI并计算像素/毫米比例
                float dpiX = g.DpiX;
                float dpiY = g.DpiY;
                // 25.4 mm per inch turns dots per inch into dots per millimetre: 96 DPI gives
                // about 3.78 px/mm.
                float pixelsPerMmByDpiX = dpiX / 25.4f;
                float pixelsPerMmByDpiY = dpiY / 25.4f;
                
                // 应用缩放因子到比例计算
                // 缩放因子大于1时，元素会变大，pixelsPerMm值应该相应增加
                pixelsPerMmX = pixelsPerMmByDpiX * zoomFactor;
                // At zoom 2.0 and 96 DPI this is about 7.56 px/mm; at zoom 0.5 it is about 1.89,
                // which the floor below lifts to 2.
                pixelsPerMmY = pixelsPerMmByDpiY * zoomFactor;
                
                // 确保比例不会太小
                pixelsPerMmX = Math.Max(2f, pixelsPerMmX);
                // A 2 px/mm floor keeps every later division by these ratios, and the 2 mm grid
                // pitch, away from very small values.
                pixelsPerMmY = Math.Max(2f, pixelsPerMmY);
            }
            
            // 更新标尺缩放比例
            if (horizontalRuler != null)
            {
                // The rulers receive the bare zoom factor, not the px/mm ratio computed above.
                horizontalRuler.ScaleFactor = zoomFactor;
            }
            
            if (verticalRuler != null)
            {
                verticalRuler.ScaleFactor = zoomFactor;
            }
        }
        
        // 缩放TrackBar的值更改事件
        private void zoomTrackBar_ValueChanged(object sender, EventArgs e)
        {
            // 计算新的缩放因子，将百分比转换为小数形式
            currentZoomFactor = (sender as TrackBar).Value / 100f;
            // 更新缩放文本框显示
            if (zoomTextBox != null)
            {
                // Keeps the text box in step with the slider; when UpdateZoomFromTextBox sets the
                // slider's Value, this rewrites the box with the clamped number.
                zoomTextBox.Text = (sender as TrackBar).Value.ToString();
            }
            // 重新计算像素/毫米比例
            RecalculatePixelsPerMm(currentZoomFactor);
            // Only a repaint is needed: element geometry stays in millimetres and Paint converts
            // it with the new ratios.
            designAreaPanel.Invalidate();
            // 更新状态栏提示当前缩放比例
            UpdateStatus(string.Format("当前缩放比例: {0}%", (sender as TrackBar).Value));
        }
        
        // 缩放文本框失去焦点事件
        private void zoomTextBox_Leave(object sender, EventArgs e)
        {
            UpdateZoomFromTextBox();
        }
        
        // 缩放文本框键盘事件
        private void zoomTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // 只允许输入数字和退格键
            if (!char.IsDigit(e.KeyChar) && e.KeyChar != 8)
            {
                // Character 8 is Backspace; every other non-digit is swallowed. Enter (13) is a
                // non-digit too, so it is marked handled, which stops it reaching the box, and the
                // zoom is then applied below.
                e.Handled = true;
            }
            
            // 按Enter键时更新缩放比例
            if (e.KeyChar == 13)
            {
                UpdateZoomFromTextBox();
            }
        }
        
        // 从文本框更新缩放比例
        private void UpdateZoomFromTextBox()
        {
            int newZoomValue;
            // An empty or non-numeric box fails TryParse and nothing changes; pasted text bypasses
            // the KeyPress filter, so this parse is the actual check.
            if (zoomTextBox != null && int.TryParse(zoomTextBox.Text, out newZoomValue))
            {
                // 限制缩放范围在50-500之间
                if (newZoomValue < 50)
                    newZoomValue = 50;
                else if (newZoomValue > 500)
                    newZoomValue = 500;
                
                // 更新缩放滑块的值
                if (zoomTrackBar != null)
                {
                    // The value was clamped into the slider's 50–500 range first, e.g. 30 becomes
                    // 50 and 900 becomes 500; setting Value raises ValueChanged when it differs,
                    // and that handler also rewrites the box and recomputes the ratios.
                    zoomTrackBar.Value = newZoomValue;
                }
                
                // 计算新的缩放因子
                currentZoomFactor = newZoomValue / 100f;
                // 重新计算像素/毫米比例
                RecalculatePixelsPerMm(currentZoomFactor);
                designAreaPanel.Invalidate();
                // 更新状态栏提示
                UpdateStatus(string.Format("当前缩放比例: {0}%", newZoomValue));
            }
        }
        
        // 属性网格值变化事件
        private void propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // 强制重绘以确保标签名称等属性值的变化立即反映到设计区域
            designAreaPanel.Invalidate();
            
            // 当元素类型属性值变更时，更新属性对话框的显示内容
            if (e.ChangedItem.Label == "类型")
            {
                // The element's type is the grid entry whose display label is "类型"; a change there
                // makes UpdatePropertyVisibility rebuild the grid's rows.
                UpdatePropertyVisibility();
            }
            // Any committed grid edit, on the label or on an element, marks the label modified.
            isLabelModified = true;
            UpdateToolStripButtonsState();
        }
        
        // 更新属性可见性
        private void UpdatePropertyVisibility()
        {
            // 获取当前选中的对象
            LabelElement element = propertyGrid.SelectedObject as LabelElement;
            // Acts only when an element, not the label, is shown in the grid.
            if (element != null)
            {
                // 通过反射访问PropertyGrid内部字段和方法
                Type type = propertyGrid.GetType();
                // Looks up PropertyGrid's non-public selectedGridItem field and a non-public
                // Refresh method by name; if either lookup returns null the whole rebuild is
                // skipped.
                System.Reflection.FieldInfo fieldInfo = type.GetField("selectedGridItem", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                System.Reflection.MethodInfo methodInfo = type.GetMethod("Refresh", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                
                if (fieldInfo != null && methodInfo != null)
                {
                    // 保存当前选中的GridItem
                    object selectedGridItem = fieldInfo.GetValue(propertyGrid);
                    
                    // 重新设置SelectedObject以触发重新绘制
                    propertyGrid.SelectedObject = null;
                    // Setting SelectedObject to null and back forces the grid to rebuild its rows
                    // from the element's current property descriptors; the saved grid item is then
                    // written back and the grid refreshed.
                    propertyGrid.SelectedObject = element;
                    
                    // 尝试恢复选中的GridItem  
                    fieldInfo.SetValue(propertyGrid, selectedGridItem);
                    
                    // 刷新PropertyGrid
                    methodInfo.Invoke(propertyGrid, null);
                }
            }
        }
        
        // 属性网格键盘事件
        private void propertyGrid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                PropertyGrid grid = sender as PropertyGrid;
                if (grid != null && grid.SelectedGridItem != null)
                {
                    // 不再切换焦点，而是模拟Enter键重新确认当前选中的属性值
                    // 这样可以避免选中下一个属性条目
                    grid.Focus();
                    SendKeys.Send("{ENTER}");
                }
                
                // Repaints whether or not a grid item was selected, so a committed value shows on
                // the canvas at once.
                designAreaPanel.Invalidate();
            }
        }
        
        // 属性网格失去焦点事件
        private void propertyGrid_LostFocus(object sender, EventArgs e)
        {
            // 强制重绘以确保属性变化立即反映到设计区域
            designAreaPanel.Invalidate();
        }
        
        // 属性网格鼠标事件
        private void propertyGrid_MouseDown(object sender, MouseEventArgs e)
        {
            // 点击属性网格时，取消选择当前元素
            if (selectedElement != null)
            {
                // Clears both the selection and the grid's object, so the grid stays empty until
                // something on the canvas is clicked again.
                selectedElement = null;
                propertyGrid.SelectedObject = null;
                designAreaPanel.Invalidate();
                UpdateStatus("已取消选中");
            }
        }
        
        // 工具箱鼠标事件
        private void toolboxListView_MouseDown(object sender, MouseEventArgs e)
        {
            // 点击工具箱时，取消选择当前元素
            if (selectedElement != null)
            {
                // Same clearing as a press on the property grid, followed by moving focus to the
                // form.
                selectedElement = null;
                propertyGrid.SelectedObject = null;
                designAreaPanel.Invalidate();
                UpdateStatus("已取消选中");
            }
            
            // 使工具箱获取焦点前，确保窗体获得焦点
            // 这样键盘事件会被窗体接收，而不是工具箱
            this.Focus();
        }
        
        // 启用PropertyGrid属性获取焦点时的实时编辑
        private void SetupPropertyGridRealTimeEdit()
        {
            // 启用实时更新
            Timer realTimeTimer = new Timer();
            // Every 100 ms, ten times a second, the canvas repaints while an element is selected,
            // so values typed into the grid appear without an explicit repaint call; the timer
            // runs for the form's whole lifetime.
            realTimeTimer.Interval = 100;
            realTimeTimer.Tick += (sender, e) =>
            {
                // 如果有选中的元素，重绘设计区域
                if (selectedElement != null)
                {
                    designAreaPanel.Invalidate();
                }
            };
            realTimeTimer.Start();
        }

        // 工具箱项目拖动事件
        private void toolboxListView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            ListViewItem item = e.Item as ListViewItem;
            if (item != null)
            {
            // Same payload as the toolbox buttons: the item text offered as a Text drag.
            DoDragDrop(item.Text, DragDropEffects.Copy);
        }
        }
        
        // 工具箱拖动经过事件
        private void toolboxListView_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                if (currentLabel != null)
                {
                    e.Effect = DragDropEffects.Copy;
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        
        // 设计区域拖放事件
        private void designAreaPanel_DragEnter(object sender, DragEventArgs e)
        {
            // 统一处理两种拖拽来源（工具箱和任意控件）
            if (e.Data.GetDataPresent(DataFormats.Text))
            {
                // 检查是否已新建或导入标签
                if (currentLabel != null)
                {
                // Copy with a label open, together with a status hint; without a label the effect
                // is None, so Windows Forms does not raise DragDrop on the canvas, and the status
                // tells the user why.
                e.Effect = DragDropEffects.Copy;
                    UpdateStatus("正在拖动添加元素...");
                }
                else
                {
                    e.Effect = DragDropEffects.None;
                    UpdateStatus("请先新建或导入标签");
                }
            }
            else
            {
                e.Effect = DragDropEffects.None;
            }
        }
        
        private void designAreaPanel_DragLeave(object sender, EventArgs e)
        {
            // Resets the hint DragEnter set when the drag leaves the canvas without dropping.
            UpdateStatus("就绪");
        }
        
        // 处理拖放完成事件
        private void designAreaPanel_DragDrop(object sender, DragEventArgs e)
        {
            // 检查是否已新建或导入标签
            if (currentLabel == null)
            {
                // A second guard: DragEnter already refuses drops while no label is open.
                UpdateStatus("请先新建或导入标签");
                return;
            }
            
            // The dragged text is the toolbox item name; it becomes the element's Type and picks
            // the defaults below.
            string text = e.Data.GetData(DataFormats.Text).ToString();
            // Drop coordinates arrive in screen pixels and are converted to canvas client pixels
            // before the millimetre conversion.
            Point dropLocation = designAreaPanel.PointToClient(new Point(e.X, e.Y));
            
            // 将鼠标位置转换为标签坐标系统的毫米值
            // 直接使用鼠标位置的毫米坐标进行计算，不添加额外偏移量
            // 这样元素左上角会准确对齐鼠标位置
            float mmX = (float)(dropLocation.X - currentLabel.X) / pixelsPerMmX;
            // Millimetres from the label origin: with the label at X 0 and 7.56 px/mm, a drop at
            // client x 151 gives 151 / 7.56 ≈ 19.97, which the rounding below stores as 20.0.
            float mmY = (float)(dropLocation.Y - currentLabel.Y) / pixelsPerMmY;
            
            // 根据拖拽的元素类型创建相应的标签元素
            LabelElement newElement = new LabelElement();
            // Type drives the defaults below and later decisions in Paint and printing, where the
            // two barcode types are drawn as barcodes.
            newElement.Type = text;
            
            // 设置元素位置为鼠标位置，精确到0.1毫米
            newElement.X = (float)Math.Round(mmX, 1);
            newElement.Y = (float)Math.Round(mmY, 1);
            
            // 根据不同类型设置默认属性
            switch (text)
            {
                // Each case seeds sample text, font size and alignment; price-like fields get 2
                // decimal places and quantity 3, matching their sample texts "88.88" and "1.000".
                case "零售价":
                    newElement.Text = "88.88";
                    // Only the size changes; the family comes from the element's default font.
                    newElement.Font = new Font(newElement.Font.FontFamily,13);
                    newElement.TextAlign = StringAlignment.Center;
                    newElement.DecimalPlaces = 2;
                    break;
                case "售价2":
                case "售价3":
                    newElement.Text = "0.00";
                    newElement.Font = new Font(newElement.Font.FontFamily, 13);
                    newElement.TextAlign = StringAlignment.Center;
                    newElement.DecimalPlaces = 2;
                    break;
                case "会员价":
                    newElement.Text = "66.66";
                    newElement.Font = new Font(newElement.Font.FontFamily, 13);
                    newElement.TextAlign = StringAlignment.Center;
                    newElement.DecimalPlaces = 2;
                    break;
                case "商品名称":
                case "门店名称":
                    newElement.Text = text;
                    newElement.Font = new Font(newElement.Font.FontFamily, 9);
                    break;
                // Barcode items get a fixed 30 × 10 mm box and skip the text-based sizing below;
                // IsBarcode together with one of these two types is what Paint checks before
                // drawing a barcode.
                case "商品条码":
                    newElement.Text = "1234567890";
                    newElement.Width = 30;
                    newElement.Height = 10;
                    newElement.Font = new Font(newElement.Font.FontFamily, 7);
                    newElement.TextAlign = StringAlignment.Center;
                    newElement.BarcodeTextSize = 7.0f; // 条码文字大小
                    newElement.IsBarcode = true; // 设置确保是条形码
                    break;
                case "店内编码":
                    newElement.Text = "000001";
                    newElement.Width = 30;
                    newElement.Height = 10;
                    newElement.Font = new Font(newElement.Font.FontFamily, 7);
                    newElement.TextAlign = StringAlignment.Center;
                    newElement.BarcodeTextSize = 7.0f; // 条码文字大小
                    newElement.IsBarcode = true; // 设置确保是条形码
                    break;
                case "销售数量":
                    newElement.Text = "1.000";
                    newElement.Font = new Font(newElement.Font.FontFamily, 10);
                    newElement.TextAlign = StringAlignment.Center;
                    newElement.DecimalPlaces = 3;
                    break;
                case "销售金额":
                    newElement.Text = "88.88";
                    newElement.Font = new Font(newElement.Font.FontFamily, 13);
                    newElement.TextAlign = StringAlignment.Center;
                    newElement.DecimalPlaces = 2;
                    break;
                case "包装日期":
                    // Date items show the current date and time as sample text and keep the
                    // element's default font, unlike the default branch, which sets 7 pt.
                    newElement.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                break;
                case "生产日期":
                    newElement.Text = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    break;
                default:
                    // Any other item shows its own name at 7 pt.
                    newElement.Text = text;
                    newElement.Font = new Font(newElement.Font.FontFamily, 7);
                    break;
            }
            
            // 自动计算元素大小 - 条形码类型使用默认大小
            if (text != "商品条码" && text != "店内编码")
            {
            // 使用designAreaPanel创建Graphics
            using (Graphics g = designAreaPanel.CreateGraphics())
            {
                // 计算文本尺寸
                Size textSize = TextRenderer.MeasureText(newElement.Text, newElement.Font);
                
                // 转换为毫米
                float dpiX = g.DpiX;
                    // TextRenderer measures in pixels at the font's unzoomed size, so × 25.4 / DPI
                    // gives millimetres independent of zoom: text 60 px wide at 96 DPI is 15.875
                    // mm, which the ceiling below turns into 16.
                    float widthInMm = (textSize.Width * 25.4f / dpiX);
                    float heightInMm = (textSize.Height * 25.4f / dpiX);
                
                // 设置元素大小，向上取整
                    newElement.Width = (int)Math.Ceiling(widthInMm);
                    newElement.Height = (int)Math.Ceiling(heightInMm);
                
                // 确保元素有最小大小
                    newElement.Width = Math.Max(8, newElement.Width);
                    // The minimum box is 8 × 3 mm, so even very short texts get an element large
                    // enough to grab.
                    newElement.Height = Math.Max(3, newElement.Height);
            }
            }
            
            // 确保元素在标签内
            newElement.X = Math.Max(0, newElement.X);
            // Clamps the top-left corner: first not left of or above the label, then so the far
            // edge stays inside, e.g. a 16 mm element dropped at X 60 on a 70 mm label ends at X
            // 54.
            newElement.Y = Math.Max(0, newElement.Y);
            newElement.X = Math.Min(currentLabel.Width - newElement.Width, newElement.X);
            newElement.Y = Math.Min(currentLabel.Height - newElement.Height, newElement.Y);
            
            // 将元素添加到当前标签
            currentLabel.Elements.Add(newElement);
            // The new element becomes the selection, so it is drawn with handles and arrow keys
            // move it straight away.
            selectedElement = newElement;
            
            // 设置属性对话框内容
            propertyGrid.SelectedObject = newElement;
            
            // 刷新设计区域显示
            designAreaPanel.Invalidate();
            
            // 更新状态栏提示
            UpdateStatus($"已添加标签元素: {text}，方向键可以修改元素位置，Ctrl+方向键可微调元素位置");

            isLabelModified = true;
            UpdateToolStripButtonsState();
            // 添加元素后，保持窗体焦点以便接收方向键事件
            this.Focus();
        }
        
        // 更新状态栏
        private void UpdateStatus(string status)
        {
            // 检查是否需要切换到主线程
            if (this.InvokeRequired)
            {
                // Invoke runs this same method on the UI thread and waits for it; the return keeps
                // the calling thread from touching the status label itself.
                this.Invoke(new Action<string>(UpdateStatus), status);
                return;
            }
            
            // 直接更新状态栏文本
            statusStripStatusLabel.Text = status;
        }

        /// <summary>
        /// Toolbar rules: with no label only New, Import and Exit are usable; with one, Save,
        /// Cancel and Print Preview are enabled, and Rename and Export also need isImportedLabel.
        /// btnExit.Enabled also gates Esc in LabelDesignForm_KeyDown.
        /// </summary>
        private void UpdateToolStripButtonsState()
        {
            // 主菜单栏：新建标签按钮
            btnNewLabel.Enabled = currentLabel == null;
            
            // 主菜单栏：修改标签名称按钮仅导入的标签可用
            btnRenameLabel.Enabled = currentLabel != null && isImportedLabel;
            
            // 主菜单栏：导出按钮仅导入的标签可用
            btnExport.Enabled = currentLabel != null && isImportedLabel;
            
            // 导入按钮：没有任何标签打开时可用
            btnImport.Enabled = currentLabel == null;
            
            // 保存按钮：当前标签不为空时启用
            btnSave.Enabled = currentLabel != null;
            
            // 取消按钮：当前标签不为空时启用
            btnCancel.Enabled = currentLabel != null;
            
            // 退出按钮：没有标签时可用
            btnExit.Enabled = currentLabel == null;
            
            // 打印预览：当前标签不为空时启用
            btnPrintPreview.Enabled = currentLabel != null;
            
            // 元素操作按钮：只有选中了元素时启用
            if (btnDeselect != null)
            {
                // The null checks cover calls made before the quick-action bar exists.
                btnDeselect.Enabled = selectedElement != null;
            }
            if (btnRotateLeft != null)
            {
                btnRotateLeft.Enabled = selectedElement != null;
            }
            if (btnRotateRight != null)
            {
                btnRotateRight.Enabled = selectedElement != null;
            }
        }
        
        // 设计区域鼠标按下事件
        private void designAreaPanel_MouseDown(object sender, MouseEventArgs e)
        {
            // Nothing on the canvas reacts to presses until a label exists.
            if (currentLabel == null) return;
            
            // 计算标签在设计区域中的位置和大小
            int labelPixelWidth = (int)(currentLabel.Width * pixelsPerMmX);
            // Label size in pixels, truncated: a 70 × 38 mm label at 7.56 px/mm is 529 × 287 px.
            int labelPixelHeight = (int)(currentLabel.Height * pixelsPerMmY);
            
            // 右键点击，选择鼠标位置下的元素（多个元素重叠时弹出菜单供选择）
            if (e.Button == MouseButtons.Right)
            {
                // Right click hit-tests every element by its unrotated box and collects all that
                // contain the point instead of stopping at the first.
                List<LabelElement> hitElements = new List<LabelElement>();
                foreach (LabelElement element in currentLabel.Elements)
                {
                    int elementPixelWidth = (int)(element.Width * pixelsPerMmX);
                    int elementPixelHeight = (int)(element.Height * pixelsPerMmY);
                    // An element's pixel position is the label's rounded pixel origin plus its
                    // millimetre offset times px/mm, truncated; Paint uses the same formula, so
                    // hits line up with what is drawn.
                    int elementX = (int)Math.Round(currentLabel.X) + (int)(element.X * pixelsPerMmX);
                    int elementY = (int)Math.Round(currentLabel.Y) + (int)(element.Y * pixelsPerMmY);
                    Rectangle elementRect = new Rectangle(elementX, elementY, elementPixelWidth, elementPixelHeight);
                    if (elementRect.Contains(e.Location))
                    {
                        hitElements.Add(element);
                    }
                }
                
                // Overlapping hits open a menu listing each as its Type, or "Type - Text" when the
                // text differs; the chosen item's Tag carries the element back to become the
                // selection.
                if (hitElements.Count > 1)
                {
                    ContextMenuStrip elementMenu = new ContextMenuStrip();
                    foreach (LabelElement element in hitElements)
                    {
                        ToolStripMenuItem menuItem = new ToolStripMenuItem(element.Type + (element.Text != element.Type ? " - " + element.Text : ""));
                        menuItem.Tag = element;
                        menuItem.Click += (senderMenuItem, eMenuItem) =>
                        {
                            selectedElement = (LabelElement)((ToolStripMenuItem)senderMenuItem).Tag;
                            propertyGrid.SelectedObject = selectedElement;
                            designAreaPanel.Invalidate();
                            UpdateStatus("已选择元素: " + selectedElement.Type + (selectedElement.Text != selectedElement.Type ? " - " + selectedElement.Text : "") + "，可使用方向键微调位置");
                            UpdateToolStripButtonsState();
                        };
                        elementMenu.Items.Add(menuItem);
                    }
                    elementMenu.Show(designAreaPanel, e.Location);
                    // Returns so the menu click alone decides the selection.
                    return;
                }
                
                if (hitElements.Count == 1)
                {
                    selectedElement = hitElements[0];
                    propertyGrid.SelectedObject = selectedElement;
                    designAreaPanel.Invalidate();
                    UpdateStatus("已选择元素: " + selectedElement.Type + (selectedElement.Text != selectedElement.Type ? " - " + selectedElement.Text : "") + "，可使用方向键微调位置");
                    UpdateToolStripButtonsState();
                }
                return;
            }
            
            // 左键点击，选择和操作元素
            if (e.Button == MouseButtons.Left)
            {
                // 先检查选中元素的调整大小点击（优先于其他元素）
                if (selectedElement != null)
                {
                    // The current selection is tested first, so its handles win over any element
                    // beneath them and pressing inside it starts a move even where another element
                    // overlaps.
                    int elementPixelWidth = (int)(selectedElement.Width * pixelsPerMmX);
                    int elementPixelHeight = (int)(selectedElement.Height * pixelsPerMmY);
                    int elementX = (int)Math.Round(currentLabel.X) + (int)(selectedElement.X * pixelsPerMmX);
                    int elementY = (int)Math.Round(currentLabel.Y) + (int)(selectedElement.Y * pixelsPerMmY);
                    Rectangle selectedRect = new Rectangle(elementX, elementY, elementPixelWidth, elementPixelHeight);
                    
                    // GetResizeMode's hit zones reach 10 px beyond the element's corners and edge
                    // midpoints, so a press just outside a selected element can still start a
                    // resize.
                    ResizeMode mode = GetResizeMode(selectedRect, e.Location);
                    if (mode != ResizeMode.None)
                    {
                        resizeMode = mode;
                        isDragging = true;
                        dragStartPoint = e.Location;
                        // 重新设置属性对话框内容以确保正确显示
                        propertyGrid.SelectedObject = selectedElement;
                        designAreaPanel.Invalidate();
                        return;
                    }
                    
                    // 检查是否点击了选中的元素（拖动）
                    if (selectedRect.Contains(e.Location))
                    {
                        isDragging = true;
                        dragStartPoint = e.Location;
                        resizeMode = ResizeMode.None;
                        // 重新设置属性对话框内容以确保正确显示
                        propertyGrid.SelectedObject = selectedElement;
                        designAreaPanel.Invalidate();
                        return;
                    }
                }
                
                // 检查所有元素，查找被点击的元素
                LabelElement clickedElement = null;
                
                // 优先检查其他元素，而不是选中的元素（允许点击其他元素）
                foreach (LabelElement element in currentLabel.Elements)
                {
                    // Remaining elements are scanned in list order and the first whose handle zone
                    // or box contains the point wins; Paint draws the list in the same order, so
                    // this picks the lowest of any stacked elements.
                    if (element == selectedElement) continue; // 跳过已选中的元素
                    
                    int elementPixelWidth = (int)(element.Width * pixelsPerMmX);
                    int elementPixelHeight = (int)(element.Height * pixelsPerMmY);
                    
                    int elementX = (int)Math.Round(currentLabel.X) + (int)(element.X * pixelsPerMmX);
                    int elementY = (int)Math.Round(currentLabel.Y) + (int)(element.Y * pixelsPerMmY);
                    
                    Rectangle elementRect = new Rectangle(elementX, elementY, elementPixelWidth, elementPixelHeight);
                    // Handle zones are tested for non-selected elements too, so pressing near any
                    // element's corner selects it and starts a resize in one step.
                    ResizeMode mode = GetResizeMode(elementRect, e.Location);
                    // 检查是否是调整大小的操作
                    if (mode != ResizeMode.None)
                    {
                        resizeMode = mode;
                        isDragging = true;
                        dragStartPoint = e.Location;
                        selectedElement = element;
                        propertyGrid.SelectedObject = element;
                        designAreaPanel.Invalidate();
                        return;
                    }
                    
                    // 检查是否点击了元素
                    if (elementRect.Contains(e.Location))
                    {
                        clickedElement = element;
                        break;
                    }
                }
                
                // 处理元素点击
                if (clickedElement != null)
                {
                    selectedElement = clickedElement;
                    isDragging = true;
                    dragStartPoint = e.Location;
                    resizeMode = ResizeMode.None;
                    // 重新设置属性对话框内容以确保正确显示
                    propertyGrid.SelectedObject = selectedElement;
                    designAreaPanel.Invalidate();
                    UpdateStatus("已选择元素: " + selectedElement.Type + (selectedElement.Text != selectedElement.Type ? " - " + selectedElement.Text : "") + "，可使用方向键微调位置");
                    UpdateToolStripButtonsState();
                    return;
                }
                // 检查是否点击了标签内部区域（为了能调整大小）
                Rectangle labelRect = new Rectangle((int)Math.Round(currentLabel.X), (int)Math.Round(currentLabel.Y), labelPixelWidth, labelPixelHeight);
                
                // 检查是否点击了标签的右下角（用于调整大小）
                ResizeMode labelResizeMode = GetResizeMode(labelRect, e.Location);
                // Only the label's bottom-right zone resizes it; presses in its other handle zones
                // fall through to the body test below.
                if (labelResizeMode == ResizeMode.BottomRight)
                {
                    resizeMode = labelResizeMode;
                    isDragging = true;
                    dragStartPoint = e.Location;
                    // The label is resized with no element selected, which is how ProcessDrag
                    // knows to call AdjustLabelSize.
                    selectedElement = null;
                    propertyGrid.SelectedObject = currentLabel;
                    designAreaPanel.Invalidate();
                    return;
                }
                
                // 检查是否点击了标签内部区域
                if (labelRect.Contains(e.Location))
                {
                    // 取消选择当前元素，选中标签
                    selectedElement = null;
                    // 点击标签时不设置isDragging=true，仅设置属性对话框
                    propertyGrid.SelectedObject = currentLabel;
                    // A plain press on empty label area puts the label in the grid but starts no
                    // drag.
                    designAreaPanel.Invalidate();
                    UpdateToolStripButtonsState();
                }
            }
        }
        
        // 设计区域鼠标移动事件
        private void designAreaPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (currentLabel == null) return;
            
            // 记录当前鼠标位置用于显示尺寸信息
            currentMousePos = e.Location;
            
            // 计算标签在设计区域中的位置和大小
            int labelPixelWidth = (int)(currentLabel.Width * pixelsPerMmX);
            int labelPixelHeight = (int)(currentLabel.Height * pixelsPerMmY);
            
            // 更新鼠标样式
            if (!isDragging)
            {
                // Hover feedback is skipped during a drag, so the cursor chosen at press time
                // stays put.
                UpdateCursor(e.Location, labelPixelWidth, labelPixelHeight);
            }
            
            // 处理拖动操作
            if (isDragging)
            {
                // Delta from the previous event, not from the press: moving 8 px and then another
                // 8 px produces two ProcessDrag calls of 8 px each.
                int deltaX = e.X - dragStartPoint.X;
                int deltaY = e.Y - dragStartPoint.Y;
                
                ProcessDrag(e, deltaX, deltaY);
                // 强制重绘，确保调整大小时实时显示反馈
                designAreaPanel.Invalidate();
                // Advancing the anchor after each step keeps the deltas incremental; otherwise
                // each move would re-apply the whole distance since the press.
                dragStartPoint = e.Location;
            }
        }
        
        // 更新鼠标样式
        private void UpdateCursor(Point mouseLocation, int labelPixelWidth, int labelPixelHeight)
        {
            // 检查是否在标签上
            Rectangle labelRect = new Rectangle((int)Math.Round(currentLabel.X), (int)Math.Round(currentLabel.Y), labelPixelWidth, labelPixelHeight);
            // Outside the label's box the default cursor is used.
            if (!labelRect.Contains(mouseLocation))
            {
                designAreaPanel.Cursor = Cursors.Default;
                return;
            }
            
            // 检查是否在标签的右下角（用于调整大小）
            ResizeMode mode = GetResizeMode(labelRect, mouseLocation);
            if (mode == ResizeMode.BottomRight)
            {
                SetCursorFromResizeMode(mode);
                return;
            }
            
            // 检查是否悬停在选中的元素上
            if (selectedElement != null)
            {
                int elementX = (int)Math.Round(currentLabel.X) + (int)(selectedElement.X * pixelsPerMmX);
                int elementY = (int)Math.Round(currentLabel.Y) + (int)(selectedElement.Y * pixelsPerMmY);
                int elementPixelWidth = (int)(selectedElement.Width * pixelsPerMmX);
                int elementPixelHeight = (int)(selectedElement.Height * pixelsPerMmY);
                Rectangle selectedRect = new Rectangle(elementX, elementY, elementPixelWidth, elementPixelHeight);
                
                 // 检查是否悬停在元素的调整大小控制点上
                 ResizeMode selectedMode = GetResizeMode(selectedRect, mouseLocation);
                 // Maps a handle zone to its diagonal or straight resize cursor; the element's
                 // body gets the four-way move cursor below.
                 if (selectedMode != ResizeMode.None)
                 {
                     SetCursorFromResizeMode(selectedMode);
                     return;
                 }
                 
                 // 检查是否悬停在选中的元素内部
                 if (selectedRect.Contains(mouseLocation))
                 {
                     designAreaPanel.Cursor = Cursors.SizeAll;
                     return;
                 }
            }
            
            // 检查是否悬停在其他元素上
            foreach (LabelElement element in currentLabel.Elements)
            {
                if (element == selectedElement) continue;
                
                int elementX = (int)Math.Round(currentLabel.X) + (int)(element.X * pixelsPerMmX);
                int elementY = (int)Math.Round(currentLabel.Y) + (int)(element.Y * pixelsPerMmY);
                
                int elementPixelWidth = (int)(element.Width * pixelsPerMmX);
                int elementPixelHeight = (int)(element.Height * pixelsPerMmY);
                
                Rectangle elementRect = new Rectangle(elementX, elementY, elementPixelWidth, elementPixelHeight);
                
                // 检查是否悬停在元素的调整大小控制点上
                ResizeMode elementMode = GetResizeMode(elementRect, mouseLocation);
                if (elementMode != ResizeMode.None)
                {
                    SetCursorFromResizeMode(elementMode);
                    return;
                }
                
                // 检查是否悬停在元素内部
                if (elementRect.Contains(mouseLocation))
                {
                    designAreaPanel.Cursor = Cursors.SizeAll;
                    return;
                }
            }
            
            designAreaPanel.Cursor = Cursors.Default;
        }
        
        // 处理拖动操作
        private void ProcessDrag(MouseEventArgs e, int deltaX, int deltaY)
        {
            // With an element selected the drag moves or resizes it; otherwise it resizes the
            // label through AdjustLabelSize.
            if (selectedElement != null)
            {
                // 拖动或调整大小元素
                if (resizeMode == ResizeMode.None)
                {
                    // 移动元素 - 保留小数位数精度
                    float newX = deltaX / pixelsPerMmX;
                    // Pixel deltas become millimetres, e.g. 8 px at 7.56 px/mm ≈ 1.06 mm, kept
                    // unrounded until MouseUp.
                    float newY = deltaY / pixelsPerMmY;
                    
                    float moveX = selectedElement.X + newX;
                    float moveY = selectedElement.Y + newY;
                    
                    // 确保元素在标签内
                    moveX = Math.Max(0, Math.Min(currentLabel.Width - selectedElement.Width, moveX));
                    // Keeps the whole element inside the label: X stays between 0 and label width
                    // minus element width, e.g. 0 to 54 for a 16 mm element on a 70 mm label.
                    moveY = Math.Max(0, Math.Min(currentLabel.Height - selectedElement.Height, moveY));
                    
                    // 更新元素位置
                    selectedElement.X = moveX;
                    selectedElement.Y = moveY;
                }
                 else
                 {
                     // 调整元素大小 - 保留小数位数精度
                     float newX = deltaX / pixelsPerMmX;
                     float newY = deltaY / pixelsPerMmY;
                     
                     // 根据不同的调整模式处理（基于鼠标相对位移）
                     switch (resizeMode)
                     {
                         case ResizeMode.TopLeft:
                             // The dragged side moves with the mouse while the opposite side stays
                             // fixed: moving the top-left handle by (+1, +1) mm shifts X and Y by
                             // 1 and shrinks width and height by 1.
                             selectedElement.X += newX;
                             selectedElement.Y += newY;
                             selectedElement.Width -= newX;
                             selectedElement.Height -= newY;
                             break;
                             
                         case ResizeMode.Top:
                             selectedElement.Y += newY;
                             selectedElement.Height -= newY;
                             break;
                             
                         case ResizeMode.TopRight:
                             selectedElement.Y += newY;
                             selectedElement.Width += newX;
                             selectedElement.Height -= newY;
                             break;
                             
                         case ResizeMode.Right:
                             // Right, bottom and bottom-right handles change only size; the origin
                             // stays where it is.
                             selectedElement.Width += newX;
                             break;
                             
                         case ResizeMode.BottomRight:
                             selectedElement.Width += newX;
                             selectedElement.Height += newY;
                             break;
                             
                         case ResizeMode.Bottom:
                             selectedElement.Height += newY;
                             break;
                             
                         case ResizeMode.BottomLeft:
                             selectedElement.X += newX;
                             selectedElement.Width -= newX;
                             selectedElement.Height += newY;
                             break;
                             
                         case ResizeMode.Left:
                             selectedElement.X += newX;
                             selectedElement.Width -= newX;
                             break;
                     }
                    
                    // 确保元素有最小大小并在标签内
                    selectedElement.Width = Math.Max(5, Math.Min(selectedElement.Width, currentLabel.Width - selectedElement.X));
                    // Width is at least 5 mm and height at least 1 mm, but neither reaches past
                    // the label's right or bottom edge from the current X or Y.
                    selectedElement.Height = Math.Max(1, Math.Min(selectedElement.Height, currentLabel.Height - selectedElement.Y));
                    
                    selectedElement.X = Math.Max(0, Math.Min(selectedElement.X, currentLabel.Width - selectedElement.Width));
                    // X and Y are then clamped so the resized box lies within the label.
                    selectedElement.Y = Math.Max(0, Math.Min(selectedElement.Y, currentLabel.Height - selectedElement.Height));
                }
            }
            else
            {
                // 调整标签大小
                AdjustLabelSize(e.Location);
            }
        }
        
        // 设计区域鼠标抬起事件
        private void designAreaPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // 结束拖动并重置调整模式
            isDragging = false;
            // Ends any move or resize; later MouseMove events only update the hover cursor.
            resizeMode = ResizeMode.None;
            
            // 恢复默认鼠标样式
            designAreaPanel.Cursor = Cursors.Default;
            
            // 如果有选中的元素，更新属性对话框内容
            if (selectedElement != null)
            {
                // 元素位置和大小保留一位小数
                selectedElement.X = (float)Math.Round(selectedElement.X, 1);
                // Rounding to one decimal happens once per drag, so the small steps accumulate
                // unrounded during the drag and the stored values stay tidy: 20.437 becomes 20.4.
                selectedElement.Y = (float)Math.Round(selectedElement.Y, 1);
                selectedElement.Width = (float)Math.Round(selectedElement.Width, 1);
                selectedElement.Height = (float)Math.Round(selectedElement.Height, 1);
                
                // 先保存当前选中的对象
                object currentSelectedItem = propertyGrid.SelectedObject;
                
                // 清空SelectedObject并重新设置，以刷新属性显示
                propertyGrid.SelectedObject = null;
                // Re-assigning the same object forces the grid to re-read the rounded values.
                propertyGrid.SelectedObject = currentSelectedItem;
            }
            
            // 保持焦点在窗体上，确保方向键事件能被正确处理
            this.Focus();
        }
        
        // 设计区域点击事件
        private void designAreaPanel_Click(object sender, EventArgs e)
        {
            // 确保窗体获得焦点，以便方向键事件能被正确处理
            this.Focus();
        }
        
        // 设计区域绘制事件
        private void designAreaPanel_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            
            // 绘制网格
            if (showGrid)
            {
                // The grid is drawn first across the whole canvas, so the label and its elements
                // paint over it.
                DrawGrid(g);
            }
            
            // 绘制标签
            if (currentLabel != null)
            {
                int labelPixelWidth = (int)(currentLabel.Width * pixelsPerMmX);
                int labelPixelHeight = (int)(currentLabel.Height * pixelsPerMmY);
                // The label origin is rounded to whole pixels; every element rectangle below is
                // built on this same rounded origin, as in hit testing.
                Rectangle labelRect = new Rectangle((int)Math.Round(currentLabel.X), (int)Math.Round(currentLabel.Y), labelPixelWidth, labelPixelHeight);
                
                // 绘制标签背景
                if (currentLabel.BackgroundImage != null)
                {
                    // The background image is inset by the label's padding on all four sides,
                    // converted with the horizontal ratio: 2 mm at 7.56 px/mm is a 15 px inset.
                    int paddingPx = (int)(currentLabel.Padding * pixelsPerMmX);
                    Rectangle drawRect = new Rectangle(
                        labelRect.X + paddingPx,
                        labelRect.Y + paddingPx,
                        labelRect.Width - 2 * paddingPx,
                        labelRect.Height - 2 * paddingPx);
                    g.DrawImage(currentLabel.BackgroundImage, drawRect);
                }
                else
                {
                    // Without an image the label is a light grey block with a black outline.
                    g.FillRectangle(Brushes.LightGray, labelRect);
                }
                g.DrawRectangle(Pens.Black, labelRect);
                
                // 标签本身的调整大小控件（没有选中元素时显示）
                if (selectedElement == null)
                {
                    // An 8 px black square in the label's bottom-right corner marks the resize
                    // spot; it is drawn only while no element is selected.
                    int resizeHandleSize = 8;
                    Rectangle labelResizeHandle = new Rectangle(
                        labelRect.Right - resizeHandleSize,
                        labelRect.Bottom - resizeHandleSize,
                        resizeHandleSize, resizeHandleSize);
                    g.FillRectangle(Brushes.Black, labelResizeHandle);
                    g.DrawRectangle(Pens.White, labelResizeHandle);
                }
                
                // 绘制拖放过程中的辅助线和尺寸信息
                if (isDragging && selectedElement == null && resizeMode == ResizeMode.BottomRight)
                {
                    // 创建虚线辅助线画笔
                    Pen auxPen = new Pen(Color.Red, 0.5f);
                    auxPen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                    
                    // 使用记录的当前鼠标位置
                    int currentX = currentMousePos.X;
                    int currentY = currentMousePos.Y;
                    
                    // 绘制水平辅助线（延伸到整个设计区域）
                    g.DrawLine(auxPen, 0, currentY, designAreaPanel.Width, currentY);
                    
                    // 绘制垂直辅助线（延伸到整个设计区域）
                    g.DrawLine(auxPen, currentX, 0, currentX, designAreaPanel.Height);
                    
                    // 释放画笔资源
                    auxPen.Dispose();
                    
                    // 计算并显示尺寸信息
                    float mmWidth = (currentX - currentLabel.X) / pixelsPerMmX;
                    // Live size in millimetres from the label origin to the pointer, unrounded,
                    // e.g. 530 px at 7.56 px/mm shows 70.1 mm; AdjustLabelSize stores the size
                    // rounded to whole millimetres.
                    float mmHeight = (currentY - currentLabel.Y) / pixelsPerMmY;
                    
                    // 在当前位置显示尺寸信息
                    string sizeInfo = string.Format("尺寸: {0:F1}mm × {1:F1}mm", mmWidth, mmHeight);
                    
                    // 创建信息文本的字体
                    Font infoFont = new Font(this.Font.FontFamily, 10, FontStyle.Bold);
                    
                    // 测量文本尺寸
                    SizeF textSize = g.MeasureString(sizeInfo, infoFont);
                    
                    // 创建信息框
                    Rectangle infoRect = new Rectangle(currentX + 5, currentY - (int)textSize.Height - 5, 
                                                      (int)textSize.Width, (int)textSize.Height);
                    
                    // 绘制信息框背景
                    g.FillRectangle(System.Drawing.Brushes.White, infoRect);
                    g.DrawRectangle(System.Drawing.Pens.Black, infoRect);
                    
                    // 绘制文本
                    g.DrawString(sizeInfo, infoFont, System.Drawing.Brushes.Black,
                                currentX + 5, currentY - (int)textSize.Height - 5);
                    
                    // 释放字体资源
                    infoFont.Dispose();
                }
                
                // 绘制标签元素
                foreach (LabelElement element in currentLabel.Elements)
                {
                    // 计算元素在设计区域中的位置和大小
                    int elementX = (int)Math.Round(currentLabel.X) + (int)(element.X * pixelsPerMmX);
                    int elementY = (int)Math.Round(currentLabel.Y) + (int)(element.Y * pixelsPerMmY);
                    int elementPixelWidth = (int)(element.Width * pixelsPerMmX);
                    int elementPixelHeight = (int)(element.Height * pixelsPerMmY);
                    
                    Rectangle elementRect = new Rectangle(elementX, elementY, elementPixelWidth, elementPixelHeight);
                    
                    // 绘制元素背景颜色（如果有设置）
                    if (element.BackColor != System.Drawing.Color.Transparent)
                    {
                        using (Brush backgroundBrush = new SolidBrush(element.BackColor))
                        {
                            g.FillRectangle(backgroundBrush, elementRect);
                        }
                    }
                    
                    // 如果是选中的元素，添加特殊标记
                    if (element == selectedElement)
                    {
                        // 使用红色虚线框显示选中状态
                        using (Pen pen = new Pen(Color.Red))
                        {
                            // The selected element gets a red dashed outline and eight handles in
                            // place of its configured border.
                            pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                            g.DrawRectangle(pen, elementRect);
                        }
                        
                        // 绘制调整大小的控制点
                        DrawResizeHandles(g, elementRect);
                    }
                    else
                    {
                        // 根据BorderStyle属性绘制元素边框
                        if (element.BorderStyle != LabelElement.ElementBorderStyle.None)
                        {
                            // 使用实线绘制元素边框
                            using (Pen pen = new Pen(Color.Black))
                            {
                                // 根据不同的边框样式绘制相应的边框
                                if (element.BorderStyle == LabelElement.ElementBorderStyle.All)
                                {
                                    // 绘制完整边框
                                    g.DrawRectangle(pen, elementRect);
                                }
                                else
                                {
                                    // 绘制特定位置的边框
                                    if (element.BorderStyle == LabelElement.ElementBorderStyle.Left || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                                    {
                                        // 绘制左边框
                                        g.DrawLine(pen, elementRect.Left, elementRect.Top, elementRect.Left, elementRect.Bottom);
                                    }
                                    
                                    if (element.BorderStyle == LabelElement.ElementBorderStyle.Right || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                                    {
                                        // 绘制右边框
                                        g.DrawLine(pen, elementRect.Right, elementRect.Top, elementRect.Right, elementRect.Bottom);
                                    }
                                    
                                    if (element.BorderStyle == LabelElement.ElementBorderStyle.Top || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                                    {
                                        // 绘制上边框
                                        g.DrawLine(pen, elementRect.Left, elementRect.Top, elementRect.Right, elementRect.Top);
                                    }
                                    
                                    if (element.BorderStyle == LabelElement.ElementBorderStyle.Bottom || element.BorderStyle == LabelElement.ElementBorderStyle.All)
                                    {
                                        // 绘制下边框
                                        g.DrawLine(pen, elementRect.Left, elementRect.Bottom, elementRect.Right, elementRect.Bottom);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // 只显示细微的指导线
                            using (Pen pen = new Pen(Color.Black))
                            {
                                // Elements without a border still get a black dashed outline on
                                // screen so they can be found and grabbed.
                                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                                g.DrawRectangle(pen, elementRect);
                            }
                        }
                    }
                    
                    // 保存原始变换矩阵
                    var gstate = g.Save();
                    
                    // 旋转元素（元素级别的旋转）
                    if (element.Rotation != 0)
                    {
                        // RotationHelper applies the element's angle to the graphics transform
                        // using the unrotated element box; the content below is drawn in that
                        // rotated space and g.Restore undoes it afterwards.
                        RotationHelper.ApplyRotationTransform(g, new RectangleF(elementRect.X, elementRect.Y, elementRect.Width, elementRect.Height), element.Rotation);
                        // 对于90/270度旋转，我们需要调整绘制区域
                        int drawWidth = (element.Rotation == 90 || element.Rotation == 270) ? elementRect.Height : elementRect.Width;
                        // For quarter turns the drawing box swaps width and height and keeps the
                        // same centre: a 227 × 76 px box becomes 76 × 227 at x + 75, y − 75.
                        int drawHeight = (element.Rotation == 90 || element.Rotation == 270) ? elementRect.Width : elementRect.Height;
                        elementRect = new Rectangle(
                            elementRect.X + (elementRect.Width - drawWidth) / 2,
                            elementRect.Y + (elementRect.Height - drawHeight) / 2,
                            drawWidth,
                            drawHeight);
                    }
                    
                    // 根据元素类型绘制不同的内容
                    if ((element.Type == "商品条码" || element.Type == "店内编码") && element.IsBarcode)
                    {
                        // 条码元素绘制条码图像
                        using (Bitmap barcode = BarcodeGenerator.GenerateBarcode(DalmeRio.UI.Modules.PrintPreview.LabelConverter.ConvertToSDKElement(element), elementRect.Width, elementRect.Height, 96))
                        {
                            // Barcodes are rendered as bitmaps at the element's pixel size with a
                            // fixed 96 DPI argument and stretched into the box; each bitmap is
                            // disposed after drawing.
                            g.DrawImage(barcode, elementRect);
                        }
                    }
                    else
                    {
                        // 非条码元素绘制文本
                        using (StringFormat sf = new StringFormat())
                        {
                            sf.Alignment = element.TextAlign;
                            sf.LineAlignment = element.LineAlign;
                            
                            // 换行模式下清除整行限制标志
                            if (element.TextOverflow == LabelElement.TextOverflowMode.Wrap)
                            {
                                // Wrap mode keeps LineLimit off, so a last line that only partly
                                // fits is still drawn.
                                sf.FormatFlags &= ~StringFormatFlags.LineLimit;
                            }
                            
                            // 处理文本显示
                            using (Brush foreBrush = new SolidBrush(element.ForeColor))
                            {
                                // 根据currentZoomFactor调整字体大小
                                Font displayFont = element.Font;
                                if (currentZoomFactor != 1.0f)
                                {
                                    // Fonts are stored at their 1:1 size, so they scale with the
                                    // same zoom as the geometry: 9 pt at 200% is drawn at 18 pt,
                                    // with 1 pt as the floor.
                                    float zoomedFontSize = element.Font.Size * currentZoomFactor;
                                    // 确保字体大小至少为1
                                    if (zoomedFontSize < 1f)
                                        zoomedFontSize = 1f;
                                    displayFont = new Font(element.Font.FontFamily, zoomedFontSize, element.Font.Style);
                                }
                                
                                // 截断文本
                                string displayText = element.Text;
                                // 只有当TextOverflow设置为截断时才进行文本裁剪
                                if (element.TextOverflow == LabelElement.TextOverflowMode.Truncate)
                                {
                                    SizeF textSize = g.MeasureString(element.Text, displayFont);
                                    // Truncation trims only when the measured text is wider than
                                    // the box; the cut is by characters, with no ellipsis.
                                    if (textSize.Width > elementRect.Width && !string.IsNullOrEmpty(element.Text))
                                    {
                                        displayText = GetTruncatedTextNoEllipsis(g, element.Text, displayFont, elementRect.Width);
                                    }
                                }
                                
                                // 绘制文本
                                g.DrawString(displayText, displayFont, foreBrush, elementRect, sf);
                                
                                // 释放临时创建的字体
                                if (displayFont != element.Font)
                                {
                                    // Only the temporary zoomed font is disposed; the element's
                                    // own Font has to survive for the next paint.
                                    displayFont.Dispose();
                                }
                            }
                        }
                    }
                    
                    // 恢复变换矩阵
                    g.Restore(gstate);
                }
            }
            
            // 不在绘制事件中调用Invalidate，避免无限循环
        }
        
        // 截断文本并添加省略号
        private string GetTruncatedText(Graphics g, string text, Font font, float maxWidth)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            
            string ellipsis = "...";
            float ellipsisWidth = g.MeasureString(ellipsis, font).Width;
            
            // 先检查整个文本是否已经适合
            SizeF fullTextSize = g.MeasureString(text, font);
            // Returns early when the whole text fits, so the search below runs only for text that
            // is too wide.
            if (fullTextSize.Width <= maxWidth)
                return text;
            
            // 二分查找适合的文本长度
            int left = 0;
            int right = text.Length;
            int truncateIndex = 0;
            
            while (left <= right)
            {
                // Binary search for the longest prefix that fits with "..." appended, assuming a
                // longer prefix is never narrower. For 10 characters where 6 fit: mid 5 fits, 8
                // does not, 6 fits, 7 does not, ending with truncateIndex 6. If not even one
                // character fits, the result is an empty string.
                int mid = (left + right) / 2;
                string testText = text.Substring(0, mid) + ellipsis;
                SizeF testSize = g.MeasureString(testText, font);
                
                if (testSize.Width <= maxWidth)
                {
                    truncateIndex = mid;
                    left = mid + 1;
                }
                else
                {
                    right = mid - 1;
                }
            }
            
            // 返回截断后的文本加省略号
            if (truncateIndex > 0)
                return text.Substring(0, truncateIndex) + ellipsis;
            else
                return "";
        }
        
        // 截断文本但不添加省略号
        private string GetTruncatedTextNoEllipsis(Graphics g, string text, Font font, float maxWidth)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            
            // 先检查整个文本是否已经适合
            SizeF fullTextSize = g.MeasureString(text, font);
            // Same search as GetTruncatedText without the ellipsis; a box narrower than one
            // character yields an empty string, and Paint then draws no text for that element.
            if (fullTextSize.Width <= maxWidth)
                return text;
            
            // 二分查找适合的文本长度
            int left = 0;
            int right = text.Length;
            int truncateIndex = 0;
            
            while (left <= right)
            {
                int mid = (left + right) / 2;
                string testText = text.Substring(0, mid);
                SizeF testSize = g.MeasureString(testText, font);
                
                if (testSize.Width <= maxWidth)
                {
                    truncateIndex = mid;
                    left = mid + 1;
                }
                else
                {
                    right = mid - 1;
                }
            }
            
            // 返回截断后的文本，不添加省略号
            if (truncateIndex > 0)
                return text.Substring(0, truncateIndex);
            else
                return "";
        }
        
        // 绘制调整大小控件图标
        private void DrawResizeIcon(Graphics g, Rectangle rect)
        {
            // 图标大小
            int iconSize = 20;
            
            // 绘制半透明白色背景，提高可见性
            using (Brush backgroundBrush = new SolidBrush(Color.FromArgb(128, Color.White)))
            {
                // Draws a 20 px half-transparent white square at the rectangle's bottom-right
                // corner; alpha 128 of 255 lets the content beneath show through.
                g.FillRectangle(backgroundBrush, rect.Right - iconSize, rect.Bottom - iconSize, iconSize, iconSize);
            }
            
            // 绘制边框和箭头
            using (Pen pen = new Pen(Color.Black, 1))
            {
                // 绘制矩形边框
                g.DrawRectangle(pen, rect.Right - iconSize, rect.Bottom - iconSize, iconSize, iconSize);
                
                // 简化的箭头图标，更符合常见设计
                g.DrawLine(pen, rect.Right - iconSize, rect.Bottom, rect.Right, rect.Bottom - iconSize);
                
                // 绘制箭头包围
                Point[] arrowPoints = { 
                    new Point(rect.Right - 8, rect.Bottom), 
                    new Point(rect.Right, rect.Bottom), 
                    new Point(rect.Right, rect.Bottom - 8) 
                };
                // The filled triangle covers the last 8 px of the bottom and right edges, pointing
                // into the corner, while the diagonal runs across the whole 20 px square.
                g.DrawPolygon(pen, arrowPoints);
                g.FillPolygon(Brushes.Black, arrowPoints);
            }
        }
        
        // 绘制网格
        private void DrawGrid(Graphics g)
        {
            // 使用固定的2mm网格
            float gridSizeMM = 2f;
            // 计算网格的像素大小 - 使用当前的像素/毫米比例
            int gridPixelWidth = (int)(gridSizeMM * pixelsPerMmX);
            // The grid pitch is 2 mm converted and truncated to pixels: 2 × 7.56 = 15.1 → 15 px,
            // so ten grid cells span 150 px.
            int gridPixelHeight = (int)(gridSizeMM * pixelsPerMmY);
            
            // 确保网格像素大小至少为2像素，避免太小看不清
            gridPixelWidth = Math.Max(2, gridPixelWidth);
            // The 2 px minimum keeps the loops below from stepping by zero, which would never end.
            gridPixelHeight = Math.Max(2, gridPixelHeight);
            
            // 创建灰色网格线画笔
            using (Pen gridPen = new Pen(Color.LightGray, 0.5f))
            {
                // 计算网格绘制范围
                int maxHorizontalPos = designAreaPanel.AutoScrollMinSize.Width;
                int maxVerticalPos = designAreaPanel.AutoScrollMinSize.Height;
                
                // When no scroll extent is set, the grid falls back to the canvas's own size.
                if (maxHorizontalPos == 0 || maxVerticalPos == 0)
                {
                    maxHorizontalPos = designAreaPanel.Width;
                    maxVerticalPos = designAreaPanel.Height;
                }
                
                // 绘制垂直网格线
                for (int x = 0; x <= maxHorizontalPos; x += gridPixelWidth)
                {
                    g.DrawLine(gridPen, x, 0, x, maxVerticalPos);
                }
                
                // 绘制水平网格线
                for (int y = 0; y <= maxVerticalPos; y += gridPixelHeight)
                {
                    g.DrawLine(gridPen, 0, y, maxHorizontalPos, y);
                }
            }
        }
        
        // 绘制元素调整大小控制点
        private void DrawResizeHandles(Graphics g, Rectangle rect)
        {
            // Drawn handles are 4 px squares centred on the corners and edge midpoints, while
            // GetResizeMode accepts presses up to 10 px from those points, a hit zone 20 px wide.
            int handleSize = 4; // 缩小控制点大小
            Brush handleBrush = Brushes.Red;
            
            // 绘制8个控制点：四个角和四个边中点
            Rectangle[] handles = new Rectangle[]
            {
                new Rectangle(rect.Left - handleSize / 2, rect.Top - handleSize / 2, handleSize, handleSize),          // 左上
                new Rectangle(rect.Left + rect.Width / 2 - handleSize / 2, rect.Top - handleSize / 2, handleSize, handleSize), // 上
                new Rectangle(rect.Right - handleSize / 2, rect.Top - handleSize / 2, handleSize, handleSize),         // 右上
                new Rectangle(rect.Right - handleSize / 2, rect.Top + rect.Height / 2 - handleSize / 2, handleSize, handleSize), // 右
                new Rectangle(rect.Right - handleSize / 2, rect.Bottom - handleSize / 2, handleSize, handleSize),       // 右下
                new Rectangle(rect.Left + rect.Width / 2 - handleSize / 2, rect.Bottom - handleSize / 2, handleSize, handleSize), // 下
                new Rectangle(rect.Left - handleSize / 2, rect.Bottom - handleSize / 2, handleSize, handleSize),       // 左下
                new Rectangle(rect.Left - handleSize / 2, rect.Top + rect.Height / 2 - handleSize / 2, handleSize, handleSize)  // 左
            };
            
            foreach (Rectangle handle in handles)
            {
                g.FillRectangle(handleBrush, handle);
                g.DrawRectangle(Pens.Black, handle);
            }
        }
        
        // 检查鼠标位置是否在控制点上
        private ResizeMode GetResizeMode(Rectangle rect, Point point)
        {
            // Each handle zone is a 20 × 20 px square centred on a corner or edge midpoint, tested
            // clockwise from top-left, and the first match wins; on a 10 px wide element the
            // top-left zone covers the top midpoint, so a press there gives TopLeft.
            int handleSize = 10; // 控制点判定范围（半宽）
            
            // 左上
            if (new Rectangle(rect.Left - handleSize, rect.Top - handleSize, handleSize * 2, handleSize * 2).Contains(point))
                return ResizeMode.TopLeft;
            
            // 上
            if (new Rectangle(rect.Left + rect.Width / 2 - handleSize, rect.Top - handleSize, handleSize * 2, handleSize * 2).Contains(point))
                return ResizeMode.Top;
            
            // 右上
            if (new Rectangle(rect.Right - handleSize, rect.Top - handleSize, handleSize * 2, handleSize * 2).Contains(point))
                return ResizeMode.TopRight;
            
            // 右
            if (new Rectangle(rect.Right - handleSize, rect.Top + rect.Height / 2 - handleSize, handleSize * 2, handleSize * 2).Contains(point))
                return ResizeMode.Right;
            
            // 右下
            if (new Rectangle(rect.Right - handleSize, rect.Bottom - handleSize, handleSize * 2, handleSize * 2).Contains(point))
                return ResizeMode.BottomRight;
            
            // 下
            if (new Rectangle(rect.Left + rect.Width / 2 - handleSize, rect.Bottom - handleSize, handleSize * 2, handleSize * 2).Contains(point))
                return ResizeMode.Bottom;
            
            // 左下
            if (new Rectangle(rect.Left - handleSize, rect.Bottom - handleSize, handleSize * 2, handleSize * 2).Contains(point))
                return ResizeMode.BottomLeft;
            
            // 左
            if (new Rectangle(rect.Left - handleSize, rect.Top + rect.Height / 2 - handleSize, handleSize * 2, handleSize * 2).Contains(point))
                return ResizeMode.Left;
            
            return ResizeMode.None;
        }
        
        // 从调整模式获取对应的光标
        private void SetCursorFromResizeMode(ResizeMode mode)
        {
            switch (mode)
            {
                case ResizeMode.TopLeft:
                case ResizeMode.BottomRight:
                    // Opposite corners share a diagonal cursor, top and bottom share the vertical
                    // one, and left and right the horizontal one.
                    designAreaPanel.Cursor = Cursors.SizeNWSE;
                    break;
                case ResizeMode.Top:
                case ResizeMode.Bottom:
                    designAreaPanel.Cursor = Cursors.SizeNS;
                    break;
                case ResizeMode.TopRight:
                case ResizeMode.BottomLeft:
                    designAreaPanel.Cursor = Cursors.SizeNESW;
                    break;
                case ResizeMode.Right:
                case ResizeMode.Left:
                    designAreaPanel.Cursor = Cursors.SizeWE;
                    break;
                default:
                    designAreaPanel.Cursor = Cursors.Default;
                    break;
            }
        }
        
        // 调整元素大小
        private void AdjustElementSize(Point mousePos)
        {
            // Resizes from the absolute mouse position rather than a delta: the dragged edges are
            // placed at the pointer, the opposite edges kept, and the result converted back to
            // millimetres.
            if (selectedElement == null) return;
            
            int elementX = (int)Math.Round(currentLabel.X) + (int)(selectedElement.X * pixelsPerMmX);
            int elementY = (int)Math.Round(currentLabel.Y) + (int)(selectedElement.Y * pixelsPerMmY);
            int elementPixelWidth = (int)(selectedElement.Width * pixelsPerMmX);
            int elementPixelHeight = (int)(selectedElement.Height * pixelsPerMmY);
            
            // 保存原始位置和大小（mm）
            float originalX = selectedElement.X;
            float originalY = selectedElement.Y;
            float originalWidth = selectedElement.Width;
            float originalHeight = selectedElement.Height;
            
            // 计算像素位置和大小
            int left = elementX;
            int top = elementY;
            int width = elementPixelWidth;
            int height = elementPixelHeight;
            
            switch (resizeMode)
            {
                case ResizeMode.TopLeft:
                    left = mousePos.X;
                    top = mousePos.Y;
                    // Top-left: the pointer becomes the new corner while the bottom-right corner
                    // stays, so width = old right edge − pointer x and height = old bottom edge −
                    // pointer y.
                    width = (elementX + elementPixelWidth) - left;
                    height = (elementY + elementPixelHeight) - top;
                    break;
                    
                case ResizeMode.Top:
                    top = mousePos.Y;
                    height = (elementY + elementPixelHeight) - top;
                    break;
                    
                case ResizeMode.TopRight:
                    top = mousePos.Y;
                    width = mousePos.X - elementX;
                    height = (elementY + elementPixelHeight) - top;
                    break;
                    
                case ResizeMode.Right:
                    width = mousePos.X - elementX;
                    break;
                    
                case ResizeMode.BottomRight:
                    width = mousePos.X - elementX;
                    height = mousePos.Y - elementY;
                    break;
                    
                case ResizeMode.Bottom:
                    height = mousePos.Y - elementY;
                    break;
                    
                case ResizeMode.BottomLeft:
                    left = mousePos.X;
                    width = (elementX + elementPixelWidth) - left;
                    height = mousePos.Y - elementY;
                    break;
                    
                case ResizeMode.Left:
                    left = mousePos.X;
                    width = (elementX + elementPixelWidth) - left;
                    break;
            }
            
            // 计算新的位置和大小（mm）
            float newX = originalX;
            float newY = originalY;
            float newWidth = originalWidth;
            float newHeight = originalHeight;
            
            // 根据调整模式计算新的位置和大小
            switch (resizeMode)
            {
                case ResizeMode.TopLeft:
                    // Pixel positions become millimetres measured from the label origin.
                    newX = (left - currentLabel.X) / pixelsPerMmX;
                    newY = (top - currentLabel.Y) / pixelsPerMmY;
                    newWidth = width / pixelsPerMmX;
                    newHeight = height / pixelsPerMmY;
                    break;
                    
                case ResizeMode.Top:
                    newY = (top - currentLabel.Y) / pixelsPerMmX;
                    newHeight = height / pixelsPerMmY;
                    break;
                    
                case ResizeMode.TopRight:
                    newY = (top - currentLabel.Y) / pixelsPerMmY;
                    newWidth = width / pixelsPerMmX;
                    newHeight = height / pixelsPerMmY;
                    break;
                    
                case ResizeMode.Right:
                    newWidth = width / pixelsPerMmX;
                    break;
                    
                case ResizeMode.BottomRight:
                    newWidth = width / pixelsPerMmX;
                    newHeight = height / pixelsPerMmY;
                    break;
                    
                case ResizeMode.Bottom:
                    newHeight = height / pixelsPerMmY;
                    break;
                    
                case ResizeMode.BottomLeft:
                    newX = (left - currentLabel.X) / pixelsPerMmX;
                    newWidth = width / pixelsPerMmX;
                    newHeight = height / pixelsPerMmY;
                    break;
                    
                case ResizeMode.Left:
                    newX = (left - currentLabel.X) / pixelsPerMmX;
                    newWidth = width / pixelsPerMmX;
                    break;
            }
            
            // 确保最小大小
            newWidth = Math.Max(5, newWidth);
            // Floors of 5 mm wide and 1 mm high, the same limits ProcessDrag uses.
            newHeight = Math.Max(1, newHeight);
            
            // 确保位置不超出标签范围
            newX = Math.Max(0, newX);
            newY = Math.Max(0, newY);
            newX = Math.Min(currentLabel.Width - newWidth, newX);
            // The position is then kept inside the label.
            newY = Math.Min(currentLabel.Height - newHeight, newY);
            
            // 设置最终的位置和大小
            selectedElement.X = (int)Math.Round(newX);
            selectedElement.Y = (int)Math.Round(newY);
            selectedElement.Width = (int)Math.Round(newWidth);
            // Results are rounded to whole millimetres, whereas ProcessDrag keeps decimals until
            // MouseUp rounds them to 0.1 mm.
            selectedElement.Height = (int)Math.Round(newHeight);
        }
        
        // 调整标签大小
        private void AdjustLabelSize(Point mousePos)
        {
            // Only the bottom-right mode resizes the label; any other mode leaves it unchanged.
            if (resizeMode == ResizeMode.BottomRight)
            {
                // 计算标签应有的新尺寸
                int newPixelWidth = mousePos.X - (int)Math.Round(currentLabel.X);
                // The size comes from the pointer's absolute position relative to the label
                // origin, not from the delta ProcessDrag received.
                int newPixelHeight = mousePos.Y - (int)Math.Round(currentLabel.Y);
                
                // 将像素转换为毫米
                float newWidth = newPixelWidth / pixelsPerMmX;
                float newHeight = newPixelHeight / pixelsPerMmY;
                
                // 更新当前的尺寸，确保最小值为10mm
                currentLabel.Width = Math.Max(10, (int)Math.Round(newWidth));
                // Rounded to whole millimetres with a 10 mm floor: a pointer 530 px right of the
                // origin at 7.56 px/mm gives 70.1 → 70 mm, and dragging back past the origin
                // yields 10 mm.
                currentLabel.Height = Math.Max(10, (int)Math.Round(newHeight));
                
                // 标记标签已被修改
                isLabelModified = true;
                UpdateToolStripButtonsState();
                UpdateStatus("标签已新建成功，请将左侧元素拖入到标签内开始设计");
                
                // 刷新属性网格以显示最新的尺寸值
                propertyGrid.Refresh();
            }
        }
        
        // 新建标签
        private void 新建标签ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Proceeds only with no label open or an unmodified one; the toolbar's New button is
            // itself enabled only while no label is open.
            if (currentLabel == null || !isLabelModified)
            {
                // 创建一个简单的输入对话框来询问标签尺寸
                Form setSizeForm = new Form();
                setSizeForm.Text = "新建标签 - 设置尺寸";
                setSizeForm.Size = new Size(300, 200);
                setSizeForm.StartPosition = FormStartPosition.CenterParent;
                setSizeForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                setSizeForm.MaximizeBox = false;
                setSizeForm.MinimizeBox = false;
                
                Label lblWidth = new Label();
                lblWidth.Text = "宽度 (毫米):";
                lblWidth.Location = new Point(20, 40);
                lblWidth.Size = new Size(100, 20);
                setSizeForm.Controls.Add(lblWidth);
                
                TextBox txtWidth = new TextBox();
                txtWidth.Location = new Point(120, 40);
                txtWidth.Size = new Size(140, 20);
                // Defaults of 70 × 38 mm are pre-filled; the 100 × 50 further down is only the
                // fallback for text that does not parse.
                txtWidth.Text = "70"; // 默认值
                setSizeForm.Controls.Add(txtWidth);
                
                Label lblHeight = new Label();
                lblHeight.Text = "高度 (毫米):";
                lblHeight.Location = new Point(20, 80);
                lblHeight.Size = new Size(100, 20);
                setSizeForm.Controls.Add(lblHeight);
                
                TextBox txtHeight = new TextBox();
                txtHeight.Location = new Point(120, 80);
                txtHeight.Size = new Size(140, 20);
                txtHeight.Text = "38"; // 默认值
                setSizeForm.Controls.Add(txtHeight);
                
                Button btnOk = new Button();
                btnOk.Text = "确认";
                btnOk.Location = new Point(80, 120);
                btnOk.DialogResult = DialogResult.OK;
                setSizeForm.Controls.Add(btnOk);
                
                Button btnCancel = new Button();
                btnCancel.Text = "取消";
                btnCancel.Location = new Point(160, 120);
                btnCancel.DialogResult = DialogResult.Cancel;
                setSizeForm.Controls.Add(btnCancel);
                
                // AcceptButton and CancelButton let Enter and Esc close the dialog, and each
                // button carries the DialogResult that ShowDialog returns.
                setSizeForm.AcceptButton = btnOk;
                setSizeForm.CancelButton = btnCancel;
                
                if (setSizeForm.ShowDialog() == DialogResult.OK)
                {
                    // 输入无效时使用默认尺寸100*50mm
                    int labelWidth = 100;
                    int labelHeight = 50;
                    
                    int inputWidth;
                    if (int.TryParse(txtWidth.Text, out inputWidth))
                    {
                        // Parsed values below 10 become 10: "5" gives 10, "abc" keeps the 100
                        // fallback, and "70.5" also falls back because int.TryParse rejects
                        // fractions.
                        labelWidth = Math.Max(10, inputWidth); // 最小宽度10mm
                    }
                    
                    int inputHeight;
                    if (int.TryParse(txtHeight.Text, out inputHeight))
                    {
                        labelHeight = Math.Max(10, inputHeight); // 最小高度10mm
                    }
                    
                    currentLabel = new LabelDesign();
                    currentLabel.Width = labelWidth;
                    currentLabel.Height = labelHeight;
                    currentLabel.X = 0;
                    // The label's pixel origin is the canvas's top-left corner; hit testing and
                    // painting add element offsets to it.
                    currentLabel.Y = 0;
                    
                    selectedElement = null;
                    propertyGrid.SelectedObject = currentLabel;
                    
                    // 重新计算缩放比例以适应新标签尺寸
                    RecalculatePixelsPerMm(currentZoomFactor);
                    
                    UpdateDesignAreaSize();
                    designAreaPanel.Invalidate();
                    
                    // 新建标签暂未保存到文件，重置文件相关的标志和路径
                    currentLabelFilePath = null;
                    isLabelModified = false;
                    // A new label has no file, so isImportedLabel is false: Rename and Export stay
                    // disabled and Save will ask for a path.
                    isImportedLabel = false;
                    statusStripPathLabel.Text = "未选择文件";
                    UpdateToolStripButtonsState();
                    UpdateStatus("标签已新建成功，请将左侧元素拖入到标签内开始设计");
                }
            }
            
            // 保持窗体焦点以便接收方向键事件
            this.Focus();
        }
        
        // 打开标签
        private void 打开标签ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string fileName = openFileDialog1.FileName;
                // LoadLabelFromJson returns null on any failure, in which case the current label
                // stays and an error is shown.
                LabelDesign label = LoadLabelFromJson(fileName);
                if (label == null)
                {
                    MessageBox.Show("打开失败：文件格式不正确，不是有效的标签JSON数据", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                currentLabel = label;
                selectedElement = null;
                propertyGrid.SelectedObject = currentLabel;
                
                // 重新计算缩放比例以适应新标签尺寸
                RecalculatePixelsPerMm(currentZoomFactor);
                
                UpdateDesignAreaSize();
                designAreaPanel.Invalidate();
                // Like an imported label, the opened one is saved back to its own file.
                currentLabelFilePath = fileName;
                statusStripPathLabel.Text = fileName;
                isLabelModified = false;
                isImportedLabel = true;
                UpdateToolStripButtonsState();
            }
            
            // 保持窗体焦点以便接收方向键事件
            this.Focus();
        }
        
        // 保存标签
        private void 保存标签ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentLabel != null)
            {
                // 如果标签是导入而来，直接保存到原文件路径
                if (isImportedLabel && !string.IsNullOrEmpty(currentLabelFilePath))
                {
                    try
                    {
                        // Writes straight over the file the label came from, with no file dialog.
                        SaveLabelToJson(currentLabel, currentLabelFilePath);
                        UpdateStatus("标签已保存到：" + currentLabelFilePath);
                        // 更新底部路径
                        statusStripPathLabel.Text = currentLabelFilePath;
                        MessageBox.Show("标签已保存到：" + currentLabelFilePath, "操作成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        isLabelModified = false;
                        UpdateToolStripButtonsState();
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("保存标签失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                else
                {
                    // 否则打开保存对话框，允许用户选择保存位置
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        string fileName = saveFileDialog1.FileName;
                        try
                        {
                            // Save-as path: only after a successful write does the label take this
                            // path and count as imported, which enables Rename and Export and
                            // makes later saves go straight to this file.
                            SaveLabelToJson(currentLabel, fileName);
                        
                            // 关键：更新当前标签的路径和状态，使其变为导入/打开的标签
                            currentLabelFilePath = fileName;
                            isImportedLabel = true;
                        
                            // 更新底部路径
                            statusStripPathLabel.Text = fileName;
                        
                            MessageBox.Show("标签已保存到：" + fileName, "操作成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        
                            // 保存后重置修改标记并更新按钮状态
                            isLabelModified = false;
                            UpdateToolStripButtonsState();
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("保存标签失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
            else
            {
                UpdateStatus("请先新建或导入标签");
            }
            
            // 保持窗体焦点以便接收方向键事件
            this.Focus();
        }
        
        // 退出
        private void 退出ToolStripMenuItem_Click(object sender, EventArgs e)

        {

            // Reached through btnExit, which UpdateToolStripButtonsState enables only while no
            // label is open.
            Close();

        }



        // 打印预览

        private void btnPrintPreview_Click(object sender, EventArgs e)

        {

            // The preview form receives the live LabelDesign object and is shown modally, so
            // editing resumes once it closes.
            if (currentLabel != null)

            {

                // 打开打印预览窗体

                DalmeRio.UI.Modules.PrintPreview.PrintPreviewForm previewForm = new DalmeRio.UI.Modules.PrintPreview.PrintPreviewForm(currentLabel);

                previewForm.ShowDialog();

            }

            else

            {

                MessageBox.Show("请先创建或导入标签", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);

            }

            // 保持窗体焦点以便接收方向键事件

            this.Focus();

        }

        // 修改标签名称
        private void 修改标签名称ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentLabel != null)
            {
                // Renaming works on the file, so it is limited to labels that have one; otherwise
                // only the status hint appears.
                if (isImportedLabel) // 只有导入的标签才能修改名称
                {
                    // 创建一个简单的输入对话框
                    Form inputForm = new Form();
                    inputForm.Text = "修改标签名称";
                    inputForm.Size = new Size(300, 150);
                    inputForm.StartPosition = FormStartPosition.CenterParent;
                    inputForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                    inputForm.MaximizeBox = false;
                    inputForm.MinimizeBox = false;
                    
                    Label lblPrompt = new Label();
                    lblPrompt.Text = "请输入新的标签名称：";
                    lblPrompt.Location = new Point(20, 20);
                    lblPrompt.Size = new Size(260, 20);
                    inputForm.Controls.Add(lblPrompt);
                    
                    TextBox txtInput = new TextBox();
                    txtInput.Location = new Point(20, 45);
                    txtInput.Size = new Size(260, 20);
                    inputForm.Controls.Add(txtInput);
                    
                    Button btnOk = new Button();
                    btnOk.Text = "确定";
                    btnOk.Location = new Point(100, 80);
                    btnOk.DialogResult = DialogResult.OK;
                    inputForm.Controls.Add(btnOk);
                    
                    Button btnCancel = new Button();
                    btnCancel.Text = "取消";
                    btnCancel.Location = new Point(180, 80);
                    btnCancel.DialogResult = DialogResult.Cancel;
                    inputForm.Controls.Add(btnCancel);
                    
                    inputForm.AcceptButton = btnOk;
                    inputForm.CancelButton = btnCancel;
                    
                    if (inputForm.ShowDialog() == DialogResult.OK)
                    {
                        string newName = txtInput.Text;
                        // An empty name is ignored; anything else is used as given for the file
                        // name.
                        if (!string.IsNullOrEmpty(newName))
                        {
                            // 重命名文件
                            if (isImportedLabel && !string.IsNullOrEmpty(currentLabelFilePath))
                            {
                                try
                                {
                                    // 获取源文件目录和扩展名
                                    string sourceDir = Path.GetDirectoryName(currentLabelFilePath);
                                    // The new file keeps the folder and extension: renaming
                                    // "a.txt" to "b" moves it to "b.txt" in the same folder.
                                    // File.Move throws when the target exists, which lands in the
                                    // catch below with currentLabelFilePath unchanged.
                                    string fileExtension = Path.GetExtension(currentLabelFilePath);
                                    
                                    // 生成新的文件路径
                                    string newFilePath = Path.Combine(sourceDir, newName + fileExtension);
                                    
                                    // 重命名文件
                                    File.Move(currentLabelFilePath, newFilePath);
                                    
                                    // 更新当前标签文件路径
                                    currentLabelFilePath = newFilePath;

                                    // 标记标签已被修改
                                    isLabelModified = true;
                                    UpdateStatus("标签名称已修改为：" + newName);
                                    MessageBox.Show("标签名称已修改为：" + newName, "操作成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    UpdateToolStripButtonsState();
                                }
                                catch (Exception ex)
                                {
                                    MessageBox.Show("修改标签文件名称失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                            }
                            else
                            {
                                // 非导入标签，仅更新状态栏
                                UpdateStatus("标签名称已修改为：" + newName);
                            }
                        }
                    }
                }
                else
                {
                    UpdateStatus("请先导入标签");
                }
            }
            else
            {
                UpdateStatus("请先导入标签");
            }
            
            // 保持窗体焦点以便接收方向键事件
            this.Focus();
        }
        
        // 删除标签
        private void 删除标签ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentLabel != null)
            {
                // Asks first; Yes discards the label and resets every file-related flag to the
                // no-label state, which re-enables New, Import and Exit.
                DialogResult result = MessageBox.Show("确定要删除当前标签吗？", "确认删除", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    currentLabel = null;
                    selectedElement = null;
                    propertyGrid.SelectedObject = null;
                    designAreaPanel.Invalidate();
                    UpdateStatus("标签已删除");
                    currentLabelFilePath = null;
                    isLabelModified = false;
                    isImportedLabel = false;
                    UpdateToolStripButtonsState();
                }
            }
            else
            {
                UpdateStatus("请先新建或导入标签");
            }
        }
        
        // 导出
        private void 导出ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentLabel != null && isImportedLabel)
            {
                // 更新过滤器以支持JSON格式
                saveFileDialog1.Filter = "标签文件 (*.txt)|*.txt|JSON文件 (*.json)|*.json";
                // The filter and default extension set here stay on saveFileDialog1, so later Save
                // dialogs offer these two types too.
                saveFileDialog1.DefaultExt = "txt";
                
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        // Export writes a copy to the chosen file; currentLabelFilePath is left as
                        // it was, so Save still targets the original file.
                        SaveLabelToJson(currentLabel, saveFileDialog1.FileName);
                        UpdateStatus("标签已导出到：" + saveFileDialog1.FileName);
                        MessageBox.Show("标签已导出到：" + saveFileDialog1.FileName, "操作成功", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("导出标签失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            else
            {
                UpdateStatus("请先导入标签");
            }
            // 保持窗体焦点以便接收方向键事件
            this.Focus();
        }
        
        // 导入
        private void 导入ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // 检查是否已有标签打开，如果有则不允许导入
            if (currentLabel == null)
            {
            // Import runs only while no label is open; with one open the user is told to remove it
            // first.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                    try
                    {
                        // 先记录文件路径
                        currentLabelFilePath = openFileDialog1.FileName;
                        
                        // 尝试加载标签文件
                        currentLabel = LoadLabelFromJson(currentLabelFilePath);
                        
                        // 检查是否成功加载
                        if (currentLabel == null)
                        {
                            // LoadLabelFromJson returns null on any failure, and since its result
                            // was assigned to currentLabel, the editor stays in the no-label
                            // state.
                            string errorMessage = "导入失败：文件格式不正确，不是有效的标签JSON数据";
                            MessageBox.Show(errorMessage, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // 记录日志
                            LogError("导入标签", "LabelDesignForm.导入ToolStripMenuItem_Click", new Exception(errorMessage));
                            UpdateStatus("导入失败：文件格式不正确");
                            return;
                        }
                        
                        // 确保当前标签的状态正确更新
                selectedElement = null;
                propertyGrid.SelectedObject = currentLabel;
                designAreaPanel.Invalidate();
                        
                        // 记录导入成功
                UpdateStatus("标签已成功导入");
                statusStripPathLabel.Text = currentLabelFilePath;
                isLabelModified = false;
                // Marking the label imported enables Rename and Export and makes Save overwrite
                // this file.
                isImportedLabel = true;
                UpdateToolStripButtonsState();
                    }
                    catch (Exception ex)
                    {
                        // 详细记录错误信息
                        string errorMessage = "导入标签失败：" + ex.Message;
                        MessageBox.Show(errorMessage, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // 更完整地记录错误
                        LogError("导入标签", "LabelDesignForm.导入ToolStripMenuItem_Click", ex);
                        UpdateStatus("导入失败");
                    }
                }
            }
            else
            {
                UpdateStatus("请先删除当前标签再导入新标签");
            }
            
            // 保持窗体焦点以便接收方向键事件
            this.Focus();
        }
        
        // 记录错误日志（使用统一的Logger类）
        private void LogError(string operation, string location, Exception ex)
        {
            // Logging failures are swallowed so reporting an error can never raise a second
            // exception from inside a catch block.
            try
            {
                // 使用统一的Logger类记录错误日志
                Logger.GetInstance().Error(operation, "标签设计", location, ex);
            }
            catch { }
        }
        
        // 取消
        private void 取消ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentLabel != null)
            {
                // Cancelling discards unsaved changes without writing anything, so the file on
                // disk stays as last saved.
                DialogResult result = MessageBox.Show("是否退出修改", 
                    "确认取消", 
                    MessageBoxButtons.YesNo, 
                    MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    currentLabel = null;
                    selectedElement = null;
                    propertyGrid.SelectedObject = null;
                    designAreaPanel.Invalidate();
                    UpdateStatus("已取消所有修改，清除当前正在编辑的标签内容");
                    // 重置文件相关的标志和路径
                    currentLabelFilePath = null;
                    isLabelModified = false;
                    isImportedLabel = false;
                    statusStripPathLabel.Text = "未选择文件";
                    UpdateToolStripButtonsState();
                }
            }
            else
            {
                UpdateStatus("请先新建或导入标签");
            }
            // 保持窗体焦点以便接收方向键事件
            this.Focus();
        }
        
        // 删除
        private void 删除ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedElement != null && currentLabel != null)
            {
                // Removes the selected element and puts the label in the grid, whereas
                // DeleteSelectedElements leaves the grid empty.
                currentLabel.Elements.Remove(selectedElement);
                selectedElement = null;
                propertyGrid.SelectedObject = currentLabel;
                designAreaPanel.Invalidate();
            }
        }
        
        // 打印预览
        private void 打印预览ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same modal preview as btnPrintPreview_Click, but with no message when no label is
            // open.
            if (currentLabel != null)
            {
                // 打开打印预览窗体
                DalmeRio.UI.Modules.PrintPreview.PrintPreviewForm previewForm = new DalmeRio.UI.Modules.PrintPreview.PrintPreviewForm(currentLabel);
                previewForm.ShowDialog();
            }
        }
        
        // 打印文档页面事件
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            if (currentLabel == null) return;
            
            Graphics g = e.Graphics;
            
            // 设置打印质量参数
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            
            // 先设置页面单位
            g.PageUnit = GraphicsUnit.Millimeter;
            
            // 计算页面尺寸
            float pageWidth = e.PageBounds.Width / 100f * 25.4f; // 转换为mm
            // PageBounds is in hundredths of an inch, so / 100 × 25.4 gives millimetres: an A4
            // width of 827 is about 210 mm.
            float pageHeight = e.PageBounds.Height / 100f * 25.4f; // 转换为mm
            
            // 标签尺寸（毫米）
            float labelWidth = currentLabel.Width;
            float labelHeight = currentLabel.Height;
            
            // 计算居中位置（毫米）
            float xOffset = (pageWidth - labelWidth) / 2;
            // Centres the label on the page: a 70 × 38 mm label on 210 × 297 mm gets offsets of 70
            // and 129.5 mm.
            float yOffset = (pageHeight - labelHeight) / 2;
            
            // 确保最小边距为10mm
            float minMargin = 10f;
            xOffset = Math.Max(xOffset, minMargin);
            // Offsets under 10 mm are raised to 10, so a label wider than the page minus 20 mm
            // starts 10 mm in rather than being centred.
            yOffset = Math.Max(yOffset, minMargin);
            
            // 标签内边距
            float borderWidth = currentLabel.Padding;
            
            // 应用打印旋转变换
            GraphicsState state = g.Save();
            // Each angle translates first so that, after rotating about the new origin, the label
            // still occupies the box starting at the offsets: for 90° the origin moves right by
            // the label height and the rotated label spans height × width from (xOffset, yOffset).
            int rotation = currentLabel.PrintRotation;
            switch (rotation)
            {
                case 90:
                    g.TranslateTransform(xOffset + currentLabel.Height, yOffset);
                    g.RotateTransform(90);
                    break;
                case 180:
                    g.TranslateTransform(xOffset + currentLabel.Width, yOffset + currentLabel.Height);
                    g.RotateTransform(180);
                    break;
                case 270:
                    // For 270° the origin moves down by the label width and the label's x axis
                    // then points up the page.
                    g.TranslateTransform(xOffset, yOffset + currentLabel.Width);
                    g.RotateTransform(270);
                    break;
                case 0:
                default:
                    g.TranslateTransform(xOffset, yOffset);
                    break;
            }
            
            // Drawn in the rotated millimetre space, so (0, 0) is the label's own corner.
            g.FillRectangle(Brushes.LightGray, 0, 0, currentLabel.Width, currentLabel.Height);
            g.DrawRectangle(System.Drawing.Pens.Black, 0, 0, currentLabel.Width, currentLabel.Height);
            
            // 绘制标签元素
            foreach (LabelElement element in currentLabel.Elements)
            {
                float elementX = element.X;
                float elementY = element.Y;
                float elementWidth = element.Width;
                float elementHeight = element.Height;
                
                // 绘制元素背景颜色（如果有设置）
                if (element.BackColor != System.Drawing.Color.Transparent)
                {
                    using (Brush backgroundBrush = new SolidBrush(element.BackColor))
                    {
                        g.FillRectangle(backgroundBrush, elementX, elementY, elementWidth, elementHeight);
                    }
                }
                
                // 绘制标签元素
                if (element.Type == "商品条码" || element.Type == "店内编码")
                {
                    // 从图形对象获取实际DPI设置
                    float dpiX = g.DpiX;
                    float dpiY = g.DpiY;
                    
                    // 将元素毫米尺寸换算为像素
                    int elementPixelWidth = (int)Math.Round(elementWidth * dpiX / 25.4f);
                    // Barcodes are generated at printer resolution so bars stay sharp: a 30 mm
                    // element at 600 DPI becomes round(30 × 600 / 25.4) = 709 px, then drawn back
                    // into the millimetre box.
                    int elementPixelHeight = (int)Math.Round(elementHeight * dpiY / 25.4f);
                    
                    using (Bitmap barcode = BarcodeGenerator.GenerateBarcode(DalmeRio.UI.Modules.PrintPreview.LabelConverter.ConvertToSDKElement(element), elementPixelWidth, elementPixelHeight, dpiX))
                    {
                        // 绘制条码图像
                        g.DrawImage(barcode, elementX, elementY, elementWidth, elementHeight);
                        // continue leaves the loop body here, so barcode elements never receive
                        // the optional border drawn below.
                        continue;
                    }
                }
                else
                {
                    // 非条码元素绘制文本
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Alignment = element.TextAlign;
                        sf.LineAlignment = element.LineAlign;
                        
                        using (Brush foreBrush = new SolidBrush(element.ForeColor))
                        {
                            // 元素字体大小以磅为单位
                            float fontSizeInPrinterUnits = element.Font.Size;
                            
                            // 页面单位为毫米时，将磅转换为毫米（1磅 = 25.4/72 毫米）
                            if (g.PageUnit == System.Drawing.GraphicsUnit.Millimeter)
                            {
                                // Points to millimetres: one point is 25.4 / 72 ≈ 0.3528 mm, so 10
                                // pt becomes about 3.53 mm, matching the Millimeter unit of the
                                // font built below.
                                fontSizeInPrinterUnits = element.Font.Size * 0.35277777777778f;
                            }
                            
                            using (Font displayFont = new Font(element.Font.FontFamily, fontSizeInPrinterUnits, element.Font.Style, GraphicsUnit.Millimeter))
                            {
                                // 绘制文本
                                g.DrawString(element.Text, displayFont, foreBrush, 
                                    new RectangleF(elementX, elementY, elementWidth, elementHeight), 
                                    sf);
                            }
                        }
                    }
                }
                
                // 绘制元素边框（可选）
                if (element.ShowBorder)
                {
                    using (Pen borderPen = new Pen(System.Drawing.Color.Black, 0.1f))
                    {
                        // A 0.1 mm black outline, drawn only for elements whose ShowBorder is set.
                        g.DrawRectangle(borderPen, elementX, elementY, elementWidth, elementHeight);
                    }
                }
            }
            
            // 绘制标尺以便于检查打印位置
            // 先恢复变换矩阵（标尺绘制不受旋转影响）
            g.Restore(state);
            
            // 绘制标尺
            DrawPrintRuler(g, e.PageBounds, 1.0f, 1.0f);
        }
        /// <summary>
        /// Draws millimetre rulers along the top and left edges in pixel units, with a short tick
        /// every millimetre, a medium one every 5 and a long numbered one every 10; the caller's
        /// page unit is restored at the end.
        /// </summary>
        private void DrawPrintRuler(Graphics g, Rectangle pageBounds, float printPixelsPerMmX, float printPixelsPerMmY)
        {
            // 保存当前页面单位
            System.Drawing.GraphicsUnit originalPageUnit = g.PageUnit;
            
            // 先设置页面单位为像素，以便与矩形定义一致
            g.PageUnit = GraphicsUnit.Pixel;
            
            // 绘制横向标尺背景
            int rulerHeight = 20;
            Rectangle horizontalRuler = new Rectangle(0, 0, pageBounds.Width, rulerHeight);
            g.FillRectangle(Brushes.LightGray, horizontalRuler);
            g.DrawRectangle(Pens.Black, horizontalRuler);
            
            // 根据实际DPI计算每毫米像素数
            float pixelsPerMm = g.DpiX / 25.4f;
            
            // 绘制横向标尺刻度
            float widthInMm = pageBounds.Width / pixelsPerMm;
            // The tick count is the page width divided by pixels per millimetre from the graphics
            // DPI; at 96 DPI ticks are about 3.78 px apart.
            for (int i = 0; i < widthInMm; i++)
            {
                int xPos = (int)(i * pixelsPerMm);
                
                // 每10mm绘制一个长刻度
                if (i % 10 == 0)
                {
                    g.DrawLine(Pens.Black, xPos, 0, xPos, rulerHeight - 5);
                    // 绘制刻度值
                    g.DrawString(i.ToString(), new Font("宋体",8), Brushes.Black, xPos + 2, 2);
                }
                // 每5mm绘制一个中等刻度
                else if (i % 5 == 0)
                {
                    g.DrawLine(Pens.Black, xPos, 0, xPos, rulerHeight - 8);
                }
                // 每毫米绘制一个短刻度
                else
                {
                    g.DrawLine(Pens.Black, xPos, 0, xPos, rulerHeight - 12);
                }
            }
            
            // 绘制纵向标尺背景
            int rulerWidth = 20;
            Rectangle verticalRuler = new Rectangle(0, rulerHeight, rulerWidth, pageBounds.Height - rulerHeight);
            g.FillRectangle(Brushes.LightGray, verticalRuler);
            g.DrawRectangle(Pens.Black, verticalRuler);
            
            // 绘制纵向标尺刻度
            float heightInMm = (pageBounds.Height - rulerHeight) / pixelsPerMm;
            for (int i = 0; i < heightInMm; i++)
            {
                // Vertical ticks start below the 20 px top ruler so the two rulers do not overlap.
                int yPos = (int)(i * pixelsPerMm) + rulerHeight;
                
                // 每10mm绘制一个长刻度
                if (i % 10 == 0)
                {
                    g.DrawLine(Pens.Black, 0, yPos, rulerWidth - 5, yPos);
                    // 绘制刻度值
                    g.TranslateTransform(0, yPos);
                    // Numbers on the vertical ruler are drawn rotated −90° around the tick
                    // position; ResetTransform then clears every transform, including any the
                    // caller had set.
                    g.RotateTransform(-90);
                    g.DrawString(i.ToString(), new Font("宋体",8), Brushes.Black, 2, 2);
                    g.ResetTransform();
                }
                // 每5mm绘制一个中等刻度
                else if (i % 5 == 0)
                {
                    g.DrawLine(Pens.Black, 0, yPos, rulerWidth - 8, yPos);
                }
                // 每毫米绘制一个短刻度
                else
                {
                    g.DrawLine(Pens.Black, 0, yPos, rulerWidth - 12, yPos);
                }
            }
            
            // 恢复页面单位
            g.PageUnit = originalPageUnit;
        }

        // 导入背景图
        private void 导入背景图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentLabel == null)
            {
                MessageBox.Show("请先创建或打开一个标签。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            if (openBackgroundImageDialog.ShowDialog() == DialogResult.OK)
            {
                string fileName = openBackgroundImageDialog.FileName;
                try
                {
                    // Same loading as btnSetBackground_Click: an unreadable file keeps the
                    // previous background and shows the error.
                    currentLabel.BackgroundImage = Image.FromFile(fileName);
                    designAreaPanel.Invalidate();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("导入背景图片失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        // 删除背景图
        private void 删除背景图ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (currentLabel == null)
            {
                MessageBox.Show("请先创建或打开一个标签。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            currentLabel.BackgroundImage = null;
            designAreaPanel.Invalidate();
        }
        
        // 从JSON加载标签
        private LabelDesign LoadLabelFromJson(string fileName)
        {
            try
            {
                // Any exception from reading or deserializing falls into the outer catch and
                // returns null, which callers treat as "not a label file".
                string json = File.ReadAllText(fileName);
                
                // 检查JSON是否有效
                if (!IsValidJson(json))
                {
                    // A cheap pre-check before Json.NET: empty files and text not wrapped in
                    // braces or brackets are rejected without parsing.
                    return null;
                }
                
                LabelDesign label = JsonConvert.DeserializeObject<LabelDesign>(json);
                
                // 检查反序列化结果是否有效
                if (label == null)
                {
                    return null;
                }
                
                // 验证标签数据是否完整（检查关键字段）
                if (label.Width <= 0 || label.Height <= 0)
                {
                    // A label must have a positive width and height to be accepted.
                    return null;
                }
                
                // 处理背景图
                if (!string.IsNullOrEmpty(label.BackgroundImageData))
                {
                    try
                    {
                        // The background is stored as base64 text and decoded into an Image; the
                        // MemoryStream stays open because a GDI+ image built from a stream needs
                        // that stream for its whole lifetime.
                        label.BackgroundImage = Image.FromStream(new MemoryStream(Convert.FromBase64String(label.BackgroundImageData)));
                    }
                    catch (Exception ex)
                    {
                        // 背景图加载失败，清除背景图数据并提示用户，但继续使用标签数据
                        label.BackgroundImage = null;
                        label.BackgroundImageData = null;
                        // A broken image costs only the background: the label still loads, and
                        // both image fields are cleared so the next save writes no image.
                        MessageBox.Show("解析背景图失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                
                return label;
            }
            catch (Exception)
            {
                // 如果加载过程中出现任何异常，返回null表示加载失败
                return null;
            }
        }
        
        // 检查字符串是否是有效的JSON
        private bool IsValidJson(string json)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return false;
            }
            
            // 简单检查是否是有效的JSON格式，至少应该以{或[开头，}或]结尾
            json = json.Trim();
            // Only the first and last characters are checked after trimming; an array passes this
            // test but cannot be deserialized into a LabelDesign, so it still ends in the caller's
            // catch.
            return (json.StartsWith("{") && json.EndsWith("}")) || 
                   (json.StartsWith("[") && json.EndsWith("]"));
        }
        
        // 将标签保存为JSON
        private void SaveLabelToJson(LabelDesign label, string fileName)
        {
            // 处理背景图数据
            if (label.BackgroundImage != null)
            {
                // 避免GDI+异常，在生成图片数据前使用新的Bitmap对象
                try
                {
                    // Copying into a new Bitmap separates the encoding from the original image's
                    // file or stream; the copy is saved as JPEG, which has no alpha channel, so
                    // transparent areas come back opaque after a reload.
                    using (Image bgClone = new Bitmap(label.BackgroundImage))
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            bgClone.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                            byte[] imageBytes = ms.ToArray();
                            // The base64 text of the JPEG bytes replaces any earlier
                            // BackgroundImageData.
                            label.BackgroundImageData = Convert.ToBase64String(imageBytes);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An encoding failure drops the image data but the rest of the label is still
                    // saved.
                    label.BackgroundImageData = null;
                    // 记录错误但继续保存其他内容
                    try
                    {
                        Logger.GetInstance().Error("图像处理错误", "标签设计", "LabelDesignForm.SaveLabelToJson", ex);
                    }
                    catch { }
                }
            }
            else
            {
                // No image means no data, so a cleared background is also removed from the file.
                label.BackgroundImageData = null;
            }
            
            // 遍历所有元素坐标和尺寸
            foreach (LabelElement element in label.Elements)
            {
                element.X = element.X;
                element.Y = element.Y;
                element.Width = element.Width;
                element.Height = element.Height;
            }
            
            // 临时移除背景图对象以避免JsonSerializationException
            // 因为BackgroundImageData已经包含了图片数据，保存Image对象是冗余的且可能导致序列化问题
            Image tempBackgroundImage = label.BackgroundImage;
            // The Image object is taken off for serialization, so only BackgroundImageData is
            // written. It is put back afterwards, even when the write fails, so the design view
            // keeps showing the background.
            label.BackgroundImage = null;
            
            try
            {
                // Indented output keeps the saved file readable; File.WriteAllText replaces the
                // whole file.
                string json = JsonConvert.SerializeObject(label, Formatting.Indented);
                File.WriteAllText(fileName, json);
            }
            finally
            {
                // 恢复背景图对象
                label.BackgroundImage = tempBackgroundImage;
            }
        }
        
        // Whether a text box inside the control has the focus: the zoom box, or the box a
        // property value is edited in.
        private static bool IsTextBoxFocused(Control parent)
        {
            // Depth-first through every nesting level; TextBoxBase also matches rich and masked
            // text boxes.
            foreach (Control child in parent.Controls)
                if ((child is TextBoxBase && child.Focused) || IsTextBoxFocused(child)) return true;
            return false;
        }

        // 处理方向键事件
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // 先判断是否有选中的元素; while text is typed in a text box (the zoom box or a property
            // value), the arrows stay with that text.
            if (selectedElement != null && currentLabel != null && !IsTextBoxFocused(this))
            {
                // 方向键向上
                if (keyData == Keys.Up)
                {
                    // keyData must equal a bare arrow, so Ctrl+arrow does not match here and can
                    // reach LabelDesignForm_KeyDown, where it moves 0.1 mm; bare arrows move 1 mm
                    // through MoveSelectedElement.
                    MoveSelectedElement(0, -1);
                    // Returning true consumes the key, so no child control gets to use it for
                    // navigation.
                    return true;
                }
                // 方向键向下
                else if (keyData == Keys.Down)
                {
                    MoveSelectedElement(0, 1);
                    return true;
                }
                // 方向键向左
                else if (keyData == Keys.Left)
                {
                    MoveSelectedElement(-1, 0);
                    return true;
                }
                // 方向键向右
                else if (keyData == Keys.Right)
                {
                    MoveSelectedElement(1, 0);
                    return true;
                }
            }
            
            // Other keys, and all keys while a text box has focus or nothing is selected, continue
            // through normal processing.
            return base.ProcessCmdKey(ref msg, keyData);
        }
        
        // 移动选中元素
        private void MoveSelectedElement(int deltaX, int deltaY)
        {
            if (selectedElement != null && currentLabel != null)
            {
                // Only the four unit directions are recognised and the step is a fixed 1 mm; any
                // other delta pair changes nothing but still repaints.
                if(deltaX == 0 && deltaY == -1)
                {
                    // 向上移动1mm
                    selectedElement.Y = selectedElement.Y - (float)1;
                    // Moving up or left stops at 0; moving down or right stops where the element's
                    // far edge meets the label's, e.g. Y at most 28 for a 10 mm element on a 38 mm
                    // label.
                    selectedElement.Y = Math.Max(0, selectedElement.Y);
                }
                else if (deltaX == 0 && deltaY == 1)
                {
                    // 向下移动1mm
                    selectedElement.Y = selectedElement.Y + (float)1;
                    selectedElement.Y = Math.Min(currentLabel.Height - selectedElement.Height, selectedElement.Y);
                }
                else if (deltaX == -1 && deltaY == 0)
                {
                    // 向左移动1mm
                    selectedElement.X = selectedElement.X - (float)1;
                    selectedElement.X = Math.Max(0, selectedElement.X);
                }
                else if (deltaX == 1 && deltaY == 0)
                {
                    // 向右移动1mm
                    selectedElement.X = selectedElement.X + (float)1;
                    selectedElement.X = Math.Min(currentLabel.Width - selectedElement.Width, selectedElement.X);
                }
                
                designAreaPanel.Invalidate();
                // Refresh so the grid's X and Y follow keyboard moves.
                propertyGrid.Refresh();
            }
        }

        // 删除选中元素
        private void DeleteSelectedElements()
        {
            if (currentLabel == null || selectedElement == null) return;
            
            // 从当前单选元素删除
            currentLabel.Elements.Remove(selectedElement);
            selectedElement = null;
            // The grid is left empty rather than showing the label.
            propertyGrid.SelectedObject = null;
            designAreaPanel.Invalidate();
            propertyGrid.Refresh();
            // 标记标签已修改
            isLabelModified = true;
            UpdateToolStripButtonsState();
            UpdateStatus("已删除元素");
        }
        
        // 深拷贝标签元素
        private LabelElement CloneElement(LabelElement source)
        {
            // 使用JSON序列化实现深拷贝
            return JsonConvert.DeserializeObject<LabelElement>(JsonConvert.SerializeObject(source, Formatting.Indented));
        }
        
        // 键盘事件处理
        private void LabelDesignForm_KeyDown(object sender, KeyEventArgs e)
        {
            // 处理Esc键，退出窗体（退出按钮可用时）
            if (e.KeyCode == Keys.Escape && btnExit.Enabled)
            {
                // 退出窗体
                Close();
                e.Handled = true;
            }
            // 处理Delete删除选中元素 (not while text is typed in a text box)
            else if (e.KeyCode == Keys.Delete && !IsTextBoxFocused(this))
            {
                // 删除选中的元素
                DeleteSelectedElements();
                // Delete is ignored while a text box has focus, so it still deletes characters
                // there; otherwise it removes the selected element.
                e.Handled = true;
            }
            // 处理方向键移动选中元素（如果尚未被ProcessCmdKey处理）
            else if (selectedElement != null && currentLabel != null && !IsTextBoxFocused(this))
            {
                // 检查是否是方向键
                if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
                {
                    // 默认移动步长为1mm，按住Ctrl时为0.1mm
                    float step = e.Control ? 0.1f : 1.0f;
                    
                    // Ctrl+arrows arrive here because ProcessCmdKey takes only bare arrows; the
                    // 0.1 mm step refines 1 mm moves, e.g. 10.0 → 10.1.
                    switch (e.KeyCode)
                    {
                        case Keys.Up:
                            selectedElement.Y = selectedElement.Y - step;
                            // Same clamping as MoveSelectedElement: never above or left of the
                            // label, never past its far edge.
                            selectedElement.Y = Math.Max(0, selectedElement.Y);
                            break;
                        case Keys.Down:
                            selectedElement.Y = selectedElement.Y + step;
                            selectedElement.Y = Math.Min(currentLabel.Height - selectedElement.Height, selectedElement.Y);
                            break;
                        case Keys.Left:
                            selectedElement.X = selectedElement.X - step;
                            selectedElement.X = Math.Max(0, selectedElement.X);
                            break;
                        case Keys.Right:
                            selectedElement.X = selectedElement.X + step;
                            selectedElement.X = Math.Min(currentLabel.Width - selectedElement.Width, selectedElement.X);
                            break;
                    }
                    
                    designAreaPanel.Invalidate();
                    propertyGrid.Refresh();
                    e.Handled = true;
                }
            }
        }
        
        // 调整大小模式
        private enum ResizeMode
        {
            /// <summary>
            /// None marks a move or no drag; the other eight name the handles in the clockwise
            /// order GetResizeMode tests them and DrawResizeHandles draws them.
            /// </summary>
            None = 0,
            TopLeft = 1,
            Top = 2,
            TopRight = 3,
            Right = 4,
            BottomRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            Left = 8
        }
    }
}
