/*
 * Computes sample millimetre, inch and pixel conversions and writes them to
 * unit_conversion_test.log in the application base directory, replacing the previous log on each
 * run. RunAllTests opens one writer, hands it to each private Test method in turn, then prints a
 * one-line notice to the console. These methods only log computed values and never compare them
 * with expected numbers, so a wrong formula shows up only to someone reading the log.
 * TestPositionAccuracy is separate: it logs pass or fail from ValidatePositionAccuracy into its
 * own position_accuracy_test.log.
 */
using System;
using System.IO;

namespace DalmeRio.Common.Helpers
{
    public static class UnitConversionTests
    {
        /// <summary>
        /// 25.4 mm is the exact length of one inch, and the mm, inch and pixel conversions here
        /// divide or multiply by it.
        /// </summary>
        private const float MM_PER_INCH = 25.4f;

        public static void RunAllTests()
        {
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "unit_conversion_test.log");
            // The writer is flushed and closed when the using block ends, so the console notice
            // below prints only after the log is complete.
            using (StreamWriter writer = new StreamWriter(logPath))
            {
                writer.WriteLine("开始运行单位换算测试...");
                writer.WriteLine($"测试时间: {DateTime.Now}");
                
            // 测试毫米到英寸的转换
            TestMmToInchConversion(writer);

            // 测试英寸到毫米的转换
            TestInchToMmConversion(writer);

            // 测试毫米到像素的转换
            TestMmToPixelsConversion(writer);

            // 测试像素到毫米的转换
            TestPixelsToMmConversion(writer);

            // 测试纸张尺寸转换
            TestPaperSizeConversion(writer);

            // 测试边距转换
            TestMarginConversion(writer);

                writer.WriteLine("单位换算测试完成！");
            }
            
            // 在控制台输出简要信息
            Console.WriteLine("单位换算测试完成！测试结果已写入unit_conversion_test.log文件");
        }

        private static void TestMmToInchConversion(StreamWriter writer)
        {
            writer.WriteLine("\n测试毫米到英寸的转换：");
            
            float[] testCases = { 1, 10, 25.4f, 50, 100, 140, 200 }; // 毫米值
            
            foreach (var mm in testCases)
            {
                float mmValue = (float)mm;
                // For example 50 mm / 25.4 = 1.9685 inches, shown with four decimals.
                float inchValue = mmValue / MM_PER_INCH;
                writer.WriteLine($"{mmValue}mm = {inchValue:F4}英寸");
            }
        }

        private static void TestInchToMmConversion(StreamWriter writer)
        {
            writer.WriteLine("\n测试英寸到毫米的转换：");
            
            float[] testCases = { 0.1f, 0.5f, 1, 2, 3, 4, 5 }; // 英寸值
            
            foreach (var inch in testCases)
            {
                float inchValue = (float)inch;
                // For example 2 inches × 25.4 = 50.80 mm.
                float mmValue = inchValue * MM_PER_INCH;
                writer.WriteLine($"{inchValue}英寸 = {mmValue:F2}mm");
            }
        }

        private static void TestMmToPixelsConversion(StreamWriter writer)
        {
            writer.WriteLine("\n测试毫米到像素的转换：");
            
            float[] dpiValues = { 72, 96, 150, 300, 600 }; // 常用DPI值
            float[] mmValues = { 1, 10, 25.4f, 50, 100 }; // 测试用的毫米值
            
            foreach (var dpi in dpiValues)
            {
                float dpiValue = (float)dpi;
                writer.WriteLine($"\nDPI = {dpiValue}:");
                
                foreach (var mm in mmValues)
                {
                    float mmValue = (float)mm;
                    // Pixels are mm × dpi / 25.4: 25.4 mm at 300 DPI gives 300.00 px, and 10 mm at
                    // 96 DPI gives 37.80 px.
                    float pixelValue = mmValue * (dpiValue / MM_PER_INCH);
                    writer.WriteLine($"{mmValue}mm = {pixelValue:F2}像素");
                }
            }
        }

        private static void TestPixelsToMmConversion(StreamWriter writer)
        {
            writer.WriteLine("\n测试像素到毫米的转换：");
            
            float[] dpiValues = { 72, 96, 150, 300, 600 }; // 常用DPI值
            int[] pixelValues = { 1, 10, 30, 100, 200 }; // 测试用的像素值
            
            foreach (var dpi in dpiValues)
            {
                float dpiValue = (float)dpi;
                writer.WriteLine($"\nDPI = {dpiValue}:");
                
                foreach (var pixel in pixelValues)
                {
                    // This is the inverse of the pixel formula: 30 px at 72 DPI gives 30 × 25.4 /
                    // 72 = 10.58 mm.
                    float mmValue = pixel * (MM_PER_INCH / dpiValue);
                    writer.WriteLine($"{pixel}像素 = {mmValue:F2}mm");
                }
            }
        }

        private static void TestPaperSizeConversion(StreamWriter writer)
        {
            writer.WriteLine("\n测试纸张尺寸转换：");
            
            // 常见纸张尺寸（mm转换为1/100英寸）
            float[,] testCases = {
                { 90, 37 },    // 90mm x 37mm
                { 100, 60 },   // 100mm x 60mm
                { 140, 80 },   // 140mm x 80mm
                { 200, 150 }   // 200mm x 150mm
            };
            
            for (int i = 0; i < testCases.GetLength(0); i++)
            {
                float width = testCases[i, 0];
                float height = testCases[i, 1];
                // 0.03937008 is 1/25.4 rounded, multiplied here instead of dividing by
                // MM_PER_INCH.
                float inchPerMm = 0.03937008f;
                
                // Sizes come out in whole hundredths of an inch: 90 × 37 mm gives 354.33 → 354 and
                // 145.67 → 146. Math.Round rounds half to even by default, which matters only for
                // results ending exactly in .5.
                int widthInHundredth = (int)Math.Round(width * inchPerMm * 100);
                int heightInHundredth = (int)Math.Round(height * inchPerMm * 100);
                
                writer.WriteLine($"{width}mm x {height}mm = {widthInHundredth}/100英寸 x {heightInHundredth}/100英寸");
            }
        }

        private static void TestMarginConversion(StreamWriter writer)
        {
            writer.WriteLine("\n测试边距转换：");
            
            float[] testCases = { 0, 5, 10, 15, 20 }; // 测试用的边距值(mm)
            float inchPerMm = 0.03937008f;
            
            foreach (var margin in testCases)
            {
                float marginValue = (float)margin;
                // For example 5 mm → 19.69 → 20 and 15 mm → 59.06 → 59, while 0 mm stays 0.
                int marginInHundredth = (int)Math.Round(marginValue * inchPerMm * 100);
                writer.WriteLine($"{marginValue}mm = {marginInHundredth}/100英寸");
            }
        }

        /// <summary>
        /// Passes when the two values differ by at most 0.5 mm in either direction, and the bound
        /// is inclusive.
        /// </summary>
        public static bool ValidatePositionAccuracy(float actualMm, float expectedMm)
        {
            float difference = Math.Abs(actualMm - expectedMm);
            return difference <= 0.5f; // 允许0.5mm的误差
        }

        public static void TestPositionAccuracy()
        {
            string logPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "position_accuracy_test.log");
            using (StreamWriter writer = new StreamWriter(logPath))
            {
                writer.WriteLine("\n测试位置误差验证：");
                writer.WriteLine($"测试时间: {DateTime.Now}");
                
                // Each case compares 100 + error with 100. 0, 0.2 and 0.5 pass, because 100.5 is
                // exact in float and so the difference is exactly 0.5. 0.6 and 1.0 fail.
                float[] testCases = { 0, 0.2f, 0.5f, 0.6f, 1.0f }; // 测试误差值
                
                foreach (var error in testCases)
                {
                    float errorValue = (float)error;
                    bool isValid = ValidatePositionAccuracy(100 + errorValue, 100);
                    writer.WriteLine($"误差 {errorValue}mm: {(isValid ? "通过" : "失败")}");
                }
            }
            
            // 在控制台输出简要信息
            Console.WriteLine("位置误差验证测试完成！测试结果已写入position_accuracy_test.log文件");
        }
    }
}
