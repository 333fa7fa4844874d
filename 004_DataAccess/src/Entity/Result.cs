/*
 * Result carries a status flag, a message and a payload. ResultDetail sorts items into added,
 * updated, failed and ignored lists, which the constructor creates empty so items can be added
 * without null checks.
 */
using System.Collections.Generic;

namespace DataAccess.Entity
{
    public class Result
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
    }

    public class ResultDetail
    {
        public List<object> AddItems { get; set; }
        public List<object> UpdateItems { get; set; }
        public List<object> FailItems { get; set; }
        public List<object> IgnoreItems { get; set; }


        public ResultDetail()
        {
            AddItems = new List<object>();
            UpdateItems = new List<object>();
            FailItems = new List<object>();
            IgnoreItems = new List<object>();
        }
    }
}
