/*
 * Lays out label designs on a sheet of paper, shows them in a print preview and sends them to a
 * printer. A label design comes in through a constructor, optionally with a list of product
 * records, or is read as JSON from a file whose path is kept in an INI file. Paper size, rows and
 * columns, spacing, offsets and rotation are copied from the design into millimetre fields that
 * the left-hand panel edits. UpdatePaperSettings turns those fields into the PrintDocument's page
 * settings, and UpdatePreview recounts pages and makes the preview control run the document again.
 * Every page, whether previewed or printed, is drawn by printDocument_PrintPage, which places
 * layoutRows × layoutColumns labels per sheet and advances a product index that BeginPrint resets.
 * Printing runs on a worker thread with a small progress window, whose cancel button trips a
 * CancellationTokenSource that the page handlers check.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Collections.Generic;
using DalmeRio.UI.Modules.LabelDesign;

using DalmeRio.Common.Helpers;
using DalmeRio.Common.Models;
using DalmeRio.Common.Logger;
using Newtonsoft.Json;
using System.IO;
using System.Drawing.Imaging;
using System.Threading;
using DalmeRio.Common;
using DalmeRio.PrintSDK;
using DalmeRio.PrintSDK.Rendering;

namespace DalmeRio.UI.Modules.PrintPreview
{
    /// <summary>
    /// The form's state is a set of millimetre layout fields plus a print cursor made of
    /// currentProductIndex and currentPrintPage. Preview rendering and real printing both read and
    /// advance that same cursor, so BeginPrint must reset it before each run. isPrintPreviewMode
    /// tells the handlers which of the two kinds of run is under way.
    /// </summary>
    public class PrintPreviewForm : Form
    {
        // 当前标签设计
        private LabelDesign.LabelDesign currentLabel;

        // 打印文档对象
        private PrintDocument printDocument;

        // 打印对话框
        private PrintDialog printDialog;

        // 当前检索出来的产品数据列表
        private List<PintFood> pintFoodList = new List<PintFood>();

        // 计算总页数
        private int totalPages = 1;

        // 当前打印的产品索引
        private int currentProductIndex = 0;

        // 当前打印页和打印总页数
        private int currentPrintPage;
        private int totalPrintPages;

        // 条码图片缓存
        private Dictionary<string, Bitmap> barcodeCache = new Dictionary<string, Bitmap>();

        // 纸张尺寸（毫米）
        private float paperWidthMm = 140;
        /// <summary>
        /// Paper size in millimetres that UpdatePaperSettings sends to the page settings. After a
        /// 90° or 270° rotation this pair holds the swapped size, so it can differ from the label's
        /// own Width and Height.
        /// </summary>
        private float paperHeightMm = 80;
        /// <summary>
        /// The unrotated paper size, set from the label, a preset or the size boxes.
        /// printRotationComboBox_SelectedIndexChanged rebuilds paperWidthMm and paperHeightMm from
        /// this pair on every change, so repeated rotations never swap an already swapped size
        /// again.
        /// </summary>
        private float originalPaperWidthMm = 140; // 原始纸张宽度
        private float originalPaperHeightMm = 80; // 原始纸张高度
        /// <summary>
        /// Copied into DefaultPageSettings.Landscape by UpdatePaperSettings; driven by the
        /// orientation radio buttons and back to portrait each time the form opens.
        /// </summary>
        private bool isLandscape = false;

        // 连续保存的字体有效性状态
        private HashSet<string> validFonts = new HashSet<string>();
        private HashSet<string> invalidFonts = new HashSet<string>();

        // DPI转换常量
        private const float MM_TO_HUNDREDTH_INCH = 3.937008f;  // 1mm = 3.937008百分之一英寸
        private const float HUNDREDTH_INCH_TO_PIXEL = 0.96f;   // 1百分之一英寸 = 0.96像素(96/100)
        private const float MM_TO_INCH = 0.03937008f;          // 1mm = 0.03937008英寸
        private const float INCH_TO_MM = 25.4f;                // 1英寸 = 25.4毫米
        private const float INCH_TO_PIXEL = 96.0f;             // 1英寸 = 96像素(标准DPI)
        private const float PIXEL_TO_INCH = 1.0f / 96.0f;      // 1像素 = 1/96英寸
        /// <summary>
        /// Preset sheet sizes in centimetres as {width, height};
        /// paperSizeComboBox_SelectedIndexChanged multiplies them by 10 to get millimetres. The
        /// zeros of the 自定义 entry are never applied, because choosing it only unlocks the width and
        /// height boxes.
        /// </summary>
        private Dictionary<string, float[]> paperSizes = new Dictionary<string, float[]>
        {
            {"自定义", new float[] {0, 0}},
            {"A4", new float[] {21, 29.7f}},
            {"A5", new float[] {14.8f, 21}},
            {"A6", new float[] {10.5f, 14.8f}},
            {"B5", new float[] {17.6f, 25}},
            {"明信片", new float[] {10, 14.8f}},
            {"3×5英寸", new float[] {7.6f, 12.7f}},
            {"4×6英寸", new float[] {10.2f, 15.2f}},
            {"5×7英寸", new float[] {12.7f, 17.8f}}
        };

        // 是否为打印预览模式
        private bool isPrintPreviewMode = true;
        // 连续纸模式相关变量
        private bool isContinuousPaperMode = false;
        private float continuousPaperOffsetMm = 0; // 连续纸偏移量（毫米）
        private float labelHeightWithGapMm = 0; // 标签高度+行距（毫米）

        // 多排多列布局参数
        private int layoutRows = 1; // 标签行数
        /// <summary>
        /// Labels per sheet is layoutRows × layoutColumns. CalculateTotalPages, the page-range
        /// start in BeginPrint and the drawing loops in PrintPage all use this product, so both
        /// values need to stay at least 1; layoutSettings_LostFocus only accepts positive values.
        /// </summary>
        private int layoutColumns = 1; // 标签列数
        private float labelRowSpacingMm = 0; // 标签行距（毫米）
        private float labelColumnSpacingMm = 0; // 标签列距（毫米）
        /// <summary>
        /// May be negative when typed in the panel; PrintPage clamps the starting X and Y to 0
        /// before any label is drawn.
        /// </summary>
        private float printLeftOffsetMm = 0; // 打印左偏移（毫米）
        private float printTopOffsetMm = 0; // 打印上偏移（毫米）
        /// <summary>
        /// One of 0, 90, 180 or 270, matching combo indexes 0 to 3. It is passed to the renderer
        /// for every label and also decides whether the paper width and height are swapped.
        /// </summary>
        private int printRotation = 0; // 打印旋转角度（度）

        // UI控件
        private Panel parameterPanel;    // 参数设置面板
        private Panel printPanel;        // 打印预览面板
        private Button generatePreviewButton;
        private GroupBox paperSettingsGroupBox;
        private GroupBox layoutSettingsGroupBox;
        private RadioButton landscapeRadioButton;
        private RadioButton portraitRadioButton;
        private Label paperOrientationLabel;
        private TextBox paperHeightTextBox;
        private Label paperHeightLabel;
        private TextBox paperWidthTextBox;
        private Label paperWidthLabel;
        private ComboBox paperSizeComboBox;
        private Label paperSizeLabel;

        private Button printButton;
        private Button closeButton;
        private GroupBox buttonContainerGroupBox;

        private PrintPreviewControl printPreviewControl;
        private ToolStrip printPreviewToolStrip;
        private ToolStripButton toolStripButtonPrint;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton toolStripButtonZoomIn;
        private ToolStripButton toolStripButtonZoomOut;
        private ToolStripComboBox toolStripComboBoxZoom;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton toolStripButtonFitToPage;
        private ToolStripButton toolStripButtonFitToWidth;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton toolStripButtonRefreshPreview;
        // 布局快捷按钮
        private ToolStripButton toolStripButtonLayout1x1;
        private ToolStripButton toolStripButtonLayout1x2;
        private ToolStripButton toolStripButtonLayout1x3;
        private ToolStripButton toolStripButtonLayout2x2;
        private ToolStripButton toolStripButtonLayout2x3;
        private ToolStripButton toolStripButtonLayoutReset;
        private ToolStripSeparator toolStripSeparator4;
        // 翻页按钮
        private ToolStripButton toolStripButtonPreviousPage;
        private ToolStripLabel toolStripLabelPageInfo;
        private ToolStripButton toolStripButtonNextPage;
        private TextBox layoutRowsTextBox;
        private Label layoutRowsLabel;
        private TextBox layoutColumnsTextBox;
        private Label layoutColumnsLabel;
        private TextBox labelRowSpacingTextBox;
        private Label labelRowSpacingLabel;
        private TextBox labelColumnSpacingTextBox;
        private Label labelColumnSpacingLabel;
        private TextBox printLeftOffsetTextBox;
        private Label printLeftOffsetLabel;
        private Label printTopOffsetLabel;
        private Label label4;
        private Label label3;
        private Label label2;
        private Label label1;
        private Label label6;
        private Label label5;
        private TextBox printTopOffsetTextBox;
        private ComboBox printRotationComboBox;
        private Label printRotationLabel;
        /// <summary>
        /// Shows only the chosen file's name without extension; the full path is kept in the INI
        /// under Label/SelectedLabelFile and read back by LoadSelectedLabelFile.
        /// </summary>
        private TextBox labelFileTextBox;
        private Button labelFileButton;
        private Label labelFileLabel;
        private ComboBox printerComboBox;
        private Label printerLabel;
        /// <summary>
        /// Its InitialDirectory is replaced at startup with the Labels folder next to the
        /// executable, or with the executable's own folder when that folder is missing.
        /// </summary>
        private OpenFileDialog openLabelFileDialog;
        /// <summary>
        /// True when opened from the main print window: the label file row is shown, and Generate
        /// Preview and Print reload the label named in the INI before they act.
        /// </summary>
        private bool isFromMainPrint = false;

        // Token
        private CancellationTokenSource cts;

        // 构造函数，接收标签设计
        public PrintPreviewForm(LabelDesign.LabelDesign label)
        {
            // InitializeComponent has to run first: it creates every control the later steps touch
            // and hooks their change events, some of which fire while the defaults are applied.
            InitializeComponent();
            currentLabel = label;
            // printDocument is created here before InitializeDefaultSettings runs, because
            // applying defaults calls UpdatePaperSettings and fires combo-box handlers that write
            // to printDocument's page and printer settings.
            InitializeComponents();
            InitializeDefaultSettings();
            // With no product list, the preview shows a single page holding one blank label per
            // grid cell.
            UpdatePreview();
        }

        // 构造函数，接收标签设计和产品数据列表
        public PrintPreviewForm(LabelDesign.LabelDesign label, List<DalmeRio.Common.Models.PintFood> productDataList, bool fromMainPrint = false)
        {
            InitializeComponent();
            currentLabel = label;
            // The caller's list reference is kept as it is; a null or empty list makes every page
            // handler treat the run as one sheet of blank labels.
            pintFoodList = productDataList; // 记录了产品数据列表
            isFromMainPrint = fromMainPrint;
            InitializeComponents();
            InitializeDefaultSettings();
            UpdatePreview();
        }

        // 构造函数，接收标签设计和fromMainPrint参数
        public PrintPreviewForm(LabelDesign.LabelDesign label, bool fromMainPrint = false)
        {
            // pintFoodList stays the empty list it was initialised with, so preview and print
            // produce one sheet of blank labels.
            InitializeComponent();
            currentLabel = label;
            isFromMainPrint = fromMainPrint;
            InitializeComponents();
            InitializeDefaultSettings();
            UpdatePreview();
        }



        // 初始化组件
        private void InitializeComponents()
        {
            // 初始化打印文档
            printDocument = new PrintDocument();
            // BeginPrint and PrintPage run both for the preview control and for real printing,
            // because this single PrintDocument is attached to printPreviewControl below and to
            // printDialog.
            printDocument.PrintPage += new PrintPageEventHandler(printDocument_PrintPage);
            printDocument.BeginPrint += new PrintEventHandler(printDocument_BeginPrint);
            printDocument.EndPrint += new PrintEventHandler(printDocument_EndPrint);

            // 初始化打印对话框
            printDialog = new PrintDialog();
            printDialog.Document = printDocument;
            printDialog.AllowSelection = false;
            // Allowing a page range lets the dialog set PrintRange.SomePages with FromPage and
            // ToPage, which BeginPrint and the HasMorePages test in PrintPage honour only outside
            // preview mode.
            printDialog.AllowSomePages = true;
            printDialog.AllowPrintToFile = false;
            printDialog.AllowCurrentPage = false;

            // 确保打印设置不为空
            if (printDocument.PrinterSettings == null)
            {
                printDocument.PrinterSettings = new System.Drawing.Printing.PrinterSettings();
            }
            if (printDocument.DefaultPageSettings == null)
            {
                printDocument.DefaultPageSettings = new System.Drawing.Printing.PageSettings(printDocument.PrinterSettings);
            }

            // 设置打印预览控件
            printPreviewControl.Document = printDocument;
            // AutoZoom fits the whole page into the control; setting Zoom from the zoom buttons or
            // combo turns it off, and Fit to Page turns it back on.
            printPreviewControl.AutoZoom = true; // 自动缩放，确保整个标签可见
            printPreviewControl.Rows = 1;
            printPreviewControl.Columns = 1;




            // 初始化打印机选择
            InitializePrinterSelection();

            // 初始化翻页显示
            if (toolStripLabelPageInfo != null)
            {
                // Placeholder text until UpdatePreview calls UpdatePageNavigationState with the
                // computed page count.
                toolStripLabelPageInfo.Text = "第 1 / 1 页";
            }
            if (toolStripButtonPreviousPage != null)
            {
                toolStripButtonPreviousPage.Enabled = false;
            }
            if (toolStripButtonNextPage != null)
            {
                toolStripButtonNextPage.Enabled = false;
            }
        }

        // 初始化默认设置
        private void InitializeDefaultSettings()
        {
            // 设置打印标签文件选择对话框的默认路径为Labels文件夹
            string labelsPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels");
            if (System.IO.Directory.Exists(labelsPath))
            {
                openLabelFileDialog.InitialDirectory = labelsPath;
            }
            else
            {
                openLabelFileDialog.InitialDirectory = AppDomain.CurrentDomain.BaseDirectory;
            }

            // 初始化纸张设置
            if (currentLabel != null)
            {
                // The paper starts at the label's own size and its layout values seed the panel;
                // the originals record the unrotated size for later rotation swaps.
                paperWidthMm = currentLabel.Width;
                paperHeightMm = currentLabel.Height;
                originalPaperWidthMm = currentLabel.Width;
                originalPaperHeightMm = currentLabel.Height;
                layoutRows = currentLabel.LayoutRows;
                layoutColumns = currentLabel.LayoutColumns;
                labelRowSpacingMm = currentLabel.LabelRowSpacing;
                labelColumnSpacingMm = currentLabel.LabelColumnSpacing;
                printLeftOffsetMm = currentLabel.PrintLeftOffset;
                printTopOffsetMm = currentLabel.PrintTopOffset;
                printRotation = currentLabel.PrintRotation;
            }
            else
            {
                // Without a label the form falls back to a 140 × 80 mm sheet with a single label
                // and no spacing or offset; printRotation keeps its field value of 0.
                paperWidthMm = 140;
                paperHeightMm = 80;
                originalPaperWidthMm = 140;
                originalPaperHeightMm = 80;
                layoutRows = 1;
                layoutColumns = 1;
                labelRowSpacingMm = 0;
                labelColumnSpacingMm = 0;
                printLeftOffsetMm = 0;
                printTopOffsetMm = 0;
            }
            // Orientation is not part of the label design, so every opening starts in portrait.
            isLandscape = false;

            // 初始化纸张尺寸下拉框
            paperSizeComboBox.Items.Clear();
            foreach (string size in paperSizes.Keys)
            {
                paperSizeComboBox.Items.Add(size);
            }
            // Adding items selects nothing; setting SelectedIndex to 0 raises
            // paperSizeComboBox_SelectedIndexChanged, which for 自定义 only unlocks the size boxes
            // and keeps the label's size.
            paperSizeComboBox.SelectedIndex = 0; // 选择"自定义"

            // 初始化标签文件选择
            InitializeLabelFileSelection();

            // 如果是从主打印窗体调用，确保已经加载了标签文件
            if (isFromMainPrint)
            {
                // The label named in the INI replaces the one passed in, so the fields are read
                // again below. The return value is not checked here; the fields are refreshed from
                // whatever currentLabel holds afterwards.
                LoadSelectedLabelFile();
                // 重新初始化纸张设置为已加载标签的尺寸
                if (currentLabel != null)
                {
                    paperWidthMm = currentLabel.Width;
                    paperHeightMm = currentLabel.Height;
                    originalPaperWidthMm = currentLabel.Width;
                    originalPaperHeightMm = currentLabel.Height;
                    layoutRows = currentLabel.LayoutRows;
                    layoutColumns = currentLabel.LayoutColumns;
                    labelRowSpacingMm = currentLabel.LabelRowSpacing;
                    labelColumnSpacingMm = currentLabel.LabelColumnSpacing;
                    printLeftOffsetMm = currentLabel.PrintLeftOffset;
                    printTopOffsetMm = currentLabel.PrintTopOffset;
                    printRotation = currentLabel.PrintRotation;
                }
            }

            // 更新UI控件的值
            paperWidthTextBox.Text = paperWidthMm.ToString();
            // The boxes show the field values, so the LostFocus handlers, which compare parsed
            // text against the fields, see no change until the user edits a box.
            paperHeightTextBox.Text = paperHeightMm.ToString();
            layoutRowsTextBox.Text = layoutRows.ToString();
            layoutColumnsTextBox.Text = layoutColumns.ToString();
            labelRowSpacingTextBox.Text = labelRowSpacingMm.ToString();
            labelColumnSpacingTextBox.Text = labelColumnSpacingMm.ToString();
            printLeftOffsetTextBox.Text = printLeftOffsetMm.ToString();
            printTopOffsetTextBox.Text = printTopOffsetMm.ToString();

            // 更新打印方向下拉框的值
            switch (printRotation)
            {
                // Setting SelectedIndex raises printRotationComboBox_SelectedIndexChanged whenever
                // the index changes, and the combo starts with nothing selected. That handler sets
                // printRotation again, swaps the paper size for 90 or 270, and refreshes page
                // settings and preview.
                case 90:
                    printRotationComboBox.SelectedIndex = 1;
                    break;
                case 180:
                    printRotationComboBox.SelectedIndex = 2;
                    break;
                case 270:
                    printRotationComboBox.SelectedIndex = 3;
                    break;
                default:
                    printRotationComboBox.SelectedIndex = 0;
                    break;
            }

            // 默认选中纵向打印
            portraitRadioButton.Checked = true;
            landscapeRadioButton.Checked = false;

            // 重新初始化纸张设置，应用默认值
            UpdatePaperSettings();

            // 根据fromMainPrint参数决定是否显示选择标签文件功能区域
            labelFileLabel.Visible = isFromMainPrint;
            // The label file row is hidden unless the form was opened from the main print window.
            labelFileTextBox.Visible = isFromMainPrint;
            labelFileButton.Visible = isFromMainPrint;
        }

        // 纸张尺寸选择变化
        private void paperSizeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // SelectedItem is null while the list is empty or nothing is chosen, and the handler
            // then has nothing to apply.
            if (paperSizeComboBox.SelectedItem == null)
                return;

            string selectedSize = paperSizeComboBox.SelectedItem.ToString();
            if (paperSizes.ContainsKey(selectedSize))
            {
                float[] sizeValues = paperSizes[selectedSize];
                // 自定义 keeps the current size and only unlocks the boxes; their LostFocus handler
                // applies whatever the user types.
                if (selectedSize == "自定义")
                {
                    paperWidthTextBox.Enabled = true;
                    paperHeightTextBox.Enabled = true;
                }
                else
                {
                    // A preset locks the boxes so the shown size always matches the preset.
                    paperWidthTextBox.Enabled = false;
                    paperHeightTextBox.Enabled = false;
                    
                    // 预设尺寸以厘米记录
                    paperWidthMm = sizeValues[0] * 10; // 转换为毫米
                    // Example: A5 is {14.8, 21} cm, so the paper becomes 148 × 210 mm; the
                    // originals receive the same values and become the base for rotation swaps.
                    paperHeightMm = sizeValues[1] * 10;
                    originalPaperWidthMm = sizeValues[0] * 10;
                    originalPaperHeightMm = sizeValues[1] * 10;
                    paperWidthTextBox.Text = paperWidthMm.ToString();
                    paperHeightTextBox.Text = paperHeightMm.ToString();

                    // The page settings are rebuilt before the preview reruns, so the preview lays
                    // labels out on the new page size.
                    UpdatePaperSettings();
                    UpdatePreview();
                }
            }
        }

        // 更新纸张设置
        private void UpdatePaperSettings()
        {
            // 纸张尺寸内部单位是 0.01英寸，需要将毫米转换为这个单位
            // 1mm = 3.937008 百分之一英寸
            int width = (int)Math.Round(MMToHundredthInch(paperWidthMm));
            // PaperSize takes whole hundredths of an inch. Example: 70 mm × 3.937008 = 275.59,
            // rounded to 276; 38 mm gives 149.61, rounded to 150.
            int height = (int)Math.Round(MMToHundredthInch(paperHeightMm));

            // A new custom PaperSize is built on every call, so the page size always follows the
            // millimetre fields rather than a named paper of the selected printer.
            PaperSize customSize = new PaperSize("Custom Label", width, height);
            printDocument.DefaultPageSettings.PaperSize = customSize;

            // 设置纸张方向
            printDocument.DefaultPageSettings.Landscape = isLandscape;

            // 设置边距为 0
            printDocument.DefaultPageSettings.Margins = new System.Drawing.Printing.Margins(0, 0, 0, 0);
        }

        // 更新预览
        private void UpdatePreview()
        {
            // The page count comes from the product list and layout, not from the pages the
            // preview actually generated. InvalidatePreview makes the control run the document
            // again, which goes through BeginPrint and PrintPage in preview mode.
            if (printPreviewControl != null && printDocument != null)
            {
                // 计算总页数
                CalculateTotalPages();

                // 刷新打印预览
                printPreviewControl.InvalidatePreview();
                // 重置预览到第一页
                printPreviewControl.StartPage = 0;

                // 更新翻页按钮状态
                UpdatePageNavigationState();
            }
        }

        // 获取或生成条码图片
        private Bitmap GetBarcodeBitmap(LabelDesign.LabelElement element, int width, int height, float dpi)
        {
            // 缓存键：文本 + 条码类型 + 宽度 + 高度 + 颜色
            string cacheKey = $"{element.Text}_{element.BarcodeType}_{width}_{height}_{element.BarcodeColor.ToArgb()}";

            // 检查缓存
            if (barcodeCache.TryGetValue(cacheKey, out Bitmap cachedBitmap))
            {
                return cachedBitmap;
            }

            // 生成新条码 - 传递DPI参数
            Bitmap bitmap = BarcodeGenerator.GenerateBarcode(LabelConverter.ConvertToSDKElement(element), width, height, dpi);

            // 加入缓存
            if (bitmap != null)
            {
                barcodeCache[cacheKey] = bitmap;
            }

            return bitmap;
        }

        // 检查字体是否可用
        private bool IsFontAvailable(string fontName)
        {
            // 先从缓存中查找
            if (validFonts.Contains(fontName))
            {
                return true;
            }
            if (invalidFonts.Contains(fontName))
            {
                return false;
            }

            // 验证字体
            try
            {
                using (Font testFont = new Font(fontName, 12, FontStyle.Regular))
                {
                    validFonts.Add(fontName);
                    return true;
                }
            }
            catch
            {
                invalidFonts.Add(fontName);
                return false;
            }
        }

        // 开始打印时
        private void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // Both preview and print start from the first product and page; without this reset, a
            // second run would start past the end of the list and draw only an empty sheet.
            currentProductIndex = 0; // 重置当前打印的产品索引
            currentPrintPage = 0; // 重置当前打印页
            // A print of some pages starts at the first product of its first page.
            if (!isPrintPreviewMode && printDocument.PrinterSettings.PrintRange == PrintRange.SomePages)
            {
                // FromPage is 1-based while currentPrintPage counts pages already passed, so
                // PrintPage's increment makes the first printed page equal FromPage.
                currentPrintPage = Math.Max(0, printDocument.PrinterSettings.FromPage - 1);
                // Example: FromPage 3 with a 2 × 3 layout gives currentPrintPage 2 and
                // currentProductIndex 2 × 6 = 12, so the first printed sheet starts with the
                // thirteenth product.
                currentProductIndex = currentPrintPage * layoutRows * layoutColumns;
            }

            // 如果是连续纸模式，重置偏移量
            if (isContinuousPaperMode)
            {
                continuousPaperOffsetMm = 0;
                // 重新计算标签高度+行距
                labelHeightWithGapMm = currentLabel.Height + labelRowSpacingMm;
            }

            // 计算总页数
            CalculateTotalPages();

            // 检查是否被取消
            if (cts != null && cts.IsCancellationRequested)
            {
                // Cancelling here stops the run before any page is drawn; cts is non-null only
                // while PrintLabel's worker thread is printing.
                e.Cancel = true;
                return;
            }
        }

        // 计算总页数
        private void CalculateTotalPages()
        {
            // No products still means one page, because PrintPage then draws a single sheet of
            // blank labels.
            if (pintFoodList == null || pintFoodList.Count == 0)
            {
                totalPages = 1;
                return;
            }

            // 每页标签数量 = 行数 × 列数
            int labelsPerPage = layoutRows * layoutColumns;
            // 总页数 = 总产品数 / 每页标签数量，向上取整
            totalPages = (int)Math.Ceiling((double)pintFoodList.Count / labelsPerPage);
            // Example: 7 products on a 2 × 2 layout give ceil(7 / 4) = 2 pages; with a non-empty
            // list and a positive labelsPerPage the quotient is already at least 1.
            if (totalPages < 1)
                totalPages = 1;
        }

        // 结束打印时
        private void printDocument_EndPrint(object sender, PrintEventArgs e)
        {
        }

        #region 长度单位转换方法
        /// <summary>
        /// 毫米转百分之一英寸
        /// </summary>
        /// <param name="mm">毫米值</param>
        /// <returns>百分之一英寸值</returns>
        public static float MMToHundredthInch(float mm)
        {
            // MM_TO_HUNDREDTH_INCH is 100 / 25.4, so 25.4 mm gives 100; this is the unit PaperSize
            // and PrintPageEventArgs.PageBounds use.
            return mm * MM_TO_HUNDREDTH_INCH;
        }

        /// <summary>
        /// 百分之一英寸转像素
        /// </summary>
        /// <param name="hundredthInch">百分之一英寸值</param>
        /// <param name="dpi">设备DPI，默认96</param>
        /// <returns>像素值</returns>
        public static float HundredthInchToPixel(float hundredthInch, float dpi = INCH_TO_PIXEL)
        {
            // 1百分之一英寸 = dpi/100 像素
            return hundredthInch * (dpi / 100.0f);
        }

        /// <summary>
        /// 毫米直接转像素（组合转换）
        /// </summary>
        /// <param name="mm">毫米值</param>
        /// <param name="dpi">设备DPI，默认96</param>
        /// <returns>像素值</returns>
        public static float MMToPixel(float mm, float dpi = INCH_TO_PIXEL)
        {
            // Gives the same result as HundredthInchToPixel(MMToHundredthInch(mm), dpi). Example:
            // 25.4 mm becomes 100 hundredths, which is 96 px at the default 96 dpi or 300 px at
            // 300 dpi.
            return MMToHundredthInch(mm) * (dpi / 100.0f);
        }

        /// <summary>
        /// 毫米转英寸
        /// </summary>
        /// <param name="mm">毫米值</param>
        /// <returns>英寸值</returns>
        public static float MMToInch(float mm)
        {
            // Example: 50 mm × 0.03937008 ≈ 1.9685 in; InchToMM reverses it with the factor 25.4.
            return mm * MM_TO_INCH;
        }

        /// <summary>
        /// 英寸转毫米
        /// </summary>
        /// <param name="inch">英寸值</param>
        /// <returns>毫米值</returns>
        public static float InchToMM(float inch)
        {
            return inch * INCH_TO_MM;
        }

        /// <summary>
        /// 英寸转像素
        /// </summary>
        /// <param name="inch">英寸值</param>
        /// <param name="dpi">设备DPI，默认96</param>
        /// <returns>像素值</returns>
        public static float InchToPixel(float inch, float dpi = INCH_TO_PIXEL)
        {
            // Example: 2 in at 203 dpi gives 406 px.
            return inch * dpi;
        }

        /// <summary>
        /// 像素转英寸
        /// </summary>
        /// <param name="pixel">像素值</param>
        /// <param name="dpi">设备DPI，默认96</param>
        /// <returns>英寸值</returns>
        public static float PixelToInch(float pixel, float dpi = INCH_TO_PIXEL)
        {
            // dpi must be non-zero. Example: 150 px at 300 dpi is 0.5 in.
            return pixel / dpi;
        }

        /// <summary>
        /// 像素转毫米
        /// </summary>
        /// <param name="pixel">像素值</param>
        /// <param name="dpi">设备DPI，默认96</param>
        /// <returns>毫米值</returns>
        public static float PixelToMM(float pixel, float dpi = INCH_TO_PIXEL)
        {
            // Example: 96 px at 96 dpi is 1 in, which is 25.4 mm.
            return PixelToInch(pixel, dpi) * INCH_TO_MM;
        }
        #endregion

        #region 标签元素绘制方法
        /// <summary>
        /// 在Graphics上绘制标签项目，使用长度单位转换
        /// </summary>
        /// <param name="g">绘制目标</param>
        /// <param name="text">文本内容</param>
        /// <param name="rectMM">位置和尺寸(mm)</param>
        /// <param name="fontName">字体名称</param>
        /// <param name="fontSize">字体大小</param>
        /// <param name="style">字体样式</param>
        /// <param name="foreColor">前景色</param>
        /// <param name="backColor">背景色</param>
        private void DrawLabelItem(Graphics g, string text, RectangleF rectMM,
                                 string fontName, float fontSize, FontStyle style, Color foreColor, Color backColor)
        {
            // 转换为百分之一英寸用于绘制
            RectangleF rect = new RectangleF(
                MMToHundredthInch(rectMM.X),
                MMToHundredthInch(rectMM.Y),
                MMToHundredthInch(rectMM.Width),
                MMToHundredthInch(rectMM.Height));

            // 绘制背景
            if (backColor != Color.Transparent)
            {
                using (Brush backBrush = new SolidBrush(backColor))
                {
                    g.FillRectangle(backBrush, rect);
                }


            }

            // 设置字体和前景色
            using (Font font = new Font(fontName, fontSize, style, GraphicsUnit.Point))
            {
                using (Brush fgBrush = new SolidBrush(foreColor))
                {
                    // 创建StringFormat用于对齐文本
                    using (StringFormat sf = new StringFormat())
                    {
                        sf.Alignment = StringAlignment.Near; // 水平靠左对齐
                        sf.LineAlignment = StringAlignment.Center; // 垂直居中

                        // 绘制文本
                        g.DrawString(text, font, fgBrush, rect, sf);
                    }
                }
            }
        }
        #endregion

        // 打印页面时
        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // 检查是否被取消
            if (cts != null && cts.IsCancellationRequested)
            {
                // The cancel request is checked once per page, so a page already being drawn
                // finishes before the run stops.
                e.Cancel = true;
                return;
            }

            // 更新当前打印页
            currentPrintPage++;

            // 更新打印进度显示
            UpdatePrintProgress();

            // currentPrintPage is counted and progress reported before this check, so a run
            // without a label still reports one page before it cancels.
            if (currentLabel == null)
            {
                e.Cancel = true;
                return;
            }

            Graphics g = e.Graphics;
            // 优化渲染性能，提升打印速度
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
            // From here every coordinate and size passed to g is in millimetres, matching the
            // layout fields, so labels are placed without further unit conversion.
            g.PageUnit = GraphicsUnit.Millimeter;

            // 计算页面尺寸（毫米）
            float pageWidthMm = e.PageBounds.Width / MM_TO_HUNDREDTH_INCH;
            // PageBounds is in hundredths of an inch, so dividing by 3.937008 gives millimetres;
            // for example 276 becomes about 70.1 mm.
            float pageHeightMm = e.PageBounds.Height / MM_TO_HUNDREDTH_INCH;

            // 标签尺寸（毫米）
            float labelWidthMm = currentLabel.Width;
            // Each grid cell uses the label's design size, not the paper size, so a 2 × 3 grid
            // needs paper wide enough for three labels and tall enough for two, plus spacing and
            // offsets.
            float labelHeightMm = currentLabel.Height;

            // 检查是否有产品数据列表
            bool hasProductList = pintFoodList != null && pintFoodList.Count > 0;

            // 读取布局参数（毫米）
            float labelRowSpacing = labelRowSpacingMm;
            float labelColumnSpacing = labelColumnSpacingMm;
            float printLeftOffset = printLeftOffsetMm;
            float printTopOffset = printTopOffsetMm;

            // 连续纸模式下根据已打印的标签数计算上偏移
            if (isContinuousPaperMode && hasProductList && currentProductIndex > 0)
            {
                // 计算每个标签的实际位置 = 当前标签索引 × (标签高度 + 行距)
                float calculatedOffset = (currentProductIndex * labelHeightWithGapMm) % pageHeightMm;
                printTopOffset = calculatedOffset;
             }

            // 打印起始偏移（添加边界检查）
            float startX = printLeftOffset;
            float startY = printTopOffset;

            // 检查边界，确保不会超出纸张
            if (startX < 0) startX = 0;
            // Negative offsets from the panel are clamped to 0, so labels can be shifted right or
            // down but not past the top or left edge.
            if (startY < 0) startY = 0;

            // 四舍五入到小数点后的2位，确保精度
            startX = (float)Math.Round(startX, 2);
            startY = (float)Math.Round(startY, 2);

            // 计算总标签数
            int labelsPerPage = layoutRows * layoutColumns;

            // 绘制标签的计数
            int labelsDrawn = 0;

            // 性能优化：预先转换标签设计为PrintSDK模型（只转换一次，避免重复转换）
            DalmeRio.PrintSDK.Models.LabelDesign sdkLabel = LabelConverter.ConvertToSDKLabel(currentLabel);

            // 循环绘制每个标签
            for (int row = 0; row < layoutRows; row++)
            {
                // Cells are filled row by row, left to right: the k-th label of a sheet goes to
                // row k / layoutColumns and column k mod layoutColumns.
                for (int col = 0; col < layoutColumns; col++)
                {
                    // 检查是否已经绘制完所有产品
                    if (hasProductList && currentProductIndex >= pintFoodList.Count)
                    {
                        // Leaving the column loop only ends this row; the check after the column
                        // loop ends the row loop too, so the rest of the last sheet stays empty.
                        break;
                    }

                    // 计算当前标签的位置（添加精度控制）
                    float labelX = startX + col * (labelWidthMm + labelColumnSpacing);
                    // Example: left offset 2 mm, labels 70 mm wide and column spacing 3 mm put
                    // column 2 at 2 + 2 × (70 + 3) = 148 mm; rows step the same way by label
                    // height plus row spacing.
                    float labelY = startY + row * (labelHeightMm + labelRowSpacing);

                    // 确保坐标精度一致
                    labelX = (float)Math.Round(labelX, 2);
                    // Rounding to 0.01 mm keeps repeated labels on the same grid positions
                    // regardless of small float differences in the sums.
                    labelY = (float)Math.Round(labelY, 2);

                    // 检查边界
                    if (labelX < 0) labelX = 0;
                    if (labelY < 0) labelY = 0;

                    RectangleF labelRect = new RectangleF(labelX, labelY, labelWidthMm, labelHeightMm);

                    // 绘制标签
                    if (hasProductList && currentProductIndex < pintFoodList.Count)
                    {
                        // With products, each cell takes the next record from the list; without
                        // them, the else branch draws the design with no record, which gives blank
                        // labels.
                        DalmeRio.Common.Models.PintFood currentProduct = pintFoodList[currentProductIndex];

                        // 【使用PrintSDK渲染器 - 性能优化】
                        DalmeRio.PrintSDK.Rendering.LabelRenderer.DrawLabel(
                            g, sdkLabel, currentProduct, labelRect,
                            printRotation, barcodeCache, isPrintPreviewMode);                    }
                    else
                    {
                        // 【使用PrintSDK渲染器 - 绘制空白标签】
                        DalmeRio.PrintSDK.Rendering.LabelRenderer.DrawLabel(
                            g, sdkLabel, null, labelRect,
                            printRotation, barcodeCache, isPrintPreviewMode);
                    }

                    // Only a run with products advances the shared index, so without products
                    // every page is identical and HasMorePages is false after the first sheet.
                    if (hasProductList)
                    {
                        currentProductIndex++;
                        labelsDrawn++;
                    }
                }

                // After the loops, HasMorePages asks for another sheet only while products remain
                // and, for a page-range print outside preview, only while currentPrintPage is
                // below ToPage. Example: FromPage 3, ToPage 4, six labels per sheet and 40
                // products: pages 3 and 4 draw products 12 to 23, then currentPrintPage 4 is not
                // below ToPage 4 and printing ends.
                if (hasProductList && currentProductIndex >= pintFoodList.Count)
                {
                    break;
                }
            }

            // 决定是否需要继续打印下一页
            e.HasMorePages = hasProductList &&
                currentProductIndex < pintFoodList.Count &&
                (isPrintPreviewMode || printDocument.PrinterSettings.PrintRange != PrintRange.SomePages ||
                 currentPrintPage < printDocument.PrinterSettings.ToPage);
            
        }

        // 生成产品标签的元素列表
        private List<LabelDesign.LabelElement> GenerateProductLabelElements(LabelDesign.LabelDesign labelDesign, DalmeRio.Common.Models.PintFood pintFood)
        {
            List<LabelDesign.LabelElement> elements = new List<LabelDesign.LabelElement>();
            
            // 复制标签设计中的所有元素
            foreach (var element in labelDesign.Elements)
            {
                // 跳过没有数据的条码元素
                if ((element.Type == "店内编码" || element.Type == "商品条码") && element.IsBarcode)
                {
                    if ((element.Type == "店内编码" && string.IsNullOrEmpty(pintFood.itemno)) ||
                        (element.Type == "商品条码" && string.IsNullOrEmpty(pintFood.foodno)))
                    {
                        continue;
                    }
                }

                // 创建新的元素副本
                LabelDesign.LabelElement newElement = new LabelDesign.LabelElement
                {
                    Type = element.Type,
                    X = element.X,
                    Y = element.Y,
                    Width = element.Width,
                    Height = element.Height,
                    FontName = element.FontName,
                    FontSize = element.FontSize,
                    IsBold = element.IsBold,
                    IsItalic = element.IsItalic,
                    IsUnderline = element.IsUnderline,
                    IsStrikethrough = element.IsStrikethrough,
                    IsBarcode = element.IsBarcode,
                    ForeColor = element.ForeColor,
                    BackColor = element.BackColor,
                    TextAlign = element.TextAlign,
                    LineAlign = element.LineAlign,
                    BarcodeType = element.BarcodeType,
                    BarcodeColor = element.BarcodeColor,
                    ShowBarcodeText = element.ShowBarcodeText,
                    BarcodeTextSize = element.BarcodeTextSize,
                    QRCodeErrorCorrection = element.QRCodeErrorCorrection,
                    QRCodeForegroundColor = element.QRCodeForegroundColor,
                    QRCodeBackgroundColor = element.QRCodeBackgroundColor
                };

                // 动态设置元素内容
                switch (element.Type)
                {
                    case "门店名称":
                        newElement.Text = pintFood.WareHouseName ?? "";
                        break;
                    case "商品名称":
                        newElement.Text = pintFood.foodname ?? "";
                        break;
                    case "单位":
                        newElement.Text = pintFood.UnitName ?? "";
                        break;
                    case "产地":
                        newElement.Text = pintFood.productArea ?? "";
                        break;
                    case "规格":
                        newElement.Text = pintFood.itemsize ?? "";
                        break;
                    case "商品简称":
                        newElement.Text = pintFood.foodsubName ?? "";
                        break;
                    case "店内编码":
                        newElement.Text = pintFood.itemno ?? "";
                        break;
                    case "商品等级":
                        newElement.Text = pintFood.Grade ?? "";
                        break;
                    case "厂商":
                        newElement.Text = pintFood.SupName ?? "";
                        break;
                    case "保质期":
                        newElement.Text = pintFood.CanSellDay.ToString();
                        break;
                    case "生产日期":
                        newElement.Text = string.IsNullOrEmpty(pintFood.productionDate) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm") : pintFood.productionDate;
                        break;
                    case "销售数量":
                        string qtyFormat = string.Format("F{0}", element.DecimalPlaces);
                        // A non-positive quantity shows a fixed placeholder instead of the value.
                        newElement.Text = pintFood.SaleQuantity > 0 ? pintFood.SaleQuantity.ToString(qtyFormat) : "1.000";
                        break;
                    case "销售金额":
                        string amtFormat = string.Format("F{0}", element.DecimalPlaces);
                        newElement.Text = pintFood.SaleAmount.ToString(amtFormat);
                        break;
                    case "包装日期":
                        newElement.Text = string.IsNullOrEmpty(pintFood.PackDate) ? DateTime.Now.ToString("yyyy-MM-dd HH:mm") : pintFood.PackDate;
                        break;
                    case "零售价":
                        string price1Format = string.Format("F{0}", element.DecimalPlaces);
                        newElement.Text = pintFood.salePrice1.ToString(price1Format);
                        break;
                    case "售价2":
                        string price2Format = string.Format("F{0}", element.DecimalPlaces);
                        newElement.Text = pintFood.salePrice2.ToString(price2Format);
                        break;
                    case "售价3":
                        string price3Format = string.Format("F{0}", element.DecimalPlaces);
                        newElement.Text = pintFood.salePrice3.ToString(price3Format);
                        break;
                    case "会员价":
                        string memberPriceFormat = string.Format("F{0}", element.DecimalPlaces);
                        newElement.Text = pintFood.MemberPrice.ToString(memberPriceFormat);
                        break;
                    case "商品条码":
                        newElement.Text = pintFood.foodno ?? "";
                        break;
                    default:
                        // 对于其他类型的元素，使用原始文本
                        newElement.Text = element.Text;
                        break;
                }

                elements.Add(newElement);
            }

            return elements;
        }

        #region UI初始化方法
        /// <summary>
        /// Builds and places every control: a parameter panel docked left at 350 px and a print
        /// panel filling the rest, with the toolbar above the preview. Event handlers are hooked
        /// here, so setting a combo's SelectedIndex later in construction already runs them. Esc
        /// closes the form through CancelButton, and with ControlBox off the title bar has no close
        /// box.
        /// </summary>
        private void InitializeComponent()
        {
            parameterPanel = new System.Windows.Forms.Panel();
            buttonContainerGroupBox = new System.Windows.Forms.GroupBox();
            closeButton = new System.Windows.Forms.Button();
            printButton = new System.Windows.Forms.Button();
            generatePreviewButton = new System.Windows.Forms.Button();
            layoutSettingsGroupBox = new System.Windows.Forms.GroupBox();
            printTopOffsetTextBox = new System.Windows.Forms.TextBox();
            printTopOffsetLabel = new System.Windows.Forms.Label();
            printLeftOffsetTextBox = new System.Windows.Forms.TextBox();
            printLeftOffsetLabel = new System.Windows.Forms.Label();
            labelColumnSpacingTextBox = new System.Windows.Forms.TextBox();
            labelColumnSpacingLabel = new System.Windows.Forms.Label();
            labelRowSpacingTextBox = new System.Windows.Forms.TextBox();
            labelRowSpacingLabel = new System.Windows.Forms.Label();
            layoutColumnsTextBox = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            layoutColumnsLabel = new System.Windows.Forms.Label();
            layoutRowsTextBox = new System.Windows.Forms.TextBox();
            layoutRowsLabel = new System.Windows.Forms.Label();
            printRotationComboBox = new System.Windows.Forms.ComboBox();
            printRotationLabel = new System.Windows.Forms.Label();
            labelFileTextBox = new System.Windows.Forms.TextBox();
            labelFileButton = new System.Windows.Forms.Button();
            labelFileLabel = new System.Windows.Forms.Label();
            paperSettingsGroupBox = new System.Windows.Forms.GroupBox();
            printerComboBox = new System.Windows.Forms.ComboBox();
            printerLabel = new System.Windows.Forms.Label();
            landscapeRadioButton = new System.Windows.Forms.RadioButton();
            portraitRadioButton = new System.Windows.Forms.RadioButton();
            paperOrientationLabel = new System.Windows.Forms.Label();
            paperHeightTextBox = new System.Windows.Forms.TextBox();
            paperHeightLabel = new System.Windows.Forms.Label();
            paperWidthTextBox = new System.Windows.Forms.TextBox();
            paperWidthLabel = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            paperSizeComboBox = new System.Windows.Forms.ComboBox();
            paperSizeLabel = new System.Windows.Forms.Label();
            printPreviewControl = new System.Windows.Forms.PrintPreviewControl();
            printPreviewToolStrip = new System.Windows.Forms.ToolStrip();
            toolStripButtonPrint = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonZoomIn = new System.Windows.Forms.ToolStripButton();
            toolStripButtonZoomOut = new System.Windows.Forms.ToolStripButton();
            toolStripComboBoxZoom = new System.Windows.Forms.ToolStripComboBox();
            toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonFitToPage = new System.Windows.Forms.ToolStripButton();
            toolStripButtonFitToWidth = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonLayout1x1 = new System.Windows.Forms.ToolStripButton();
            toolStripButtonLayout1x2 = new System.Windows.Forms.ToolStripButton();
            toolStripButtonLayout1x3 = new System.Windows.Forms.ToolStripButton();
            toolStripButtonLayout2x2 = new System.Windows.Forms.ToolStripButton();
            toolStripButtonLayout2x3 = new System.Windows.Forms.ToolStripButton();
            toolStripButtonLayoutReset = new System.Windows.Forms.ToolStripButton();
            toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            toolStripButtonPreviousPage = new System.Windows.Forms.ToolStripButton();
            toolStripLabelPageInfo = new System.Windows.Forms.ToolStripLabel();
            toolStripButtonNextPage = new System.Windows.Forms.ToolStripButton();
            toolStripButtonRefreshPreview = new System.Windows.Forms.ToolStripButton();
            openLabelFileDialog = new System.Windows.Forms.OpenFileDialog();
            printPanel = new System.Windows.Forms.Panel();
            parameterPanel.SuspendLayout();
            buttonContainerGroupBox.SuspendLayout();
            layoutSettingsGroupBox.SuspendLayout();
            paperSettingsGroupBox.SuspendLayout();
            printPreviewToolStrip.SuspendLayout();
            printPanel.SuspendLayout();
            SuspendLayout();
            // 
            // parameterPanel
            // 
            parameterPanel.AutoScroll = true;
            parameterPanel.Controls.Add(buttonContainerGroupBox);
            parameterPanel.Controls.Add(layoutSettingsGroupBox);
            parameterPanel.Controls.Add(paperSettingsGroupBox);
            parameterPanel.Dock = System.Windows.Forms.DockStyle.Left;
            parameterPanel.Location = new System.Drawing.Point(0, 0);
            parameterPanel.Name = "parameterPanel";
            parameterPanel.Size = new System.Drawing.Size(350, 823);
            parameterPanel.TabIndex = 0;
            // 
            // buttonContainerGroupBox
            // 
            buttonContainerGroupBox.Controls.Add(closeButton);
            buttonContainerGroupBox.Controls.Add(printButton);
            buttonContainerGroupBox.Controls.Add(generatePreviewButton);
            buttonContainerGroupBox.Font = new System.Drawing.Font("微软雅黑", 10F);
            buttonContainerGroupBox.Location = new System.Drawing.Point(17, 638);
            buttonContainerGroupBox.Name = "buttonContainerGroupBox";
            buttonContainerGroupBox.Size = new System.Drawing.Size(320, 166);
            buttonContainerGroupBox.TabIndex = 14;
            buttonContainerGroupBox.TabStop = false;
            buttonContainerGroupBox.Text = "操作";
            // 
            // closeButton
            // 
            closeButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            closeButton.Font = new System.Drawing.Font("微软雅黑", 11F);
            closeButton.Location = new System.Drawing.Point(183, 96);
            closeButton.Name = "closeButton";
            closeButton.Size = new System.Drawing.Size(117, 56);
            closeButton.TabIndex = 13;
            closeButton.Text = "关  闭";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += closeButton_Click;
            // 
            // printButton
            // 
            printButton.Font = new System.Drawing.Font("微软雅黑", 11F);
            printButton.Location = new System.Drawing.Point(183, 33);
            printButton.Name = "printButton";
            printButton.Size = new System.Drawing.Size(117, 56);
            printButton.TabIndex = 12;
            printButton.Text = "开始打印";
            printButton.UseVisualStyleBackColor = true;
            printButton.Click += printButton_Click;
            // 
            // generatePreviewButton
            // 
            generatePreviewButton.Font = new System.Drawing.Font("微软雅黑", 11F);
            generatePreviewButton.Location = new System.Drawing.Point(33, 33);
            generatePreviewButton.Name = "generatePreviewButton";
            generatePreviewButton.Size = new System.Drawing.Size(117, 56);
            generatePreviewButton.TabIndex = 10;
            generatePreviewButton.Text = "生成预览";
            generatePreviewButton.UseVisualStyleBackColor = true;
            generatePreviewButton.Click += generatePreviewButton_Click;
            // 
            // layoutSettingsGroupBox
            // 
            layoutSettingsGroupBox.Controls.Add(printTopOffsetTextBox);
            layoutSettingsGroupBox.Controls.Add(printTopOffsetLabel);
            layoutSettingsGroupBox.Controls.Add(printLeftOffsetTextBox);
            layoutSettingsGroupBox.Controls.Add(printLeftOffsetLabel);
            layoutSettingsGroupBox.Controls.Add(labelColumnSpacingTextBox);
            layoutSettingsGroupBox.Controls.Add(labelColumnSpacingLabel);
            layoutSettingsGroupBox.Controls.Add(labelRowSpacingTextBox);
            layoutSettingsGroupBox.Controls.Add(labelRowSpacingLabel);
            layoutSettingsGroupBox.Controls.Add(layoutColumnsTextBox);
            layoutSettingsGroupBox.Controls.Add(label4);
            layoutSettingsGroupBox.Controls.Add(label3);
            layoutSettingsGroupBox.Controls.Add(label2);
            layoutSettingsGroupBox.Controls.Add(label1);
            layoutSettingsGroupBox.Controls.Add(layoutColumnsLabel);
            layoutSettingsGroupBox.Controls.Add(layoutRowsTextBox);
            layoutSettingsGroupBox.Controls.Add(layoutRowsLabel);
            layoutSettingsGroupBox.Controls.Add(printRotationComboBox);
            layoutSettingsGroupBox.Controls.Add(printRotationLabel);
            layoutSettingsGroupBox.Controls.Add(labelFileTextBox);
            layoutSettingsGroupBox.Controls.Add(labelFileButton);
            layoutSettingsGroupBox.Controls.Add(labelFileLabel);
            layoutSettingsGroupBox.Font = new System.Drawing.Font("微软雅黑", 10F);
            layoutSettingsGroupBox.Location = new System.Drawing.Point(17, 259);
            layoutSettingsGroupBox.Name = "layoutSettingsGroupBox";
            layoutSettingsGroupBox.Size = new System.Drawing.Size(320, 362);
            layoutSettingsGroupBox.TabIndex = 9;
            layoutSettingsGroupBox.TabStop = false;
            layoutSettingsGroupBox.Text = "标签布局设置";
            // 
            // printTopOffsetTextBox
            // 
            printTopOffsetTextBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            printTopOffsetTextBox.Location = new System.Drawing.Point(115, 191);
            printTopOffsetTextBox.Name = "printTopOffsetTextBox";
            printTopOffsetTextBox.Size = new System.Drawing.Size(100, 32);
            printTopOffsetTextBox.TabIndex = 11;
            printTopOffsetTextBox.Text = "0";
            printTopOffsetTextBox.LostFocus += layoutSettings_LostFocus;
            // 
            // printTopOffsetLabel
            // 
            printTopOffsetLabel.AutoSize = true;
            printTopOffsetLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            printTopOffsetLabel.Location = new System.Drawing.Point(35, 194);
            printTopOffsetLabel.Name = "printTopOffsetLabel";
            printTopOffsetLabel.Size = new System.Drawing.Size(74, 25);
            printTopOffsetLabel.TabIndex = 10;
            printTopOffsetLabel.Text = "上偏移:";
            // 
            // printLeftOffsetTextBox
            // 
            printLeftOffsetTextBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            printLeftOffsetTextBox.Location = new System.Drawing.Point(115, 231);
            printLeftOffsetTextBox.Name = "printLeftOffsetTextBox";
            printLeftOffsetTextBox.Size = new System.Drawing.Size(100, 32);
            printLeftOffsetTextBox.TabIndex = 9;
            printLeftOffsetTextBox.Text = "0";
            printLeftOffsetTextBox.LostFocus += layoutSettings_LostFocus;
            // 
            // printLeftOffsetLabel
            // 
            printLeftOffsetLabel.AutoSize = true;
            printLeftOffsetLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            printLeftOffsetLabel.Location = new System.Drawing.Point(35, 234);
            printLeftOffsetLabel.Name = "printLeftOffsetLabel";
            printLeftOffsetLabel.Size = new System.Drawing.Size(74, 25);
            printLeftOffsetLabel.TabIndex = 8;
            printLeftOffsetLabel.Text = "左偏移:";
            // 
            // labelColumnSpacingTextBox
            // 
            labelColumnSpacingTextBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            labelColumnSpacingTextBox.Location = new System.Drawing.Point(115, 151);
            labelColumnSpacingTextBox.Name = "labelColumnSpacingTextBox";
            labelColumnSpacingTextBox.Size = new System.Drawing.Size(100, 32);
            labelColumnSpacingTextBox.TabIndex = 7;
            labelColumnSpacingTextBox.Text = "0";
            labelColumnSpacingTextBox.LostFocus += layoutSettings_LostFocus;
            // 
            // labelColumnSpacingLabel
            // 
            labelColumnSpacingLabel.AutoSize = true;
            labelColumnSpacingLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            labelColumnSpacingLabel.Location = new System.Drawing.Point(16, 154);
            labelColumnSpacingLabel.Name = "labelColumnSpacingLabel";
            labelColumnSpacingLabel.Size = new System.Drawing.Size(93, 25);
            labelColumnSpacingLabel.TabIndex = 6;
            labelColumnSpacingLabel.Text = "标签列距:";
            // 
            // labelRowSpacingTextBox
            // 
            labelRowSpacingTextBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            labelRowSpacingTextBox.Location = new System.Drawing.Point(115, 111);
            labelRowSpacingTextBox.Name = "labelRowSpacingTextBox";
            labelRowSpacingTextBox.Size = new System.Drawing.Size(100, 32);
            labelRowSpacingTextBox.TabIndex = 5;
            labelRowSpacingTextBox.Text = "0";
            labelRowSpacingTextBox.LostFocus += layoutSettings_LostFocus;
            // 
            // labelRowSpacingLabel
            // 
            labelRowSpacingLabel.AutoSize = true;
            labelRowSpacingLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            labelRowSpacingLabel.Location = new System.Drawing.Point(16, 114);
            labelRowSpacingLabel.Name = "labelRowSpacingLabel";
            labelRowSpacingLabel.Size = new System.Drawing.Size(93, 25);
            labelRowSpacingLabel.TabIndex = 4;
            labelRowSpacingLabel.Text = "标签行距:";
            // 
            // layoutColumnsTextBox
            // 
            layoutColumnsTextBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            layoutColumnsTextBox.Location = new System.Drawing.Point(115, 71);
            layoutColumnsTextBox.Name = "layoutColumnsTextBox";
            layoutColumnsTextBox.Size = new System.Drawing.Size(100, 32);
            layoutColumnsTextBox.TabIndex = 3;
            layoutColumnsTextBox.Text = "1";
            layoutColumnsTextBox.LostFocus += layoutSettings_LostFocus;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Font = new System.Drawing.Font("微软雅黑", 11F);
            label4.Location = new System.Drawing.Point(220, 196);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(48, 25);
            label4.TabIndex = 2;
            label4.Text = "mm";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Font = new System.Drawing.Font("微软雅黑", 11F);
            label3.Location = new System.Drawing.Point(220, 234);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(48, 25);
            label3.TabIndex = 2;
            label3.Text = "mm";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new System.Drawing.Font("微软雅黑", 11F);
            label2.Location = new System.Drawing.Point(220, 152);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(48, 25);
            label2.TabIndex = 2;
            label2.Text = "mm";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("微软雅黑", 11F);
            label1.Location = new System.Drawing.Point(220, 110);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(48, 25);
            label1.TabIndex = 2;
            label1.Text = "mm";
            // 
            // layoutColumnsLabel
            // 
            layoutColumnsLabel.AutoSize = true;
            layoutColumnsLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            layoutColumnsLabel.Location = new System.Drawing.Point(54, 74);
            layoutColumnsLabel.Name = "layoutColumnsLabel";
            layoutColumnsLabel.Size = new System.Drawing.Size(55, 25);
            layoutColumnsLabel.TabIndex = 2;
            layoutColumnsLabel.Text = "列数:";
            // 
            // layoutRowsTextBox
            // 
            layoutRowsTextBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            layoutRowsTextBox.Location = new System.Drawing.Point(115, 31);
            layoutRowsTextBox.Name = "layoutRowsTextBox";
            layoutRowsTextBox.Size = new System.Drawing.Size(100, 32);
            layoutRowsTextBox.TabIndex = 1;
            layoutRowsTextBox.Text = "1";
            layoutRowsTextBox.LostFocus += layoutSettings_LostFocus;
            // 
            // layoutRowsLabel
            // 
            layoutRowsLabel.AutoSize = true;
            layoutRowsLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            layoutRowsLabel.Location = new System.Drawing.Point(54, 34);
            layoutRowsLabel.Name = "layoutRowsLabel";
            layoutRowsLabel.Size = new System.Drawing.Size(55, 25);
            layoutRowsLabel.TabIndex = 0;
            layoutRowsLabel.Text = "行数:";
            // 
            // printRotationComboBox
            // 
            printRotationComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            printRotationComboBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            printRotationComboBox.Items.AddRange(new object[] { "0度", "90度", "180度", "270度" });
            printRotationComboBox.Location = new System.Drawing.Point(115, 271);
            printRotationComboBox.Name = "printRotationComboBox";
            printRotationComboBox.Size = new System.Drawing.Size(140, 32);
            printRotationComboBox.TabIndex = 12;
            printRotationComboBox.SelectedIndexChanged += printRotationComboBox_SelectedIndexChanged;
            // 
            // printRotationLabel
            // 
            printRotationLabel.AutoSize = true;
            printRotationLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            printRotationLabel.Location = new System.Drawing.Point(16, 274);
            printRotationLabel.Name = "printRotationLabel";
            printRotationLabel.Size = new System.Drawing.Size(93, 25);
            printRotationLabel.TabIndex = 11;
            printRotationLabel.Text = "打印旋转:";
            // 
            // labelFileTextBox
            // 
            labelFileTextBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            labelFileTextBox.Location = new System.Drawing.Point(116, 311);
            labelFileTextBox.Name = "labelFileTextBox";
            labelFileTextBox.ReadOnly = true;
            labelFileTextBox.Size = new System.Drawing.Size(139, 32);
            labelFileTextBox.TabIndex = 16;
            // 
            // labelFileButton
            // 
            labelFileButton.Font = new System.Drawing.Font("微软雅黑", 11F);
            labelFileButton.Location = new System.Drawing.Point(261, 311);
            labelFileButton.Name = "labelFileButton";
            labelFileButton.Size = new System.Drawing.Size(53, 32);
            labelFileButton.TabIndex = 15;
            labelFileButton.Text = "...";
            labelFileButton.UseVisualStyleBackColor = true;
            labelFileButton.Click += labelFileButton_Click;
            // 
            // labelFileLabel
            // 
            labelFileLabel.AutoSize = true;
            labelFileLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            labelFileLabel.Location = new System.Drawing.Point(16, 314);
            labelFileLabel.Name = "labelFileLabel";
            labelFileLabel.Size = new System.Drawing.Size(93, 25);
            labelFileLabel.TabIndex = 12;
            labelFileLabel.Text = "选择标签:";
            // 
            // paperSettingsGroupBox
            // 
            paperSettingsGroupBox.Controls.Add(printerComboBox);
            paperSettingsGroupBox.Controls.Add(printerLabel);
            paperSettingsGroupBox.Controls.Add(landscapeRadioButton);
            paperSettingsGroupBox.Controls.Add(portraitRadioButton);
            paperSettingsGroupBox.Controls.Add(paperOrientationLabel);
            paperSettingsGroupBox.Controls.Add(paperHeightTextBox);
            paperSettingsGroupBox.Controls.Add(paperHeightLabel);
            paperSettingsGroupBox.Controls.Add(paperWidthTextBox);
            paperSettingsGroupBox.Controls.Add(paperWidthLabel);
            paperSettingsGroupBox.Controls.Add(label6);
            paperSettingsGroupBox.Controls.Add(label5);
            paperSettingsGroupBox.Controls.Add(paperSizeComboBox);
            paperSettingsGroupBox.Controls.Add(paperSizeLabel);
            paperSettingsGroupBox.Font = new System.Drawing.Font("微软雅黑", 10F);
            paperSettingsGroupBox.Location = new System.Drawing.Point(17, 12);
            paperSettingsGroupBox.Name = "paperSettingsGroupBox";
            paperSettingsGroupBox.Size = new System.Drawing.Size(320, 230);
            paperSettingsGroupBox.TabIndex = 8;
            paperSettingsGroupBox.TabStop = false;
            paperSettingsGroupBox.Text = "纸张设置";
            // 
            // printerComboBox
            // 
            printerComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            printerComboBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            printerComboBox.FormattingEnabled = true;
            printerComboBox.Location = new System.Drawing.Point(115, 27);
            printerComboBox.Name = "printerComboBox";
            printerComboBox.Size = new System.Drawing.Size(185, 32);
            printerComboBox.TabIndex = 0;
            printerComboBox.SelectedIndexChanged += printerComboBox_SelectedIndexChanged;
            // 
            // printerLabel
            // 
            printerLabel.AutoSize = true;
            printerLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            printerLabel.Location = new System.Drawing.Point(35, 30);
            printerLabel.Name = "printerLabel";
            printerLabel.Size = new System.Drawing.Size(74, 25);
            printerLabel.TabIndex = 0;
            printerLabel.Text = "打印机:";
            // 
            // landscapeRadioButton
            // 
            landscapeRadioButton.AutoSize = true;
            landscapeRadioButton.Font = new System.Drawing.Font("微软雅黑", 11F);
            landscapeRadioButton.Location = new System.Drawing.Point(192, 181);
            landscapeRadioButton.Name = "landscapeRadioButton";
            landscapeRadioButton.Size = new System.Drawing.Size(71, 29);
            landscapeRadioButton.TabIndex = 6;
            landscapeRadioButton.Text = "横向";
            landscapeRadioButton.UseVisualStyleBackColor = true;
            landscapeRadioButton.CheckedChanged += paperOrientation_CheckedChanged;
            // 
            // portraitRadioButton
            // 
            portraitRadioButton.AutoSize = true;
            portraitRadioButton.Checked = true;
            portraitRadioButton.Font = new System.Drawing.Font("微软雅黑", 11F);
            portraitRadioButton.Location = new System.Drawing.Point(115, 181);
            portraitRadioButton.Name = "portraitRadioButton";
            portraitRadioButton.Size = new System.Drawing.Size(71, 29);
            portraitRadioButton.TabIndex = 5;
            portraitRadioButton.TabStop = true;
            portraitRadioButton.Text = "纵向";
            portraitRadioButton.UseVisualStyleBackColor = true;
            portraitRadioButton.CheckedChanged += paperOrientation_CheckedChanged;
            // 
            // paperOrientationLabel
            // 
            paperOrientationLabel.AutoSize = true;
            paperOrientationLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            paperOrientationLabel.Location = new System.Drawing.Point(54, 183);
            paperOrientationLabel.Name = "paperOrientationLabel";
            paperOrientationLabel.Size = new System.Drawing.Size(55, 25);
            paperOrientationLabel.TabIndex = 4;
            paperOrientationLabel.Text = "方向:";
            // 
            // paperHeightTextBox
            // 
            paperHeightTextBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            paperHeightTextBox.Location = new System.Drawing.Point(115, 143);
            paperHeightTextBox.Name = "paperHeightTextBox";
            paperHeightTextBox.Size = new System.Drawing.Size(100, 32);
            paperHeightTextBox.TabIndex = 3;
            paperHeightTextBox.Text = "40";
            paperHeightTextBox.LostFocus += paperSizeTextBox_LostFocus;
            // 
            // paperHeightLabel
            // 
            paperHeightLabel.AutoSize = true;
            paperHeightLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            paperHeightLabel.Location = new System.Drawing.Point(54, 145);
            paperHeightLabel.Name = "paperHeightLabel";
            paperHeightLabel.Size = new System.Drawing.Size(55, 25);
            paperHeightLabel.TabIndex = 2;
            paperHeightLabel.Text = "高度:";
            // 
            // paperWidthTextBox
            // 
            paperWidthTextBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            paperWidthTextBox.Location = new System.Drawing.Point(115, 105);
            paperWidthTextBox.Name = "paperWidthTextBox";
            paperWidthTextBox.Size = new System.Drawing.Size(100, 32);
            paperWidthTextBox.TabIndex = 1;
            paperWidthTextBox.Text = "70";
            paperWidthTextBox.LostFocus += paperSizeTextBox_LostFocus;
            // 
            // paperWidthLabel
            // 
            paperWidthLabel.AutoSize = true;
            paperWidthLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            paperWidthLabel.Location = new System.Drawing.Point(54, 108);
            paperWidthLabel.Name = "paperWidthLabel";
            paperWidthLabel.Size = new System.Drawing.Size(55, 25);
            paperWidthLabel.TabIndex = 0;
            paperWidthLabel.Text = "宽度:";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Font = new System.Drawing.Font("微软雅黑", 11F);
            label6.Location = new System.Drawing.Point(225, 108);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(48, 25);
            label6.TabIndex = 2;
            label6.Text = "mm";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Font = new System.Drawing.Font("微软雅黑", 11F);
            label5.Location = new System.Drawing.Point(225, 145);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(48, 25);
            label5.TabIndex = 2;
            label5.Text = "mm";
            // 
            // paperSizeComboBox
            // 
            paperSizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            paperSizeComboBox.Font = new System.Drawing.Font("微软雅黑", 11F);
            paperSizeComboBox.FormattingEnabled = true;
            paperSizeComboBox.Location = new System.Drawing.Point(115, 67);
            paperSizeComboBox.Name = "paperSizeComboBox";
            paperSizeComboBox.Size = new System.Drawing.Size(185, 32);
            paperSizeComboBox.TabIndex = 0;
            paperSizeComboBox.SelectedIndexChanged += paperSizeComboBox_SelectedIndexChanged;
            // 
            // paperSizeLabel
            // 
            paperSizeLabel.AutoSize = true;
            paperSizeLabel.Font = new System.Drawing.Font("微软雅黑", 11F);
            paperSizeLabel.Location = new System.Drawing.Point(54, 70);
            paperSizeLabel.Name = "paperSizeLabel";
            paperSizeLabel.Size = new System.Drawing.Size(55, 25);
            paperSizeLabel.TabIndex = 0;
            paperSizeLabel.Text = "纸张:";
            // 
            // printPreviewControl
            // 
            printPreviewControl.Dock = System.Windows.Forms.DockStyle.Fill;
            printPreviewControl.Location = new System.Drawing.Point(0, 31);
            printPreviewControl.Name = "printPreviewControl";
            printPreviewControl.Size = new System.Drawing.Size(1145, 792);
            printPreviewControl.TabIndex = 1;
            // 
            // printPreviewToolStrip
            // 
            printPreviewToolStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            printPreviewToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripButtonPrint, toolStripSeparator1, toolStripButtonZoomIn, toolStripButtonZoomOut, toolStripComboBoxZoom, toolStripSeparator2, toolStripButtonFitToPage, toolStripButtonFitToWidth, toolStripSeparator3, toolStripButtonLayout1x1, toolStripButtonLayout1x2, toolStripButtonLayout1x3, toolStripButtonLayout2x2, toolStripButtonLayout2x3, toolStripButtonLayoutReset, toolStripSeparator4, toolStripButtonPreviousPage, toolStripLabelPageInfo, toolStripButtonNextPage, toolStripButtonRefreshPreview });
            printPreviewToolStrip.Location = new System.Drawing.Point(0, 0);
            printPreviewToolStrip.Name = "printPreviewToolStrip";
            printPreviewToolStrip.Size = new System.Drawing.Size(1145, 31);
            printPreviewToolStrip.TabIndex = 0;
            printPreviewToolStrip.Text = "toolStrip1";
            // 
            // toolStripButtonPrint
            // 
            toolStripButtonPrint.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonPrint.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonPrint.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonPrint.Name = "toolStripButtonPrint";
            toolStripButtonPrint.Size = new System.Drawing.Size(48, 28);
            toolStripButtonPrint.Text = "打印";
            toolStripButtonPrint.Click += toolStripButtonPrint_Click;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonZoomIn
            // 
            toolStripButtonZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonZoomIn.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonZoomIn.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonZoomIn.Name = "toolStripButtonZoomIn";
            toolStripButtonZoomIn.Size = new System.Drawing.Size(48, 28);
            toolStripButtonZoomIn.Text = "放大";
            toolStripButtonZoomIn.Click += toolStripButtonZoomIn_Click;
            // 
            // toolStripButtonZoomOut
            // 
            toolStripButtonZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonZoomOut.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonZoomOut.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonZoomOut.Name = "toolStripButtonZoomOut";
            toolStripButtonZoomOut.Size = new System.Drawing.Size(48, 28);
            toolStripButtonZoomOut.Text = "缩小";
            toolStripButtonZoomOut.Click += toolStripButtonZoomOut_Click;
            // 
            // toolStripComboBoxZoom
            // 
            toolStripComboBoxZoom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            toolStripComboBoxZoom.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripComboBoxZoom.Items.AddRange(new object[] { "25%", "50%", "75%", "100%", "150%", "200%", "300%", "400%" });
            toolStripComboBoxZoom.Name = "toolStripComboBoxZoom";
            toolStripComboBoxZoom.Size = new System.Drawing.Size(80, 31);
            toolStripComboBoxZoom.SelectedIndexChanged += toolStripComboBoxZoom_SelectedIndexChanged;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            toolStripSeparator2.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonFitToPage
            // 
            toolStripButtonFitToPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonFitToPage.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonFitToPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonFitToPage.Name = "toolStripButtonFitToPage";
            toolStripButtonFitToPage.Size = new System.Drawing.Size(82, 28);
            toolStripButtonFitToPage.Text = "适合页面";
            toolStripButtonFitToPage.Click += toolStripButtonFitToPage_Click;
            // 
            // toolStripButtonFitToWidth
            // 
            toolStripButtonFitToWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonFitToWidth.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonFitToWidth.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonFitToWidth.Name = "toolStripButtonFitToWidth";
            toolStripButtonFitToWidth.Size = new System.Drawing.Size(82, 28);
            toolStripButtonFitToWidth.Text = "适合宽度";
            toolStripButtonFitToWidth.Click += toolStripButtonFitToWidth_Click;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            toolStripSeparator3.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonLayout1x1
            // 
            toolStripButtonLayout1x1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonLayout1x1.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonLayout1x1.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLayout1x1.Name = "toolStripButtonLayout1x1";
            toolStripButtonLayout1x1.Size = new System.Drawing.Size(47, 28);
            toolStripButtonLayout1x1.Text = "1×1";
            toolStripButtonLayout1x1.ToolTipText = "每页1个标签";
            toolStripButtonLayout1x1.Click += toolStripButtonLayout1x1_Click;
            // 
            // toolStripButtonLayout1x2
            // 
            toolStripButtonLayout1x2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonLayout1x2.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonLayout1x2.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLayout1x2.Name = "toolStripButtonLayout1x2";
            toolStripButtonLayout1x2.Size = new System.Drawing.Size(47, 28);
            toolStripButtonLayout1x2.Text = "1×2";
            toolStripButtonLayout1x2.ToolTipText = "每页2个标签";
            toolStripButtonLayout1x2.Click += toolStripButtonLayout1x2_Click;
            // 
            // toolStripButtonLayout1x3
            // 
            toolStripButtonLayout1x3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonLayout1x3.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonLayout1x3.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLayout1x3.Name = "toolStripButtonLayout1x3";
            toolStripButtonLayout1x3.Size = new System.Drawing.Size(47, 28);
            toolStripButtonLayout1x3.Text = "1×3";
            toolStripButtonLayout1x3.ToolTipText = "每页3个标签";
            toolStripButtonLayout1x3.Click += toolStripButtonLayout1x3_Click;
            // 
            // toolStripButtonLayout2x2
            // 
            toolStripButtonLayout2x2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonLayout2x2.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonLayout2x2.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLayout2x2.Name = "toolStripButtonLayout2x2";
            toolStripButtonLayout2x2.Size = new System.Drawing.Size(47, 28);
            toolStripButtonLayout2x2.Text = "2×2";
            toolStripButtonLayout2x2.ToolTipText = "每页4个标签";
            toolStripButtonLayout2x2.Click += toolStripButtonLayout2x2_Click;
            // 
            // toolStripButtonLayout2x3
            // 
            toolStripButtonLayout2x3.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonLayout2x3.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonLayout2x3.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLayout2x3.Name = "toolStripButtonLayout2x3";
            toolStripButtonLayout2x3.Size = new System.Drawing.Size(47, 28);
            toolStripButtonLayout2x3.Text = "2×3";
            toolStripButtonLayout2x3.ToolTipText = "每页6个标签";
            toolStripButtonLayout2x3.Click += toolStripButtonLayout2x3_Click;
            // 
            // toolStripButtonLayoutReset
            // 
            toolStripButtonLayoutReset.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonLayoutReset.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonLayoutReset.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonLayoutReset.Name = "toolStripButtonLayoutReset";
            toolStripButtonLayoutReset.Size = new System.Drawing.Size(82, 28);
            toolStripButtonLayoutReset.Text = "取消布局";
            toolStripButtonLayoutReset.ToolTipText = "重置为默认布局（1×1）";
            toolStripButtonLayoutReset.Click += toolStripButtonLayoutReset_Click;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            toolStripSeparator4.Size = new System.Drawing.Size(6, 31);
            // 
            // toolStripButtonPreviousPage
            // 
            toolStripButtonPreviousPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonPreviousPage.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonPreviousPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonPreviousPage.Name = "toolStripButtonPreviousPage";
            toolStripButtonPreviousPage.Size = new System.Drawing.Size(65, 28);
            toolStripButtonPreviousPage.Text = "上一页";
            toolStripButtonPreviousPage.Click += toolStripButtonPreviousPage_Click;
            // 
            // toolStripLabelPageInfo
            // 
            toolStripLabelPageInfo.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripLabelPageInfo.Name = "toolStripLabelPageInfo";
            toolStripLabelPageInfo.Size = new System.Drawing.Size(91, 28);
            toolStripLabelPageInfo.Text = "第 1 / 1 页";
            // 
            // toolStripButtonNextPage
            // 
            toolStripButtonNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonNextPage.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonNextPage.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonNextPage.Name = "toolStripButtonNextPage";
            toolStripButtonNextPage.Size = new System.Drawing.Size(65, 28);
            toolStripButtonNextPage.Text = "下一页";
            toolStripButtonNextPage.Click += toolStripButtonNextPage_Click;
            // 
            // toolStripButtonRefreshPreview
            // 
            toolStripButtonRefreshPreview.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            toolStripButtonRefreshPreview.Font = new System.Drawing.Font("微软雅黑", 10F);
            toolStripButtonRefreshPreview.ImageTransparentColor = System.Drawing.Color.Magenta;
            toolStripButtonRefreshPreview.Name = "toolStripButtonRefreshPreview";
            toolStripButtonRefreshPreview.Size = new System.Drawing.Size(48, 28);
            toolStripButtonRefreshPreview.Text = "刷新";
            toolStripButtonRefreshPreview.Click += toolStripButtonRefreshPreview_Click;
            // 
            // openLabelFileDialog
            // 
            openLabelFileDialog.Filter = "文本文件 (*.txt)|*.txt|所有文件 (*.*)|*.*";
            openLabelFileDialog.InitialDirectory = "C:\\Program Files (x86)\\Microsoft Visual Studio\\2019\\Enterprise\\Common7\\IDE\\Labels";
            openLabelFileDialog.Title = "选择标签文件";
            // 
            // printPanel
            // 
            printPanel.Controls.Add(printPreviewControl);
            printPanel.Controls.Add(printPreviewToolStrip);
            printPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            printPanel.Location = new System.Drawing.Point(350, 0);
            printPanel.Name = "printPanel";
            printPanel.Size = new System.Drawing.Size(1145, 823);
            printPanel.TabIndex = 1;
            // 
            // PrintPreviewForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = closeButton;
            ClientSize = new System.Drawing.Size(1495, 823);
            ControlBox = false;
            Controls.Add(printPanel);
            Controls.Add(parameterPanel);
            Name = "PrintPreviewForm";
            Text = "打印标签预览";
            WindowState = System.Windows.Forms.FormWindowState.Maximized;
            parameterPanel.ResumeLayout(false);
            buttonContainerGroupBox.ResumeLayout(false);
            layoutSettingsGroupBox.ResumeLayout(false);
            layoutSettingsGroupBox.PerformLayout();
            paperSettingsGroupBox.ResumeLayout(false);
            paperSettingsGroupBox.PerformLayout();
            printPreviewToolStrip.ResumeLayout(false);
            printPreviewToolStrip.PerformLayout();
            printPanel.ResumeLayout(false);
            printPanel.PerformLayout();
            ResumeLayout(false);
        }
        #endregion

        #region UI事件处理方法
        // 生成预览按钮点击
        private void generatePreviewButton_Click(object sender, EventArgs e)
        {
            // 重新加载选中的标签文件
            if (isFromMainPrint && !LoadSelectedLabelFile())
            {
                // Stops without refreshing when the INI label cannot be loaded. On success only
                // currentLabel changes, while paper and layout fields keep the values currently in
                // the panel.
                return;
            }
            // 更新纸张设置
            UpdatePaperSettings();
            // 更新预览
            UpdatePreview();
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        // 打印标签方法（作为类方法）
        public void PrintLabel()
        {
            // Nothing happens unless the user confirms the print dialog, which writes the chosen
            // printer, copies and page range into printDocument.PrinterSettings.
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                // Inside the try, StandardPrintController replaces the default controller so no
                // built-in printing status window appears alongside PrintProgressForm.
                try
                {
                    // 更新纸张设置
                    UpdatePaperSettings();

                    // 计算总页数（确保totalPages是最新的）
                    CalculateTotalPages();

                    // 设置为打印模式
                    isPrintPreviewMode = false;

                    // 设置默认打印机控制器
                    printDocument.PrintController = new StandardPrintController();
                    
                    // A fresh token for each run; the progress form's cancel button and the page
                    // handlers share it, and the worker's finally block sets the field back to
                    // null.
                    cts = new CancellationTokenSource();
                    // 创建进度窗体
                    var progressForm = new PrintProgressForm(cts);
                    // Reading Handle forces the progress window to be created on the UI thread, so
                    // the worker thread can later call Invoke on it; Invoke needs a created
                    // handle.
                    IntPtr handle = progressForm.Handle;
                    
                    // Printing runs on a separate thread so the UI thread stays free to repaint
                    // and to handle the progress form's cancel button while pages are drawn.
                    Thread ph = new Thread(new ThreadStart(()=>
                    {
                        try
                        {
                            // Show is marshalled to the UI thread, which owns the progress window.
                            progressForm.Invoke(new Action(() => {
                                progressForm.Show();
                            }));
                            // Print blocks this thread until the last page or a cancel; BeginPrint
                            // and PrintPage run on this thread, and UpdatePrintProgress forwards
                            // page numbers to the progress form.
                            printDocument.Print();
                            // The completion text stays visible for two seconds before the finally
                            // block closes the window.
                            progressForm.UpdateStatus("打印完成");
                            Thread.Sleep(2000);
                        }
                        catch (Exception thex)
                        {
                            // A cancellation shows its own status briefly; any other error is
                            // logged and reported in a message box.
                            if (thex is OperationCanceledException)
                            {
                                progressForm.UpdateStatus("打印已取消");
                                Thread.Sleep(1000);
                            }
                            else
                            {
                                Logger.GetInstance().Error("打印错误", "打印模块", "PrintPreviewForm.PrintLabel", thex);
                                MessageBox.Show("程序发生错误: " + thex.Message + "\n详情请查看Logs目录下的日志文件", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        finally
                        {
                            // 恢复预览模式
                            isPrintPreviewMode = true;
                            // isPrintPreviewMode goes back to true just before this, so later
                            // previews ignore the dialog's page range again; clearing cts keeps a
                            // finished run's token away from the next preview.
                            cts = null;
                            // The form was disabled on the UI thread; BeginInvoke re-enables it
                            // there without making this thread wait, and is skipped once the form
                            // is closed.
                            if (!IsDisposed && IsHandleCreated)
                            {
                                BeginInvoke(new Action(() => { Enabled = true; }));
                            }
                            // The cancel button may already have closed and disposed the progress
                            // form, so it is closed here only while still alive.
                            if (progressForm != null && !progressForm.IsDisposed)
                            {
                                // 通过Invoke将关闭操作转发到UI线程执行，形成闭环
                                progressForm.Invoke(new Action(() => {
                                    progressForm.Close();
                                }));
                            }
                        }
                    }));
                    // The main form is disabled before the thread starts, so the user cannot
                    // change settings or start a second print while pages are generated.
                    this.Enabled = false;
                    // PrintLabel returns right after the thread starts; callers such as
                    // printButton_Click carry on while printing continues.
                    ph.Start();
                }
                catch (Exception ex)
                {
                    // Only errors raised before the thread starts land here; errors during
                    // printing are handled inside the thread.
                    Logger.GetInstance().Error("打印错误", "打印模块", "PrintPreviewForm.PrintLabel", ex);
                    MessageBox.Show("程序发生错误: " + ex.Message + "\n详情请查看Logs目录下的日志文件", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        // 更新打印进度
        private void UpdatePrintProgress()
        {
            // The progress form is not kept in a field, so it is looked up among the open forms;
            // during preview none is open and nothing happens.
            foreach (Form form in Application.OpenForms)
            {
                if (form is PrintProgressForm progressForm)
                {
                    // UpdateProgress marshals itself to the UI thread, because PrintPage calls
                    // this from the printing thread.
                    progressForm.UpdateProgress(currentPrintPage, totalPrintPages);
                    return;
                }
            }
        }

        // 打印按钮点击
        private void printButton_Click(object sender, EventArgs e)
        {
            // 重新加载选中的标签文件
            if (isFromMainPrint && !LoadSelectedLabelFile())
            {
                // When opened from the main print window, printing uses the label named in the
                // INI, the same as Generate Preview.
                return;
            }

            try
            {
                PrintLabel();
            }
            catch (Exception ex)
            {
                MessageBox.Show("打印错误: " + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // 打印后聚焦到预览控件，支持PageUp/PageDown键盘导航
            printPreviewControl.Focus();
        }

        // 纸张方向变化
        private void paperOrientation_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, so it runs for each button whose state
            // changes; each call reads landscapeRadioButton, so the last call leaves the right
            // value.
            isLandscape = landscapeRadioButton.Checked;
            UpdatePaperSettings();
            UpdatePreview();
        }

        // 自定义纸张尺寸输入框失去焦点
        private void paperSizeTextBox_LostFocus(object sender, EventArgs e)
        {
            // 验证输入值
            if (float.TryParse(paperWidthTextBox.Text, out float width) &&
                float.TryParse(paperHeightTextBox.Text, out float height) &&
                width > 0 && height > 0)
            {
                // 只有当值发生变化时才更新
                if (Math.Abs(paperWidthMm - width) > 0.001f || Math.Abs(paperHeightMm - height) > 0.001f)
                {
                    // Width and height are applied together only when both parse as positive
                    // numbers and one differs by more than 0.001 mm; the originals change too, so
                    // the typed size becomes the base for rotation swaps.
                    paperWidthMm = width;
                    paperHeightMm = height;
                    originalPaperWidthMm = width;
                    originalPaperHeightMm = height;
                    UpdatePaperSettings();
                }
            }
        }

        // 打印预览放大缩小
        private void toolStripComboBoxZoom_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Items are strings such as "150%"; removing the sign and dividing by 100 gives 1.5.
            // Setting Zoom turns AutoZoom off until Fit to Page is clicked.
            float zoom = float.Parse(toolStripComboBoxZoom.SelectedItem.ToString().Replace("%", "")) / 100;
            printPreviewControl.Zoom = zoom;
        }

        // 打印预览工具栏按钮事件
        private void toolStripButtonPrint_Click(object sender, EventArgs e)
        {
            // Same as the Print button, except that the INI label is not reloaded first.
            try
            {
                PrintLabel();
            }
            catch (Exception ex)
            {
                Logger.GetInstance().Error("打印错误", "打印模块", "PrintPreviewForm.toolStripButtonPrint_Click", ex);
                MessageBox.Show("程序发生错误: " + ex.Message + "\n详情请查看Logs目录下的日志文件", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // 打印后聚焦到预览控件，支持PageUp/PageDown键盘导航
            printPreviewControl.Focus();
        }

        private void toolStripButtonZoomIn_Click(object sender, EventArgs e)
        {
            // Each click multiplies the zoom by 1.25, for example 1.0 → 1.25 → 1.5625. Zoom Out
            // divides by the same factor, so the two reverse each other. Mono's control reports a
            // zoom of 0 while AutoZoom is on, so a click then starts from 1.
            printPreviewControl.Zoom = (printPreviewControl.Zoom > 0 ? printPreviewControl.Zoom : 1) * 1.25;
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        private void toolStripButtonZoomOut_Click(object sender, EventArgs e)
        {
            printPreviewControl.Zoom = (printPreviewControl.Zoom > 0 ? printPreviewControl.Zoom : 1) / 1.25;
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        private void toolStripButtonFitToPage_Click(object sender, EventArgs e)
        {
            printPreviewControl.AutoZoom = true;
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        private void toolStripButtonFitToWidth_Click(object sender, EventArgs e)
        {
            // 计算适合宽度的缩放比例
            if (printPreviewControl.Document != null)
            {
                // PaperSize.Width is in hundredths of an inch, so the resulting zoom is control
                // pixels per hundredth of an inch of paper.
                var pageSettings = printPreviewControl.Document.DefaultPageSettings;
                float paperWidth = pageSettings.PaperSize.Width;
                float controlWidth = printPreviewControl.ClientSize.Width;
                if (controlWidth > 0)
                {
                    // Example: a 1100 px wide control and paper 276 hundredths wide give a zoom of
                    // about 3.99.
                    printPreviewControl.Zoom = controlWidth / paperWidth;
                }
            }
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        private void toolStripButtonRefreshPreview_Click(object sender, EventArgs e)
        {
            // Recounts pages and reruns the document with the current fields, without reloading
            // the label file.
            UpdatePreview();
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        private void toolStripButtonPreviousPage_Click(object sender, EventArgs e)
        {
            // StartPage is the zero-based first page shown; the page label is refreshed only when
            // it actually moves.
            if (printPreviewControl.StartPage > 0)
            {
                printPreviewControl.StartPage--;
                UpdatePageNavigationState();
            }
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        private void toolStripButtonNextPage_Click(object sender, EventArgs e)
        {
            // 计算总页数并更新状态
            if (printPreviewControl.Document != null)
            {
                // 使用预计算的总页数
                int totalPages = GetTotalPages();
                // The bound uses the computed page count, so with 5 pages StartPage stops at 4.
                if (printPreviewControl.StartPage < totalPages - 1)
                {
                    printPreviewControl.StartPage++;
                    UpdatePageNavigationState();
                }
            }
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        /// <summary>
        /// 获取总页数（使用标签计算出的页数）
        /// </summary>
        private int GetTotalPages()
        {
            // A non-positive count is reported as 1 so the page label and the Next bound always
            // have at least one page.
            if (this.totalPages <= 0)
            {
                return 1;
            }
            return this.totalPages;
        }

        /// <summary>
        /// 更新页面导航状态和页码显示
        /// </summary>
        private void UpdatePageNavigationState()
        {
            // Example: StartPage 1 with 3 pages shows 第 2 / 3 页 and enables both Previous and
            // Next.
            int currentPage = printPreviewControl.StartPage + 1; // 页码从1开始显示
            int totalPages = GetTotalPages();

            if (toolStripLabelPageInfo != null)
            {
                toolStripLabelPageInfo.Text = $"第 {currentPage} / {totalPages} 页";
            }

            if (toolStripButtonPreviousPage != null)
            {
                // The page buttons are only shown and enabled while previewing, not during a print run.
                toolStripButtonPreviousPage.Visible = isPrintPreviewMode;
                toolStripButtonPreviousPage.Enabled = isPrintPreviewMode && currentPage > 1;
            }
            if (toolStripButtonNextPage != null)
            {
                toolStripButtonNextPage.Visible = isPrintPreviewMode;
                toolStripButtonNextPage.Enabled = isPrintPreviewMode && currentPage < totalPages;
            }
        }
        #endregion

        // 打印方向下拉框值变化
        private void printRotationComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Index order matches the items 0度, 90度, 180度 and 270度; any other index, such as -1
            // when nothing is selected, means 0.
            switch (printRotationComboBox.SelectedIndex)
            {
                case 0:
                    printRotation = 0;
                    break;
                case 1:
                    printRotation = 90;
                    break;
                case 2:
                    printRotation = 180;
                    break;
                case 3:
                    printRotation = 270;
                    break;
                default:
                    printRotation = 0;
                    break;
            }

            // 当打印方向为90度或270度时，交换宽度和高度控件显示的数值
            if (printRotation == 90 || printRotation == 270)
            {
                // Example: a 70 × 38 mm original with 90° gives 38 × 70 mm paper; going back to 0°
                // or 180° restores 70 × 38 from the originals, not from the current swapped
                // values.
                paperWidthMm = originalPaperHeightMm;
                paperHeightMm = originalPaperWidthMm;
                paperWidthTextBox.Text = paperWidthMm.ToString();
                paperHeightTextBox.Text = paperHeightMm.ToString();
            }
            else
            {
                paperWidthMm = originalPaperWidthMm;
                paperHeightMm = originalPaperHeightMm;
                paperWidthTextBox.Text = paperWidthMm.ToString();
                paperHeightTextBox.Text = paperHeightMm.ToString();
            }

            // The new size reaches the page settings before the preview reruns.
            UpdatePaperSettings();
            UpdatePreview();
        }

        // 初始化打印机选择
        private void InitializePrinterSelection()
        {
            // The printer choice is kept in the INI file next to the executable under
            // Printer/SelectedPrinter.
            var config = new DalmeRio.Common.Helpers.IniFileHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalmeRio.ini"));
            string iniDefaultPrinter = "";
            try
            {
                // A new PrintDocument starts on the system default printer, so its name is the
                // second choice; the catch leaves it empty if reading the name throws.
                iniDefaultPrinter = new PrintDocument().PrinterSettings.PrinterName;
            }
            catch
            {
                iniDefaultPrinter = "";
            }
            string selectedPrinter = (config.ReadString("Printer", "SelectedPrinter", "") ?? "").Trim();

            // 清空现有选项
            printerComboBox.Items.Clear();

            // 获取系统安装的打印机
            foreach (string printer in PrinterSettings.InstalledPrinters)
            {
                printerComboBox.Items.Add(printer);
            }

            // 优先选择配置文件中保存的打印机
            if (!string.IsNullOrEmpty(selectedPrinter) && printerComboBox.Items.Contains(selectedPrinter))
            {
                // Choice order is the saved printer, then the system default, then the first
                // installed printer. Each selection raises printerComboBox_SelectedIndexChanged,
                // which points printDocument at it and saves it back to the INI; with no printers
                // installed nothing is selected.
                printerComboBox.SelectedItem = selectedPrinter;
            }
            else if (!string.IsNullOrEmpty(iniDefaultPrinter) && printerComboBox.Items.Contains(iniDefaultPrinter))
            {
                printerComboBox.SelectedItem = iniDefaultPrinter;
            }
            else if (printerComboBox.Items.Count > 0)
            {
                // 否则选择第一个打印机
                printerComboBox.SelectedIndex = 0;
            }
        }

        // 打印机选择变化
        private void printerComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (printerComboBox.SelectedItem != null)
            {
                string selectedPrinter = printerComboBox.SelectedItem.ToString();
                // printDocument is also the preview control's document, so the chosen printer
                // applies to both preview and print.
                printDocument.PrinterSettings.PrinterName = selectedPrinter;

                var config = new DalmeRio.Common.Helpers.IniFileHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalmeRio.ini"));
                // Every change, including the one made during startup, rewrites the INI entry.
                config.WriteString("Printer", "SelectedPrinter", selectedPrinter);
            }
        }

        // 初始化标签文件选择
        private void InitializeLabelFileSelection()
        {
            // Only fills the text box and, when needed, the INI entry; the design itself is loaded
            // by LoadSelectedLabelFile or the file button.
            string labelsFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels");
            var config = new DalmeRio.Common.Helpers.IniFileHelper(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalmeRio.ini"));
            string selectedLabelFile = (config.ReadString("Label", "SelectedLabelFile", "") ?? "").Trim();

            // A saved path that still exists wins; otherwise a default is picked from the Labels
            // folder.
            if (!string.IsNullOrEmpty(selectedLabelFile) && File.Exists(selectedLabelFile))
            {
                labelFileTextBox.Text = Path.GetFileNameWithoutExtension(selectedLabelFile);
            }
            else
            {
                if (Directory.Exists(labelsFolderPath))
                {
                    string[] labelFiles = Directory.GetFiles(labelsFolderPath, "*.txt");
                    if (labelFiles.Length > 0)
                    {
                        string defaultLabelFile = Path.Combine(labelsFolderPath, "70x38带印刷.txt");
                        // The preferred default is found by a case-insensitive full-path match; if
                        // it is missing, the first .txt returned by Directory.GetFiles is used,
                        // and that method does not guarantee any order.
                        string defaultLabel = Array.Find(labelFiles, f => f.Equals(defaultLabelFile, StringComparison.OrdinalIgnoreCase));
                        if (string.IsNullOrEmpty(defaultLabel))
                        {
                            defaultLabel = labelFiles[0];
                        }
                        labelFileTextBox.Text = Path.GetFileNameWithoutExtension(defaultLabel);
                        // Saving the pick makes later LoadSelectedLabelFile calls read the same
                        // file.
                        config.WriteString("Label", "SelectedLabelFile", defaultLabel);
                    }
                }
            }
        }

        // 从INI文件加载选中的标签并返回是否存在标签
        private bool LoadSelectedLabelFile()
        {
            // 从ini中读取已选标签的文件路径
            string iniPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalmeRio.ini");
            // Returns true only when a label was deserialized; whenever it returns false, a
            // message box has already told the user why.
            string selectedLabelFile = "";
            var config = new DalmeRio.Common.Helpers.IniFileHelper(iniPath);
            selectedLabelFile = (config.ReadString("Label", "SelectedLabelFile", "") ?? "").Trim();

            // 当为空或不存在时，自动选定Labels文件夹中的一个标签
            if (string.IsNullOrEmpty(selectedLabelFile) || !File.Exists(selectedLabelFile))
            {
                string labelsFolderPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels");
               
                {
                    // Same fallback as InitializeLabelFileSelection: the preferred default file,
                    // else the first .txt, saved to the INI and shown in the text box.
                    if (Directory.Exists(labelsFolderPath))
                    {
                        string[] labelFiles = Directory.GetFiles(labelsFolderPath, "*.txt");
                        if (labelFiles.Length > 0)
                        {
                            string defaultLabelFile = Path.Combine(labelsFolderPath, "70x38带印刷.txt");
                            selectedLabelFile = Array.Find(labelFiles, f => f.Equals(defaultLabelFile, StringComparison.OrdinalIgnoreCase));
                            if (string.IsNullOrEmpty(selectedLabelFile))
                            {
                                selectedLabelFile = labelFiles[0];
                            }
                            config.WriteString("Label", "SelectedLabelFile", selectedLabelFile);
                            labelFileTextBox.Text = Path.GetFileNameWithoutExtension(selectedLabelFile);
                        }
                        else
                        {
                            // With no label files or no Labels folder the method stops before
                            // touching currentLabel.
                            MessageBox.Show("Labels文件夹中没有标签文件，请先创建标签。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            return false;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Labels文件夹不存在，请重新启动软件。", "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }

            try
            {
                // The file holds JSON despite the .txt filter, and Newtonsoft.Json maps it onto
                // LabelDesign.
                string json = File.ReadAllText(selectedLabelFile);
                currentLabel = JsonConvert.DeserializeObject<LabelDesign.LabelDesign>(json);
                // 反序列化后解析背景图
                if (!string.IsNullOrEmpty(currentLabel.BackgroundImageData))
                {
                    try
                    {
                        // BackgroundImageData holds a Base64 image, decoded here into the bitmap
                        // that is drawn. Image.FromStream needs its stream open for the image's
                        // lifetime, so the MemoryStream is not disposed.
                        currentLabel.BackgroundImage = Image.FromStream(new System.IO.MemoryStream(Convert.FromBase64String(currentLabel.BackgroundImageData)));
                    }
                    catch (Exception imgEx)
                    {
                        // A bad image clears both fields so the label still loads without a
                        // background, and the method still returns true.
                        currentLabel.BackgroundImage = null;
                        currentLabel.BackgroundImageData = null;
                        MessageBox.Show("解析背景图失败：" + imgEx.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("加载标签文件失败: " + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        // 标签文件选择按钮点击
        private void labelFileButton_Click(object sender, EventArgs e)
        {
            if (openLabelFileDialog.ShowDialog() == DialogResult.OK)
            {
                // Unlike LoadSelectedLabelFile, this path also copies size, layout and rotation
                // from the new label into the fields and controls.
                string selectedFile = openLabelFileDialog.FileName;
                labelFileTextBox.Text = Path.GetFileNameWithoutExtension(selectedFile);
      
                
                // 保存选中的标签文件路径到INI
                var config = new DalmeRio.Common.Helpers.IniFileHelper( Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DalmeRio.ini"));
                // The INI is written before the file is parsed, so a file that fails to load still
                // becomes the saved choice.
                config.WriteString("Label", "SelectedLabelFile", selectedFile);
   
                // 重新加载标签设计
                try
                {
                    string json = File.ReadAllText(selectedFile);
                    currentLabel = JsonConvert.DeserializeObject<LabelDesign.LabelDesign>(json);
                    // 反序列化后解析背景图
                    if (!string.IsNullOrEmpty(currentLabel.BackgroundImageData))
                    {
                        try
                        {
                            currentLabel.BackgroundImage = Image.FromStream(new System.IO.MemoryStream(Convert.FromBase64String(currentLabel.BackgroundImageData)));
                        }
                        catch (Exception imgEx)
                        {
                            currentLabel.BackgroundImage = null;
                            currentLabel.BackgroundImageData = null;
                            MessageBox.Show("解析背景图失败：" + imgEx.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    if (currentLabel != null)
                    {
                        paperWidthMm = currentLabel.Width;
                        paperHeightMm = currentLabel.Height;
                        originalPaperWidthMm = currentLabel.Width;
                        originalPaperHeightMm = currentLabel.Height;
                        layoutRows = currentLabel.LayoutRows;
                        layoutColumns = currentLabel.LayoutColumns;
                        labelRowSpacingMm = currentLabel.LabelRowSpacing;
                        labelColumnSpacingMm = currentLabel.LabelColumnSpacing;
                        printLeftOffsetMm = currentLabel.PrintLeftOffset;
                        printTopOffsetMm = currentLabel.PrintTopOffset;
                        printRotation = currentLabel.PrintRotation;

                        // 更新UI控件的值
                        paperWidthTextBox.Text = paperWidthMm.ToString();
                        paperHeightTextBox.Text = paperHeightMm.ToString();
                        layoutRowsTextBox.Text = layoutRows.ToString();
                        layoutColumnsTextBox.Text = layoutColumns.ToString();
                        labelRowSpacingTextBox.Text = labelRowSpacingMm.ToString();
                        labelColumnSpacingTextBox.Text = labelColumnSpacingMm.ToString();
                        printLeftOffsetTextBox.Text = printLeftOffsetMm.ToString();
                        printTopOffsetTextBox.Text = printTopOffsetMm.ToString();

                        // 更新打印方向下拉框的值
                        switch (printRotation)
                        {
                            // Changing the index raises the rotation handler, which swaps the
                            // paper for 90 or 270 and refreshes; the UpdatePaperSettings call
                            // after the switch covers the case where the index stayed the same.
                            case 90:
                                printRotationComboBox.SelectedIndex = 1;
                                break;
                            case 180:
                                printRotationComboBox.SelectedIndex = 2;
                                break;
                            case 270:
                                printRotationComboBox.SelectedIndex = 3;
                                break;
                            default:
                                printRotationComboBox.SelectedIndex = 0;
                                break;
                        }

                        // 更新纸张设置
                        UpdatePaperSettings();
                    }
                    UpdatePreview();
                }
                catch (Exception ex)
                {
                    MessageBox.Show("加载标签文件失败: " + ex.Message, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        // 布局参数输入框失去焦点
        private void layoutSettings_LostFocus(object sender, EventArgs e)
        {
            // 验证打印行数
            if (int.TryParse(layoutRowsTextBox.Text, out int rows) && rows > 0)
            {
                // All six layout boxes share this handler, so leaving any one of them revalidates
                // all of them; text that does not parse or is out of range keeps the previous
                // value without a message.
                if (layoutRows != rows)
                {
                    layoutRows = rows;
                }
            }

            // 验证打印列数
            if (int.TryParse(layoutColumnsTextBox.Text, out int columns) && columns > 0)
            {
                if (layoutColumns != columns)
                {
                    layoutColumns = columns;
                }
            }

            // 验证标签行距
            if (float.TryParse(labelRowSpacingTextBox.Text, out float rowSpacing) && rowSpacing >= 0)
            {
                // Spacing must be 0 or more, and changes smaller than 0.001 mm are ignored.
                if (Math.Abs(labelRowSpacingMm - rowSpacing) > 0.001f)
                {
                    labelRowSpacingMm = rowSpacing;
                }
            }

            // 验证标签列距
            if (float.TryParse(labelColumnSpacingTextBox.Text, out float columnSpacing) && columnSpacing >= 0)
            {
                if (Math.Abs(labelColumnSpacingMm - columnSpacing) > 0.001f)
                {
                    labelColumnSpacingMm = columnSpacing;
                }
            }

            // 验证打印左偏移
            if (float.TryParse(printLeftOffsetTextBox.Text, out float leftOffset))
            {
                // Offsets may be negative here; PrintPage clamps the drawing start to 0.
                if (Math.Abs(printLeftOffsetMm - leftOffset) > 0.001f)
                {
                    printLeftOffsetMm = leftOffset;
                }
            }

            // 验证打印上偏移
            if (float.TryParse(printTopOffsetTextBox.Text, out float topOffset))
            {
                if (Math.Abs(printTopOffsetMm - topOffset) > 0.001f)
                {
                    printTopOffsetMm = topOffset;
                }
            }

            // 保存布局参数到当前标签设计
            if (currentLabel != null)
            {
                // Writing back keeps the in-memory design in step with the panel. The preview is
                // not refreshed here, so new values show after Generate Preview, Refresh or a
                // preset button.
                currentLabel.LayoutRows = layoutRows;
                currentLabel.LayoutColumns = layoutColumns;
                currentLabel.LabelRowSpacing = labelRowSpacingMm;
                currentLabel.LabelColumnSpacing = labelColumnSpacingMm;
                currentLabel.PrintLeftOffset = printLeftOffsetMm;
                currentLabel.PrintTopOffset = printTopOffsetMm;
            }
        }

        // 关闭按钮点击
        private void closeButton_Click(object sender, EventArgs e)
        {
            // Closing raises OnFormClosing, which releases the cached barcode bitmaps.
            Close();
        }

        // 窗体关闭时
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            // 清理条码缓存
            foreach (var bitmap in barcodeCache.Values)
            {
                // barcodeCache is handed to the renderer on every page, so whatever bitmaps it
                // holds by now are released here.
                bitmap.Dispose();
            }
            barcodeCache.Clear();

            // 清理字体缓存
            validFonts.Clear();
            invalidFonts.Clear();
        }

        #region 布局快捷按钮处理函数
        // 设置1行1列布局
        private void toolStripButtonLayout1x1_Click(object sender, EventArgs e)
        {
            // Each preset button sets rows and columns, mirrors them into the boxes and the label,
            // and reruns the preview; spacing and offsets keep their values.
            layoutRows = 1;
            layoutColumns = 1;
            layoutRowsTextBox.Text = layoutRows.ToString();
            layoutColumnsTextBox.Text = layoutColumns.ToString();
            if (currentLabel != null)
            {
                currentLabel.LayoutRows = layoutRows;
                currentLabel.LayoutColumns = layoutColumns;
            }
            UpdatePreview();
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        // 设置1行2列布局
        private void toolStripButtonLayout1x2_Click(object sender, EventArgs e)
        {
            // Example: 1 × 2 puts two labels side by side, so 5 products need ceil(5 / 2) = 3
            // pages.
            layoutRows = 1;
            layoutColumns = 2;
            layoutRowsTextBox.Text = layoutRows.ToString();
            layoutColumnsTextBox.Text = layoutColumns.ToString();
            if (currentLabel != null)
            {
                currentLabel.LayoutRows = layoutRows;
                currentLabel.LayoutColumns = layoutColumns;
            }
            UpdatePreview();
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        // 设置1行3列布局
        private void toolStripButtonLayout1x3_Click(object sender, EventArgs e)
        {
            // With 1 × 3, three labels sit across each sheet; 7 products give 3 pages, the last
            // holding one label.
            layoutRows = 1;
            layoutColumns = 3;
            layoutRowsTextBox.Text = layoutRows.ToString();
            layoutColumnsTextBox.Text = layoutColumns.ToString();
            if (currentLabel != null)
            {
                currentLabel.LayoutRows = layoutRows;
                currentLabel.LayoutColumns = layoutColumns;
            }
            UpdatePreview();
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        // 设置2行2列布局
        private void toolStripButtonLayout2x2_Click(object sender, EventArgs e)
        {
            // With 2 × 2, four labels per sheet, filling the top row first.
            layoutRows = 2;
            layoutColumns = 2;
            layoutRowsTextBox.Text = layoutRows.ToString();
            layoutColumnsTextBox.Text = layoutColumns.ToString();
            if (currentLabel != null)
            {
                currentLabel.LayoutRows = layoutRows;
                currentLabel.LayoutColumns = layoutColumns;
            }
            UpdatePreview();
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        // 设置2行3列布局
        private void toolStripButtonLayout2x3_Click(object sender, EventArgs e)
        {
            // With 2 × 3, six labels per sheet; products 0 to 2 fill the top row and 3 to 5 the
            // bottom.
            layoutRows = 2;
            layoutColumns = 3;
            layoutRowsTextBox.Text = layoutRows.ToString();
            layoutColumnsTextBox.Text = layoutColumns.ToString();
            if (currentLabel != null)
            {
                currentLabel.LayoutRows = layoutRows;
                currentLabel.LayoutColumns = layoutColumns;
            }
            UpdatePreview();
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }

        // 取消布局，恢复默认1x1布局，参数全部设置为0
        private void toolStripButtonLayoutReset_Click(object sender, EventArgs e)
        {
            // 重置布局参数
            layoutRows = 1;
            // Unlike the preset buttons, this also zeroes spacing and offsets; rotation and paper
            // size are left as they are.
            layoutColumns = 1;
            labelRowSpacingMm = 0;
            labelColumnSpacingMm = 0;
            printLeftOffsetMm = 0;
            printTopOffsetMm = 0;
            
            // 更新UI控件
            layoutRowsTextBox.Text = layoutRows.ToString();
            layoutColumnsTextBox.Text = layoutColumns.ToString();
            labelRowSpacingTextBox.Text = labelRowSpacingMm.ToString();
            labelColumnSpacingTextBox.Text = labelColumnSpacingMm.ToString();
            printLeftOffsetTextBox.Text = printLeftOffsetMm.ToString();
            printTopOffsetTextBox.Text = printTopOffsetMm.ToString();
            
            // 保存到当前标签设计
            if (currentLabel != null)
            {
                currentLabel.LayoutRows = layoutRows;
                currentLabel.LayoutColumns = layoutColumns;
                currentLabel.LabelRowSpacing = labelRowSpacingMm;
                currentLabel.LabelColumnSpacing = labelColumnSpacingMm;
                currentLabel.PrintLeftOffset = printLeftOffsetMm;
                currentLabel.PrintTopOffset = printTopOffsetMm;
            }
            
            UpdatePreview();
            // 聚焦到打印预览控件，支持PageUp/PageDown等键盘导航
            printPreviewControl.Focus();
        }
        #endregion
        // 打印进度窗体类
        private class PrintProgressForm : Form
        {
            private Label progressLabel;
            private Button cancelButton;
            private CancellationTokenSource cts;

            /// <summary>
            /// Receives the same CancellationTokenSource that the page handlers check, so its
            /// cancel button stops the print run.
            /// </summary>
            public PrintProgressForm(CancellationTokenSource cts)
            {
                this.cts = cts;
                InitializeComponents();
            }

            private void InitializeComponents()
            {
                // 窗体设置
                this.Text = "正在打印";
                this.Size = new Size(350, 150);
                this.StartPosition = FormStartPosition.CenterScreen;
                this.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.ControlBox = false;  // 隐藏右侧关闭按钮
                // TopMost keeps it above the main form, which stays disabled while printing runs.
                this.TopMost = true;
                this.Enabled = true;      // 启用窗口交互

                // 进度标签
                progressLabel = new Label();
                progressLabel.Text = "正在打印...";
                progressLabel.AutoSize = true;
                progressLabel.Location = new Point(60, 40);
                progressLabel.Font = new Font(progressLabel.Font.FontFamily, 11);
                this.Controls.Add(progressLabel);

                // 取消按钮
                cancelButton = new Button();
                cancelButton.Text = "取消";
                cancelButton.Size = new Size(120, 35);
                cancelButton.Location = new Point(115, 80);
                cancelButton.Font = new Font(cancelButton.Font.FontFamily, 10);
                cancelButton.Click += CancelButton_Click;
                this.Controls.Add(cancelButton);


            }

            // 更新进度
            public void UpdateProgress(int currentPage, int totalPages)
            {
                // Called from the printing thread, so the call re-enters itself on the UI thread
                // through Invoke and waits until the label text is set, for example 正在打印第 3 页.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => { UpdateProgress(currentPage, totalPages); }));
                    return;
                }

                progressLabel.Text = $"正在打印第 {currentPage} 页";
            }

            // 更新状态文本
            public void UpdateStatus(string status)
            {
                // Same marshalling as UpdateProgress, used for the finished and cancelled
                // messages.
                if (this.InvokeRequired)
                {
                    this.Invoke(new Action(() => { UpdateStatus(status); }));
                    return;
                }

                progressLabel.Text = status;
            }

            // 取消按钮点击
            private void CancelButton_Click(object sender, EventArgs e)
            {
                // The cancel is seen at the next BeginPrint or PrintPage, which set e.Cancel; this
                // window closes at once, and the worker's finally block skips closing it again
                // once it is disposed.
                if (cts != null)
                {
                    cts.Cancel();
                }
                this.Close();
            }
        }
    }
}
