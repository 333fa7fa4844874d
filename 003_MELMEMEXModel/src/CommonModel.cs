/*
 * Base class for tables that share local-id, account and audit columns. It gives each date a fixed
 * non-null value on construction.
 */
using System;

namespace MELMEMEX.Model
{
    public class CommonModel
    {
        /// <summary>
        /// The dates start at 1900-01-01 and not null, so a new object always has a date; a reader
        /// that tests HasValue will see true even when no real date was set.
        /// </summary>
        public CommonModel()
        {
            TId_local = default(int?);
            TCreateTime = new DateTime(1900, 1, 1);
            TAccount = 0;
            ModifyMan = string.Empty;
            ModifyDate = new DateTime(1900, 1, 1);
            CreateMan = string.Empty;
            CreateDate = new DateTime(1900, 1, 1);

        }
        public int? TId_local { get; set; }
        public DateTime? TCreateTime { get; set; }

        public int? TAccount { get; set; }

        public string ModifyMan { get; set; }
        public DateTime? ModifyDate { get; set; }

        public string CreateMan { get; set; }
        public DateTime? CreateDate { get; set; }
    }
}
