/*
 * Holds the input for adding a food item, with plain non-nullable prices and quantities.
 */
namespace MELMEMEX.Model
{
    public class FoodAddModel
    {
        /// <summary>
        /// Every string starts empty and every number starts at zero, so a caller that sets only
        /// foodno and foodname still sends zero prices and stock, not nulls.
        /// </summary>
        public FoodAddModel()
        {
            TAccount = 0;
            WarehouseID = string.Empty;
            foodno = string.Empty;
            foodname = string.Empty;
            catno = string.Empty;
            salePrice1 = 0;
            unitno = string.Empty;
            costPrice = 0;
            MemberPrice = 0;
            stockQty = 0;
            CanSellDay = 0;
            productArea = string.Empty;
            Remark = string.Empty;
            CreateMan = string.Empty;
            discFlag = string.Empty;
            changepxFlag = string.Empty;
            spellName = string.Empty;
        }
        public int TAccount { get; set; }
        public string WarehouseID { get; set; }
        public string foodno { get; set; }
        public string foodname { get; set; }
        public string spellName { get; set; }
        public string catno { get; set; }
        public decimal salePrice1 { get; set; }
        public string unitno { get; set; }
        public decimal costPrice { get; set; }
        public decimal MemberPrice { get; set; }
        public decimal stockQty { get; set; }
        /// <summary>
        /// Here this is an int, while FoodInfoModel stores CanSellDay as a nullable decimal, so
        /// moving a value between the two needs a conversion.
        /// </summary>
        public int CanSellDay { get; set; }
        public string productArea { get; set; }
        public string Remark { get; set; }
        public string CreateMan { get; set; }
        public string discFlag { get; set; }//是否参与折扣
        public string changepxFlag { get; set; }//是否可改价
    }
}
