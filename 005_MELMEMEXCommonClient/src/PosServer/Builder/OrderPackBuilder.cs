/*
 * Models a ClientCommand request packet. System.Xml.Serialization attributes map each property to
 * an XML element, and the dish and payment lists are written as repeated Data items. The
 * constructor fills in the protocol version and a gb2312 charset, and callers set the remaining
 * fields. Callers must call GenClientSign and store its result in ClientSign before ToCommandXml,
 * because the signature is itself a serialized element and is never filled in automatically. Only
 * Command, DevSerial, UserID and UserPass are hashed, so changing any of those four after signing
 * needs a new signature.
 */
using TALVITOR.CommonTool.Algorithms;
using TALVITOR.CommonTool.Extension;
using TALVITOR.CommonTool.Tool;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using MELMEMEX.Common.Client.PosServer.Entity;

namespace MELMEMEX.Common.Client.PosServer.Builder
{
    /// <summary>
    /// ClientCommand 平台客户端交易请求数据
    /// </summary>
    [XmlRoot("ClientCommand", Namespace = "", IsNullable = false)]
    public class OrderPackBuilder
    {
        public OrderPackBuilder()
        {
            // Protocol version written to the Ver element; callers can overwrite it after
            // construction.
            this.Version = "20150908";
            // The declared charset matches the GB2312 encoding that ToCommandXml uses by default.
            // Passing another encoding to ToCommandXml leaves this value unchanged, so the two can
            // disagree.
            this.CharSet = "gb2312";
        }

        /// <summary>
        /// 请求的版本号
        /// </summary>
        [XmlElement("Ver")]
        public string Version { get; set; }
        /// <summary>
        /// 数据包的编码格式
        /// </summary>
        [XmlElement("CharSet")]
        public string CharSet { get; set; }
        /// <summary>
        /// 请求端设备的序列号
        /// </summary>
        [XmlElement("DevSerial")]
        public string DevSerial { get; set; }
        /// <summary>
        /// 请求端设备
        /// </summary>
        [XmlElement("DevType")]
        public string DevType { get; set; }
        /// <summary>
        /// wxOpenId
        /// </summary>
        [XmlElement("wxOpenId")]
        public string WxOpenId { get; set; }
        /// <summary>
        /// FlowNo
        /// </summary>
        [XmlElement("FlowNo")]
        public string FlowNo { get; set; }
        /// <summary>
        /// 请求经销商的加密狗号
        /// </summary>
        [XmlElement("DogNo")]
        public string DogNo { get; set; }
         /// <summary>
        /// 请求经销商的加密狗验证码
        /// </summary>
        [XmlElement("DcAuthPass")]
        public string DcAuthPass { get; set; }
        /// <summary>
        /// 请求服务商的加密狗验证码
        /// </summary>
        [XmlElement("fwAuthPass")]
        public string FwAuthPass { get; set; }
        /// <summary>
        /// 操作员代码
        /// </summary>
        [XmlElement("UserID")]
        public string UserID { get; set; }
        /// <summary>
        /// 操作员密码
        /// </summary>
        [XmlElement("UserPass")]
        public string UserPass { get; set; }
        /// <summary>
        /// 仅作检查罐,不需要实际处理
        /// </summary>
        [XmlElement("CheckOnly")]
        public string CheckOnly { get; set; }
        /// <summary>
        /// 要生成的菜品分类方案
        /// </summary>
        [XmlElement("OrderPackStyle")]
        public string OrderPackStyle { get; set; }
        /// <summary>
        /// 收银点号
        /// </summary>
        [XmlElement("PosNo")]
        public string PosNo { get; set; }
        /// <summary>
        /// 收银员
        /// </summary>
        [XmlElement("CashierID")]
        public string CashierID { get; set; }
        /// <summary>
        /// 交易类型值
        /// </summary>
        [XmlElement("Command")]
        public string Command { get; set; }
        /// <summary>
        /// 台号
        /// </summary>
        [XmlElement("DeskNo")]
        public string DeskNo { get; set; }
        /// <summary>
        /// 服务员或服务号
        /// </summary>
        [XmlElement("WaiterMan")]
        public string WaiterMan { get; set; }
        /// <summary>
        /// 用餐客人数量(零销时可不提供)
        /// </summary>
        [XmlElement("CustCount")]
        public string CustCount { get; set; }
        /// <summary>
        /// 订单默认备注
        /// </summary>
        [XmlElement("OrdRemarkDef")] 
        public string OrdRemarkDef { get; set; }
        /// <summary>
        /// 订单手工备注
        /// </summary>
        [XmlElement("OrdRemarkManual")] 
        public string OrdRemarkManual { get; set; }
        /// <summary>
        /// UniqueFlowNo
        /// </summary>
        [XmlElement("UniqueFlowNo")]
        public string UniqueFlowNo { get; set; }
        /// <summary>
        /// 快速模式
        /// </summary>
        [XmlElement("QuickMode")]
        public string QuickMode { get; set; }
        /// <summary>
        /// 自动打印抹账单数据
        /// </summary>
        [XmlElement("AutoPrtBillReport")]
        public string AutoPrtBillReport { get; set; }
        /// <summary>
        /// 打印机驱动程序名
        /// </summary>
        [XmlElement("PrintDriverName")]
        public string PrintDriverName { get; set; }
        /// <summary>
        /// 平台客户端安全标记签名
        /// </summary>
        [XmlElement("ClientSign")]
        public string ClientSign { get; set; }
         /// <summary>
         /// These wx fields use lowercase element names that differ from the property names. The
         /// attribute value, not the property name, is what appears in the XML.
         /// </summary>
         [XmlElement("wxOrderType")]
        public string WxOrderType { get; set; }
         [XmlElement("wxCustName")]
        public string WxCustName { get; set; }
         [XmlElement("wxCustAddr")]
        public string WxCustAddr { get; set; }
         [XmlElement("wxCustRemark")]
        public string WxCustRemark { get; set; }
         [XmlElement("wxBookPersons")]
        public string WxBookPersons { get; set; }
         [XmlElement("wxBookTime")]
        public string WxBookTime { get; set; }
         [XmlElement("wxCustSex")]
        public string WxCustSex { get; set; }
         [XmlElement("wxCustTel")]
        public string WxCustTel { get; set; }
         [XmlElement("wxRoom")]
        public string WxRoom { get; set; }

        /// <summary>
        /// 请求的来源：WxWeb、CrossWeb、TouchPhoneWeb、TouchTabletWeb、WinFormApp
        /// </summary>
        [XmlElement("FromDev")]
        public string FromDev { get; set; }
        
        /// <summary>
        /// 菜品数据集
        /// </summary>
        [XmlArrayItem("Data")]
        public List<OrderPackDetail> OrderDetail { get; set; }
        
        /// <summary>
        /// 支付数据集
        /// </summary>
        [XmlArrayItem("Data")]
        public List<OrderPackPayInfo> OrderPay { get; set; }
        /// <summary>
        /// 创建客户端安全认证字符串
        /// </summary>
        public string GenClientSign()
        {
            // SortedDictionary orders keys with the default string comparer, giving Command,
            // DevSerial, UserID, UserPass whatever the insertion order, so the same inputs always
            // produce the same signed string.
            SortedDictionary<string, string> dict = new SortedDictionary<string, string>();
            dict.Add("Command", this.Command);
            dict.Add("DevSerial", this.DevSerial);
            dict.Add("UserID", this.UserID);
            dict.Add("UserPass", this.UserPass);

            // The key suffix is appended after lowercasing, so its case is kept. The returned hash
            // is not assigned to ClientSign here.
            return GenSignKey(dict, "&skey=YOUR_CLIENT_SIGN_KEY");
        }

        /// <summary>
        /// 转换为指令字符串
        /// </summary>
        /// <param name="encoding">编码类型</param>
        /// <returns>要发送给服务端的指令字符串</returns>
        public string ToCommandXml(Encoding encoding =null,Action<Exception> whenError=null)
        {
            // A null encoding falls back to GB2312, matching the CharSet default; whenError is
            // passed to XmlHelper unchanged.
            if(encoding==null)
                encoding = EncodingExt.GB2312;
            return XmlHelper.SerializeObject(this, encoding, whenError);
        }
        

        /// <summary>
        /// Joins the sorted pairs as key=value with '&amp;', lowercases the whole string, appends
        /// the key suffix and returns its MD5 hash. Example: Command=PayDesk, an empty DevSerial,
        /// UserID=0000 and UserPass=0000 give
        /// command=paydesk&amp;devserial=&amp;userid=0000&amp;userpass=0000, followed by the
        /// suffix, before hashing.
        /// </summary>
        private string GenSignKey(SortedDictionary<string, string> dict, string key)
        {
            string signkey = string.Empty;
            foreach (var p in dict)
            {
                // A null value concatenates as an empty string, so null and empty fields sign
                // identically.
                signkey = signkey + ((p.Key + "=") + p.Value + "&");
            }
            // TrimEnd removes every trailing '&', including any at the end of the last value, not
            // just the separator added by the loop.
            signkey = signkey.TrimEnd('&');
            // Lowercasing makes the signature ignore the case of both keys and values.
            signkey = signkey.ToLower();
            signkey = signkey + key;
            return MD5Helper.ComputeMD5Hash(signkey);
        }

    }
}
