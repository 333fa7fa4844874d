/*
 * Lets the user pick products from a paged grid, filtered by a category or supplier tree on the
 * left or by a keyword search, and collects the chosen product codes across pages. The constructor
 * builds the services, tree, grid columns and combo boxes; setting the mode combo fires its change
 * handler, which fills the tree. Tree clicks, searches and page buttons all go through
 * LoadProductData, which stores the last filter in fields so the page buttons can repeat it with
 * another page index. Check-box clicks, the select-all box and row loading keep
 * selectedProductCodes in step with the Select column, and a caller reads that list through
 * GetSelectedProductCodes after the dialog closes with OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalmeRio.BLL.Services;
using DalmeRio.Common.Models;

namespace DalmeRio.UI.Modules.ProductSelect
{
    public partial class SelectProductForm : Form
    {
        // 成员变量 - 存放选中的商品编码列表
        private List<string> selectedProductCodes = new List<string>();
        
        // 服务和数据
        private CategoryService categoryService;
        private FoodInfoService foodInfoService;
        /// <summary>
        /// Holds the text of the chosen cmbMode item; tree loading, node clicks and icon resets
        /// compare it with "(1).类别" and "(2).厂商", so this starting value matches neither until
        /// InitializeComboBox changes it.
        /// </summary>
        private string currentMode = "类别";
        /// <summary>
        /// Zero-based page number; the page label shows it plus one.
        /// </summary>
        private int currentPageIndex = 0;
        /// <summary>
        /// Size of the whole result for the current filter, taken from the first row's total_count
        /// or, failing that, from the rows shown; UpdatePageInfo derives totalPageCount from it.
        /// </summary>
        private int totalRecordCount = 0;
        private int totalPageCount = 0;
        /// <summary>
        /// Passed as the page length to every service query and used as the divisor for the page
        /// count.
        /// </summary>
        private int pageSize = 50; // 默认每页50条
        /// <summary>
        /// The last* fields are written by every LoadProductData call so the page buttons can rerun
        /// the same query; the callers in this form set at most one of the category and supplier
        /// numbers.
        /// </summary>
        private string lastCondition = "";
        private string lastKeyword = "";
        private string lastCategoryNo = null;
        private string lastSupplierNo = null;
        /// <summary>
        /// Node whose click last loaded the grid; a second click on it is ignored, and a rebuilt
        /// tree holds new node objects, so the guard no longer matches after a mode change.
        /// </summary>
        private TreeNode lastSelectedNode = null;

        /// <summary>
        /// 构造函数，初始化窗体
        /// </summary>
        public SelectProductForm()
        {
            // 强制居中显示
            this.StartPosition = FormStartPosition.CenterScreen;
            
            // InitializeComponent must run first because every later step uses the controls it
            // creates, and the services must exist before any tree or grid data is loaded.
            InitializeComponent();
            InitializeServices();
            // At this point currentMode matches neither mode, so this clears the tree and loads
            // nothing; the tree is filled during InitializeComboBox.
            InitializeTreeView();
            InitializeDataGridView();
            // Setting cmbMode.SelectedIndex in here moves it from -1 to 0, which raises
            // SelectedIndexChanged, sets currentMode and loads the category tree.
            InitializeComboBox();
        }

        /// <summary>
        /// 初始化服务类
        /// </summary>
        private void InitializeServices()
        {
            // 创建分类服务实例
            categoryService = new CategoryService();
            // 创建食品信息服务实例
            foodInfoService = new FoodInfoService();
        }

        /// <summary>
        /// 初始化树形控件
        /// </summary>
        private void InitializeTreeView()
        {
            tvCategories.Nodes.Clear();
            
            // 设置树形控件属性
            tvCategories.ShowLines = true;
            tvCategories.ShowPlusMinus = true;
            tvCategories.ShowRootLines = true;
            // Keeps the chosen node highlighted while focus is in the grid.
            tvCategories.HideSelection = false;
            tvCategories.FullRowSelect = true;
            
            // 加载图标
            LoadTreeViewImages();
            
            // 加载数据
            LoadTreeViewData();
        }

        /// <summary>
        /// 加载树形控件图标
        /// </summary>
        private void LoadTreeViewImages()
        {
            // Nodes refer to images by key, so every key used in this form must be added here:
            // category, folder and supplier with their open variants, plus "selected" for the
            // clicked node.
            ImageList imageList = new ImageList();
            imageList.ImageSize = new System.Drawing.Size(16, 16);
            
            // 使用系统图标作为默认图标
            imageList.Images.Add("category", System.Drawing.SystemIcons.Application.ToBitmap());
            imageList.Images.Add("category_open", System.Drawing.SystemIcons.Application.ToBitmap());
            imageList.Images.Add("folder", System.Drawing.SystemIcons.WinLogo.ToBitmap());
            imageList.Images.Add("folder_open", System.Drawing.SystemIcons.WinLogo.ToBitmap());
            imageList.Images.Add("supplier", System.Drawing.SystemIcons.Application.ToBitmap());
            imageList.Images.Add("supplier_open", System.Drawing.SystemIcons.Application.ToBitmap());
            imageList.Images.Add("selected", System.Drawing.SystemIcons.Application.ToBitmap());
            
            tvCategories.ImageList = imageList;
        }

        /// <summary>
        /// 初始化数据网格
        /// </summary>
        private void InitializeDataGridView()
        {
            // The column names given here are the keys every handler uses through Cells["..."], so
            // renaming one means changing all of those lookups.
            dgvProducts.Columns.Clear();
            
            // 添加选择列
            DataGridViewCheckBoxColumn checkBoxColumn = new DataGridViewCheckBoxColumn();
            checkBoxColumn.Name = "Select";
            checkBoxColumn.HeaderText = "选择";
            dgvProducts.Columns.Add(checkBoxColumn);

            // 添加数据列（使用实际的FoodInfo表字段名称）
            dgvProducts.Columns.Add("foodno", "品项编码");
            dgvProducts.Columns.Add("foodname", "品项名称");
            dgvProducts.Columns.Add("unitname", "单位");
            dgvProducts.Columns.Add("spec", "规格");
            dgvProducts.Columns.Add("saleprice1", "售价");
            dgvProducts.Columns.Add("MemberPrice", "会员价");
            dgvProducts.Columns.Add("batchPrice", "批发价");

            // 设置列宽比例
            dgvProducts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            // The Select column keeps a fixed 60 pixels; the other columns share the remaining
            // width by FillWeight, which sums to 100, so with 1000 pixels left the name column
            // gets about 280 and the unit column about 80.
            dgvProducts.Columns["Select"].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            dgvProducts.Columns["Select"].Width = 60;
            dgvProducts.Columns["foodno"].FillWeight = 18;
            dgvProducts.Columns["foodname"].FillWeight = 28;
            dgvProducts.Columns["unitname"].FillWeight = 8;
            dgvProducts.Columns["spec"].FillWeight = 8;
            dgvProducts.Columns["saleprice1"].FillWeight = 12;
            dgvProducts.Columns["MemberPrice"].FillWeight = 12;
            dgvProducts.Columns["batchPrice"].FillWeight = 14;
            // Overrides the 24 pixels set in the designer.
            dgvProducts.RowHeadersWidth = 30;
            
            // 设置行头样式
            dgvProducts.RowHeadersDefaultCellStyle.Padding = new Padding(0);
            dgvProducts.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing;
            
            // 设置编辑模式和事件
            dgvProducts.EditMode = DataGridViewEditMode.EditOnEnter;
            // The grid is read-only from the designer, so check boxes are toggled by code in
            // dgvProducts_CellContentClick, and CellValueChanged then keeps selectedProductCodes
            // in step.
            dgvProducts.CellContentClick += dgvProducts_CellContentClick;
            dgvProducts.CellValueChanged += dgvProducts_CellValueChanged;
            
            // 禁用列头的系统视觉样式
            dgvProducts.EnableHeadersVisualStyles = false;
            
            // 设置列头视觉样式
            dgvProducts.ColumnHeadersDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            // The custom header colours and font only take effect because
            // EnableHeadersVisualStyles was turned off.
            dgvProducts.ColumnHeadersDefaultCellStyle.Font = new Font("微软雅黑", 11, FontStyle.Bold);
            dgvProducts.ColumnHeadersDefaultCellStyle.ForeColor = System.Drawing.Color.Black;
            dgvProducts.ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dgvProducts.ColumnHeadersDefaultCellStyle.Padding = new Padding(4, 0, 0, 0);
            
            // 设置数据行视觉样式
            dgvProducts.DefaultCellStyle.Font = new Font("微软雅黑", 11);
            dgvProducts.DefaultCellStyle.Padding = new Padding(4, 4, 4, 4);
            dgvProducts.DefaultCellStyle.BackColor = System.Drawing.Color.White;
            dgvProducts.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.FromArgb(250, 250, 250);
            
            // 设置价格列的格式和对齐
            dgvProducts.Columns["saleprice1"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["saleprice1"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            // Applies to numeric cell values, so a price of 12.5 shows as ￥12.50; the member and
            // wholesale price columns use the same format.
            dgvProducts.Columns["saleprice1"].DefaultCellStyle.Format = "￥0.00";
            
            dgvProducts.Columns["MemberPrice"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["MemberPrice"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["MemberPrice"].DefaultCellStyle.Format = "￥0.00";
            
            dgvProducts.Columns["batchPrice"].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["batchPrice"].DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            dgvProducts.Columns["batchPrice"].DefaultCellStyle.Format = "￥0.00";
            
            // 设置滚动条
            dgvProducts.ScrollBars = ScrollBars.Vertical;
        }

        /// <summary>
        /// Bound in InitializeComboBox, not in the designer; Enter runs the same search as the
        /// button, then selects the keyword so a new one can be typed over it.
        /// </summary>
        private void txtKeyword_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == (char)Keys.Enter)
            {
                // 触发查询
                btnSearch_Click(sender, e);
                txtKeyword.SelectAll();
                txtKeyword.Focus();
            }
        }

        /// <summary>
        /// 初始化下拉框
        /// </summary>
        private void InitializeComboBox()
        {
            // 添加查询条件选项
            cmbCondition.Items.Add("模糊查询");
            cmbCondition.Items.Add("商品编号");
            cmbCondition.Items.Add("店内码");
            cmbCondition.Items.Add("商品名称");
            cmbCondition.Items.Add("助记码");
            // Index 0 is the fuzzy-search entry; btnSearch_Click reads SelectedItem, so a
            // selection must exist before the first search.
            cmbCondition.SelectedIndex = 0;
            
            // 设置模式下拉框
            cmbMode.SelectedIndex = 0;
            // 附加序号修正currentMode变量
            currentMode = "(1).类别";
            
            // 绑定回车键事件
            txtKeyword.KeyPress += new KeyPressEventHandler(txtKeyword_KeyPress);
        }

        /// <summary>
        /// 加载树形控件数据
        /// </summary>
        private void LoadTreeViewData()
        {
            // Clearing drops every node, including the one lastSelectedNode refers to.
            tvCategories.Nodes.Clear();

            // A mode text matching neither branch leaves the tree empty, which is what happens on
            // the first call from the constructor.
            if (currentMode == "(1).类别")
            {
                LoadCategoryData();
            }
            else if (currentMode == "(2).厂商")
            {
                LoadSupplierData();
            }
        }

        /// <summary>
        /// 加载分类数据
        /// </summary>
        private void LoadCategoryData()
        {
            // Errors are shown in a message box; if GetAll fails the tree stays empty, because the
            // root is added only after it returns.
            try
            {
                // 获取分类数据
                var categories = categoryService.GetAll();

                // 创建根节点
                TreeNode rootNode = new TreeNode("类别信息");
                rootNode.ImageKey = "category";
                rootNode.SelectedImageKey = "category_open";
                tvCategories.Nodes.Add(rootNode);

                // 构建树形结构
                BuildCategoryHierarchy(categories, rootNode);
                
                // 展开根节点
                rootNode.Expand();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"加载分类数据失败：{ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 构建分类层次结构
        /// </summary>
        private void BuildCategoryHierarchy(List<CatDefine> categories, TreeNode parentNode)
        {
            // The root node has no Tag, so parentCatId is null on the first pass and top-level
            // categories are chosen; deeper passes choose categories whose pcatid equals the
            // parent's catid.
            string parentCatId = parentNode.Tag as string;
            // && binds tighter than ||, so the test reads (no parent id and no pcatid) or (pcatid
            // equals parentCatId). Example: with A (catid 01, empty pcatid) and B (catid 0101,
            // pcatid 01), the root gets A, then the pass for A gets B.
            var children = categories.Where(c => string.IsNullOrEmpty(parentCatId) && (c.pcatid == null || c.pcatid == "") || c.pcatid == parentCatId).ToList();
            
            foreach (var category in children)
            {
                // The text shows name and id; Tag keeps only the id, which node clicks pass on as
                // the category number.
                TreeNode childNode = new TreeNode($"{category.catName}({category.catid})");
                childNode.Tag = category.catid; // 使用Tag存储catid
                // 设置图标类型
                if (categories.Any(c => c.pcatid == category.catid))
                {
                    // A category that is another category's parent gets the folder icon, so A in
                    // the example is a folder and B a plain category; ResetNodeIcons reaches the
                    // same result from child counts.
                    childNode.ImageKey = "folder";
                    childNode.SelectedImageKey = "folder_open";
                }
                else
                {
                    childNode.ImageKey = "category";
                    childNode.SelectedImageKey = "category_open";
                }
                parentNode.Nodes.Add(childNode);
                
                // 递归构建子节点
                BuildCategoryHierarchy(categories, childNode);
            }
        }

        /// <summary>
        /// 加载厂商数据
        /// </summary>
        private void LoadSupplierData()
        {
            // The root is added before suppliers are fetched, so on failure it stays in the tree
            // with no children.
            try
            {
                // 创建根节点
                TreeNode rootNode = new TreeNode("厂商信息");
                rootNode.ImageKey = "supplier";
                rootNode.SelectedImageKey = "supplier_open";
                tvCategories.Nodes.Add(rootNode);

                // 获取厂商数据
                var suppliers = foodInfoService.GetAllSuppliers();
                    
                // 构建厂商节点
                foreach (var supplier in suppliers)
                {
                    // Suppliers form one flat level under the root; Tag keeps supcustno, which
                    // node clicks pass on as the supplier number.
                    TreeNode childNode = new TreeNode($"{supplier.supcustname}({supplier.supcustno})");
                    childNode.Tag = supplier.supcustno; // 使用Tag存储supcustno
                    childNode.ImageKey = "supplier";
                    childNode.SelectedImageKey = "supplier_open";
                    rootNode.Nodes.Add(childNode);
                }
                
                rootNode.Expand();
            }
            catch (Exception ex)
            {
                MessageBox.Show($"加载厂商数据失败：{ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 加载食品信息数据
        /// </summary>
        private void LoadProductData(string condition, string keyword, string categoryNo = null, string supplierNo = null, int pageIndex = 0)
        {
            // Called by search, node clicks and page buttons; the filter is recorded before the
            // query, so the page buttons repeat it even after a failed load.
            try
            {
                // 清空现有数据
                dgvProducts.Rows.Clear();
                
                // 保存最后查询条件
                lastCondition = condition;
                lastKeyword = keyword;
                lastCategoryNo = categoryNo;
                lastSupplierNo = supplierNo;
                currentPageIndex = pageIndex;

                // A category number takes precedence over a supplier number, and the keyword
                // condition is used only when neither is given; each branch asks for one page of
                // pageSize rows.
                List<FoodInfo> products;

                // 根据搜索条件加载数据
                if (!string.IsNullOrEmpty(categoryNo))
                {
                    // 按分类编号查询
                    products = foodInfoService.GetByCatNo(categoryNo, false, pageIndex, pageSize);
                }
                else if (!string.IsNullOrEmpty(supplierNo))
                {
                    // 按供应商编号查询
                    products = foodInfoService.GetBySupplierNo(supplierNo, pageIndex, pageSize);
                }
                else
                {
                    // 按条件查询
                    products = foodInfoService.GetByCondition(condition, keyword, pageIndex ,pageSize);
                }

                // 显示查询结果
                foreach (var product in products)
                {
                    // Select is set before foodno, so the CellValueChanged this raises finds no
                    // code and changes nothing; the tick comes from selectedProductCodes, which
                    // keeps choices made on other pages or under other filters.
                    int rowIndex = dgvProducts.Rows.Add();
                    // 使用实际字段名称赋值
                    dgvProducts.Rows[rowIndex].Cells["Select"].Value = selectedProductCodes.Contains(product.foodno);
                    dgvProducts.Rows[rowIndex].Cells["foodno"].Value = product.foodno;
                    dgvProducts.Rows[rowIndex].Cells["foodname"].Value = product.foodname;
                    dgvProducts.Rows[rowIndex].Cells["unitname"].Value = product.UnitName;
                    dgvProducts.Rows[rowIndex].Cells["spec"].Value = product.itemsize;
                    dgvProducts.Rows[rowIndex].Cells["saleprice1"].Value = product.salePrice1;
                    dgvProducts.Rows[rowIndex].Cells["MemberPrice"].Value = product.MemberPrice;
                    dgvProducts.Rows[rowIndex].Cells["batchPrice"].Value = product.batchPrice;
                }

                // 更新记录数
                lblRecordCount.Text = $"记录({dgvProducts.Rows.Count})";
                
                // 如果有数据，设置总记录数（查询结果中的 total_count）
                if (products != null && products.Count > 0 && products[0].total_count > 0)
                {
                    // total_count on the first row is read as the size of the whole result; with
                    // no rows or no positive count the rows shown are used, which yields a single
                    // page.
                    totalRecordCount = products[0].total_count;
                }
                else
                {
                    // 使用实际显示的记录数
                    totalRecordCount = dgvProducts.Rows.Count;
                }
                
                // 更新分页信息
                UpdatePageInfo();
                
                // 重置全选（不影响已选中的商品）
                chkSelectAll.CheckedChanged -= chkSelectAll_CheckedChanged;
                // The handler is detached so unticking the box does not run
                // chkSelectAll_CheckedChanged, which would remove the codes of the rows just
                // loaded from the selection; the box is disabled on an empty page.
                chkSelectAll.Checked = false;
                chkSelectAll.CheckedChanged += chkSelectAll_CheckedChanged;
                chkSelectAll.Enabled = dgvProducts.Rows.Count > 0;
            }
            catch (Exception ex)
            {
                MessageBox.Show($"加载商品数据失败：{ex.Message}", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 数据网格单元格点击事件
        /// </summary>
        private void dgvProducts_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // 只处理有效的行
            if (e.RowIndex >= 0)
            {
                // 检查是否点击了选择列
                bool isSelectColumn = dgvProducts.Columns[e.ColumnIndex].Name == "Select";

                // Header clicks arrive with a row index of -1 and are skipped above; only the
                // Select column toggles.
                if (isSelectColumn)
                {
                    DataGridViewRow row = dgvProducts.Rows[e.RowIndex];

                    // 检查是否是新行
                    bool isNewRow = row.IsNewRow;

                    if (!isNewRow)
                    {
                        // 检查当前行是否有数据
                        bool hasCode = row.Cells["foodno"].Value != null;

                        if (hasCode)
                        {
                            // 手动切换选择状态并提交
                            bool isChecked = row.Cells["Select"].Value != null && (bool)row.Cells["Select"].Value;

                            // Toggled by code because the grid is read-only; a null value counts
                            // as unticked. Assigning the value raises CellValueChanged, which
                            // updates selectedProductCodes.
                            bool newValue = !isChecked;
                            row.Cells["Select"].Value = newValue;

                            // Commits any pending edit of the current cell.
                            dgvProducts.CommitEdit(DataGridViewDataErrorContexts.Commit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 数据网格单元格值改变事件
        /// </summary>
        private void dgvProducts_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // 只处理有效的行
            if (e.RowIndex >= 0)
            {
                // 检查是否是选择列的值改变
                bool isSelectColumn = dgvProducts.Columns[e.ColumnIndex].Name == "Select";

                // Runs for every change of a Select cell, whether from a click, select-all or row
                // loading; rows without a foodno are skipped, which covers rows still being
                // filled.
                if (isSelectColumn)
                {
                    DataGridViewRow row = dgvProducts.Rows[e.RowIndex];

                    // 检查是否是新行
                    bool isNewRow = row.IsNewRow;

                    if (!isNewRow)
                    {
                        // 检查当前行是否有数据
                        bool hasCode = row.Cells["foodno"].Value != null;

                        if (hasCode)
                        {
                            string productCode = row.Cells["foodno"].Value.ToString();

                            // Ticked adds the code once and unticked removes it; the Contains
                            // checks keep the list free of duplicates.
                            if (row.Cells["Select"].Value != null && (bool)row.Cells["Select"].Value)
                            {
                                // 添加到选中列表
                                if (!selectedProductCodes.Contains(productCode))
                                {
                                    selectedProductCodes.Add(productCode);
                                }
                            }
                            else
                            {
                                // 从选中列表移除
                                if (selectedProductCodes.Contains(productCode))
                                {
                                    selectedProductCodes.Remove(productCode);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 全选复选框改变事件
        /// </summary>
        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Only rows on the current page change; codes ticked on other pages stay in the list.
            bool isChecked = chkSelectAll.Checked;
            
            // 设置所有行的选择状态
            foreach (DataGridViewRow row in dgvProducts.Rows)
            {
                if (!row.IsNewRow && row.Cells["foodno"].Value != null)
                {
                    // This assignment already raises CellValueChanged, which updates the list; the
                    // lines below repeat that and the Contains checks make the repeat a no-op.
                    row.Cells["Select"].Value = isChecked;
                    string productCode = row.Cells["foodno"].Value.ToString();
                    
                    if (isChecked)
                    {
                        // 添加到选中列表
                        if (!selectedProductCodes.Contains(productCode))
                        {
                            selectedProductCodes.Add(productCode);
                        }
                    }
                    else
                    {
                        // 从选中列表移除
                        if (selectedProductCodes.Contains(productCode))
                        {
                            selectedProductCodes.Remove(productCode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 查询按钮点击事件
        /// </summary>
        private void btnSearch_Click(object sender, EventArgs e)
        {
            // A keyword search always starts at page 0 with no category or supplier, so it
            // replaces any tree filter for later paging.
            string condition = cmbCondition.SelectedItem.ToString();
            string keyword = txtKeyword.Text.Trim();
            LoadProductData(condition, keyword, null, null, 0);
        }

        /// <summary>
        /// 确定按钮点击事件
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // 检查是否有选中的商品
            if (selectedProductCodes.Count > 0)
            {
                // Selections may span several pages and both tree modes; the dialog closes with OK
                // only when at least one code is held.
                DialogResult = DialogResult.OK;
                this.Close();
            }
            else
            {
                MessageBox.Show("请选择商品", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// 取消按钮点击事件
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer also makes this the form's CancelButton, so Escape ends here too.
            DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// 树形控件节点鼠标点击事件
        /// </summary>
        private void tvCategories_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // 只处理子节点的单击事件
            if (e.Node.Level == 0)
            {
                // Root nodes have no Tag to filter by.
                return; // 不处理根节点
            }
          
            // 不处理点击在左侧图标区域的情况
            if (e.X < 20) // 如果点击在图标区域
            {
                // Clicks with X below 20 return before anything changes, so the grid and icons
                // stay as they were.
                return; // 不处理图标点击
            }

            // 避免同一节点重复触发
            if (lastSelectedNode == e.Node) return;

            // 还原所有节点图标
            ResetNodeIcons(tvCategories.Nodes[0]);
            
            // 设置当前节点为选中状态
            e.Node.ImageKey = "selected";
            // ResetNodeIcons has just restored the normal icon on every node under the root, so
            // only this node shows the "selected" icon.
            e.Node.SelectedImageKey = "selected";
            // Set before loading, so another click on this node is ignored until a different node
            // is clicked.
            lastSelectedNode = e.Node;
            
            // 获取节点标识
            string nodeIdentifier = e.Node.Tag.ToString();
            
            // 根据当前模式加载数据
            if (currentMode == "(1).类别")
            {
                // 类别查询
                LoadProductData("模糊查询", "", nodeIdentifier, null, 0);
            }
            else if (currentMode == "(2).厂商")
            {
                // 厂商查询
                LoadProductData("模糊查询", "", null, nodeIdentifier, 0);
            }
        }

        /// <summary>
        /// 重置所有节点图标
        /// </summary>
        private void ResetNodeIcons(TreeNode node)
        {
            // Visits every node under the given one; a node with children gets the folder icon and
            // a leaf gets the category or supplier icon for the current mode. The node passed in
            // keeps its own icon.
            foreach (TreeNode child in node.Nodes)
            {
                // 重置图标
                if (child.Nodes.Count > 0)
                {
                    child.ImageKey = "folder";
                    child.SelectedImageKey = "folder_open";
                }
                else if (currentMode == "(1).类别")
                {
                    child.ImageKey = "category";
                    child.SelectedImageKey = "category_open";
                }
                else if (currentMode == "(2).厂商")
                {
                    child.ImageKey = "supplier";
                    child.SelectedImageKey = "supplier_open";
                }
                
                // 递归重置子节点
                ResetNodeIcons(child);
            }
        }

        /// <summary>
        /// 模式下拉框选择改变事件
        /// </summary>
        private void cmbMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The item text, such as "(2).厂商", becomes currentMode; rebuilding the tree leaves the
            // grid, the last filter and the selected codes unchanged.
            currentMode = cmbMode.SelectedItem.ToString();
            LoadTreeViewData();
        }

        /// <summary>
        /// 获取选中的商品编码列表
        /// </summary>
        /// <returns>选中的商品编码列表</returns>
        public List<string> GetSelectedProductCodes()
        {
            // Returns the form's own list rather than a copy, so later changes on the form show up
            // in it.
            return selectedProductCodes;
        }

        /// <summary>
        /// 更新分页信息
        /// </summary>
        private void UpdatePageInfo()
        {
            // Example: 120 records at 50 per page give ceil(2.4) = 3 pages; on page index 0 the
            // label reads 第1页/共3页, previous is disabled and next enabled. With 0 records the count
            // is 0 and both buttons are disabled.
            totalPageCount = (int)Math.Ceiling((double)totalRecordCount / pageSize);
            lblPageInfo.Text = $"第{(currentPageIndex+1)}页/共{totalPageCount}页";
            
            // 更新按钮状态
            btnPrevPage.Enabled = currentPageIndex > 0;
            btnNextPage.Enabled = currentPageIndex < totalPageCount - 1;
        }

        /// <summary>
        /// 上一页按钮点击事件
        /// </summary>
        private void btnPrevPage_Click(object sender, EventArgs e)
        {
            // Both page buttons rerun the stored filter with the page index moved by one, so a
            // category, supplier or keyword filter carries across pages.
            if (currentPageIndex > 0)
            {
                LoadProductData(lastCondition, lastKeyword, lastCategoryNo, lastSupplierNo, currentPageIndex - 1);
            }
        }

        /// <summary>
        /// 下一页按钮点击事件
        /// </summary>
        private void btnNextPage_Click(object sender, EventArgs e)
        {
            // totalPageCount comes from the last UpdatePageInfo, so this guard matches the
            // button's enabled state.
            if (currentPageIndex < totalPageCount - 1)
            {
                LoadProductData(lastCondition, lastKeyword, lastCategoryNo, lastSupplierNo, currentPageIndex + 1);
            }
        }
    }
}
