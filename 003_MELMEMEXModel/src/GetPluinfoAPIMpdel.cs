using System.Collections.Generic;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 获取VIS--PluInfo实体
    /// </summary>
    public class GetPluinfoAPIMpdel
    {
        /// <summary>
        /// AccessCode and BizCode are ints here, while ApiResultModel2 holds them as strings.
        /// </summary>
        public GetPluinfoAPIMpdel()
        {
            AccessCode = 0;
            BizCode = 0;
            Message = string.Empty;
            // Data starts as an empty list so callers can enumerate it even when nothing came
            // back.
            Data = new List<PluInfoModel>();
            IsDefaultBizSuccess = false;
        }


        /// <summary>
        /// 通用服务返回标识：0:返回失败  1：返回成功
        /// </summary>
        public int AccessCode
        {
            get;
            set;
        }

        /// <summary>
        /// 省oms返回信息
        /// </summary>
        public int BizCode { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 返回Pluinfo商品
        /// </summary>
        public List<PluInfoModel> Data { get; set; }

        /// <summary>
        /// 是否成功返回
        /// </summary>
        public bool IsDefaultBizSuccess { get; set; }
    }

    /// <summary>
    /// PluInfoModel商品模型
    /// </summary>
    public class PluInfoModel
    {

        /// <summary>
        /// All strings start empty and both prices start at zero, so a partly filled product never
        /// carries nulls.
        /// </summary>
        public PluInfoModel()
        {
            TId = 0;
            PluNo = string.Empty;
            PluName = string.Empty;
            PluSubName = string.Empty;
            SpellName = string.Empty;
            ItemSize = string.Empty;
            UnitName = string.Empty;
            PluArea = string.Empty;
            PluGrade = string.Empty;
            CostPrice = 0;
            SalePrice = 0;
        }

        public int TId { get; set; }
        /// <summary>
        /// 商品编号
        /// </summary>
        public string PluNo { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string PluName { get; set; }
        /// <summary>
        /// 别名
        /// </summary>
        public string PluSubName { get; set; }
        /// <summary>
        /// 助记符
        /// </summary>
        public string SpellName { get; set; }
        /// <summary>
        /// 规格
        /// </summary>
        public string ItemSize { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { get; set; }
        /// <summary>
        /// 产地
        /// </summary>
        public string PluArea { get; set; }
        /// <summary>
        /// 等级
        /// </summary>
        public string PluGrade { get; set; }
        /// <summary>
        /// 成本价
        /// </summary>
        public decimal CostPrice { get; set; }
        /// <summary>
        /// 售价
        /// </summary>
        public decimal SalePrice { get; set; }

    }
}
