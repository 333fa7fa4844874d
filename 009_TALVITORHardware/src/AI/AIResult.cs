/*
 * Holds the JSON reply of the native scale library, which AIScaleAPI deserializes with Json.NET;
 * fields the reply omits stay null or zero.
 */
using System.Collections.Generic;

namespace TALVITOR.Hardware.AI
{
    public class AIResult
    {
        public string code { get; set; }
        public string msg { get; set; }
        public List<ResultItem> result { get; set; }
        public List<string> Data { get; set; }
        public string version { get; set; }
        public double progress { get; set; }

        public class ResultItem
        {
            public string label { get; set; }
            /// <summary>
            /// Parsed as decimal, so a value such as 99.88 keeps its exact digits.
            /// </summary>
            public decimal similarity { get; set; }
            public int imgId { get; set; }
            public string imgPath { get; set; }
        }
    }
}
