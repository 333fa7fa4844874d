/*
 * Compares FoodPicDefModel rows, for example in LINQ Distinct or Except.
 */
using System.Collections;
using System.Collections.Generic;

namespace MELMEMEX.Model
{
    public class CompareFoodPicDefModel : IEqualityComparer<FoodPicDefModel>
    {

        #region IEqualityComparer<FoodPicDefModel> 成员

        /// <summary>
        /// Equal only when TId, ModifyDate and PicCrc all match, so a changed date or checksum on
        /// the same TId counts as a different record. Both arguments must be non-null, since their
        /// members are read directly.
        /// </summary>
        public bool Equals(FoodPicDefModel x, FoodPicDefModel y)
        {
            if (x.TId == y.TId && x.ModifyDate == y.ModifyDate && x.PicCrc==y.PicCrc)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Hashes on TId alone, which fits Equals because equal rows always share a TId. Rows with
        /// TId 5 but different PicCrc land in the same bucket, and Equals then separates them.
        /// </summary>
        public int GetHashCode(FoodPicDefModel p)
        {
            if (p == null) return 0;
            return p.TId.GetHashCode();
        }

        #endregion
    }
}
