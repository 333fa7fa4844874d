using System;
using System.Windows.Forms;

namespace DalmeRio.UI.Modules.LabelDesign
{
    partial class LabelDesignForm
    {
        /// <summary>
        /// 工具箱项目类
        /// </summary>
        private class ToolboxItemControl : UserControl
        {
            private bool isHovered = false;
            private bool isSelected = false;
            
            public string ItemText { get; set; }
            
            public event EventHandler ItemDrag;
            
            /// <summary>
            /// 构造函数
            /// </summary>
            public ToolboxItemControl(string text)
            {
                this.ItemText = text;
                this.Size = new System.Drawing.Size(140, 32); // 缩小控件大小
                this.Margin = new Padding(2); // 保持紧凑
                this.BackColor = System.Drawing.Color.FromArgb(245, 245, 245);
                this.BorderStyle = BorderStyle.None;
                this.Cursor = Cursors.Hand;
                this.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                
                // 添加事件处理
                this.MouseDown += ToolboxItemControl_MouseDown;
                this.MouseEnter += ToolboxItemControl_MouseEnter;
                this.MouseLeave += ToolboxItemControl_MouseLeave;
                this.Paint += ToolboxItemControl_Paint;
                this.ParentChanged += ToolboxItemControl_ParentChanged;
            }
            
            /// <summary>
            /// 父容器改变事件
            /// </summary>
            private void ToolboxItemControl_ParentChanged(object sender, EventArgs e)
            {
                // 设置控件宽度为父容器可用宽度
                if (this.Parent != null)
                {
                    UpdateWidth();
                    this.Parent.SizeChanged += Parent_SizeChanged;
                }
            }
            
            /// <summary>
            /// 父容器大小改变事件
            /// </summary>
            private void Parent_SizeChanged(object sender, EventArgs e)
            {
                UpdateWidth();
            }
            
            /// <summary>
            /// 更新控件宽度
            /// </summary>
            private void UpdateWidth()
            {
                if (this.Parent != null)
                {
                    int availableWidth = this.Parent.ClientSize.Width - 10;
                    if (availableWidth > 0)
                    {
                        this.Width = availableWidth;
                    }
                }
            }
            
            /// <summary>
            /// 鼠标按下事件
            /// </summary>
            private void ToolboxItemControl_MouseDown(object sender, MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left && ItemDrag != null)
                {
                    ItemDrag(this, EventArgs.Empty);
                }
            }
            
            /// <summary>
            /// 鼠标进入事件
            /// </summary>
            private void ToolboxItemControl_MouseEnter(object sender, EventArgs e)
            {
                isHovered = true;
                this.Invalidate(); // 触发重绘
            }
            
            /// <summary>
            /// 鼠标离开事件
            /// </summary>
            private void ToolboxItemControl_MouseLeave(object sender, EventArgs e)
            {
                isHovered = false;
                this.Invalidate(); // 触发重绘
            }
            
            /// <summary>
            /// 设置选中状态
            /// </summary>
            public void SetSelected(bool selected)
            {
                isSelected = selected;
                this.Invalidate();
            }
            
            /// <summary>
            /// 绘制控件
            /// </summary>
            private void ToolboxItemControl_Paint(object sender, PaintEventArgs e)
            {
                System.Drawing.Graphics g = e.Graphics;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                
                // 绘制背景
                System.Drawing.Color backgroundColor = isHovered ? System.Drawing.Color.FromArgb(220, 235, 255) : 
                                                          isSelected ? System.Drawing.Color.FromArgb(180, 210, 255) : 
                                                          System.Drawing.Color.FromArgb(245, 245, 245);
                g.FillRectangle(new System.Drawing.SolidBrush(backgroundColor), this.ClientRectangle);
                
                // 绘制边框
                using (System.Drawing.Pen borderPen = new System.Drawing.Pen(
                    isSelected ? System.Drawing.Color.FromArgb(0, 102, 204) : 
                    isHovered ? System.Drawing.Color.FromArgb(100, 150, 255) : 
                    System.Drawing.Color.FromArgb(220, 220, 220), 1f))
                {
                    g.DrawRectangle(borderPen, 0, 0, this.Width - 1, this.Height - 1);
                }
                
                // 左侧添加选中指示
                if (isSelected)
                {
                    using (System.Drawing.SolidBrush indicator = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(0, 102, 204)))
                    {
                        g.FillRectangle(indicator, 0, 0, 4, this.Height);
                    }
                }
                
                // 绘制文本
                System.Drawing.Color textColor = isSelected ? System.Drawing.Color.FromArgb(0, 102, 204) : 
                                                 System.Drawing.Color.FromArgb(64, 64, 64);
                using (System.Drawing.Font font = new System.Drawing.Font("微软雅黑", 9, System.Drawing.FontStyle.Regular))
                {
                    System.Drawing.StringFormat sf = new System.Drawing.StringFormat();
                    sf.Alignment = System.Drawing.StringAlignment.Near;
                    sf.LineAlignment = System.Drawing.StringAlignment.Center;
                    
                    // 左侧留出10像素边距
                    g.DrawString(ItemText, font, 
                                 new System.Drawing.SolidBrush(textColor), 
                                 new System.Drawing.Rectangle(10, 0, this.Width - 10, this.Height), 
                                 sf);
                }
            }
        }

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btnNewLabel;
        private System.Windows.Forms.ToolStripButton btnRenameLabel;
        private System.Windows.Forms.ToolStripButton btnExport;
        private System.Windows.Forms.ToolStripButton btnImport;
        private System.Windows.Forms.ToolStripButton btnSave;
        private System.Windows.Forms.ToolStripButton btnCancel;
        private System.Windows.Forms.ToolStripButton btnExit;
        private System.Windows.Forms.ToolStripMenuItem 显示网格ToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private System.Windows.Forms.Panel toolboxPanel;
        private System.Windows.Forms.Label toolboxHeaderLabel;
        private System.Windows.Forms.ListView toolboxListView;
        private System.Windows.Forms.Panel designPanel;
        private System.Windows.Forms.Label designHeaderLabel;
        private System.Windows.Forms.Panel rulerPanel;
        private System.Windows.Forms.Panel designAreaPanel;
        private System.Windows.Forms.Panel propertyPanel;
        private System.Windows.Forms.Label propertyHeaderLabel;
        private System.Windows.Forms.PropertyGrid propertyGrid;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.OpenFileDialog openBackgroundImageDialog;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel statusStripStatusLabel;
        private System.Windows.Forms.ToolStripStatusLabel statusStripPathLabel;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btnNewLabel = new System.Windows.Forms.ToolStripButton();
            this.btnRenameLabel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnExport = new System.Windows.Forms.ToolStripButton();
            this.btnImport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSave = new System.Windows.Forms.ToolStripButton();
            this.btnCancel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnPrintPreview = new System.Windows.Forms.ToolStripButton();
            this.btnExit = new System.Windows.Forms.ToolStripButton();
            this.显示网格ToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.toolboxPanel = new System.Windows.Forms.Panel();
            this.toolboxListView = new System.Windows.Forms.ListView();
            this.toolboxHeaderLabel = new System.Windows.Forms.Label();
            this.designPanel = new System.Windows.Forms.Panel();
            this.rulerPanel = new System.Windows.Forms.Panel();
            this.designAreaPanel = new System.Windows.Forms.Panel();
            this.designHeaderLabel = new System.Windows.Forms.Label();
            this.propertyPanel = new System.Windows.Forms.Panel();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.propertyHeaderLabel = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.openBackgroundImageDialog = new System.Windows.Forms.OpenFileDialog();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusStripStatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStripPathLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.toolboxPanel.SuspendLayout();
            this.designPanel.SuspendLayout();
            this.rulerPanel.SuspendLayout();
            this.propertyPanel.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();

            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.Color.FromArgb(220, 220, 220);
            this.toolStrip1.Font = new System.Drawing.Font("Microsoft YaHei UI", 9F);
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNewLabel,
            this.btnRenameLabel,
            this.toolStripSeparator1,
            this.btnExport,
            this.btnImport,
            this.toolStripSeparator2,
            this.btnSave,
            this.btnCancel,
            this.toolStripSeparator3,
            this.btnPrintPreview,
            this.显示网格ToolStripMenuItem,
            this.btnExit});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Padding = new System.Windows.Forms.Padding(10, 5, 10, 5);
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.toolStrip1.Size = new System.Drawing.Size(1008, 46);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // btnNewLabel
            // 
            this.btnNewLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnNewLabel.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.btnNewLabel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnNewLabel.Margin = new System.Windows.Forms.Padding(5, 1, 5, 1);
            this.btnNewLabel.Name = "btnNewLabel";
            this.btnNewLabel.Size = new System.Drawing.Size(105, 34);
            this.btnNewLabel.Text = "新建标签";
            this.btnNewLabel.Click += new System.EventHandler(this.新建标签ToolStripMenuItem_Click);
            
            // 
            // btnRenameLabel
            // 
            this.btnRenameLabel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnRenameLabel.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.btnRenameLabel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnRenameLabel.Margin = new System.Windows.Forms.Padding(5, 1, 5, 1);
            this.btnRenameLabel.Name = "btnRenameLabel";
            this.btnRenameLabel.Size = new System.Drawing.Size(149, 34);
            this.btnRenameLabel.Text = "修改标签名称";
            this.btnRenameLabel.Click += new System.EventHandler(this.修改标签名称ToolStripMenuItem_Click);
            
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 36);
            // 
            // btnExport
            // 
            this.btnExport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnExport.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.btnExport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExport.Margin = new System.Windows.Forms.Padding(5, 1, 5, 1);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(61, 34);
            this.btnExport.Text = "导出";
            this.btnExport.Click += new System.EventHandler(this.导出ToolStripMenuItem_Click);
            
            // 
            // btnImport
            // 
            this.btnImport.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnImport.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.btnImport.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnImport.Margin = new System.Windows.Forms.Padding(5, 1, 5, 1);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(61, 34);
            this.btnImport.Text = "导入";
            this.btnImport.Click += new System.EventHandler(this.导入ToolStripMenuItem_Click);
            
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 36);
            // 
            // btnSave
            // 
            this.btnSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnSave.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.btnSave.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnSave.Margin = new System.Windows.Forms.Padding(5, 1, 5, 1);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(61, 34);
            this.btnSave.Text = "保存";
            this.btnSave.Click += new System.EventHandler(this.保存标签ToolStripMenuItem_Click);
            
            // 
            // btnCancel
            // 
            this.btnCancel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnCancel.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.btnCancel.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnCancel.Margin = new System.Windows.Forms.Padding(5, 1, 5, 1);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(61, 34);
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.取消ToolStripMenuItem_Click);
            
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(6, 36);
            // 
            // btnPrintPreview
            // 
            this.btnPrintPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnPrintPreview.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.btnPrintPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnPrintPreview.Margin = new System.Windows.Forms.Padding(5, 1, 5, 1);
            this.btnPrintPreview.Name = "btnPrintPreview";
            this.btnPrintPreview.Size = new System.Drawing.Size(105, 34);
            this.btnPrintPreview.Text = "打印预览";
            this.btnPrintPreview.Click += new System.EventHandler(this.btnPrintPreview_Click);
            
            // 
            // btnExit
            // 
            this.btnExit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.btnExit.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.btnExit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btnExit.Margin = new System.Windows.Forms.Padding(5, 1, 5, 1);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(61, 34);
            this.btnExit.Text = "退出";
            this.btnExit.Click += new System.EventHandler(this.退出ToolStripMenuItem_Click);
            // 
            // 显示网格ToolStripMenuItem
            // 
            this.显示网格ToolStripMenuItem.CheckOnClick = true;
            this.显示网格ToolStripMenuItem.Font = new System.Drawing.Font("微软雅黑", 13F);
            this.显示网格ToolStripMenuItem.Name = "显示网格ToolStripMenuItem";
            this.显示网格ToolStripMenuItem.Text = "显示网格";
            this.显示网格ToolStripMenuItem.Click += new System.EventHandler(this.显示网格ToolStripMenuItem_Click);
            
            // 
            // statusStrip1
            // 
            this.statusStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusStripStatusLabel,
            this.statusStripPathLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 569);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 16, 0);
            this.statusStrip1.Size = new System.Drawing.Size(1008, 31);
            this.statusStrip1.TabIndex = 4;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // statusStripStatusLabel
            // 
            this.statusStripStatusLabel.Font = new System.Drawing.Font("Microsoft YaHei UI", 11F);
            this.statusStripStatusLabel.Name = "statusStripStatusLabel";
            this.statusStripStatusLabel.Size = new System.Drawing.Size(50, 25);
            this.statusStripStatusLabel.Spring = true;
            this.statusStripStatusLabel.Text = "就绪";
            this.statusStripStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusStripPathLabel
            // 
            this.statusStripPathLabel.Font = new System.Drawing.Font("Microsoft YaHei UI", 11F);
            this.statusStripPathLabel.Name = "statusStripPathLabel";
            this.statusStripPathLabel.Size = new System.Drawing.Size(120, 25);
            this.statusStripPathLabel.Text = "未选择文件";
            this.statusStripPathLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 46);
            this.splitContainer1.Name = "splitContainer1";
            
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
            
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.propertyPanel);
            this.splitContainer1.Size = new System.Drawing.Size(1008, 523);
            this.splitContainer1.SplitterDistance = 660;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 2;
            
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.toolboxPanel);
            
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.designPanel);
            this.splitContainer2.Size = new System.Drawing.Size(660, 523);
            this.splitContainer2.SplitterDistance = 150;
            this.splitContainer2.SplitterWidth = 5;
            this.splitContainer2.TabIndex = 0;
            
            // 
            // toolboxPanel
            // 
            this.toolboxPanel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.toolboxPanel.Controls.Add(this.toolboxListView);
            this.toolboxPanel.Controls.Add(this.toolboxHeaderLabel);
            this.toolboxPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolboxPanel.Location = new System.Drawing.Point(0, 0);
            this.toolboxPanel.Name = "toolboxPanel";
            this.toolboxPanel.Padding = new System.Windows.Forms.Padding(2);
            this.toolboxPanel.Size = new System.Drawing.Size(150, 523);
            this.toolboxPanel.TabIndex = 0;
            
            // 
            // toolboxListView
            // 
            this.toolboxListView.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.toolboxListView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolboxListView.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.toolboxListView.HideSelection = false;
            this.toolboxListView.Location = new System.Drawing.Point(2, 37);

            this.toolboxListView.Name = "toolboxListView";
            this.toolboxListView.Size = new System.Drawing.Size(146, 484);
            this.toolboxListView.TabIndex = 0;
            this.toolboxListView.UseCompatibleStateImageBehavior = false;
            this.toolboxListView.View = System.Windows.Forms.View.List;
            
            // 
            // toolboxHeaderLabel
            // 
            this.toolboxHeaderLabel.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.toolboxHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.toolboxHeaderLabel.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.toolboxHeaderLabel.Location = new System.Drawing.Point(2, 2);
            this.toolboxHeaderLabel.Margin = new System.Windows.Forms.Padding(0);
            this.toolboxHeaderLabel.Name = "toolboxHeaderLabel";
            this.toolboxHeaderLabel.Size = new System.Drawing.Size(146, 35);
            this.toolboxHeaderLabel.TabIndex = 1;
            this.toolboxHeaderLabel.Text = "  数据项";
            this.toolboxHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            
            // 
            // designPanel
            // 
            this.designPanel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.designPanel.Controls.Add(this.rulerPanel);
            this.designPanel.Controls.Add(this.designHeaderLabel);
            this.designPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.designPanel.Location = new System.Drawing.Point(0, 0);
            this.designPanel.Name = "designPanel";

            this.designPanel.Padding = new System.Windows.Forms.Padding(2);
            this.designPanel.Size = new System.Drawing.Size(505, 523);
            this.designPanel.TabIndex = 0;
            
            // 
            // rulerPanel
            // 
            this.rulerPanel.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.rulerPanel.Controls.Add(this.designAreaPanel);
            this.rulerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rulerPanel.Location = new System.Drawing.Point(2, 37);
            this.rulerPanel.Name = "rulerPanel";
            
            this.rulerPanel.Size = new System.Drawing.Size(501, 484);
            this.rulerPanel.TabIndex = 0;
            
            // 
            // designAreaPanel
            // 
            this.designAreaPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.designAreaPanel.AutoScroll = true;
            this.designAreaPanel.BackColor = System.Drawing.Color.FromArgb(220, 220, 220);

            this.designAreaPanel.Location = new System.Drawing.Point(20, 18);
            this.designAreaPanel.Name = "designAreaPanel";
            this.designAreaPanel.Size = new System.Drawing.Size(461, 448);
            this.designAreaPanel.TabIndex = 2; // 先工具栏后设计区域

            // 
            // designHeaderLabel
            // 
            this.designHeaderLabel.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.designHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.designHeaderLabel.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.designHeaderLabel.Location = new System.Drawing.Point(2, 2);
            this.designHeaderLabel.Margin = new System.Windows.Forms.Padding(0);
            this.designHeaderLabel.Name = "designHeaderLabel";

            this.designHeaderLabel.Size = new System.Drawing.Size(501, 35);
            this.designHeaderLabel.TabIndex = 1;
            this.designHeaderLabel.Text = "  标签设计";
            this.designHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            
            // 
            // propertyPanel
            // 
            this.propertyPanel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.propertyPanel.Controls.Add(this.propertyGrid);
            this.propertyPanel.Controls.Add(this.propertyHeaderLabel);
            this.propertyPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyPanel.Location = new System.Drawing.Point(0, 0);
            this.propertyPanel.Name = "propertyPanel";
            this.propertyPanel.Padding = new System.Windows.Forms.Padding(2);
            this.propertyPanel.Size = new System.Drawing.Size(343, 523);
            this.propertyPanel.TabIndex = 0;
            
            // 
            // propertyGrid
            // 
            this.propertyGrid.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            this.propertyGrid.CategoryForeColor = System.Drawing.Color.FromArgb(0, 70, 127);
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Font = new System.Drawing.Font("微软雅黑", 10.5F);
            this.propertyGrid.HelpBackColor = System.Drawing.Color.FromArgb(245, 245, 245);
            this.propertyGrid.LineColor = System.Drawing.Color.FromArgb(180, 180, 180);
            this.propertyGrid.Location = new System.Drawing.Point(2, 42);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(339, 479);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.ViewBackColor = System.Drawing.Color.White;
            
            // 
            // propertyHeaderLabel
            // 
            this.propertyHeaderLabel.BackColor = System.Drawing.Color.FromArgb(200, 200, 200);
            this.propertyHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.propertyHeaderLabel.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.propertyHeaderLabel.Location = new System.Drawing.Point(2, 2);
            this.propertyHeaderLabel.Margin = new System.Windows.Forms.Padding(0);
            this.propertyHeaderLabel.Name = "propertyHeaderLabel";
            this.propertyHeaderLabel.Size = new System.Drawing.Size(339, 40);
            this.propertyHeaderLabel.TabIndex = 1;
            this.propertyHeaderLabel.Text = "  标签元素属性";
            this.propertyHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "文本文件 (*.txt)|*.txt|所有文件 (*.*)|*.*";
            this.openFileDialog1.InitialDirectory = "";
            this.openFileDialog1.Title = "打开标签文件";
            
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "txt";
            this.saveFileDialog1.Filter = "文本文件 (*.txt)|*.txt|所有文件 (*.*)|*.*";
            this.saveFileDialog1.InitialDirectory = "";
            this.saveFileDialog1.Title = "保存标签文件";
            
            // 
            // openBackgroundImageDialog
            // 
            this.openBackgroundImageDialog.Filter = "Image Files|*.bmp;*.jpg;*.jpeg;*.png;*.gif|All Files|*.*";
            this.openBackgroundImageDialog.Title = "导入背景图片";
            
            // 
            // LabelDesignForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1008, 600);
            this.ControlBox = false;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Name = "LabelDesignForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "标签设计器";
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this.toolboxPanel.ResumeLayout(false);
            this.designPanel.ResumeLayout(false);
            this.rulerPanel.ResumeLayout(false);
            this.propertyPanel.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
