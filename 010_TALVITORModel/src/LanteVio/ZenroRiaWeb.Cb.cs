using System;

namespace TALVITOR.Model.LanteVio
{
    /// <summary>
    /// 每个门店的优惠券编号 店+ _Coupon_Barcode
    /// </summary>
    public class CouponBarcode
    {
        public int TAccount { get; set; }
        /// <summary>
        /// 优惠券条形码
        /// </summary>
        public string CpBarcode { get; set; }

        /// <summary>
        /// 优惠券活动编号
        /// </summary>
        public int PromNo { get; set; }

        /// <summary>
        /// 优惠券编号
        /// </summary>
        public int CpNo { get; set; }

        public string WxOpenId { get; set; }

        /// <summary>
        /// 本优惠券是通过分享哪个人得到的
        /// </summary>
        public string WxOpenIdUp { get; set; }

    }

    /// <summary>
    /// 点赞实体类
    /// </summary>
    public class ExClientInfo
    {
        public Int32 TId { get; set; }

        /// <summary>
        /// 客户端唯一码
        /// </summary>
        public String UniqueNo { get; set; }

        /// <summary>
        /// 门店号
        /// </summary>
        public String DogNo { get; set; }

        /// <summary>
        /// 门店名字
        /// </summary>
        public String StoreName { get; set; }

        /// <summary>
        /// 门店地址经度
        /// </summary>
        public String StoreLongitude { get; set; }

        /// <summary>
        /// 门店地址纬度
        /// </summary>
        public String StoreLatitude { get; set; }

        /// <summary>
        /// 服务器版本
        /// </summary>
        public String SvrVersion { get; set; }

        /// <summary>
        /// 客户端版本
        /// </summary>
        public String ClientVersion { get; set; }

        /// <summary>
        /// 客户端类型
        /// </summary>
        public Int32 ClientType { get; set; }

        public Int32 Status { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

    }

    /// <summary>
    /// 点必外卖投诉建议顾客信息
    /// </summary>
    public class ExCustomerInfo
    {
        public Int32 TId { get; set; }

        /// <summary>
        /// 顾客电话
        /// </summary>
        public String Phone { get; set; }

        /// <summary>
        /// 顾客名
        /// </summary>
        public String Name { get; set; }

        /// <summary>
        /// 顾客地址
        /// </summary>
        public String Address { get; set; }

        /// <summary>
        /// 门店名字
        /// </summary>
        public String StoreName { get; set; }

        /// <summary>
        /// 门店地址
        /// </summary>
        public String StoreAddress { get; set; }

        /// <summary>
        /// 门店号
        /// </summary>
        public String DogNo { get; set; }

        /// <summary>
        /// 问题类型
        /// //1	工作人员反馈
        //2	环境卫生问题
        //3	送餐服务态度
        //4	配送延误
        //5	菜品质量问题
        //6	菜品分量不足
        //7	菜品口味太差
        //8	菜品太辣
        //9	菜里有异物
        //10	配送错餐
        //11	菜品价格不符
        //99	其他原因
        /// </summary>
        public Int32 Type { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// 投诉建议实体类
    /// </summary>
    public class Feedback
    {
        public Int32 TId { get; set; }

        /// <summary>
        /// 联系方式
        /// </summary>
        public String UserContact { get; set; }

        /// <summary>
        /// 图片地址，多个图片用#分隔
        /// </summary>
        public String PicUrl { get; set; }

        /// <summary>
        /// 内容
        /// </summary>
        public String Content { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public String Remark { get; set; }

        /// <summary>
        /// 反馈来源id
        /// </summary>
        public Int32 Source { get; set; }

        /// <summary>
        /// 处理状态 1:标记已阅读 0:未处理
        /// </summary>
        public Int32 Status { get; set; }

        /// <summary>
        /// 反馈设备标志
        /// </summary>
        public String DeviceIdentity { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; }

    }

    public class McPlatOrderFlow
    {
        public int TId { get; set; }

        public decimal TotalAmount { get; set; }

        public decimal PayAmount { get; set; }

        public decimal DiscountAmount { get; set; }

        public decimal CostScore { get; set; }

        public decimal AddScore { get; set; }

        public string FlowNo { get; set; }

        public string WxOpenId { get; set; }

        public string UserName { get; set; }

        public string PostalCode { get; set; }

        public string UserPhone { get; set; }

        public string UserProvince { get; set; }

        public string UserCity { get; set; }

        public string OrderMemo { get; set; }

        public string Remark { get; set; }

        public string SendAddress { get; set; }

        /// <summary>
        /// Nullable, so null means no send date has been recorded yet.
        /// </summary>
        public DateTime? SendDate { get; set; }


        public int Step { get; set; }

        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Step 0 to 3 map to saved, ordered, awaiting shipment and shipped. Any other Step gives
        /// an empty string rather than an error.
        /// </summary>
        public string StepDesc
        {
            get
            {
                if (this.Step == 0)
                {
                    return "已保存";
                }
                else if (this.Step == 1)
                {
                    return "已下单";
                }
                else if (this.Step == 2)
                {
                    return "等待发货";
                }
                else if (this.Step == 3)
                {
                    return "已发货";
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// 积分换商品实体类
    /// </summary>
    public class McPlatOrderProducts
    {
        public int TId { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public string PNo { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string PName { get; set; }

        /// <summary>
        /// 商品图片
        /// </summary>
        public string PSPic { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public int PType { get; set; }

        /// <summary>
        /// 商品日常兑换价格
        /// </summary>
        public decimal PPrice { get; set; }

        /// <summary>
        /// 兑奖数
        /// </summary>
        public decimal PQty { get; set; }

        /// <summary>
        /// 兑换用:  兑奖积分价格 （将积分价格转为单位积分与会员积分一致）
        /// </summary>
        public decimal ScorePrice { get; set; }

        /// <summary>
        /// 兑换用： 兑换积分需要的金额
        /// </summary>
        public decimal RmbPrice { get; set; }

        public string FlowNo { get; set; }


        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// 微信扫码绑定门店实体类 
    /// </summary>
    public class McPlatQrcode
    {
        public int TId { get; set; }

        public int TAccount { get; set; }

        public string WarehouseId { get; set; }

        public string Cert { get; set; }

        public string BindCert { get; set; }

        public string BindCode { get; set; }

        public string WxUrl { get; set; }

        /// <summary>
        /// 1创建，2已绑定
        /// </summary>
        public int Status { get; set; }

        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// 积分流水实体类
    /// </summary>
    public class McScoreFlow
    {
        public int TId { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public string PNo { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string PName { get; set; }

        /// <summary>
        /// 商品图片
        /// </summary>
        public string PSPic { get; set; }

        /// <summary>
        /// 商品类型
        /// </summary>
        public int PType { get; set; }

        /// <summary>
        /// 兑换的商品数
        /// </summary>
        public int ExchangeQty { get; set; }

        /// <summary>
        /// 该商品的兑换价格
        /// </summary>
        public decimal PPrice { get; set; }

        /// <summary>
        /// 积分迁挪 兑奖时 为正数 （消费积分）
        /// </summary>
        public decimal ChangeScore { get; set; }

        /// <summary>
        /// 兑奖后剩余积分
        /// </summary>
        public decimal ScoreBalance { get; set; }

        /// <summary>
        /// 兑换积分时 兑换的 金额
        /// </summary>
        public decimal ExchangePrice { get; set; }

        /// <summary>
        /// 兑换时间
        /// </summary>
        public DateTime? ExchangeDate { get; set; }

        public string Remark { get; set; }
        /// <summary>
        /// 核销的码
        /// </summary>
        public string CheckBarcode { get; set; }

        /// <summary>
        /// 唯一流水号
        /// </summary>
        public string FlowNo { get; set; }
        public string WxOpenId { get; set; }

        public string UserName { get; set; }

        public DateTime CreateTime { get; set; }
    }
}
