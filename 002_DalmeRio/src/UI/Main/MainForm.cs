/*
 * Keeps a working list of products for label printing. A code typed into the box, or picked in the
 * selection dialog, is looked up through FoodInfoService and added once to the in-memory
 * productList and once as a grid row whose quantity starts at 1; a code already listed instead
 * offers to raise that row's quantity. The list and the grid are two stores kept in step by the
 * add, delete and clear paths and matched by foodno, with quantities held only in the grid cells.
 * Printing expands each listed product into as many copies as its grid quantity and opens
 * PrintPreviewForm with them. A summary label under the grid is rebuilt after every change to rows
 * or quantities.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Newtonsoft.Json;
using DalmeRio.BLL.Services;
using DalmeRio.Common.Models;
using DalmeRio.UI.Modules.LabelDesign;
using DalmeRio.UI.Modules.PrintPreview;
using DalmeRio.UI.Modules.ProductSelect;
using DalmeRio.Common.Helpers;

namespace DalmeRio.UI.Main
{
    /// <summary>
    /// The form holds no product data beyond productList and the grid, and both lookup handlers
    /// create a new FoodInfoService for each code they query.
    /// </summary>
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnLabelDesign;
        private Button btnExit;
        /// <summary>
        /// Handlers address cells by the column names given in InitializeDataGridView, such as
        /// foodno and quantity, so renaming a column there breaks every lookup here.
        /// </summary>
        private DataGridView dgvProducts;
        private Button btnPrintLabel;
        private Label label2;
        private TextBox txtProductNo;
        private Button btnQuery;
        private Button btnSelectProduct;
        private Panel panelTop_Fill;
        private Panel panelTop;
        private Panel panelTop_Right;
        private Panel panelFill;
        private TableLayoutPanel tableLayoutPanelProducts;
        /// <summary>
        /// Bottom cell of the layout table, 50 px tall, whose only child is the summary label that
        /// UpdateTotalRow replaces.
        /// </summary>
        private Panel panelTotalRow;
        
        // 商品列表
        private List<PintFood> productList = new List<PintFood>();

        /// <summary>
        /// InitializeComponent must run first because InitializeDataGridView dereferences
        /// dgvProducts, which exists only after the designer code creates it; the later call also
        /// overrides designer settings such as the header height mode and the row header width.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
            this.WindowState = FormWindowState.Maximized;
            InitializeDataGridView();
        }

        // 初始化DataGridView
        private void InitializeDataGridView()
        {
            // 清除所有列
            dgvProducts.Columns.Clear();
            
            // 添加列
            dgvProducts.Columns.Add("foodno", "商品编号");
            // The order of these Add calls fixes the positional order both Rows.Add calls rely on:
            // foodno, itemno, foodsubName, foodname, unit, three prices, category, supplier and
            // finally quantity.
            dgvProducts.Columns.Add("itemno", "店内码");
            dgvProducts.Columns.Add("foodsubName", "商品简称");
            dgvProducts.Columns.Add("foodname", "商品名称");
            dgvProducts.Columns.Add("unitname", "单位");
            dgvProducts.Columns.Add("saleprice1", "售价");
            dgvProducts.Columns.Add("MemberPrice", "会员价");
            dgvProducts.Columns.Add("batchPrice", "批发价");
            dgvProducts.Columns.Add("catname", "商品类别");
            dgvProducts.Columns.Add("supname", "厂商");
            dgvProducts.Columns.Add("quantity", "数量");
            
            // 设置列宽和字体 - 根据表格宽度自动调整大小
            dgvProducts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            
            // 设置数量列宽度固定，不随表格调整
            dgvProducts.Columns["quantity"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            // In Fill mode quantity keeps its 60 px and the other ten columns split the rest by
            // FillWeight, which sums to 99; with 990 px left, foodname (20) gets about 200 px and
            // unitname (5) about 50 px.
            dgvProducts.Columns["quantity"].Width = 60; // 固定宽度
            
            // 设置其他列的权重，使它们按比例分配剩余宽度
            dgvProducts.Columns["foodno"].FillWeight = 10;
            dgvProducts.Columns["itemno"].FillWeight = 10;
            dgvProducts.Columns["foodsubName"].FillWeight = 10;
            dgvProducts.Columns["foodname"].FillWeight = 20;
            dgvProducts.Columns["unitname"].FillWeight = 5;
            dgvProducts.Columns["saleprice1"].FillWeight = 8;
            dgvProducts.Columns["MemberPrice"].FillWeight = 8;
            dgvProducts.Columns["batchPrice"].FillWeight = 8;
            dgvProducts.Columns["catname"].FillWeight = 10;
            dgvProducts.Columns["supname"].FillWeight = 10;
            
            // 设置所有列不可编辑，除了数量列
            foreach (DataGridViewColumn column in dgvProducts.Columns)
            {
                // Every column is locked first so the next step can reopen only quantity; with
                // EditOnEnter, this stops clicks on other cells from starting an edit.
                column.ReadOnly = true;
            }
            
            // 设置数量列可编辑
            dgvProducts.Columns["quantity"].ReadOnly = false;
            // Bold blue text marks quantity as the one cell the user can change.
            dgvProducts.Columns["quantity"].DefaultCellStyle.Font = new Font("微软雅黑", 11, FontStyle.Bold);
            dgvProducts.Columns["quantity"].DefaultCellStyle.ForeColor = Color.Blue;
            // 数量列表头和内容右对齐
            dgvProducts.Columns["quantity"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["quantity"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            
            // 售价列右对齐并添加货币格式
            dgvProducts.Columns["saleprice1"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["saleprice1"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            // The custom format applies to numeric cell values, so a price of 12.5 renders as
            // ￥12.50; a string value would be shown as it is.
            dgvProducts.Columns["saleprice1"].DefaultCellStyle.Format = "￥0.00";
            
            // 会员价列右对齐并添加货币格式
            dgvProducts.Columns["MemberPrice"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["MemberPrice"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["MemberPrice"].DefaultCellStyle.Format = "￥0.00";
            
            // 批发价列右对齐并添加货币格式
            dgvProducts.Columns["batchPrice"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["batchPrice"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["batchPrice"].DefaultCellStyle.Format = "￥0.00";
            
            // 行头设置
            dgvProducts.RowHeadersWidth = 30; // 缩小行头宽度
            dgvProducts.RowHeadersDefaultCellStyle.Padding = new Padding(0); // 无内边距
            dgvProducts.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing; // 允许调整行头宽度
            
            // 表头设置
            dgvProducts.ColumnHeadersHeight = 36;
            // DisableResizing replaces the designer's AutoSize mode so that the fixed 36 px header
            // height set above is kept.
            dgvProducts.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Visual styles are turned off so the header back colour and font set below take
            // effect.
            dgvProducts.EnableHeadersVisualStyles = false;
            dgvProducts.ColumnHeadersDefaultCellStyle.BackColor = Color.FromArgb(240, 240, 240);
            dgvProducts.ColumnHeadersDefaultCellStyle.Font = new Font("微软雅黑", 11, FontStyle.Bold);
            dgvProducts.ColumnHeadersDefaultCellStyle.ForeColor = Color.Black;
            dgvProducts.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvProducts.ColumnHeadersDefaultCellStyle.Padding = new Padding(4, 0, 0, 0);
            
            // 内容设置
            dgvProducts.DefaultCellStyle.Font = new Font("微软雅黑", 11);
            // Cell padding of 4 on each side, together with the 36 px row template, gives each row
            // its spacing.
            dgvProducts.DefaultCellStyle.Padding = new Padding(4, 4, 4, 4);
            dgvProducts.DefaultCellStyle.BackColor = Color.White;
            
            // 行隔色设置
            dgvProducts.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(250, 250, 250);
            
            // 行高设置
            dgvProducts.RowTemplate.Height = 36;
            dgvProducts.RowTemplate.MinimumHeight = 30;
            // Only a vertical bar is shown, since Fill mode sizes the columns to the grid's width.
            dgvProducts.ScrollBars = ScrollBars.Vertical;
            
            // 设置编辑模式为单击编辑
            dgvProducts.EditMode = DataGridViewEditMode.EditOnEnter;
            
            // 添加右键菜单
            ContextMenuStrip contextMenuStrip = new ContextMenuStrip();
            
            // Both menu actions change productList and the grid together, then refresh the
            // summary.
            ToolStripMenuItem deleteSelectedMenuItem = new ToolStripMenuItem("删除选中");
            deleteSelectedMenuItem.Click += deleteSelectedMenuItem_Click;
            contextMenuStrip.Items.Add(deleteSelectedMenuItem);
            
            ToolStripMenuItem clearAllMenuItem = new ToolStripMenuItem("清空全部");
            clearAllMenuItem.Click += clearAllMenuItem_Click;
            contextMenuStrip.Items.Add(clearAllMenuItem);
            
            dgvProducts.ContextMenuStrip = contextMenuStrip;
            // Makes a right-click select the row under the pointer before the context menu opens,
            // so that delete acts on that row.
            dgvProducts.CellMouseDown += dgvProducts_CellMouseDown;
        }

        // 表格鼠标按下事件
        private void dgvProducts_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A RowIndex of -1 is the header row and is ignored. If the clicked row is already
            // selected, a multi-row selection is kept so delete removes all of it; otherwise the
            // clicked row becomes the only selection.
            if (e.Button == MouseButtons.Right && e.RowIndex >= 0)
            {
                // 右键点击时，如果当前行没有选中，则选中当前行
                if (!dgvProducts.Rows[e.RowIndex].Selected)
                {
                    dgvProducts.ClearSelection();
                    dgvProducts.Rows[e.RowIndex].Selected = true;
                }
            }
        }

        // 删除选中行
        private void deleteSelectedMenuItem_Click(object sender, EventArgs e)
        {
            // Codes are collected before anything is removed. Every productList entry carrying a
            // selected code is dropped, duplicates included. A selected row whose foodno cell is
            // null adds no code, but its grid row is still removed below.
            List<string> productNosToDelete = new List<string>();
            foreach (DataGridViewRow row in dgvProducts.SelectedRows)
            {
                if (!row.IsNewRow && row.Cells["foodno"].Value != null)
                {
                    string foodno = row.Cells["foodno"].Value.ToString();
                    productNosToDelete.Add(foodno);
                }
            }
            
            // 从商品列表中删除
            productList.RemoveAll(p => productNosToDelete.Contains(p.foodno));
            
            // 从表格中删除
            for (int i = dgvProducts.SelectedRows.Count - 1; i >= 0; i--)
            {
                // Walks SelectedRows from the end, because removing a row drops it from the
                // selection; going backwards keeps the entries still to be visited at their
                // positions.
                DataGridViewRow row = dgvProducts.SelectedRows[i];
                dgvProducts.Rows.RemoveAt(row.Index);
            }
            
            // The print button stays enabled only while at least one row is left.
            btnPrintLabel.Enabled = dgvProducts.Rows.Count > 0;
            
            // 更新合计行
            UpdateTotalRow();
        }

        // 清空全部
        private void clearAllMenuItem_Click(object sender, EventArgs e)
        {
            // Both stores are emptied together. Emptying only the list would leave rows that never
            // print. Emptying only the grid would leave entries that find no row and so print once
            // each.
            productList.Clear();
            dgvProducts.Rows.Clear();
            btnPrintLabel.Enabled = false;
            
            // 更新合计行
            UpdateTotalRow();
        }

        // 标签设计
        private void btnLabelDesign_Click(object sender, EventArgs e)
        {
            // Shown modally, so the main form waits until the design window closes.
            LabelDesignForm labelDesignForm = new LabelDesignForm();
            labelDesignForm.ShowDialog();
        }

        // 退出
        private void btnExit_Click(object sender, EventArgs e)
        {
            // ControlBox is off, so there is no title-bar close button; this button and Esc,
            // through CancelButton, close the window.
            this.Close();
        }

        // 查询商品
        private void btnQuery_Click(object sender, EventArgs e)
        {
            try
            {
                // The code is trimmed so surrounding spaces still match. A blank code only prompts
                // and returns, without refocusing the box.
                string productNo = txtProductNo.Text.Trim();
                if (string.IsNullOrEmpty(productNo))
                {
                    MessageBox.Show("请输入商品编号", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // 查询商品
                FoodInfoService foodInfoService = new FoodInfoService();
                // A null result means the code was not found. An exception here goes to the catch
                // below and skips the refocus at the end.
                FoodInfo foodInfo = foodInfoService.GetByFoodNo(productNo);
                if (foodInfo != null)
                {
                    // 检查是否已存在
                    bool exists = false;
                    // Duplicates are judged against productList, not the grid, by exact foodno
                    // equality.
                    foreach (PintFood product in productList)
                    {
                        if (product.foodno == foodInfo.foodno)
                        {
                            exists = true;
                            break;
                        }
                    }

                    // A new product goes into both stores. Null text fields become empty strings
                    // in the cells, while foodno and foodname are written as they come.
                    if (!exists)
                    {
                        // 添加到商品列表
                        PintFood product = PintFood.FromFoodInfo(foodInfo);
                        productList.Add(product);

                        // 添加到表格
                        int rowIndex = dgvProducts.Rows.Add(
                            foodInfo.foodno,
                            foodInfo.itemno ?? "",
                            foodInfo.foodsubName ?? "",
                            foodInfo.foodname,
                            foodInfo.UnitName ?? "",
                            foodInfo.salePrice1,
                            foodInfo.MemberPrice,
                            foodInfo.batchPrice,
                            foodInfo.CatName ?? "",
                            foodInfo.SupName ?? "",
                            1 // 默认数量为1
                        );

                        // Adding any row is enough to allow printing.
                        btnPrintLabel.Enabled = true;
                        
                        // 更新合计行
                        UpdateTotalRow();
                        
                        // 选中当前行
                        dgvProducts.ClearSelection();
                        dgvProducts.Rows[rowIndex].Selected = true;
                        // Scrolling the new row to the top of the view shows the user where it
                        // landed.
                        dgvProducts.FirstDisplayedScrollingRowIndex = rowIndex;
                    }
                    else
                    {
                        // 已存在，询问用户是否追加数量
                        DialogResult result = MessageBox.Show($"【{foodInfo.foodname}】已存在于表格中，是否追加数量？",
                            "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                        // Only Yes changes anything; No leaves both the list and the grid as they
                        // were.
                        if (result == DialogResult.Yes)
                        {
                            // 查找已存在的行
                            DataGridViewRow existingRow = null;
                            foreach (DataGridViewRow row in dgvProducts.Rows)
                            {
                                if (!row.IsNewRow && row.Cells["foodno"].Value != null &&
                                    row.Cells["foodno"].Value.ToString() == foodInfo.foodno)
                                {
                                    existingRow = row;
                                    break;
                                }
                            }

                            // The row is found by comparing each cell's text with foodInfo.foodno;
                            // if no row matches, nothing is changed.
                            if (existingRow != null)
                            {
                                // 增加数量
                                int currentQuantity = 1;
                                if (existingRow.Cells["quantity"].Value != null)
                                {
                                    // TryParse writes 0 when it fails, so an unparsable cell
                                    // becomes 1 after the increment. A null cell keeps the
                                    // starting 1 and becomes 2, and a cell of 3 becomes 4.
                                    int.TryParse(existingRow.Cells["quantity"].Value.ToString(), out currentQuantity);
                                }
                                existingRow.Cells["quantity"].Value = currentQuantity + 1;
                                
                                // 更新合计行
                                UpdateTotalRow();
                                
                                // 选中当前行
                                dgvProducts.ClearSelection();
                                existingRow.Selected = true;
                                dgvProducts.FirstDisplayedScrollingRowIndex = existingRow.Index;
                            }
                        }
                    }
                }
                else
                {
                    MessageBox.Show("未查询到该商品", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }

                // 选中输入框内容并聚焦
                txtProductNo.Focus();
                // Focus plus SelectAll lets the next typed or scanned code overwrite the previous
                // one.
                txtProductNo.SelectAll();
            }
            catch (Exception ex)
            {
                MessageBox.Show("查询失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 打印标签
        private void btnPrintLabel_Click(object sender, EventArgs e)
        {
            try
            {
                // AllowUserToAddRows is off, so Rows.Count counts only product rows.
                if (dgvProducts.Rows.Count == 0)
                {
                    MessageBox.Show("请先查询商品数据", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // 读取INI配置文件中选择的标签文件
                string iniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalmeRio.ini");
                string selectedLabelFile = "";
                DalmeRio.Common.Helpers.IniFileHelper iniHelper = new DalmeRio.Common.Helpers.IniFileHelper(iniPath);
                selectedLabelFile = iniHelper.ReadString("Label", "SelectedLabelFile", "").Trim();

                // 如果标签文件不存在，清空配置
                if (string.IsNullOrEmpty(selectedLabelFile) || !File.Exists(selectedLabelFile))
                {
                    // 清空INI配置中的标签文件记录
                    iniHelper.WriteString("Label", "SelectedLabelFile", "");
                }

                // 检查Labels文件夹是否存在
                string labelsDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels");
                // Printing needs a Labels folder next to the executable that holds at least one
                // .txt file; if either is missing, the method stops with a message.
                if (!Directory.Exists(labelsDir))
                {
                    MessageBox.Show("Labels文件夹不存在，请重新启动软件", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // 获取Labels文件夹中的所有标签文件
                string[] labelFiles = Directory.GetFiles(labelsDir, "*.txt");
                if (labelFiles.Length == 0)
                {
                    MessageBox.Show("Labels文件夹中没有标签文件，请先创建标签", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return;
                }

                // 从表格中获取数据
                List<PintFood> productList = GetProductDataFromGrid();

                // If the expansion produces nothing, no preview opens and no message is shown.
                if (productList.Count > 0)
                {
                    // 启动打印预览窗体
                    PrintPreviewForm printPreviewForm = new PrintPreviewForm(new LabelDesign(), productList, true);
                    printPreviewForm.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("打印失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        // 加载标签设计
        private LabelDesign LoadLabelDesign(string filePath)
        {
            try
            {
                // Shows a message and returns null both for a missing file and for any read or
                // JSON failure, so callers must check the result for null instead of catching.
                if (!File.Exists(filePath))
                {
                    MessageBox.Show("标签设计文件不存在：" + filePath, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                string json = File.ReadAllText(filePath);
                // Newtonsoft fills LabelDesign from the file's JSON by matching property names.
                LabelDesign labelDesign = JsonConvert.DeserializeObject<LabelDesign>(json);
                return labelDesign;
            }
            catch (Exception ex)
            {
                MessageBox.Show("加载标签设计失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        // 从表格获取商品数据（按数量展开，每张标签1个）
        private List<PintFood> GetProductDataFromGrid()
        {
            // Output follows productList order, not grid order, and repeats each product by its
            // quantity; A with 2 and B with 3 gives A, A, B, B, B.
            List<PintFood> productDataList = new List<PintFood>();
            
            foreach (PintFood productData in productList)
            {
                // 从表格中查找对应的行获取数量
                int quantity = 1;
                // Takes the first grid row whose foodno matches. If there is no such row, the
                // default of 1 stands.
                foreach (DataGridViewRow row in dgvProducts.Rows)
                {
                    if (!row.IsNewRow && row.Cells["foodno"].Value != null && row.Cells["foodno"].Value.ToString() == productData.foodno)
                    {
                        if (row.Cells["quantity"].Value != null)
                        {
                            // A failed parse sets 0, and 0 or any negative value is raised to 1,
                            // so every listed product yields at least one label.
                            int.TryParse(row.Cells["quantity"].Value.ToString(), out quantity);
                            if (quantity < 1)
                            {
                                quantity = 1;
                            }
                        }
                        break;
                    }
                }
                
                // 根据数量展开商品数据
                for (int k = 0; k < quantity; k++)
                {
                    // Each copy is a separate PintFood produced by FromFoodInfo from the stored
                    // entry.
                    PintFood currentProductData = PintFood.FromFoodInfo(productData);
                    productDataList.Add(currentProductData);
                }
            }
            
            return productDataList;
        }

        // 匹配商品数据到标签
        private LabelDesign MatchProductDataToLabel(LabelDesign labelDesign, Dictionary<string, object> productData)
        {
            // Returns a new LabelDesign and leaves the template unchanged. If anything inside
            // throws, it shows a message and returns null.
            try
            {
                // 创建副本以避免修改原始模板
                LabelDesign matchedLabel = new LabelDesign();
                // Only Width, Height and the elements are carried into the copy; any other
                // LabelDesign property keeps the default of a new instance.
                matchedLabel.Width = labelDesign.Width;
                matchedLabel.Height = labelDesign.Height;

                foreach (var element in labelDesign.Elements)
                {
                    // 检查是否需要根据商品数据动态生成条码
                    bool isBarcodeElement = (element.Type == "店内编码" || element.Type == "商品条码");
                    // A barcode element of one of the two code types is left out of the result
                    // when its source field is absent, null or empty: itemno for 店内编码, foodno for
                    // 商品条码. An element of the same type without IsBarcode is kept as text.
                    if (isBarcodeElement && element.IsBarcode)
                    {
                        // 获取条码值
                        string barcodeField = element.Type == "店内编码" ? "itemno" : "foodno";
                        if (!productData.ContainsKey(barcodeField) || productData[barcodeField] == null || 
                            string.IsNullOrEmpty(productData[barcodeField].ToString()))
                        {
                            // 跳过无条码值的元素
                            continue;
                        }
                    }

                    // 创建元素副本
                    LabelElement matchedElement = new LabelElement();
                    // Formatting is copied property by property, so any LabelElement property not
                    // listed here is not carried into the copy.
                    matchedElement.Type = element.Type;
                    matchedElement.X = element.X;
                    matchedElement.Y = element.Y;
                    matchedElement.Width = element.Width;
                    matchedElement.Height = element.Height;
                    matchedElement.FontName = element.FontName;
                    matchedElement.FontSize = element.FontSize;
                    matchedElement.IsBold = element.IsBold;
                    matchedElement.IsItalic = element.IsItalic;
                    matchedElement.IsUnderline = element.IsUnderline;
                    matchedElement.IsStrikethrough = element.IsStrikethrough;
                    matchedElement.IsBarcode = element.IsBarcode;
                    matchedElement.ForeColor = element.ForeColor;
                    matchedElement.BackColor = element.BackColor;
                    matchedElement.TextAlign = element.TextAlign;
                    matchedElement.LineAlign = element.LineAlign;
                    matchedElement.BarcodeType = element.BarcodeType;
                    matchedElement.BarcodeColor = element.BarcodeColor;
                    matchedElement.ShowBarcodeText = element.ShowBarcodeText;
                    matchedElement.BarcodeTextSize = element.BarcodeTextSize;

                    // Type selects the dictionary key. When the key is missing, Text is never
                    // assigned and keeps whatever a new LabelElement starts with; when the key is
                    // present with a null value, Text becomes an empty string.
                    switch (element.Type)
                    {
                        case "门店名称":
                            if (productData.ContainsKey("WareHouseName"))
                            {
                                matchedElement.Text = productData["WareHouseName"] != null ? productData["WareHouseName"].ToString() : "";
                            }
                            break;
                        case "商品名称":
                            if (productData.ContainsKey("foodname"))
                            {
                                matchedElement.Text = productData["foodname"] != null ? productData["foodname"].ToString() : "";
                            }
                            break;
                        case "单位":
                            if (productData.ContainsKey("unitname"))
                            {
                                matchedElement.Text = productData["unitname"] != null ? productData["unitname"].ToString() : "";
                            }
                            break;
                        case "产地":
                            if (productData.ContainsKey("productArea"))
                            {
                                matchedElement.Text = productData["productArea"] != null ? productData["productArea"].ToString() : "";
                            }
                            break;
                        case "规格":
                            if (productData.ContainsKey("itemsize"))
                            {
                                matchedElement.Text = productData["itemsize"] != null ? productData["itemsize"].ToString() : "";
                            }
                            break;
                        case "商品简称":
                            if (productData.ContainsKey("foodsubname"))
                            {
                                matchedElement.Text = productData["foodsubname"] != null ? productData["foodsubname"].ToString() : "";
                            }
                            break;
                        case "店内编码":
                            if (productData.ContainsKey("itemno"))
                            {
                                matchedElement.Text = productData["itemno"] != null ? productData["itemno"].ToString() : "";
                            }
                            break;
                        case "商品等级":
                            if (productData.ContainsKey("grade"))
                            {
                                matchedElement.Text = productData["grade"] != null ? productData["grade"].ToString() : "";
                            }
                            break;
                        case "厂商":
                            if (productData.ContainsKey("supname"))
                            {
                                matchedElement.Text = productData["supname"] != null ? productData["supname"].ToString() : "";
                            }
                            break;
                        case "保质期":
                            if (productData.ContainsKey("CanSellDay"))
                            {
                                matchedElement.Text = productData["CanSellDay"] != null ? productData["CanSellDay"].ToString() : "";
                            }
                            break;
                        case "生产日期":
                            if (productData.ContainsKey("productionDate"))
                            {
                                matchedElement.Text = productData["productionDate"] != null ? productData["productionDate"].ToString() : "";
                            }
                            break;
                        case "零售价":
                            if (productData.ContainsKey("saleprice1"))
                            {
                                decimal price = 0;
                                if (productData["saleprice1"] != null)
                                {
                                    decimal.TryParse(productData["saleprice1"].ToString(), out price);
                                }
                                // The price is parsed from its string form and shown with two
                                // decimals: 12.5 gives 12.50, and a null or unparsable value gives
                                // 0.00.
                                matchedElement.Text = price.ToString("F2");
                            }
                            break;
                        case "售价2":
                            if (productData.ContainsKey("saleprice2"))
                            {
                                decimal price = 0;
                                if (productData["saleprice2"] != null)
                                {
                                    decimal.TryParse(productData["saleprice2"].ToString(), out price);
                                }
                                matchedElement.Text = price.ToString("F2");
                            }
                            break;
                        case "售价3":
                            if (productData.ContainsKey("saleprice3"))
                            {
                                decimal price = 0;
                                if (productData["saleprice3"] != null)
                                {
                                    decimal.TryParse(productData["saleprice3"].ToString(), out price);
                                }
                                matchedElement.Text = price.ToString("F2");
                            }
                            break;
                        case "商品条码":
                            if (productData.ContainsKey("foodno"))
                            {
                                matchedElement.Text = productData["foodno"] != null ? productData["foodno"].ToString() : "";
                            }
                            break;
                        // Types without a data mapping, such as static text, keep the template's
                        // Text.
                        default:
                            // 静态文本或其他，保持原样
                            matchedElement.Text = element.Text;
                            break;
                    }

                    // Skipped barcode elements never reach this line, so the copy can hold fewer
                    // elements than the template.
                    matchedLabel.Elements.Add(matchedElement);
                }

                return matchedLabel;
            }
            catch (Exception ex)
            {
                MessageBox.Show("匹配商品数据失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
        }

        // 商品编号输入框回车事件
        private void txtProductNo_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // Enter in the code box runs the same query as the button; the key event arguments
                // are passed on as the EventArgs.
                btnQuery_Click(sender, e);
            }
        }

        // 选择商品按钮点击
        private void btnSelectProduct_Click(object sender, EventArgs e)
        {
            SelectProductForm selectProductForm = new SelectProductForm();
            if (selectProductForm.ShowDialog() == DialogResult.OK)
            {
                // Each chosen code goes through the same lookup, duplicate check and
                // add-or-increment as btnQuery_Click, but with no message for a code that finds
                // nothing; such a code is skipped silently.
                List<string> selectedProductCodes = selectProductForm.GetSelectedProductCodes();
                foreach (string foodNo in selectedProductCodes)
                {
                    // The try sits inside the loop, so a failure on one code shows a message and
                    // the loop moves on to the remaining codes.
                    try
                    {
                        // 查询商品
                        FoodInfoService foodInfoService = new FoodInfoService();
                        FoodInfo foodInfo = foodInfoService.GetByFoodNo(foodNo);
                        if (foodInfo != null)
                        {
                            // 检查是否已存在
                            bool exists = false;
                            foreach (PintFood product in productList)
                            {
                                if (product.foodno == foodInfo.foodno)
                                {
                                    exists = true;
                                    break;
                                }
                            }

                            // Each added row takes the selection in turn, so the last new product
                            // ends up selected and scrolled into view.
                            if (!exists)
                            {
                                // 添加到商品列表
                                PintFood product = PintFood.FromFoodInfo(foodInfo);
                                productList.Add(product);

                                // 添加到表格
                                int rowIndex = dgvProducts.Rows.Add(
                                    foodInfo.foodno,
                                    foodInfo.itemno ?? "",
                                    foodInfo.foodsubName ?? "",
                                    foodInfo.foodname,
                                    foodInfo.UnitName ?? "",
                                    foodInfo.salePrice1,
                                    foodInfo.MemberPrice,
                                    foodInfo.batchPrice,
                                    foodInfo.CatName ?? "",
                                    foodInfo.SupName ?? "",
                                    1 // 默认数量为1
                                );

                                btnPrintLabel.Enabled = true;
                                
                                // 更新合计行
                                UpdateTotalRow();
                                
                                // 选中当前行
                                dgvProducts.ClearSelection();
                                dgvProducts.Rows[rowIndex].Selected = true;
                                dgvProducts.FirstDisplayedScrollingRowIndex = rowIndex;
                            }
                            else
                            {
                                // 已存在，询问用户是否追加数量
                                DialogResult result = MessageBox.Show($"【{foodInfo.foodname}】已存在于表格中，是否追加数量？",
                                    "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                                // Codes already in the list prompt one at a time, so choosing
                                // several existing products asks once for each.
                                if (result == DialogResult.Yes)
                                {
                                    // 查找已存在的行
                                    DataGridViewRow existingRow = null;
                                    foreach (DataGridViewRow row in dgvProducts.Rows)
                                    {
                                        if (!row.IsNewRow && row.Cells["foodno"].Value != null &&
                                            row.Cells["foodno"].Value.ToString() == foodInfo.foodno)
                                        {
                                            existingRow = row;
                                            break;
                                        }
                                    }

                                    if (existingRow != null)
                                    {
                                        // 增加数量
                                        int currentQuantity = 1;
                                        if (existingRow.Cells["quantity"].Value != null)
                                        {
                                            int.TryParse(existingRow.Cells["quantity"].Value.ToString(), out currentQuantity);
                                        }
                                        existingRow.Cells["quantity"].Value = currentQuantity + 1;
                                        
                                        // 更新合计行
                                        UpdateTotalRow();
                                        
                                        // 选中当前行
                                        dgvProducts.ClearSelection();
                                        existingRow.Selected = true;
                                        dgvProducts.FirstDisplayedScrollingRowIndex = existingRow.Index;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("处理商品失败：" + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        // 计算总数量
        private int CalculateTotalQuantity()
        {
            // Adds up the quantity cells that parse as integers, while null or unparsable cells
            // add nothing; rows of 2, x and 3 give 5.
            int total = 0;
            foreach (DataGridViewRow row in dgvProducts.Rows)
            {
                if (!row.IsNewRow && row.Cells["quantity"].Value != null)
                {
                    int quantity = 0;
                    if (int.TryParse(row.Cells["quantity"].Value.ToString(), out quantity))
                    {
                        total += quantity;
                    }
                }
            }
            return total;
        }

        // 更新合计行（使用独立的Panel，不在TLP中）
        private void UpdateTotalRow()
        {
            // Counts rows whose foodno is neither null nor the text 合计 and sums their parsable
            // quantities; rows with quantities 2 and 3 produce 共 2 条商品，总数量：5.
            int totalItems = 0;
            int totalQuantity = 0;

            // 计算合计行（跳过可能存在的旧合计行）
            foreach (DataGridViewRow row in dgvProducts.Rows)
            {
                if (!row.IsNewRow && row.Cells["foodno"].Value != null && row.Cells["foodno"].Value.ToString() != "合计")
                {
                    totalItems++;
                    if (row.Cells["quantity"].Value != null)
                    {
                        int quantity = 0;
                        if (int.TryParse(row.Cells["quantity"].Value.ToString(), out quantity))
                        {
                            totalQuantity += quantity;
                        }
                    }
                }
            }

            // 清除原有控件
            panelTotalRow.Controls.Clear();

            // 使用 Label 显示合计信息（避免被重绘覆盖）
            Label lblTotal = new Label();
            // A new label replaces the old one on every call after Controls.Clear, so the panel
            // holds a single summary.
            lblTotal.Text = $"共 {totalItems} 条商品，总数量：{totalQuantity}";
            lblTotal.Font = new Font("微软雅黑", 11, FontStyle.Bold);
            lblTotal.ForeColor = Color.Black;
            lblTotal.Dock = DockStyle.Fill;
            lblTotal.TextAlign = ContentAlignment.MiddleRight; // 居右显示
            lblTotal.Padding = new Padding(0, 0, 20, 0); // 右侧留20像素边距
            // The label fills the panel and is right-aligned with a 20 px right margin, so the
            // summary sits at the right edge.
            panelTotalRow.Controls.Add(lblTotal);
        }

        // 单元格编辑结束事件
        private void dgvProducts_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            // Only quantity edits are checked. An empty cell becomes 1 without a message; text
            // that is not an integer, or a value below 1 such as 0 or -2, becomes 1 with a
            // warning. The summary is refreshed in every case.
            if (e.ColumnIndex == dgvProducts.Columns["quantity"].Index)
            {
                DataGridViewCell cell = dgvProducts.Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (cell.Value == null || string.IsNullOrEmpty(cell.Value.ToString()))
                {
                    cell.Value = 1;
                }
                else
                {
                    int quantity = 0;
                    if (!int.TryParse(cell.Value.ToString(), out quantity) || quantity < 1)
                    {
                        cell.Value = 1;
                        MessageBox.Show("数量必须为大于0的整数", "提示", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
                
                // 更新合计行
                UpdateTotalRow();
            }
        }

        // 选中行发生变化
        private void dgvProducts_SelectionChanged(object sender, EventArgs e)
        {
            // 确保合计行不能被选中
            foreach (DataGridViewRow row in dgvProducts.Rows)
            {
                // On every selection change, any row whose foodno reads 合计 is deselected and made
                // read-only.
                if (row.Cells["foodno"].Value != null && row.Cells["foodno"].Value.ToString() == "合计")
                {
                    row.Selected = false;
                    row.ReadOnly = true;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Releases the designer components container when the form is disposed explicitly.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a 70 px top strip: the code box with the query, selection and print buttons on
        /// the left, and label design and exit on the right. Below it sits a one-column table whose
        /// first row is 0 px tall, whose second holds the grid and whose third holds the 50 px
        /// summary panel. The print button starts disabled until a product is added, the grid
        /// allows full-row selection only, and users cannot add or delete rows directly.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnLabelDesign = new System.Windows.Forms.Button();
            this.btnExit = new System.Windows.Forms.Button();
            this.dgvProducts = new System.Windows.Forms.DataGridView();
            this.btnPrintLabel = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.txtProductNo = new System.Windows.Forms.TextBox();
            this.btnQuery = new System.Windows.Forms.Button();
            this.btnSelectProduct = new System.Windows.Forms.Button();
            this.panelTop_Fill = new System.Windows.Forms.Panel();
            this.panelTop = new System.Windows.Forms.Panel();
            this.panelTop_Right = new System.Windows.Forms.Panel();
            this.panelFill = new System.Windows.Forms.Panel();
            this.tableLayoutPanelProducts = new System.Windows.Forms.TableLayoutPanel();
            this.panelTotalRow = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dgvProducts)).BeginInit();
            this.panelTop_Fill.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.panelTop_Right.SuspendLayout();
            this.panelFill.SuspendLayout();
            this.tableLayoutPanelProducts.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnLabelDesign
            // 
            this.btnLabelDesign.AutoSize = true;
            this.btnLabelDesign.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold);
            this.btnLabelDesign.Location = new System.Drawing.Point(156, 11);
            this.btnLabelDesign.Name = "btnLabelDesign";
            this.btnLabelDesign.Size = new System.Drawing.Size(136, 48);
            this.btnLabelDesign.TabIndex = 0;
            this.btnLabelDesign.Text = "标签设计";
            this.btnLabelDesign.UseVisualStyleBackColor = true;
            this.btnLabelDesign.Click += new System.EventHandler(this.btnLabelDesign_Click);
            // 
            // btnExit
            // 
            this.btnExit.AutoSize = true;
            this.btnExit.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnExit.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold);
            this.btnExit.Location = new System.Drawing.Point(298, 11);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(110, 48);
            this.btnExit.TabIndex = 1;
            this.btnExit.Text = "退出";
            this.btnExit.UseVisualStyleBackColor = true;
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // dgvProducts
            // 
            this.dgvProducts.AllowUserToAddRows = false;
            this.dgvProducts.AllowUserToDeleteRows = false;
            this.dgvProducts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvProducts.Location = new System.Drawing.Point(3, 3);
            this.dgvProducts.Name = "dgvProducts";
            this.dgvProducts.RowHeadersWidth = 51;
            this.dgvProducts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvProducts.Size = new System.Drawing.Size(1075, 577);
            this.dgvProducts.TabIndex = 4;
            this.dgvProducts.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvProducts_CellEndEdit);
            this.dgvProducts.SelectionChanged += new System.EventHandler(this.dgvProducts_SelectionChanged);
            // 
            // btnPrintLabel
            // 
            this.btnPrintLabel.AutoSize = true;
            this.btnPrintLabel.Enabled = false;
            this.btnPrintLabel.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold);
            this.btnPrintLabel.Location = new System.Drawing.Point(475, 11);
            this.btnPrintLabel.Name = "btnPrintLabel";
            this.btnPrintLabel.Size = new System.Drawing.Size(136, 48);
            this.btnPrintLabel.TabIndex = 5;
            this.btnPrintLabel.Text = "打印标签";
            this.btnPrintLabel.UseVisualStyleBackColor = true;
            this.btnPrintLabel.Click += new System.EventHandler(this.btnPrintLabel_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold);
            this.label2.Location = new System.Drawing.Point(10, 24);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(92, 27);
            this.label2.TabIndex = 6;
            this.label2.Text = "商品编号";
            // 
            // txtProductNo
            // 
            this.txtProductNo.Font = new System.Drawing.Font("微软雅黑", 14F);
            this.txtProductNo.Location = new System.Drawing.Point(108, 18);
            this.txtProductNo.Name = "txtProductNo";
            this.txtProductNo.Size = new System.Drawing.Size(180, 38);
            this.txtProductNo.TabIndex = 7;
            this.txtProductNo.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtProductNo_KeyPress);
            // 
            // btnQuery
            // 
            this.btnQuery.AutoSize = true;
            this.btnQuery.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold);
            this.btnQuery.Location = new System.Drawing.Point(295, 11);
            this.btnQuery.Name = "btnQuery";
            this.btnQuery.Size = new System.Drawing.Size(110, 48);
            this.btnQuery.TabIndex = 8;
            this.btnQuery.Text = "查询";
            this.btnQuery.UseVisualStyleBackColor = true;
            this.btnQuery.Click += new System.EventHandler(this.btnQuery_Click);
            // 
            // btnSelectProduct
            // 
            this.btnSelectProduct.AutoSize = true;
            this.btnSelectProduct.Font = new System.Drawing.Font("微软雅黑", 14F, System.Drawing.FontStyle.Bold);
            this.btnSelectProduct.Location = new System.Drawing.Point(415, 11);
            this.btnSelectProduct.Name = "btnSelectProduct";
            this.btnSelectProduct.Size = new System.Drawing.Size(50, 48);
            this.btnSelectProduct.TabIndex = 9;
            this.btnSelectProduct.Text = "...";
            this.btnSelectProduct.UseVisualStyleBackColor = true;
            this.btnSelectProduct.Click += new System.EventHandler(this.btnSelectProduct_Click);
            // 
            // panelTop_Fill
            // 
            this.panelTop_Fill.Controls.Add(this.btnPrintLabel);
            this.panelTop_Fill.Controls.Add(this.btnSelectProduct);
            this.panelTop_Fill.Controls.Add(this.btnQuery);
            this.panelTop_Fill.Controls.Add(this.txtProductNo);
            this.panelTop_Fill.Controls.Add(this.label2);
            this.panelTop_Fill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTop_Fill.Location = new System.Drawing.Point(0, 0);
            this.panelTop_Fill.Name = "panelTop_Fill";
            this.panelTop_Fill.Size = new System.Drawing.Size(1091, 70);
            this.panelTop_Fill.TabIndex = 10;
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.panelTop_Right);
            this.panelTop.Controls.Add(this.panelTop_Fill);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(1091, 70);
            this.panelTop.TabIndex = 11;
            // 
            // panelTop_Right
            // 
            this.panelTop_Right.Controls.Add(this.btnExit);
            this.panelTop_Right.Controls.Add(this.btnLabelDesign);
            this.panelTop_Right.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelTop_Right.Location = new System.Drawing.Point(672, 0);
            this.panelTop_Right.Name = "panelTop_Right";
            this.panelTop_Right.Size = new System.Drawing.Size(419, 70);
            this.panelTop_Right.TabIndex = 12;
            // 
            // panelFill
            // 
            this.panelFill.Controls.Add(this.tableLayoutPanelProducts);
            this.panelFill.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelFill.Location = new System.Drawing.Point(0, 70);
            this.panelFill.Name = "panelFill";
            this.panelFill.Padding = new System.Windows.Forms.Padding(5);
            this.panelFill.Size = new System.Drawing.Size(1091, 643);
            this.panelFill.TabIndex = 12;
            // 
            // tableLayoutPanelProducts
            // 
            this.tableLayoutPanelProducts.ColumnCount = 1;
            this.tableLayoutPanelProducts.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelProducts.Controls.Add(this.dgvProducts, 0, 1);
            this.tableLayoutPanelProducts.Controls.Add(this.panelTotalRow, 0, 2);
            this.tableLayoutPanelProducts.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanelProducts.Location = new System.Drawing.Point(5, 5);
            this.tableLayoutPanelProducts.Name = "tableLayoutPanelProducts";
            this.tableLayoutPanelProducts.RowCount = 3;
            this.tableLayoutPanelProducts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 0F));
            this.tableLayoutPanelProducts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanelProducts.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanelProducts.Size = new System.Drawing.Size(1081, 633);
            this.tableLayoutPanelProducts.TabIndex = 13;
            // 
            // panelTotalRow
            // 
            this.panelTotalRow.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.panelTotalRow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelTotalRow.Location = new System.Drawing.Point(3, 586);
            this.panelTotalRow.Name = "panelTotalRow";
            this.panelTotalRow.Size = new System.Drawing.Size(1075, 44);
            this.panelTotalRow.TabIndex = 14;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnExit;
            this.ClientSize = new System.Drawing.Size(1091, 713);
            this.Controls.Add(this.panelFill);
            this.Controls.Add(this.panelTop);
            this.Name = "MainForm";
            this.Text = "标签设计与打印系统";
            this.ControlBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            ((System.ComponentModel.ISupportInitialize)(this.dgvProducts)).EndInit();
            this.panelTop_Fill.ResumeLayout(false);
            this.panelTop_Fill.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTop_Right.ResumeLayout(false);
            this.panelTop_Right.PerformLayout();
            this.panelFill.ResumeLayout(false);
            this.tableLayoutPanelProducts.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
