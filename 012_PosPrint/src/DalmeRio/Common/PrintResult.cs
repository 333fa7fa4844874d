/*
 * Holds an outcome as a success flag plus an error message string.
 */
using System.Drawing.Printing;
using System.Security.Cryptography;

namespace DalmeRio.Common
{
    public class PrintResult
    {
        public  bool Success { get; set; }
        public string ErrorMessage { get; set; }
    }
}
