/*
 * Runs the DalmeRio label program inside the test process. Each test builds a sample SQLite
 * database for an edition and sets the static Config the way the program's start does. It then
 * calls private event handlers of MainForm, SelectProductForm, LabelDesignForm and
 * PrintPreviewForm through reflection and reads their private fields. Modal answers any dialog a
 * handler opens, because the handler blocks until that dialog closes. Printed output goes to a PDF
 * queue and is read back with pdftotext, so word positions can be checked. Startup errors are
 * checked by running the executable and reading its log files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DalmeRio.Common;
using DalmeRio.Common.Enums;
using DalmeRio.Common.Models;
using DalmeRio.UI.Main;
using DalmeRio.UI.Modules.LabelDesign;
using DalmeRio.UI.Modules.PrintPreview;
using DalmeRio.UI.Modules.ProductSelect;
using Xunit;

namespace Tests
{
    // DalmeRio keeps its database and edition in the static Config, so its tests run one at a time in this class.
    public class DalmeRioTests
    {
        /// <summary>
        /// The DalmeRio assembly, found through MainForm. It is used to reach internal types such
        /// as Program and Settings by name.
        /// </summary>
        static readonly Assembly App = typeof(MainForm).Assembly;

        // Makes the sample database of an edition from the SQL shipped in stubs/.
        static string MakeDb(string edition)
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // A GUID in the file name gives every call its own database, so no test ever reuses
            // one left by another.
            string db = Path.Combine(Path.GetTempPath(), "dalmerio-" + edition + "-" + Guid.NewGuid().ToString("N") + ".db");
            using (var conn = new SQLiteConnection("Data Source=\"" + db + "\";Version=3;"))
            {
                conn.Open();
                // The whole sample script for the edition runs as one command, and SQLite executes
                // each statement in it in turn.
                new SQLiteCommand(File.ReadAllText(Path.Combine(dir, "dalmerio-sample-" + edition + ".sql")), conn).ExecuteNonQuery();
            }
            return db;
        }

        internal static object CallStatic(string type, string method, params object[] args)
        {
            // Only non-public static methods are searched. A wrong name gives null here and then a
            // NullReferenceException, not a clear failure.
            return App.GetType(type).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        // Starts DalmeRio the way Program.Main does after its argument checks: detect the edition, set Config, pick the first warehouse, make Labels/.
        static DatabaseVersion Start(string edition)
        {
            string db = MakeDb(edition);
            // The edition is detected from the database contents, not passed in, so callers can
            // assert what detection found.
            var version = (DatabaseVersion)CallStatic("DalmeRio.Program", "AutoDetectDatabaseVersion", db);
            Config.Initialize(db, version);
            // Runs after Config.Initialize, as at the program's start. Its result is read back
            // from Config.CurrentWarehouse.
            CallStatic("DalmeRio.Program", "InitializeCurrentWarehouse", db);
            // Later tests save label files into this folder and delete them from it.
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels"));
            return version;
        }

        internal static object Get(object o, string field)
        {
            // Reads a private instance field declared on the runtime type. Private fields of base
            // classes are not found this way.
            return o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        internal static object Call(object o, string method, params object[] args)
        {
            // Invokes a private instance method. An exception thrown inside it arrives wrapped in
            // a TargetInvocationException.
            return o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        // Runs a handler while a UI timer answers each modal window it opens: answer(form) for its own dialogs,
        // Yes for message boxes. Returns the captions of the windows met.
        internal static List<string> Modal(Action act, Action<Form> answer = null)
        {
            var seen = new List<string>();
            // Forms already open before the action are marked as known, so they are never answered
            // or reported.
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            // This WinForms timer ticks on the UI thread. A modal dialog pumps messages, so the
            // ticks still run while act() is blocked inside ShowDialog.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Only visible modal forms not yet seen are handled, so each dialog is counted
                    // and answered once even if it stays open across ticks.
                    if (!f.Modal || !f.Visible || known.Contains(f)) continue;
                    known.Add(f);
                    seen.Add(f.Text);
                    // Message boxes, whose window type is named MessageBoxForm, are always
                    // answered Yes. Other dialogs go to answer when one is given, and get Yes
                    // otherwise.
                    if (answer != null && f.GetType().Name != "MessageBoxForm") answer(f); else f.DialogResult = DialogResult.Yes;
                }
            };
            timer.Start();
            // The timer is stopped and disposed even if act throws, so it cannot answer dialogs
            // opened later by other code.
            try { act(); } finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        [Fact]
        public void Start_DetectsEditionAndTakesFirstWarehouse()
        {
            // Start is called twice. The second call replaces the static Config, so the name check
            // reads the zenroria sample's first warehouse.
            Assert.Equal(DatabaseVersion.YCSY, Start("ycsy"));
            Assert.Equal("001", Config.CurrentWarehouse.WareHouseID);
            Assert.Equal(DatabaseVersion.ZENRORIA, Start("zenroria"));
            Assert.Equal("Demo Cafe 示例餐厅", Config.CurrentWarehouse.WareHouseName);
        }

        [Fact]
        public void MainForm_QueriesProductsEditsQuantityAndClears()
        {
            foreach (var edition in new[] { "ycsy", "zenroria" })
            {
                Start(edition);
                var codes = edition == "ycsy" ? new[] { "6901234567892", "6909876543210" } : new[] { "2001", "2002" };
                using (var form = new MainForm())
                {
                    form.Show();
                    var code = (TextBox)Get(form, "txtProductNo");
                    var grid = (DataGridView)Get(form, "dgvProducts");
                    // Querying with an empty code shows one message box, and its caption is the
                    // only window met.
                    code.Text = "";
                    Assert.Equal(new[] { "提示" }, Modal(() => Call(form, "btnQuery_Click", form, EventArgs.Empty)));
                    code.Text = codes[0];
                    Call(form, "btnQuery_Click", form, EventArgs.Empty);
                    code.Text = codes[1];
                    // The second product is added through Enter in the code box rather than the
                    // button. Both paths add a row, giving 2 rows.
                    Call(form, "txtProductNo_KeyPress", code, new KeyPressEventArgs((char)Keys.Enter));
                    Assert.Equal(2, grid.Rows.Count);
                    // The box still holds the second code. Querying it again shows a message and
                    // raises that row's quantity to 2 instead of adding a row.
                    Assert.Equal(new[] { "提示" }, Modal(() => Call(form, "btnQuery_Click", form, EventArgs.Empty)));
                    Assert.Equal(2, grid.Rows[1].Cells["quantity"].Value);
                    // Setting a quantity of 0 is refused with a message and the cell is reset to
                    // 1. The total line then counts 2 products with quantity 1 + 2 = 3.
                    grid.Rows[0].Cells["quantity"].Value = "0";
                    Assert.Equal(new[] { "提示" }, Modal(() => Call(form, "dgvProducts_CellEndEdit", grid, new DataGridViewCellEventArgs(grid.Columns["quantity"].Index, 0))));
                    Assert.Equal(1, grid.Rows[0].Cells["quantity"].Value);
                    Assert.Equal("共 2 条商品，总数量：3", ((Panel)Get(form, "panelTotalRow")).Controls[0].Text);
                    grid.ClearSelection();
                    grid.Rows[0].Selected = true;
                    // Deleting the selected first row leaves only the second product at the top.
                    Call(form, "deleteSelectedMenuItem_Click", form, EventArgs.Empty);
                    Assert.Equal(codes[1], grid.Rows[0].Cells["foodno"].Value);
                    Call(form, "clearAllMenuItem_Click", form, EventArgs.Empty);
                    Assert.Equal(0, grid.Rows.Count);
                    // The designer opens as a modal dialog. The answer closes it right away.
                    Assert.Equal(new[] { "标签设计器" }, Modal(() => Call(form, "btnLabelDesign_Click", form, EventArgs.Empty), f => f.Close()));
                    // btnExit is the form's CancelButton, so Escape takes the same exit path that
                    // disposes the form.
                    Assert.Same(Get(form, "btnExit"), form.CancelButton);
                    Call(form, "btnExit_Click", form, EventArgs.Empty);
                    Assert.True(form.IsDisposed);
                }
            }
        }

        [Fact]
        public void SelectProductForm_BrowsesSearchesTicksAndFillsMainGrid()
        {
            foreach (var edition in new[] { "ycsy", "zenroria" })
            {
                Start(edition);
                using (var form = new SelectProductForm())
                {
                    form.Show();
                    var tree = (TreeView)Get(form, "tvCategories");
                    var grid = (DataGridView)Get(form, "dgvProducts");
                    // Feeds a left click on a node straight to the NodeMouseClick handler. The
                    // click coordinates are not read back by the test.
                    Action<TreeNode> click = n => Call(form, "tvCategories_NodeMouseClick", tree, new TreeNodeMouseClickEventArgs(n, MouseButtons.Left, 1, 40, 5));
                    Assert.Equal(2, tree.Nodes[0].Nodes.Count);
                    // The first leaf under the first category holds one product, which fits on a
                    // single page.
                    click(tree.Nodes[0].Nodes[0].Nodes[0]);
                    Assert.Equal(1, grid.Rows.Count);
                    Assert.Equal("第1页/共1页", ((Label)Get(form, "lblPageInfo")).Text);
                    ((ComboBox)Get(form, "cmbMode")).SelectedIndex = 1;
                    Assert.Equal("厂商信息", tree.Nodes[0].Text);
                    click(tree.Nodes[0].Nodes[0]);
                    Assert.Equal(2, grid.Rows.Count);
                    ((ComboBox)Get(form, "cmbCondition")).SelectedIndex = 3;
                    ((TextBox)Get(form, "txtKeyword")).Text = "Latte";
                    Call(form, "btnSearch_Click", form, EventArgs.Empty);
                    // The search with condition index 3 and the keyword Latte matches nothing in
                    // the ycsy sample and one product in the zenroria sample.
                    Assert.Equal(edition == "ycsy" ? 0 : 1, grid.Rows.Count);
                    // OK with no product ticked shows a message instead of closing.
                    Assert.Equal(new[] { "提示" }, Modal(() => Call(form, "btnOK_Click", form, EventArgs.Empty)));
                    ((TextBox)Get(form, "txtKeyword")).Text = "";
                    Call(form, "btnSearch_Click", form, EventArgs.Empty);
                    // A click on column 0 of row 1 ticks that row, so only its code is returned as
                    // selected.
                    Call(form, "dgvProducts_CellContentClick", grid, new DataGridViewCellEventArgs(0, 1));
                    Assert.Equal(new[] { grid.Rows[1].Cells["foodno"].Value }, form.GetSelectedProductCodes());
                    Call(form, "btnCancel_Click", form, EventArgs.Empty);
                    Assert.Equal(DialogResult.Cancel, form.DialogResult);
                }
                using (var main = new MainForm())
                {
                    main.Show();
                    // From the main form, the answer searches, ticks all rows and confirms, which
                    // adds both sample products to the main grid.
                    Modal(() => Call(main, "btnSelectProduct_Click", main, EventArgs.Empty), f =>
                    {
                        Call(f, "btnSearch_Click", f, EventArgs.Empty);
                        ((CheckBox)Get(f, "chkSelectAll")).Checked = true;
                        Call(f, "btnOK_Click", f, EventArgs.Empty);
                    });
                    Assert.Equal(2, ((DataGridView)Get(main, "dgvProducts")).Rows.Count);
                }
            }
            // Config still points at the zenroria database from the last loop round. The extra
            // products go into category 2 there.
            using (var conn = new SQLiteConnection("Data Source=\"" + Config.DatabasePath + "\";Version=3;"))
            {
                conn.Open();
                // 53 extra plus the 2 sample products make 55 hits. With 50 rows a page, that is
                // page 1 of 2 with 50 rows, then 5 rows on page 2.
                for (int i = 0; i < 53; i++)
                {
                    var insert = new SQLiteCommand("INSERT INTO tbl_foodinfo (foodno, foodname, catno) VALUES (@no, @name, '2')", conn);
                    insert.Parameters.AddWithValue("@no", "P" + i);
                    insert.Parameters.AddWithValue("@name", "Extra " + i);
                    insert.ExecuteNonQuery();
                }
            }
            using (var form = new SelectProductForm())
            {
                form.Show();
                Call(form, "btnSearch_Click", form, EventArgs.Empty);
                Assert.Equal(50, ((DataGridView)Get(form, "dgvProducts")).Rows.Count);
                Assert.Equal("第1页/共2页", ((Label)Get(form, "lblPageInfo")).Text);
                Call(form, "btnNextPage_Click", form, EventArgs.Empty);
                Assert.Equal(5, ((DataGridView)Get(form, "dgvProducts")).Rows.Count);
            }
        }

        static void Set(object o, string field, object value)
        {
            // Writes a private instance field, letting tests set state such as the selected
            // element or the save path without the UI.
            o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(o, value);
        }

        // Opens the designer and makes a new 60 x 40 mm label through its size dialog.
        static LabelDesignForm NewLabel()
        {
            var form = new LabelDesignForm();
            form.Show();
            // The answer fills the size dialog's first two text boxes with width 60 and height 40,
            // in that order, and accepts.
            Modal(() => Call(form, "新建标签ToolStripMenuItem_Click", form, EventArgs.Empty), f =>
            {
                var boxes = f.Controls.OfType<TextBox>().ToList();
                boxes[0].Text = "60";
                boxes[1].Text = "40";
                f.DialogResult = DialogResult.OK;
            });
            return form;
        }

        static void Drop(LabelDesignForm form, string item, int dy = 0)
        {
            var panel = (Control)Get(form, "designAreaPanel");
            var label = (LabelDesign)Get(form, "currentLabel");
            // The drop point is 5 pixels right of and below the label's top-left corner on the
            // panel, shifted down by dy. It is turned into screen coordinates because
            // DragEventArgs carries screen positions.
            var at = panel.PointToScreen(new Point((int)label.X + 5, (int)label.Y + 5 + dy));
            // The dragged data is the toolbox item's name as text, with Copy as both the allowed
            // and the chosen effect.
            Call(form, "designAreaPanel_DragDrop", panel, new DragEventArgs(new DataObject(DataFormats.Text, item), 0, at.X, at.Y, DragDropEffects.Copy, DragDropEffects.Copy));
        }

        [Fact]
        public void LabelDesignForm_DropsEveryItemMovesAndSavesAndLoads()
        {
            Start("ycsy");
            using (var form = NewLabel())
            {
                var label = (LabelDesign)Get(form, "currentLabel");
                Assert.Equal(60, label.Width);
                // toolboxItems is a private property, not a field, so it is read with GetProperty
                // instead of Get.
                var items = (List<string>)form.GetType().GetProperty("toolboxItems", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.Equal(17, items.Count);
                items.ForEach(i => Drop(form, i));
                // Every item is dropped at the same point. The elements must be created in drop
                // order, with types equal to the item names.
                Assert.Equal(items, label.Elements.Select(e => e.Type));
                var element = label.Elements.First(e => e.Type == "商品名称");
                Set(form, "selectedElement", element);
                // The Y and the top border set here are checked again after the label is saved and
                // loaded.
                element.Y = 2.5f;
                element.BorderStyle = LabelElement.ElementBorderStyle.Top;
                // An unmodified step moves by 1 mm, so Y goes from 2.5 to 1.5. Control+Down moves
                // by 0.1 mm, from 1.5 to 1.6.
                Call(form, "MoveSelectedElement", 0, -1);
                Assert.Equal(1.5f, element.Y);
                Call(form, "LabelDesignForm_KeyDown", form, new KeyEventArgs(Keys.Down | Keys.Control));
                Assert.Equal(1.6f, element.Y);
                var zoom = (TextBox)Get(form, "zoomTextBox");
                Assert.True(zoom.Focus());   // typing in the zoom box: arrows and Delete stay with its text
                float x = element.X;
                // While the zoom box has focus, ProcessCmdKey returns false for Left so the key
                // reaches the box. Right and Delete through KeyDown must leave the element's X and
                // the element count unchanged.
                Assert.False((bool)Call(form, "ProcessCmdKey", new Message(), Keys.Left));
                Call(form, "LabelDesignForm_KeyDown", form, new KeyEventArgs(Keys.Right));
                Call(form, "LabelDesignForm_KeyDown", form, new KeyEventArgs(Keys.Delete));
                Assert.Equal(x, element.X);
                Assert.Equal(17, label.Elements.Count);
                ((Control)Get(form, "designAreaPanel")).Focus();   // back on the design area, as its buttons put it
                Set(form, "selectedElement", label.Elements.Last());
                // With the design area focused, Delete removes the selected last element, so the
                // count goes from 17 to 16.
                Call(form, "LabelDesignForm_KeyDown", form, new KeyEventArgs(Keys.Delete));
                Assert.Equal(16, label.Elements.Count);
                // The label gets a background image, so the save and load below must carry an
                // image.
                label.BackgroundImage = new Bitmap(20, 20);
                ((FileDialog)Get(form, "saveFileDialog1")).FileName = "/sys/test-design.txt";
                // The save path under /sys cannot be written, and the save fails with an error
                // dialog whose caption contains the expected word. The file path must stay unset
                // afterwards.
                Assert.Contains("错误", Modal(() => Call(form, "保存标签ToolStripMenuItem_Click", form, EventArgs.Empty), f => f.AcceptButton.PerformClick()));
                Assert.Null(Get(form, "currentLabelFilePath"));
                string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels", "test-design.txt");
                // With a file path set and isImportedLabel true, saving writes straight to that
                // file. The only window met is the success message.
                Set(form, "currentLabelFilePath", file);
                Set(form, "isImportedLabel", true);
                Assert.Equal(new[] { "操作成功" }, Modal(() => Call(form, "保存标签ToolStripMenuItem_Click", form, EventArgs.Empty)));
                // Reading the file back must return the image, Y 1.6, the top border and all 16
                // elements.
                var loaded = (LabelDesign)Call(form, "LoadLabelFromJson", file);
                Assert.NotNull(loaded.BackgroundImage);
                Assert.Equal(1.6f, loaded.Elements.First(e => e.Type == "商品名称").Y);
                Assert.Equal(LabelElement.ElementBorderStyle.Top, loaded.Elements.First(e => e.Type == "商品名称").BorderStyle);
                Assert.Equal(16, loaded.Elements.Count);
                File.Delete(file);
            }
        }

        // Designs a label in the designer with the product name, price, member price, supplier, spec and shop name one under
        // another, each as wide as the label, and saves it to file.
        static LabelDesign SaveLabel(string file)
        {
            using (var design = NewLabel())
            {
                var items = new[] { "商品名称", "零售价", "会员价", "厂商", "规格", "门店名称" };
                // Each item is dropped 45 pixels lower than the one before, so the six elements
                // stack from the top of the label.
                for (int i = 0; i < items.Length; i++) Drop(design, items[i], i * 45);
                var label = (LabelDesign)Get(design, "currentLabel");
                // Each element is 56 mm wide, which fits inside the 60 mm label.
                label.Elements.ForEach(e => e.Width = 56);
                Set(design, "currentLabelFilePath", file);
                Set(design, "isImportedLabel", true);
                Modal(() => Call(design, "保存标签ToolStripMenuItem_Click", design, EventArgs.Empty));
                // The returned label still holds the element positions after the designer is
                // disposed. Callers use them to check where words were printed.
                return label;
            }
        }

        // Asserts that the printed words (pdftotext -bbox) hold each word of `text` inside the element's box on a page.
        static void AssertPrintedAt(string pdf, string text, LabelElement e)
        {
            // pdftotext gives boxes in points, 1/72 inch, so multiplying by 25.4/72 gives
            // millimetres. For example, 72 pt becomes 25.4 mm.
            const float mm = 25.4f / 72;
            foreach (var word in text.Split(' '))
                Assert.True(Regex.Matches(pdf, "xMin=\"(.+?)\" yMin=\"(.+?)\" xMax=\"(.+?)\" yMax=\"(.+?)\">" + Regex.Escape(word) + "<").Cast<Match>()
                    .Select(m => m.Groups.Cast<Group>().Skip(1).Select(g => float.Parse(g.Value, System.Globalization.CultureInfo.InvariantCulture) * mm).ToArray())
                    .Any(b => b[0] > e.X - 1 && b[2] < e.X + e.Width + 1 && b[1] > e.Y - 1 && b[3] < e.Y + e.Height + 1), word + " in " + e.Type);
        }

        // Pumps the UI until the print run is done and the PDFs the CUPS PDF queue wrote since `since` hold `expect`; returns
        // their words with their boxes (pdftotext -bbox).
        static string PrintedPdfText(DateTime since, string expect, Func<bool> done)
        {
            string text = "";
            // Polls up to 120 times at 0.5 s, about a minute. It stops once the text holds expect
            // and done() is true.
            for (int i = 0; i < 120 && !(text.Contains(expect) && done()); i++)
            {
                // DoEvents lets the UI run while waiting, including the print progress window.
                Application.DoEvents();
                System.Threading.Thread.Sleep(500);
                // Only PDFs written since the given time are read, so output from earlier runs is
                // ignored. The texts of all such files are joined.
                text = string.Concat(Directory.GetFiles("/var/spool/cups-pdf", "*.pdf", SearchOption.AllDirectories).Where(f => File.GetLastWriteTime(f) >= since).Select(f =>
                {
                    // With -bbox and - as output, pdftotext writes each word with its box to
                    // standard output.
                    var run = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("pdftotext", "-bbox \"" + f + "\" -") { RedirectStandardOutput = true, UseShellExecute = false });
                    string pdf = run.StandardOutput.ReadToEnd();
                    run.WaitForExit();
                    return pdf;
                }));
            }
            return text;
        }

        // Each product: its code, then the texts of SaveLabel's elements.
        [Theory]
        [InlineData("ycsy", "6901234567892|Cola 可乐|3.50|3.20|Demo Supplier 示例厂商|330ml|Demo Shop 示例门店",
            "6909876543210|Tissue 纸巾|12.80|11.80|Demo Supplier 示例厂商|10x100|Demo Shop 示例门店")]
        [InlineData("zenroria", "2001|Latte 拿铁|18.00|15.00|Demo Bakery 示例供应商|350ml|Demo Cafe 示例餐厅",
            "2002|Cheesecake 芝士蛋糕|22.00|19.00|Demo Bakery 示例供应商|1 slice|Demo Cafe 示例餐厅")]
        public void PrintPreviewForm_OpensFromMainPreviewsPagesAndPrintsPdf(string edition, string first, string second)
        {
            Start(edition);
            var printed = new[] { first.Split('|'), second.Split('|') };
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // With no saved labels and no ini file, the first print attempt below only shows a
            // message, and no earlier printer choice carries over.
            foreach (var f in Directory.GetFiles(Path.Combine(dir, "Labels"), "*.txt")) File.Delete(f);
            File.Delete(Path.Combine(dir, "DalmeRio.ini"));
            List<PintFood> products;
            LabelDesign label;
            using (var main = new MainForm())
            {
                main.Show();
                foreach (var product in printed)
                {
                    ((TextBox)Get(main, "txtProductNo")).Text = product[0];
                    Call(main, "btnQuery_Click", main, EventArgs.Empty);
                }
                Assert.Equal(new[] { "提示" }, Modal(() => Call(main, "btnPrintLabel_Click", main, EventArgs.Empty)));
                label = SaveLabel(Path.Combine(dir, "Labels", "print.txt"));
                int count = 0;
                // Once print.txt is saved, printing opens the preview dialog. The answer reads its
                // product count, expected to be 2, and cancels.
                Assert.Equal(new[] { "打印标签预览" }, Modal(() => Call(main, "btnPrintLabel_Click", main, EventArgs.Empty), f =>
                {
                    count = ((List<PintFood>)Get(f, "pintFoodList")).Count;
                    f.DialogResult = DialogResult.Cancel;
                }));
                Assert.Equal(2, count);
                products = (List<PintFood>)Call(main, "GetProductDataFromGrid");
            }
            using (var preview = new PrintPreviewForm(new LabelDesign(), products, true))
            {
                preview.Show();
                var doc = (PrintDocument)Get(preview, "printDocument");
                // PreviewPrintController renders pages into memory instead of a printer, so the
                // page count can be checked: one page per product.
                var controller = new PreviewPrintController();
                doc.PrintController = controller;
                doc.Print();
                Assert.Equal(2, controller.GetPreviewPageInfo().Length);
                // A product sold for nothing shows its real sale amount.
                var sale = new LabelDesign { Elements = { new LabelElement { Type = "销售金额", DecimalPlaces = 2 } } };
                Assert.Equal("0.00", ((List<LabelElement>)Call(preview, "GenerateProductLabelElements", sale, new PintFood()))[0].Text);
                // A print of page 2 only prints the second product's page.
                Set(preview, "isPrintPreviewMode", false);
                doc.PrinterSettings.PrintRange = PrintRange.SomePages;
                // A range of page 2 to page 2 with preview mode off renders one page. The test
                // expects currentProductIndex to be 2 afterwards.
                doc.PrinterSettings.FromPage = doc.PrinterSettings.ToPage = 2;
                doc.PrintController = controller = new PreviewPrintController();
                doc.Print();
                Assert.Equal(1, controller.GetPreviewPageInfo().Length);
                Assert.Equal(2, Get(preview, "currentProductIndex"));
                Set(preview, "isPrintPreviewMode", true);
                doc.PrinterSettings.PrintRange = PrintRange.AllPages;
                Call(preview, "toolStripButtonNextPage_Click", preview, EventArgs.Empty);
                // Moving to the next page in preview mode shows the second page, whose StartPage
                // index is 1.
                Assert.Equal(1, ((PrintPreviewControl)Get(preview, "printPreviewControl")).StartPage);
                ((ComboBox)Get(preview, "printerComboBox")).SelectedItem = "PDF";
                var since = DateTime.Now;
                // Printing to the PDF queue opens a dialog that is accepted with OK.
                Modal(() => Call(preview, "printButton_Click", preview, EventArgs.Empty), f => f.DialogResult = DialogResult.OK);
                // Waits until the first word of the second product's name appears in a new PDF and
                // the print progress window has closed.
                string pdf = PrintedPdfText(since, printed[1][1].Split(' ')[0], () => !Application.OpenForms.Cast<Form>().Any(f => f.GetType().Name == "PrintProgressForm"));
                foreach (var product in printed)
                    for (int i = 0; i < label.Elements.Count; i++)
                        AssertPrintedAt(pdf, product[i + 1], label.Elements[i]);
            }
        }

        [Fact]
        public void LabelPrinter_PrintsEachProductsLabelAndRejectsBadInput()
        {
            Start("zenroria");
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels", "sdk.txt");
            var label = SaveLabel(file);
            // The first product has PrintCount 2 and the second gives none. The test expects 3
            // labels printed, so a missing count prints once.
            string json = "[{\"foodname\":\"Latte 拿铁\",\"salePrice1\":18,\"PrintCount\":2},{\"foodname\":\"Cake\",\"salePrice1\":22}]";
            using (var printer = new DalmeRio.PrintSDK.LabelPrinter())
            {
                Assert.Equal("打印机名称不能为空", printer.Print("", file, json).ErrorMessage);
                // An empty printer name and malformed JSON are both rejected with an error
                // message.
                Assert.StartsWith("商品JSON格式错误", printer.Print("PDF", file, "[{").ErrorMessage);
                var since = DateTime.Now;
                var result = printer.Print("PDF", file, json);
                Assert.True(result.Success, result.ErrorMessage);
                Assert.Equal(3, result.PrintedCount);
                // A design with a background image must survive a round trip through ToJson and
                // FromJson.
                var design = new DalmeRio.PrintSDK.Models.LabelDesign { BackgroundImage = new Bitmap(2, 2) };
                Assert.NotNull(DalmeRio.PrintSDK.Models.LabelDesign.FromJson(design.ToJson()));
                string pdf = PrintedPdfText(since, "Cake", () => true);
                // Element 0 holds the product name and element 1 the retail price. Cake's price of
                // 22 prints as 22.00.
                AssertPrintedAt(pdf, "Latte 拿铁", label.Elements[0]);
                AssertPrintedAt(pdf, "22.00", label.Elements[1]);
                // Element 1 of the loaded label becomes the sale-amount type, and Print with only
                // a printer name prints the same products again. The JSON gives no sale amount, so
                // 0.00 is expected and 88.88 must not appear.
                printer.CurrentLabel.Elements[1].Type = "销售金额";
                since = DateTime.Now;
                result = printer.Print("PDF");
                Assert.True(result.Success, result.ErrorMessage);
                Assert.Equal(3, result.PrintedCount);
                pdf = PrintedPdfText(since, "Cake", () => true);
                AssertPrintedAt(pdf, "Cake", label.Elements[0]);
                AssertPrintedAt(pdf, "0.00", label.Elements[1]);
                Assert.DoesNotContain(">88.88<", pdf);
            }
            File.Delete(file);
        }

        [Fact]
        public void Start_ShowsErrorForMissingDbMissingFileAndBadType()
        {
            string exe = App.Location;
            var cases = new Dictionary<string, string>
            {
                { "", "缺少必要参数：-db" },
                { "-db /nonexistent/dalmerio.db", "数据库文件不存在：/nonexistent/dalmerio.db" },
                { "-db " + MakeDb("ycsy") + " -type POS", "无效的数据库类型参数" },
            };
            // Log files sit in a Logs folder next to the executable. Their current lengths are
            // recorded, so only text written by this run is searched.
            string logDir = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(exe), "Logs")).FullName;
            var before = Directory.GetFiles(logDir).ToDictionary(f => f, f => File.ReadAllText(f).Length);
            foreach (var c in cases)
            {
                // Each case starts the program under mono with its argument line.
                var run = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", "\"" + exe + "\" " + c.Key) { UseShellExecute = false });
                string logs = "";
                // Polls up to 600 times at 100 ms, about a minute, for the startup-failure line
                // with the expected message.
                for (int i = 0; i < 600 && !logs.Contains("程序启动失败: " + c.Value); i++)
                {
                    System.Threading.Thread.Sleep(100);
                    logs = string.Concat(Directory.GetFiles(logDir).Select(f => File.ReadAllText(f).Substring(before.ContainsKey(f) ? before[f] : 0)));
                }
                // A run still alive after the wait is killed, so no process outlives the test.
                if (!run.HasExited) run.Kill();
                Assert.Contains("程序启动失败: " + c.Value, logs);
            }
        }

        [Fact]
        public void LabelDesignForm_PropertyGridConvertersPanelTogglesAndGridSetting()
        {
            Start("ycsy");
            using (var form = NewLabel())
            {
                Drop(form, "零售价");
                var element = ((LabelDesign)Get(form, "currentLabel")).Elements[0];
                var props = TypeDescriptor.GetProperties(element);
                // The property grid converters must turn text into values and back, including the
                // Chinese words used for booleans and alignments.
                Assert.Equal(90, props["Rotation"].Converter.ConvertFromString("90"));
                Assert.Equal("是", props["IsBold"].Converter.ConvertToString(true));
                Assert.Equal(false, props["IsBold"].Converter.ConvertFromString("否"));
                Assert.Equal(StringAlignment.Far, props["TextAlign"].Converter.ConvertFromString("右对齐"));
                Assert.Equal("顶部对齐", props["LineAlign"].Converter.ConvertToString(StringAlignment.Near));
                // Converting the dropped price element for the print SDK gives a font size of 13.
                Assert.Equal(13f, LabelConverter.ConvertToSDKElement(element).FontSize);
                foreach (var name in new[] { "btnToggleToolbox", "btnToggleProperties" })
                {
                    var button = (Button)Get(form, name);
                    // Each toggle button lies within its parent's width and is the topmost child
                    // at its own position, so it can be clicked. After the click the panel is
                    // hidden but the button stays visible.
                    Assert.InRange(button.Left, 0, button.Parent.Width - button.Width);
                    Assert.Same(button, button.Parent.GetChildAtPoint(button.Location + new Size(5, 5)));
                    button.PerformClick();
                    Assert.True(button.Visible);
                }
                Assert.False(((Control)Get(form, "toolboxPanel")).Visible);
                Assert.False(((Control)Get(form, "propertyGrid")).Visible);
                var gridItem = (ToolStripMenuItem)Get(form, "显示网格ToolStripMenuItem");
                bool shown = gridItem.Checked;
                // Toggling the grid menu item flips the ShowGrid user setting to the opposite of
                // its checked state before the click.
                gridItem.PerformClick();
                var settings = App.GetType("DalmeRio.Properties.Settings").GetProperty("Default").GetValue(null);
                Assert.Equal(!shown, settings.GetType().GetProperty("ShowGrid").GetValue(settings));
            }
        }

        [Fact]
        public void BarcodeGenerator_ReadsEveryBarcodeTypeTheDesignerOffers()
        {
            var read = typeof(DalmeRio.PrintSDK.Rendering.BarcodeGenerator).GetMethod("GetBarcodeFormat", BindingFlags.NonPublic | BindingFlags.Static);
            // QRCode is drawn by its own path before a format is read.
            Assert.Equal(new[] { "CODE_128", "CODE_39", "EAN_13", "EAN_8", "UPC_A", "UPC_E", "ITF", "CODABAR", "DATA_MATRIX", "AZTEC", "PDF_417" },
                new BarcodeTypeConverter().GetStandardValues(null).Cast<string>().Where(t => t != "QRCode").Select(t => read.Invoke(null, new object[] { t }).ToString()));
        }

        [Fact]
        public void PrintPreviewForm_SavesPrinterAndAppliesLayoutRotationOrientationAndZoom()
        {
            Start("zenroria");
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            // A saved label is made first, as in the print test, and deleted at the end.
            SaveLabel(Path.Combine(dir, "Labels", "layout.txt"));
            var service = new DalmeRio.BLL.Services.FoodInfoService();
            var products = new[] { "2001", "2002" }.Select(c => PintFood.FromFoodInfo(service.GetByFoodNo(c))).ToList();
            using (var preview = new PrintPreviewForm(new LabelDesign(), products, true))
            {
                preview.Show();
                ((ComboBox)Get(preview, "printerComboBox")).SelectedItem = "PDF";
                // Choosing a printer writes it to DalmeRio.ini straight away.
                Assert.Equal("PDF", new DalmeRio.Common.Helpers.IniFileHelper(Path.Combine(dir, "DalmeRio.ini")).ReadString("Printer", "SelectedPrinter", ""));
                var pages = (ToolStripLabel)Get(preview, "toolStripLabelPageInfo");
                Assert.Equal("第 1 / 2 页", pages.Text);
                // A 2x2 layout fits both products on one page. The reset brings back one page per
                // product.
                Call(preview, "toolStripButtonLayout2x2_Click", preview, EventArgs.Empty);
                Assert.Equal("第 1 / 1 页", pages.Text);
                Call(preview, "toolStripButtonLayoutReset_Click", preview, EventArgs.Empty);
                Assert.Equal("第 1 / 2 页", pages.Text);
                ((ComboBox)Get(preview, "printRotationComboBox")).SelectedIndex = 1;
                // Rotation index 1 turns the 60 x 40 label, so the paper width shows 40.
                Assert.Equal("40", ((TextBox)Get(preview, "paperWidthTextBox")).Text);
                ((RadioButton)Get(preview, "landscapeRadioButton")).Checked = true;
                Assert.True(((PrintDocument)Get(preview, "printDocument")).DefaultPageSettings.Landscape);
                var view = (PrintPreviewControl)Get(preview, "printPreviewControl");
                Call(preview, "toolStripButtonZoomIn_Click", preview, EventArgs.Empty);
                // Zoom changes in steps of 0.25 from 1: zooming in gives 1.25 and zooming out
                // brings it back to 1.
                Assert.Equal(1.25, view.Zoom);
                Call(preview, "toolStripButtonZoomOut_Click", preview, EventArgs.Empty);
                Assert.Equal(1, view.Zoom);
                Assert.True(preview.Visible);
                Call(preview, "toolStripButtonFitToPage_Click", preview, EventArgs.Empty);
                Assert.True(view.AutoZoom);
                Call(preview, "closeButton_Click", preview, EventArgs.Empty);
                Assert.True(preview.IsDisposed);
            }
            File.Delete(Path.Combine(dir, "Labels", "layout.txt"));
        }

        [Fact]
        public void LabelDesignForm_RenamesPreviewsDiscardsImportsAndExits()
        {
            Start("ycsy");
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Labels");
            File.Delete(Path.Combine(dir, "after.txt"));
            using (var form = NewLabel())
            {
                Drop(form, "商品名称");
                Set(form, "currentLabelFilePath", Path.Combine(dir, "before.txt"));
                Set(form, "isImportedLabel", true);
                Modal(() => Call(form, "保存标签ToolStripMenuItem_Click", form, EventArgs.Empty));
                // The rename dialog takes the new name after. It renames before.txt to after.txt
                // and confirms with a message.
                Assert.Equal(new[] { "修改标签名称", "操作成功" }, Modal(() => Call(form, "修改标签名称ToolStripMenuItem_Click", form, EventArgs.Empty), f =>
                {
                    f.Controls.OfType<TextBox>().First().Text = "after";
                    f.DialogResult = DialogResult.OK;
                }));
                Assert.True(File.Exists(Path.Combine(dir, "after.txt")));
                int pages = 0;
                Assert.Equal(new[] { "打印标签预览" }, Modal(() => Call(form, "btnPrintPreview_Click", form, EventArgs.Empty), f =>
                {
                    // The preview opened from the designer shows a single page.
                    pages = (int)Call(f, "GetTotalPages");
                    f.Close();
                }));
                Assert.Equal(1, pages);
                // Cancelling asks for confirmation, which Modal answers Yes, and clears the
                // current label.
                Assert.Equal(new[] { "确认取消" }, Modal(() => Call(form, "取消ToolStripMenuItem_Click", form, EventArgs.Empty)));
                Assert.Null(Get(form, "currentLabel"));
                ((FileDialog)Get(form, "openFileDialog1")).FileName = Path.Combine(dir, "after.txt");
                Modal(() => Call(form, "导入ToolStripMenuItem_Click", form, EventArgs.Empty), f => f.AcceptButton.PerformClick());
                Assert.Equal(1, ((LabelDesign)Get(form, "currentLabel")).Elements.Count);
                File.WriteAllText(Path.Combine(dir, "bad.txt"), "not a label");
                ((FileDialog)Get(form, "openFileDialog1")).FileName = Path.Combine(dir, "bad.txt");
                // Opening a file that is not a label shows an error and keeps the label already
                // loaded.
                Assert.Contains("错误", Modal(() => Call(form, "打开标签ToolStripMenuItem_Click", form, EventArgs.Empty), f => f.AcceptButton.PerformClick()));
                Assert.Equal(1, ((LabelDesign)Get(form, "currentLabel")).Elements.Count);
                File.Copy(Path.Combine(dir, "after.txt"), Path.Combine(dir, "other.txt"), true);
                ((FileDialog)Get(form, "openFileDialog1")).FileName = Path.Combine(dir, "other.txt");
                Modal(() => Call(form, "打开标签ToolStripMenuItem_Click", form, EventArgs.Empty), f => f.AcceptButton.PerformClick());
                Drop(form, "单位");
                Modal(() => Call(form, "保存标签ToolStripMenuItem_Click", form, EventArgs.Empty));
                // Saving after opening other.txt writes only that file: after.txt keeps one
                // element and other.txt gets two.
                Assert.Single(((LabelDesign)Call(form, "LoadLabelFromJson", Path.Combine(dir, "after.txt"))).Elements);
                Assert.Equal(2, ((LabelDesign)Call(form, "LoadLabelFromJson", Path.Combine(dir, "other.txt"))).Elements.Count);
                Modal(() => Call(form, "取消ToolStripMenuItem_Click", form, EventArgs.Empty));
                // With no label open, Escape closes and disposes the designer.
                Call(form, "LabelDesignForm_KeyDown", form, new KeyEventArgs(Keys.Escape));
                Assert.True(form.IsDisposed);
            }
            File.Delete(Path.Combine(dir, "after.txt"));
            File.Delete(Path.Combine(dir, "bad.txt"));
            File.Delete(Path.Combine(dir, "other.txt"));
        }

        [Fact]
        public void LabelDesignForm_SelectsMovesResizesWithMouseAndUsesQuickBar()
        {
            Start("ycsy");
            using (var form = NewLabel())
            {
                Drop(form, "商品名称");
                var label = (LabelDesign)Get(form, "currentLabel");
                var element = label.Elements[0];
                element.X = 10;
                element.Y = 10;
                Set(form, "selectedElement", null);
                float ppx = (float)Get(form, "pixelsPerMmX"), ppy = (float)Get(form, "pixelsPerMmY");
                // Turns a point in millimetres on the label into panel pixels. The label's pixel
                // origin is rounded and the millimetre offset truncated.
                Func<float, float, Point> at = (x, y) => new Point((int)Math.Round(label.X) + (int)(x * ppx), (int)Math.Round(label.Y) + (int)(y * ppy));
                Action<string, Point> mouse = (handler, p) => Call(form, handler, form, new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
                // A press at 11, 11 mm falls inside the element placed at 10, 10, so it becomes
                // the selected element.
                mouse("designAreaPanel_MouseDown", at(11, 11));
                Assert.Same(element, Get(form, "selectedElement"));
                mouse("designAreaPanel_MouseMove", at(16, 11));
                mouse("designAreaPanel_MouseUp", at(16, 11));
                // Dragging 5 mm to the right moves X from 10 to about 15. The range allows for
                // pixel rounding.
                Assert.InRange(element.X, 14.5f, 15.5f);
                float width = element.Width;
                // A press on the bottom-right corner starts a resize. Moving 5 mm right widens the
                // element by about 5 mm.
                mouse("designAreaPanel_MouseDown", at(element.X + element.Width, element.Y + element.Height));
                mouse("designAreaPanel_MouseMove", at(element.X + element.Width + 5, element.Y + element.Height));
                mouse("designAreaPanel_MouseUp", at(element.X + element.Width + 5, element.Y + element.Height));
                Assert.InRange(element.Width, width + 4, width + 6);
                float size = element.FontSize;
                // The quick bar raises the font by 1, aligns right and rotates by 90 degrees.
                Call(form, "btnIncreaseFont_Click", form, EventArgs.Empty);
                Call(form, "btnAlignRight_Click", form, EventArgs.Empty);
                Call(form, "btnRotateRight_Click", form, EventArgs.Empty);
                Assert.Equal(size + 1, element.FontSize);
                Assert.Equal(StringAlignment.Far, element.TextAlign);
                Assert.Equal(90, element.Rotation);
            }
        }
    }
}
