/*
 * Pairs the input of a label print, made of a printer name, a label file path and a PintFood list,
 * with its outcome, which is built through Ok or Fail.
 */
using System.Collections.Generic;

namespace DalmeRio.Common.Models
{
    public class LabelRequest
    {
        public string PrinterName { get; set; }
        
        public string LabelFilePath { get; set; }
        
        public List<PintFood> FoodList { get; set; }
    }

    public class PrintResult
    {
        public bool Success { get; set; }
        
        public string ErrorMessage { get; set; }
        
        public int PrintedCount { get; set; }

        public static PrintResult Ok(int count = 0) => new PrintResult 
        { 
            Success = true, 
            PrintedCount = count 
        };

        /// <summary>
        /// Fail leaves PrintedCount at 0, and Ok leaves ErrorMessage null.
        /// </summary>
        public static PrintResult Fail(string message) => new PrintResult 
        { 
            Success = false, 
            ErrorMessage = message
        };
    }
} 
