/*
 * Prints a label template for a list of products through System.Drawing.Printing. A caller loads a
 * LabelDesign, sets the product list and then calls Print; the three-argument Print does all of
 * this from a file path and a JSON string. Each product is repeated by its PrintCount, and the
 * page is sized to the label, with width and height swapped for a 90 or 270 degree rotation. Each
 * page holds a grid of LayoutRows by LayoutColumns labels drawn by LabelRenderer.
 * CurrentProductIndex carries the position across pages and Print calls, and Dispose frees a
 * barcode bitmap cache that rendering shares.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using Newtonsoft.Json;
using DalmeRio.Common.Models;
using DalmeRio.PrintSDK.Models;
using DalmeRio.PrintSDK.IO;

namespace DalmeRio.PrintSDK
{
    public class LabelPrinter : IDisposable
    {
        /// <summary>
        /// One hundredth of an inch equals 0.254 mm. Multiplying hundredths by this value gives
        /// millimetres.
        /// </summary>
        private const double HUNDREDTH_INCH_TO_MM = 0.254;
        /// <summary>
        /// Template used by Print and DrawLabelToGraphics; null until LoadLabel assigns one.
        /// </summary>
        private LabelDesign _label;
        /// <summary>
        /// Products exactly as given to SetFoodList, before PrintCount expansion.
        /// </summary>
        private List<PintFood> _foodList;
        /// <summary>
        /// Handed to LabelRenderer.DrawLabel for each label drawn; this class itself only disposes
        /// and clears its bitmaps, in Dispose.
        /// </summary>
        private Dictionary<string, System.Drawing.Bitmap> _barcodeCache = new Dictionary<string, System.Drawing.Bitmap>();
        /// <summary>
        /// Grid size per page; with the defaults of 1 each page holds a single label.
        /// </summary>
        private int _layoutRows = 1;
        private int _layoutColumns = 1;
        /// <summary>
        /// Spacings and offsets are in millimetres, the page unit set in the PrintPage handler.
        /// </summary>
        private float _rowSpacingMm;
        private float _columnSpacingMm;
        private float _leftOffsetMm;
        private float _topOffsetMm;
        /// <summary>
        /// In continuous mode, each page after the first computes its top offset from the index and
        /// LabelHeightWithGapMm instead of using TopOffsetMm.
        /// </summary>
        private bool _isContinuousPaperMode;
        private float _labelHeightWithGapMm;
        /// <summary>
        /// Index into the expanded print list of the next label to print; the PrintPage handler
        /// writes it back after each page.
        /// </summary>
        private int _currentProductIndex;

        public LabelDesign CurrentLabel
        {
            get { return _label; }
        }

        public List<PintFood> FoodList
        {
            get { return _foodList; }
        }

        public int LayoutRows
        {
            get { return _layoutRows; }
            set { _layoutRows = value; }
        }

        public int LayoutColumns
        {
            get { return _layoutColumns; }
            set { _layoutColumns = value; }
        }

        public float RowSpacingMm
        {
            get { return _rowSpacingMm; }
            set { _rowSpacingMm = value; }
        }

        public float ColumnSpacingMm
        {
            get { return _columnSpacingMm; }
            set { _columnSpacingMm = value; }
        }

        public float LeftOffsetMm
        {
            get { return _leftOffsetMm; }
            set { _leftOffsetMm = value; }
        }

        public float TopOffsetMm
        {
            get { return _topOffsetMm; }
            set { _topOffsetMm = value; }
        }

        public bool IsContinuousPaperMode
        {
            get { return _isContinuousPaperMode; }
            set { _isContinuousPaperMode = value; }
        }

        public float LabelHeightWithGapMm
        {
            get { return _labelHeightWithGapMm; }
            set { _labelHeightWithGapMm = value; }
        }

        public int CurrentProductIndex
        {
            get { return _currentProductIndex; }
            set { _currentProductIndex = value; }
        }

        /// <summary>
        /// Wraps LabelLoader.LoadFromFile and turns each failure into a failed PrintResult instead
        /// of throwing. Ok(0) reports that no labels were printed. A missing file or bad JSON
        /// throws before the assignment, so a previously loaded template stays in place.
        /// </summary>
        public PrintResult LoadLabel(string filePath)
        {
            try
            {
                if (string.IsNullOrEmpty(filePath))
                {
                    return PrintResult.Fail("标签文件路径不能为空");
                }

                _label = LabelLoader.LoadFromFile(filePath);
                
                if (_label == null)
                {
                    return PrintResult.Fail("加载标签失败：反序列化结果为空");
                }

                return PrintResult.Ok(0);
            }
            catch (System.IO.FileNotFoundException ex)
            {
                return PrintResult.Fail("标签文件不存在: " + ex.FileName);
            }
            catch (JsonException ex)
            {
                return PrintResult.Fail("标签文件格式错误: " + ex.Message);
            }
            catch (Exception ex)
            {
                return PrintResult.Fail("加载标签失败: " + ex.Message);
            }
        }

        /// <summary>
        /// Sets the template with no check; a null here makes the next Print fail in
        /// ValidatePrintState.
        /// </summary>
        public void LoadLabel(LabelDesign label)
        {
            _label = label;
        }

        /// <summary>
        /// Replacing the list also restarts printing at the first label.
        /// </summary>
        public void SetFoodList(List<PintFood> foodList)
        {
            if (foodList == null)
            {
                throw new ArgumentNullException("foodList");
            }

            _foodList = foodList;
            CurrentProductIndex = 0;
        }

        /// <summary>
        /// Checks state, expands copies, prints, and reports the length of the expanded list. Any
        /// exception, including one from the printer, becomes a failed result carrying its message.
        /// </summary>
        public PrintResult Print(string printerName)
        {
            try
            {
                ValidatePrintState();
                
                List<PintFood> printList = ExpandPrintCount(_foodList);
                ExecutePrint(printerName, printList);
                return PrintResult.Ok(printList.Count);
            }
            catch (Exception ex)
            {
                return PrintResult.Fail(ex.Message);
            }
        }

        /// <summary>
        /// Single-call path: each check or step returns its own failed result before the next step
        /// runs. A product JSON error after a successful load leaves the new template loaded but
        /// the old product list in place.
        /// </summary>
        public PrintResult Print(string printerName, string labelFilePath, string foodJson)
        {
            try
            {
                if (string.IsNullOrEmpty(printerName))
                {
                    return PrintResult.Fail("打印机名称不能为空");
                }

                if (string.IsNullOrEmpty(labelFilePath))
                {
                    return PrintResult.Fail("标签文件路径不能为空");
                }

                if (string.IsNullOrEmpty(foodJson))
                {
                    return PrintResult.Fail("商品JSON数据不能为空");
                }

                PrintResult loadResult = LoadLabel(labelFilePath);
                if (!loadResult.Success)
                {
                    return loadResult;
                }

                List<PintFood> foodList;
                try
                {
                    foodList = JsonConvert.DeserializeObject<List<PintFood>>(foodJson);
                }
                catch (JsonException ex)
                {
                    return PrintResult.Fail("商品JSON格式错误: " + ex.Message);
                }

                if (foodList == null || foodList.Count == 0)
                {
                    return PrintResult.Fail("商品列表为空");
                }

                try
                {
                    SetFoodList(foodList);
                }
                catch (ArgumentNullException ex)
                {
                    return PrintResult.Fail("商品列表设置失败: " + ex.Message);
                }
                // SetFoodList has just reset CurrentProductIndex, so this prints the whole new
                // list from the first label.
                return Print(printerName);
            }
            catch (Exception ex)
            {
                return PrintResult.Fail("打印过程发生未知错误: " + ex.Message);
            }
        }

        /// <summary>
        /// Renders one product with the loaded template into bounds supplied by the caller. It does
        /// nothing without a template or a product and does not change CurrentProductIndex.
        /// </summary>
        public void DrawLabelToGraphics(System.Drawing.Graphics g, PintFood food, System.Drawing.RectangleF bounds)
        {
            if (_label == null || food == null)
            {
                return;
            }

            Rendering.LabelRenderer.DrawLabel(g, _label, food, bounds, _label.PrintRotation, _barcodeCache, false);
        }

        private void ValidatePrintState()
        {
            if (_label == null)
            {
                throw new InvalidOperationException("未加载标签模板");
            }

            if (_foodList == null || _foodList.Count == 0)
            {
                throw new InvalidOperationException("未设置商品数据");
            }
        }

        /// <summary>
        /// The same object is added once per copy, and 0 or a negative PrintCount counts as 1.
        /// Example: A with count 2 and B with count 0 give A, A, B.
        /// </summary>
        private List<PintFood> ExpandPrintCount(List<PintFood> foods)
        {
            List<PintFood> expandedList = new List<PintFood>();
            
            foreach (var food in foods)
            {
                int count = Math.Max(1, food.PrintCount);
                for (int i = 0; i < count; i++)
                {
                    expandedList.Add(food);
                }
            }

            return expandedList;
        }

        /// <summary>
        /// Sizes the page to one label with zero margins, then lets the PrintPage handler draw the
        /// grid page by page until printList runs out.
        /// </summary>
        private void ExecutePrint(string printerName, List<PintFood> printList)
        {
            using (PrintDocument pd = new PrintDocument())
            {
                pd.PrinterSettings.PrinterName = printerName;

                int paperWidth;
                int paperHeight;
                
                // A quarter turn swaps the page sides. Example: a 40 x 30 mm label at 90 degrees
                // gives a page 118 wide and 157 tall, in hundredths of an inch.
                if (_label.PrintRotation == 90 || _label.PrintRotation == 270)
                {
                    paperWidth = (int)Math.Round(MMToHundredthInch(_label.Height));
                    paperHeight = (int)Math.Round(MMToHundredthInch(_label.Width));
                }
                else
                {
                    paperWidth = (int)Math.Round(MMToHundredthInch(_label.Width));
                    paperHeight = (int)Math.Round(MMToHundredthInch(_label.Height));
                }
                
                // PaperSize takes hundredths of an inch, which is why the millimetre sizes were
                // converted.
                PaperSize customSize = new PaperSize("Custom Label", paperWidth, paperHeight);
                pd.DefaultPageSettings.PaperSize = customSize;
                pd.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);

                // Printing starts from CurrentProductIndex, not from 0. A second Print without
                // SetFoodList resumes, or starts the list again if the index has reached the end.
                int currentIndex = CurrentProductIndex < printList.Count ? CurrentProductIndex : 0;

                // PrintDocument raises this once per page. The handler captures currentIndex, so
                // the position carries from one page to the next. If nothing is left on entry,
                // HasMorePages keeps its default of false and the job ends.
                pd.PrintPage += (sender, e) =>
                {
                    if (currentIndex < printList.Count)
                    {
                        System.Drawing.Graphics g = e.Graphics;
                        
                        // These settings favour hard edges over smoothing: one-bit text, no
                        // antialiasing and nearest-neighbour scaling. Millimetre page units let
                        // label sizes and offsets be used directly.
                        g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
                        g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
                        g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                        g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                        g.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.HighSpeed;
                        g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                        g.PageUnit = System.Drawing.GraphicsUnit.Millimeter;

                        // PageBounds is in hundredths of an inch whatever PageUnit is. Example:
                        // 1000 becomes 254 mm.
                        float paperHeightMm = (float)(e.PageBounds.Height * HUNDREDTH_INCH_TO_MM);
                        
                        // Bounds use the unrotated label size; the rotation is passed to
                        // LabelRenderer separately.
                        float labelWidthOnPaper = _label.Width;
                        float labelHeightOnPaper = _label.Height;
                        
                        float rowSpacingMm = RowSpacingMm;
                        float columnSpacingMm = ColumnSpacingMm;
                        float leftOffsetMm = LeftOffsetMm;
                        float topOffsetMm = TopOffsetMm;
                        
                        // 连续纸模式下，根据已打印的标签数计算Y偏移
                        if (IsContinuousPaperMode && currentIndex > 0)
                        {
                            // Example: index 3, 25 mm per label with gap and a 100 mm page give 75
                            // % 100 = 75 mm. On the first label, index 0, TopOffsetMm is kept.
                            float nextY = (currentIndex * LabelHeightWithGapMm) % paperHeightMm;
                            topOffsetMm = nextY;
                        }
                        
                        // Negative offsets are clamped to 0, then rounded to hundredths of a
                        // millimetre.
                        if (leftOffsetMm < 0) leftOffsetMm = 0;
                        if (topOffsetMm < 0) topOffsetMm = 0;
                        
                        leftOffsetMm = (float)Math.Round(leftOffsetMm, 2);
                        topOffsetMm = (float)Math.Round(topOffsetMm, 2);
                        
                        for (int row = 0; row < LayoutRows; row++)
                        {
                            for (int column = 0; column < LayoutColumns; column++)
                            {
                                if (currentIndex >= printList.Count)
                                {
                                    break;
                                }

                                // Example: left offset 2, label width 40 and column spacing 3 put
                                // column 1 at 2 + 1 * 43 = 45 mm.
                                float x = leftOffsetMm + column * (labelWidthOnPaper + columnSpacingMm);
                                float y = topOffsetMm + row * (labelHeightOnPaper + rowSpacingMm);

                                x = (float)Math.Round(x, 2);
                                y = (float)Math.Round(y, 2);

                                if (x < 0) x = 0;
                                if (y < 0) y = 0;

                                System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(
                                    x, y, 
                                    labelWidthOnPaper, 
                                    labelHeightOnPaper);

                                Rendering.LabelRenderer.DrawLabel(g, _label, printList[currentIndex], bounds, _label.PrintRotation, _barcodeCache, false);

                                currentIndex++;
                            }
                            
                            // The inner break only leaves the column loop; this check also stops
                            // the row loop once the list ends.
                            if (currentIndex >= printList.Count) break;
                        }

                        CurrentProductIndex = currentIndex;

                        // True makes PrintDocument raise PrintPage again for the next page; false
                        // ends the job.
                        e.HasMorePages = (currentIndex < printList.Count);
                    }
                };

                // The handler runs during this call, before the using block disposes the document.
                pd.Print();
            }
        }

        /// <summary>
        /// Example: 50 mm / 25.4 * 100 = 196.85 hundredths, which the caller rounds to 197.
        /// </summary>
        private double MMToHundredthInch(float mm)
        {
            return mm / 25.4 * 100;
        }

        /// <summary>
        /// Frees and empties the barcode cache; the cache object itself stays usable afterwards.
        /// </summary>
        public void Dispose()
        {
            foreach (var bitmap in _barcodeCache.Values)
            {
                bitmap.Dispose();
            }
            _barcodeCache.Clear();
        }
    }
}
