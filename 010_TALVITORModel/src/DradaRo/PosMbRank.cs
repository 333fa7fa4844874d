/*
 * Plain settable record with no logic; GrowValue and GrowVlNext are independent integers, not
 * compared or validated here.
 */
namespace TALVITOR.Model.DradaRo
{
    public class PosMbRank
    {
        public int TId { get; set; }
        public int TAccount { get; set; }
        public string WarehouseId { get; set; }

        public int RankId { get; set; }
        public string RankName { get; set; }
        public int GrowValue { get; set; }
        public int GrowVlNext { get; set; }

        public string BindMbTypeId { get; set; }
        public string PrivilegeText { get; set; }
    }
}
