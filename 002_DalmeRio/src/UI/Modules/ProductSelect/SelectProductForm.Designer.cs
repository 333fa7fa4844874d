using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using DalmeRio.BLL.Services;
using DalmeRio.Common.Models;

namespace DalmeRio.UI.Modules.ProductSelect
{
    public partial class SelectProductForm
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbMode = new System.Windows.Forms.ComboBox();
            this.tvCategories = new System.Windows.Forms.TreeView();
            this.panelFill_top = new System.Windows.Forms.Panel();
            this.lblPageInfo = new System.Windows.Forms.Label();
            this.btnNextPage = new System.Windows.Forms.Button();
            this.btnPrevPage = new System.Windows.Forms.Button();
            this.lblRecordCount = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnSearch = new System.Windows.Forms.Button();
            this.txtKeyword = new System.Windows.Forms.TextBox();
            this.cmbCondition = new System.Windows.Forms.ComboBox();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.dgvProducts = new System.Windows.Forms.DataGridView();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.panelLeft_fill = new System.Windows.Forms.Panel();
            this.panelLeft_top = new System.Windows.Forms.Panel();
            this.panelFill = new System.Windows.Forms.Panel();
            this.panelFill_fill = new System.Windows.Forms.Panel();
            this.panelFill_bottom = new System.Windows.Forms.Panel();
            this.panelFill_top.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvProducts)).BeginInit();
            this.panelLeft.SuspendLayout();
            this.panelLeft_fill.SuspendLayout();
            this.panelLeft_top.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.panelFill_fill.SuspendLayout();
            this.panelFill_bottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // cmbMode
            // 
            this.cmbMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbMode.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.cmbMode.FormattingEnabled = true;
            this.cmbMode.Items.AddRange(new object[] {
            "(1).类别",
            "(2).厂商"});
            this.cmbMode.Location = new System.Drawing.Point(13, 8);
            this.cmbMode.Margin = new System.Windows.Forms.Padding(4);
            this.cmbMode.Name = "cmbMode";
            this.cmbMode.Size = new System.Drawing.Size(250, 35);
            this.cmbMode.TabIndex = 1;
            this.cmbMode.SelectedIndexChanged += new System.EventHandler(this.cmbMode_SelectedIndexChanged);
            // 
            // tvCategories
            // 
            this.tvCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvCategories.Font = new System.Drawing.Font("微软雅黑", 11F);
            this.tvCategories.Location = new System.Drawing.Point(5, 5);
            this.tvCategories.Margin = new System.Windows.Forms.Padding(4);
            this.tvCategories.Name = "tvCategories";
            this.tvCategories.Size = new System.Drawing.Size(272, 594);
            this.tvCategories.TabIndex = 0;
            this.tvCategories.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvCategories_NodeMouseClick);
            // 
            // panelFill_top
            // 
            this.panelFill_top.Controls.Add(this.btnCancel);
            this.panelFill_top.Controls.Add(this.btnOK);
            this.panelFill_top.Controls.Add(this.btnSearch);
            this.panelFill_top.Controls.Add(this.txtKeyword);
            this.panelFill_top.Controls.Add(this.cmbCondition);
            this.panelFill_top.Controls.Add(this.chkSelectAll);
            this.panelFill_top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelFill_top.Location = new System.Drawing.Point(0, 0);
            this.panelFill_top.Margin = new System.Windows.Forms.Padding(4);
            this.panelFill_top.Name = "panelFill_top";
            this.panelFill_top.Size = new System.Drawing.Size(1200, 50);
            this.panelFill_top.TabIndex = 1;
            // 
            // lblPageInfo
            // 
            this.lblPageInfo.AutoSize = true;
            this.lblPageInfo.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.lblPageInfo.Location = new System.Drawing.Point(294, 16);
            this.lblPageInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblPageInfo.Name = "lblPageInfo";
            this.lblPageInfo.Size = new System.Drawing.Size(105, 27);
            this.lblPageInfo.TabIndex = 9;
            this.lblPageInfo.Text = "页码：1/1";
            // 
            // btnNextPage
            // 
            this.btnNextPage.AutoSize = true;
            this.btnNextPage.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.btnNextPage.Location = new System.Drawing.Point(198, 9);
            this.btnNextPage.Margin = new System.Windows.Forms.Padding(4);
            this.btnNextPage.Name = "btnNextPage";
            this.btnNextPage.Size = new System.Drawing.Size(82, 40);
            this.btnNextPage.TabIndex = 8;
            this.btnNextPage.Text = "下一页";
            this.btnNextPage.UseVisualStyleBackColor = true;
            this.btnNextPage.Click += new System.EventHandler(this.btnNextPage_Click);
            // 
            // btnPrevPage
            // 
            this.btnPrevPage.AutoSize = true;
            this.btnPrevPage.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.btnPrevPage.Location = new System.Drawing.Point(104, 9);
            this.btnPrevPage.Margin = new System.Windows.Forms.Padding(4);
            this.btnPrevPage.Name = "btnPrevPage";
            this.btnPrevPage.Size = new System.Drawing.Size(82, 40);
            this.btnPrevPage.TabIndex = 7;
            this.btnPrevPage.Text = "上一页";
            this.btnPrevPage.UseVisualStyleBackColor = true;
            this.btnPrevPage.Click += new System.EventHandler(this.btnPrevPage_Click);
            // 
            // lblRecordCount
            // 
            this.lblRecordCount.AutoSize = true;
            this.lblRecordCount.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.lblRecordCount.Location = new System.Drawing.Point(10, 17);
            this.lblRecordCount.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblRecordCount.Name = "lblRecordCount";
            this.lblRecordCount.Size = new System.Drawing.Size(78, 27);
            this.lblRecordCount.TabIndex = 6;
            this.lblRecordCount.Text = "记录(0)";
            // 
            // btnCancel
            // 
            this.btnCancel.AutoSize = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.btnCancel.Location = new System.Drawing.Point(545, 7);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(67, 40);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AutoSize = true;
            this.btnOK.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.btnOK.Location = new System.Drawing.Point(470, 7);
            this.btnOK.Margin = new System.Windows.Forms.Padding(4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(67, 40);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnSearch
            // 
            this.btnSearch.AutoSize = true;
            this.btnSearch.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.btnSearch.Location = new System.Drawing.Point(395, 7);
            this.btnSearch.Margin = new System.Windows.Forms.Padding(4);
            this.btnSearch.Name = "btnSearch";
            this.btnSearch.Size = new System.Drawing.Size(67, 40);
            this.btnSearch.TabIndex = 3;
            this.btnSearch.Text = "查询";
            this.btnSearch.UseVisualStyleBackColor = true;
            this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
            // 
            // txtKeyword
            // 
            this.txtKeyword.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.txtKeyword.Location = new System.Drawing.Point(225, 9);
            this.txtKeyword.Margin = new System.Windows.Forms.Padding(4);
            this.txtKeyword.Name = "txtKeyword";
            this.txtKeyword.Size = new System.Drawing.Size(161, 34);
            this.txtKeyword.TabIndex = 2;
            // 
            // cmbCondition
            // 
            this.cmbCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCondition.Font = new System.Drawing.Font("微软雅黑", 12F);
            this.cmbCondition.FormattingEnabled = true;
            this.cmbCondition.Location = new System.Drawing.Point(91, 9);
            this.cmbCondition.Margin = new System.Windows.Forms.Padding(4);
            this.cmbCondition.Name = "cmbCondition";
            this.cmbCondition.Size = new System.Drawing.Size(124, 35);
            this.cmbCondition.TabIndex = 1;
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.chkSelectAll.Location = new System.Drawing.Point(14, 12);
            this.chkSelectAll.Margin = new System.Windows.Forms.Padding(4);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(74, 31);
            this.chkSelectAll.TabIndex = 0;
            this.chkSelectAll.Text = "全选";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // dgvProducts
            // 
            this.dgvProducts.AllowUserToAddRows = false;
            this.dgvProducts.AllowUserToDeleteRows = false;
            this.dgvProducts.ColumnHeadersHeight = 36;
            this.dgvProducts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvProducts.Location = new System.Drawing.Point(5, 5);
            this.dgvProducts.Margin = new System.Windows.Forms.Padding(4);
            this.dgvProducts.Name = "dgvProducts";
            this.dgvProducts.ReadOnly = true;
            this.dgvProducts.RowHeadersWidth = 24;
            this.dgvProducts.RowTemplate.Height = 36;
            this.dgvProducts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvProducts.Size = new System.Drawing.Size(1190, 539);
            this.dgvProducts.TabIndex = 0;
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.panelLeft_fill);
            this.panelLeft.Controls.Add(this.panelLeft_top);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(282, 654);
            this.panelLeft.TabIndex = 1;
            // 
            // panelLeft_fill
            // 
            this.panelLeft_fill.Controls.Add(this.tvCategories);
            this.panelLeft_fill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLeft_fill.Location = new System.Drawing.Point(0, 50);
            this.panelLeft_fill.Name = "panelLeft_fill";
            this.panelLeft_fill.Padding = new System.Windows.Forms.Padding(5);
            this.panelLeft_fill.Size = new System.Drawing.Size(282, 604);
            this.panelLeft_fill.TabIndex = 2;
            // 
            // panelLeft_top
            // 
            this.panelLeft_top.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLeft_top.Controls.Add(this.cmbMode);
            this.panelLeft_top.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelLeft_top.Location = new System.Drawing.Point(0, 0);
            this.panelLeft_top.Name = "panelLeft_top";
            this.panelLeft_top.Size = new System.Drawing.Size(282, 50);
            this.panelLeft_top.TabIndex = 2;
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.panelFill_fill);
            this.panelFill.Controls.Add(this.panelFill_bottom);
            this.panelFill.Controls.Add(this.panelFill_top);
            this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFill.Location = new System.Drawing.Point(282, 0);
            this.panelFill.Name = "panelFill";
            this.panelFill.Size = new System.Drawing.Size(1200, 654);
            this.panelFill.TabIndex = 2;
            // 
            // panelFill_fill
            // 
            this.panelFill_fill.Controls.Add(this.dgvProducts);
            this.panelFill_fill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFill_fill.Location = new System.Drawing.Point(0, 50);
            this.panelFill_fill.Name = "panelFill_fill";
            this.panelFill_fill.Padding = new System.Windows.Forms.Padding(5);
            this.panelFill_fill.Size = new System.Drawing.Size(1200, 549);
            this.panelFill_fill.TabIndex = 2;
            // 
            // panelFill_bottom
            // 
            this.panelFill_bottom.Controls.Add(this.lblPageInfo);
            this.panelFill_bottom.Controls.Add(this.lblRecordCount);
            this.panelFill_bottom.Controls.Add(this.btnNextPage);
            this.panelFill_bottom.Controls.Add(this.btnPrevPage);
            this.panelFill_bottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelFill_bottom.Location = new System.Drawing.Point(0, 599);
            this.panelFill_bottom.Name = "panelFill_bottom";
            this.panelFill_bottom.Size = new System.Drawing.Size(1200, 55);
            this.panelFill_bottom.TabIndex = 3;
            // 
            // SelectProductForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(1482, 654);
            this.Controls.Add(this.panelFill);
            this.Controls.Add(this.panelLeft);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SelectProductForm";
            this.Text = "选择商品信息";
            this.ControlBox = false; // 禁用系统控制按钮
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.panelFill_top.ResumeLayout(false);
            this.panelFill_top.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvProducts)).EndInit();
            this.panelLeft.ResumeLayout(false);
            this.panelLeft_fill.ResumeLayout(false);
            this.panelLeft_top.ResumeLayout(false);
            this.panelFill.ResumeLayout(false);
            this.panelFill_fill.ResumeLayout(false);
            this.panelFill_bottom.ResumeLayout(false);
            this.panelFill_bottom.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        // UI控件
        private ComboBox cmbMode;
        private TreeView tvCategories;
        private Panel panelFill_top;
        private Label lblRecordCount;
        private Button btnCancel;
        private Button btnOK;
        private Button btnSearch;
        private TextBox txtKeyword;
        private ComboBox cmbCondition;
        private CheckBox chkSelectAll;
        private DataGridView dgvProducts;
        private Panel panelLeft;
        private Panel panelLeft_fill;
        private Panel panelLeft_top;
        private Panel panelFill;
        private Panel panelFill_fill;
        private Button btnPrevPage;
        private Button btnNextPage;
        private Label lblPageInfo;
        private Panel panelFill_bottom;
    }
}
