using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// Current order line items in table pos_tranflow, one row per line (flowno plus itemseq). The
    /// key is not auto-incremented, so TId must be assigned before an insert.
    /// </summary>
    [TableName("pos_tranflow")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class PosTranFlowModel
    {
        /// <summary>
        /// 主键
        /// </summary>
        public int TId { get; set; }

        public int TAccount { get; set; }

        /// <summary>
        /// 机构
        /// </summary>
        public string WarehouseID { get; set; }

        /// <summary>
        /// 工作间
        /// </summary>
        public string foodWareID { get; set; }

        /// <summary>
        /// 流水单号
        /// </summary>
        public string flowno { get; set; }

        /// <summary>
        /// 行号
        /// </summary>
        public int itemseq { get; set; }

        /// <summary>
        /// 交班单号
        /// </summary>
        public string shiftFlowno { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public string pluno { get; set; }

        /// <summary>
        /// 本次执行原价
        /// </summary>
        public decimal unitPrice { get; set; }

        /// <summary>
        /// 本次执行价格
        /// </summary>
        public decimal salePrice { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal saleQty { get; set; }

        /// <summary>
        /// 优惠总金额
        /// </summary>
        public decimal DiscAmt { get; set; }

        /// <summary>
        /// The amounts before and after discount sit next to DiscAmt. Their relation to it is not
        /// enforced here; whatever writes the line must keep them consistent.
        /// </summary>
        public decimal beforeDiscAmt { get; set; }

        public decimal afterDiscAmt { get; set; }

        /// <summary>
        /// 是否立减（Y 是 N 否）
        /// </summary>
        public string isDirectDisc { get; set; }

        /// <summary>
        /// 打折状态码
        /// </summary>
        public string DiscStr { get; set; }

        /// <summary>
        /// 销售金额
        /// </summary>
        public decimal saleAmt { get; set; }

        /// <summary>
        /// 1 减法 2 加法 3 等于
        /// </summary>
        public string FoodType { get; set; }

        /// <summary>
        /// 做法
        /// </summary>
        public string sellWay { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string operId { get; set; }

        /// <summary>
        /// 服务员
        /// </summary>
        public string saleMan { get; set; }

        /// <summary>
        /// 操作日期
        /// </summary>
        public DateTime operDate { get; set; }

        /// <summary>
        /// 是否上传
        /// </summary>
        public string Uploadflag { get; set; }

        /// <summary>
        /// 营业日
        /// </summary>
        public string AccDate { get; set; }

        /// <summary>
        /// 开台时间
        /// </summary>
        public DateTime OpenDeskDate { get; set; }

        /// <summary>
        /// 台类型标志
        /// </summary>
        public string DeskProperty { get; set; }

        /// <summary>
        /// 大分类
        /// </summary>
        public string bcatno { get; set; }

        /// <summary>
        /// scatno keeps the same name and type in the current, history and server tables, so a copy
        /// between them can map it directly.
        /// </summary>
        public string scatno { get; set; }

        /// <summary>
        /// 原始价格
        /// </summary>
        public decimal orgUnitPrice { get; set; }

        /// <summary>
        /// 打折状态码（不转编码）
        /// </summary>
        public string DiscStrCn { get; set; }

        /// <summary>
        /// 退菜人
        /// </summary>
        public string TXMan { get; set; }

        /// <summary>
        /// 退菜数量
        /// </summary>
        public decimal? TXAmt { get; set; }

        /// <summary>
        /// 退菜原因
        /// </summary>
        public string TXAmtCn { get; set; }

        /// <summary>
        /// 加菜人
        /// </summary>
        public string DCMan { get; set; }

        /// <summary>
        /// 加菜数量
        /// </summary>
        public decimal? DCAmt { get; set; }

        /// <summary>
        /// 加菜原因
        /// </summary>
        public string DCAmtCn { get; set; }

        /// <summary>
        /// 落单分钟数
        /// </summary>
        public decimal FWAmt { get; set; }

        /// <summary>
        /// 上菜分钟数
        /// </summary>
        public string FWAmtCn { get; set; }

        /// <summary>
        /// 调汤小料（1_5_4&2_3_5含义：1第一个list 5份2第二个list3份）
        /// </summary>
        public string TCStr { get; set; }

        /// <summary>
        /// 进价
        /// </summary>
        public decimal StockPrice { get; set; }

        /// <summary>
        /// 特价会员优惠
        /// </summary>
        public decimal spMemberPrice { get; set; }

        /// <summary>
        /// 时间段
        /// </summary>
        public string TimeBand { get; set; }

        /// <summary>
        /// 扩展单号
        /// </summary>
        public string flownoExt { get; set; }

        /// <summary>
        /// 多单混搭时标识单台
        /// </summary>
        public string deskno { get; set; }

        /// <summary>
        /// 特价会员优惠金额品项立减后
        /// </summary>
        public decimal SpDiscAmt { get; set; }

        /// <summary>
        /// 权限标志
        /// </summary>
        public string AuthID { get; set; }

        /// <summary>
        /// 消费方式
        /// </summary>
        public string SpDiscType { get; set; }

        /// <summary>
        /// 进销比
        /// </summary>
        public decimal StockRate { get; set; }

        /// <summary>
        /// 销售总金额
        /// </summary>
        [ResultColumn]
        public decimal GrosalAmt { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        [ResultColumn]
        public decimal YHSaleAmt { get; set; }

        /// <summary>
        /// 品项规格
        /// </summary>
        public string itemsize { get; set; }

        /// <summary>
        /// 品项规格编码
        /// </summary>
        [ResultColumn]
        public string itemsizeno { get; set; }

        /// <summary>
        /// 品项查询描述
        /// </summary>
        [ResultColumn]
        public string foodname { get; set; }

        /// <summary>
        /// 参与打折类型
        /// </summary>
        [ResultColumn]
        public string discFlag { get; set; }

        /// <summary>
        /// 子分类
        /// </summary>
        [ResultColumn]
        public string catid { get; set; }

        /// <summary>
        /// 子分类中文名
        /// </summary>
        [ResultColumn]
        public string catName { get; set; }

        /// <summary>
        /// 父分类
        /// </summary>
        [ResultColumn]
        public string pcatid { get; set; }

        /// <summary>
        /// 打折标志
        /// </summary>
        [ResultColumn]
        public string DCFlag { get; set; }

        /// <summary>
        /// 称重允许时退标识
        /// </summary>
        [ResultColumn]
        public string TXFlag { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        [ResultColumn]
        public string unitName { get; set; }

        public decimal pluRtnQty { get; set; }

        /// <summary>
        /// rtnNum and the other ResultColumn fields exist only in query results and are skipped on
        /// save. itemsizeno and TXFlag exist only in this class, so they are lost when a line is
        /// copied to the history or server model.
        /// </summary>
        [ResultColumn]
        public decimal rtnNum { get; set; }

        /// <summary>
        /// Every field is defaulted except the ResultColumn fields. Strings start empty and dates
        /// start at 1900-01-01, so saved rows hold no null text.
        /// </summary>
        public PosTranFlowModel()
        {
            TId = 0;
            TAccount = 0;
            WarehouseID = string.Empty;
            foodWareID = string.Empty;
            flowno = string.Empty;
            itemseq = 0;
            shiftFlowno = string.Empty;
            pluno = string.Empty;
            unitPrice = 0;
            salePrice = 0;
            saleQty = 0;
            DiscAmt = 0;
            isDirectDisc = string.Empty;
            DiscStr = string.Empty;
            saleAmt = 0;
            FoodType = string.Empty;
            sellWay = string.Empty;
            operId = string.Empty;
            saleMan = string.Empty;
            operDate = new DateTime(1900, 1, 1);
            Uploadflag = string.Empty;
            AccDate = string.Empty;
            OpenDeskDate = new DateTime(1900, 1, 1);
            DeskProperty = string.Empty;
            bcatno = string.Empty;
            scatno = string.Empty;
            orgUnitPrice = 0;
            DiscStrCn = string.Empty;
            TXMan = string.Empty;
            // TXAmt is nullable here but not in the history and server models. A null read from
            // pos_tranflow must be turned into a value before it is copied into those models.
            TXAmt = 0;
            TXAmtCn = string.Empty;
            DCMan = string.Empty;
            DCAmt = 0;
            DCAmtCn = string.Empty;
            FWAmt = 0;
            FWAmtCn = string.Empty;
            TCStr = string.Empty;
            StockPrice = 0;
            spMemberPrice = 0;
            TimeBand = string.Empty;
            flownoExt = string.Empty;
            deskno = string.Empty;
            SpDiscAmt = 0;
            AuthID = string.Empty;
            SpDiscType = string.Empty;
            StockRate = 0;
            itemsize = string.Empty;
            pluRtnQty = 0;
            beforeDiscAmt = 0;
            afterDiscAmt = 0;
        }
    }







}
