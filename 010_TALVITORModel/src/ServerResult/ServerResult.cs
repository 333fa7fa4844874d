/*
 * Defines the XML reply shapes for server calls: a generic envelope with a numeric code, a typed
 * value and a message; a subclass that adds a row list nested as ReturnList/Data/Row; and models
 * for order items, payments and menu rows. Every envelope class maps to the same ServerResult root
 * element, whichever subclass is used. Success is worked out from the code and is not stored on
 * its own. The list subclass keeps all rows in a single Data group, which its constructor builds
 * in advance.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Data;
using System.Xml;
using TALVITOR.CommonTool;
using Newtonsoft.Json;

/** 
 * 服务器返回值模型文件
 */

namespace TALVITOR.Model.ServerResult
{
    #region 服务器返回值基类，支持T类和T[]或List<T>类型返回值
    /** 
     * 服务器返回值基类，支持T类和T[]或List<T>类型返回值*/
    [XmlRoot("ServerResult", Namespace = "", IsNullable = false)]
    public class ServerResult<T>
    {
        /// <summary>
        /// A new result counts as success, since code 0 is the value IsSuccess tests for.
        /// </summary>
        public ServerResult()
        {
            // Zero is the success code. IsSuccess reads ReturnCode == 0, and setting IsSuccess to
            // false stores -1, so any nonzero code reads as failure, not only -1.
            ReturnCode = 0;
            // default(T) is null for reference types such as string or List<T>, and XmlSerializer
            // writes no ReturnValue element for a null value.
            ReturnValue = default(T);
            // Empty rather than null, so a ReturnMsg element is still written when no message is
            // set.
            ReturnMsg = string.Empty;
        }

        /// <summary>
        /// 服务器返回值
        /// </summary>
        [XmlElement("ReturnCode")]
        public int ReturnCode { get; set; }
        /// <summary>
        /// 服务器返回值
        /// </summary>
        [XmlElement("ReturnValue")]
        public T ReturnValue { get; set; }
        /// <summary>
        /// 服务器返回消息
        /// </summary>
        [XmlElement("ReturnMsg")]
        public string ReturnMsg { get; set; }
        /// <summary>
        /// 服务器返回值是否成功
        /// </summary>      
        [XmlIgnore]
        public bool IsSuccess { get { return ReturnCode == 0; } set { ReturnCode = value ? 0 : -1; } }
    }
    #endregion

    #region 服务器返回值基类，支持T类和T[]或List<T>类型返回值
    /** 
     * 服务器返回值基类，返回Xml格式的List<DataRow>
     */
    [XmlRoot("ServerResult", Namespace = "", IsNullable = false)]
    public class ServerResultWithReturnList<T,DataT>: ServerResult<T>
    {
        /// <summary>
        /// Builds the nesting ReturnList, then one Data entry, then an empty Row list, up front, so
        /// AddRowData and GetRowList can index DataRows[0] without null checks. Replacing
        /// ReturnList or emptying DataRows later would make both methods throw.
        /// </summary>
        public ServerResultWithReturnList()
        {
            ReturnList = new ServerResultReturnList();
            ReturnList.DataRows = new List<ServerResultReturnListDataRow>();
            // Exactly one Data group is created, and every row added through this class goes into
            // it.
            ReturnList.DataRows.Add(new ServerResultReturnListDataRow());
            ReturnList.DataRows[0].Row = new List<DataT>(); 
        }

        /// <summary>
        /// 服务器返回值
        /// </summary>
        [XmlElement("ReturnList")]
        public ServerResultReturnList ReturnList { get; set; }

        /// <summary>
        /// Appends to the single group. For example, after three calls the XML holds one
        /// &lt;Data&gt; with three &lt;Row&gt; elements.
        /// </summary>
        public void AddRowData(DataT row)
        { 
            ReturnList.DataRows[0].Row.Add(row);
        }

        /// <summary>
        /// Returns the live list, not a copy, so changes the caller makes to it change what gets
        /// serialized.
        /// </summary>
        public List<DataT> GetRowList()
        {
            return ReturnList.DataRows[0].Row;
        }

        /// <summary>
        /// XmlElement on a list property writes no wrapper element, so each DataRows item appears
        /// as a repeated &lt;Data&gt; child directly inside &lt;ReturnList&gt;.
        /// </summary>
        public class ServerResultReturnList
        {
            [XmlElement("Data")]
            public List<ServerResultReturnListDataRow> DataRows { get; set; }
        }

        public class ServerResultReturnListDataRow
        {
            /// <summary>
            /// In the same way, each DataT item becomes a &lt;Row&gt; element inside its
            /// &lt;Data&gt;, and the serialization attributes on DataT supply the row content.
            /// </summary>
            [XmlElement("Row")]
            public List<DataT> Row { get; set; }
        } 
    }

    #endregion

    #region 服务器返回值模型（对应WSSOrderInq接口）

    /// <summary>
    /// 菜单单品列表集合
    /// </summary>
    [XmlRoot("OrderDetail", Namespace = "", IsNullable = false)]
    public class ClientOrderDetail
    {
        /// <summary>
        /// 单品
        /// </summary>
        [XmlElement("Data")]
        public List<ClientOrderDetailData> DataList { get; set; }
    }

    /// <summary>
    /// 菜单单品数据
    /// </summary>
    [XmlRoot("Data", Namespace = "", IsNullable = false)]
    public class ClientOrderDetailData
    {
        /// <summary>
        /// Sets all sixteen attributes to empty strings. XmlSerializer omits an attribute whose
        /// string is null, so a serialized item always carries every attribute. Attributes missing
        /// from incoming XML keep these empty values instead of being null.
        /// </summary>
        public ClientOrderDetailData()
        {
            ItemSeq = string.Empty;
            FoodNo = string.Empty;
            FoodName = string.Empty;
            FoodType = string.Empty;
            ItemSize = string.Empty;
            // Quantity and price are held as text, so no number format is checked when the XML is
            // read.
            SaleQty = string.Empty;
            SalePrice = string.Empty;
            SuitNo = string.Empty;
            OrgFoodNo = string.Empty;
            SuitIndex = string.Empty;
            TasteDef = string.Empty;
            TasteManual = string.Empty;
            PrintState = string.Empty;
            TempFoodFlag = string.Empty;
            CurrpriceFlag = string.Empty;
            SkuNo = string.Empty;
        }

        /// <summary>
        /// Every field here maps to an XML attribute on the &lt;Data&gt; element, not to a child
        /// element.
        /// </summary>
        [XmlAttribute("ItemSeq")]
        public string ItemSeq { get; set; }
        /// <summary>
        /// XML names are case-sensitive. This attribute and foodName start with a lowercase letter
        /// while the others start uppercase, so renaming them to match would stop existing XML with
        /// these names from binding.
        /// </summary>
        [XmlAttribute("foodNo")]
        public string FoodNo { get; set; }
        [XmlAttribute("foodName")]
        public string FoodName { get; set; }
        [XmlAttribute("FoodType")]
        public string FoodType { get; set; }
        [XmlAttribute("ItemSize")]
        public string ItemSize { get; set; }
        [XmlAttribute("SaleQty")]
        public string SaleQty { get; set; }
        [XmlAttribute("SalePrice")]
        public string SalePrice { get; set; }
        [XmlAttribute("SuitNo")]
        public string SuitNo { get; set; }
        [XmlAttribute("OrgFoodNo")]
        public string OrgFoodNo { get; set; }
        [XmlAttribute("SuitIndex")]
        public string SuitIndex { get; set; }
        [XmlAttribute("TasteDef")]
        public string TasteDef { get; set; }
        [XmlAttribute("TasteManual")]
        public string TasteManual { get; set; }
        [XmlAttribute("PrintState")]
        public string PrintState { get; set; }
        [XmlAttribute("TempFoodFlag")]
        public string TempFoodFlag { get; set; }
        [XmlAttribute("CurrpriceFlag")]
        public string CurrpriceFlag { get; set; }
        [XmlAttribute("SkuNo")]
        public string SkuNo { get; set; } 
    }

    /// <summary>
    /// 支付记录
    /// </summary>
    [XmlRoot("OrderPay", Namespace = "", IsNullable = false)]
    public class OrderPay
    {
        /// <summary>
        /// 支付方式编号
        /// </summary>
        [XmlAttribute("PayNo")]
        public string PayNo { get; set; }
        /// <summary>
        /// 支付金额
        /// </summary>
        [XmlAttribute("PayAmt")]
        public string PayAmt { get; set; }
        /// <summary>
        /// 支付卡号
        /// </summary>
        [XmlAttribute("PayCardNo")]
        public string PayCardNo { get; set; }
        /// <summary>
        /// 支付备注
        /// </summary>
        [XmlAttribute("PayReamrk")]
        public string PayReamrk { get; set; }
        /// <summary>
        /// 支付流水号
        /// </summary>
        [XmlAttribute("OutFlowNo")]
        public string OutFlowNo { get; set; }
    }

    /// <summary>
    /// 订单明细信息
    /// </summary>
    [XmlRoot("ServerResult", Namespace = "", IsNullable = false)]
    public class ServerResultOrderDetail : ServerResult<string>
    {
        /// <summary>
        /// 菜单单品列表集合
        /// </summary>
        [XmlElement("OrderDetail")]
        public ClientOrderDetail ClientOrderDetail { get; set; }
        /// <summary>
        /// 支付记录
        /// </summary>
        [XmlArray("OrderPay")]
        [XmlArrayItem("Data")]
        public List<OrderPay> OrderPay { get; set; }
        /// <summary>
        /// 就餐客户姓名
        /// </summary>
        [XmlElement("CustName")]
        public string CustName { get; set; }
        /// <summary>
        /// 就餐客户地址
        /// </summary>
        [XmlElement("CustAddr")]
        public string CustAddr { get; set; }
        /// <summary>
        /// 就餐客户备注
        /// </summary>
        [XmlElement("CustRemark")]
        public string CustRemark { get; set; }
        /// <summary>
        /// 就餐客户电话
        /// </summary>
        [XmlElement("CustTel")]
        public string CustTel { get; set; }
        /// <summary>
        /// 配送费用
        /// </summary>
        [XmlElement("ShippingFee")]
        public string ShippingFee { get; set; }
        /// <summary>
        /// 餐盒价格
        /// </summary>
        [XmlElement("BoxPrice")]
        public string BoxPrice { get; set; }
        /// <summary>
        /// 餐盒数量
        /// </summary>
        [XmlElement("BoxNum")]
        public string BoxNum { get; set; }
        /// <summary>
        /// 最终收入
        /// </summary>
        [XmlElement("Income")]
        public string Income { get; set; }
        /// <summary>
        /// 配送时间
        /// </summary>
        [XmlElement("DeliveryTime")]
        public string DeliveryTime { get; set; }
        /// <summary>
        /// 美团账单状态
        /// </summary>
        [XmlElement("MtBillStatus")]
        public string MtBillStatus { get; set; }
         /// <summary>
        /// 饿了吗账单状态
        /// </summary>
        [XmlElement("EleBillStatus")]
        public string EleBillStatus { get; set; }
        /// <summary>
        /// 微信公众平台下单用户openid
        /// </summary>
        [XmlElement("OpenId")]
        public string OpenId { get; set; }
          /// <summary>
        /// 发票类型
        /// </summary>
        [XmlElement("InvoiceType")]
        public string InvoiceType { get; set; }
          /// <summary>
        /// 发票抬头
        /// </summary>
        [XmlElement("InvoiceTitle")]
        public string InvoiceTitle { get; set; }
          /// <summary>
        /// 纳税人识别号
        /// </summary>
        [XmlElement("TaxpayerId")]
        public string TaxpayerId { get; set; }
    }
    #endregion

    #region 服务器返回值模型（对应WSSCommFQuery接口QueryType=WxMpMenuList）
    /// <summary>
    /// WSSCommFQuery接口QueryType=WxMpMenuList
    /// 微信公众平台菜单功能返回行
    /// </summary>
    [XmlRoot("Row", Namespace = "", IsNullable = false)]
    public class ServerResultReturnListWxMpMenu
    {
        /// <summary>
        /// 微信公众号APPID
        /// </summary>
        [XmlAttribute("wxAppId")]
        public string WxAppId { get; set; }
        /// <summary>
        /// 菜单编号
        /// </summary>
        [XmlAttribute("mnId")]
        public string MnId { get; set; }
        /// <summary>
        /// 菜单父编号
        /// </summary>
        [XmlAttribute("mnPrtId")]
        public string MnPrtId { get; set; }
        /// <summary>
        /// 菜单类型
        /// </summary>
        [XmlAttribute("mnType")]
        public string MnType { get; set; }
        /// <summary>
        /// 菜单名称
        /// </summary>
        [XmlAttribute("mnName")]
        public string MnName { get; set; }
        /// <summary>
        /// 菜单Key
        /// </summary>
        [XmlAttribute("mnKey")]
        public string MnKey { get; set; }
        /// <summary>
        /// 菜单Url
        /// </summary>
        [XmlAttribute("mnUrl")]
        public string MnUrl { get; set; }
        /// <summary>
        /// 菜单文字
        /// </summary>
        [XmlAttribute("mnText")]
        public string MnText { get; set; }
        /// <summary>
        /// 菜单排序
        /// </summary>
        [XmlAttribute("mnIndex")]
        public string MnIndex { get; set; }
        /// <summary>
        /// 菜单是否启动
        /// </summary>
        [XmlAttribute("mnState")]
        public string MnState { get; set; }
    }

    #endregion
}
