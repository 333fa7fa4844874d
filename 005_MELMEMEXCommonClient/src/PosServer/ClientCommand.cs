/*
 * Holds the fields of one request to the POS server as string properties and turns them into a
 * flat XML element named ClientCommand. ToCommandXml optionally writes an XML declaration, then
 * one child element per mapped property in a fixed order. It hands each element to
 * AppendIfNotNull, which skips null values, writes blank ones as empty elements and escapes the
 * rest; the two date fields pass through FormatDate first. A few elements get fallbacks or fixed
 * literals instead of the raw property. Nothing is cached, so each call reflects the properties as
 * they are at that moment.
 */
using TALVITOR.CommonTool.Extension;
using System;
using System.Linq;
using System.Security;
using System.Text;

namespace MELMEMEX.Common.Client.PosServer
{
    /// <summary>
    /// Every property is a plain string with no validation. Numbers, flags, amounts and dates
    /// travel as whatever text the caller sets. The only changes are the date reformatting and the
    /// fallbacks applied in ToCommandXml.
    /// </summary>
    public class ClientCommand
    {
        /// <summary>
        /// Fallback for the CharSet element when CharSet is null or blank; it is the same encoding
        /// name that XML_DECLARATION states.
        /// </summary>
        private const string DEFAULT_CHARSET = "gb2312";
        /// <summary>
        /// Emitted verbatim when outputXmlDeclaration is true. It names gb2312 whatever the CharSet
        /// property holds. ToCommandXml only builds a .NET string, so producing bytes in that
        /// encoding happens outside this method.
        /// </summary>
        private const string XML_DECLARATION = "<?xml version=\"1.0\" encoding=\"gb2312\"?>";
        private const string DesIV = "YOUR_DES_IV";
        private const string DesKey = "YOUR_DES_KEY";
        /// <summary>
        /// Fallback for the Ver element. As a public const, its value is compiled into any assembly
        /// that reads it, so changing it needs those assemblies rebuilt.
        /// </summary>
        public const string RequestVer = "20150908";
        /// <summary>
        /// ToCommandXml has no Append call for this property, so setting it does not change the
        /// XML; the same holds for every property not named in the calls below.
        /// </summary>
        public string ClientVer { get; set; }
        /// <summary>
        /// ClientSign
        /// </summary>
        public string ClientSign { get; set; }
        /// <summary>
        /// CharSet
        /// </summary>
        public string CharSet { get; set; }
        /// <summary>
        /// CashierID
        /// </summary>
        public string CashierID { get; set; }
        /// <summary>
        /// PosNo
        /// </summary>
        public string PosNo { get; set; }
        /// <summary>
        /// DevSerial
        /// </summary>
        public string DevSerial { get; set; }
        /// <summary>
        /// OrderPackStyle
        /// </summary>
        public string OrderPackStyle { get; set; }
        /// <summary>
        /// DeskNo
        /// </summary>
        public string DeskNo { get; set; }
        /// <summary>
        /// WaiterMan
        /// </summary>
        public string WaiterMan { get; set; }
        /// <summary>
        /// CustCount
        /// </summary>
        public string CustCount { get; set; }
        /// <summary>
        /// OrdRemarkDef
        /// </summary>
        public string OrdRemarkDef { get; set; }
        /// <summary>
        /// OrdRemarkManual
        /// </summary>
        public string OrdRemarkManual { get; set; }
        /// <summary>
        /// UniqueFlowNo
        /// </summary>
        public string UniqueFlowNo { get; set; }
        /// <summary>
        /// WxCustName
        /// </summary>
        public string WxCustName { get; set; }
        /// <summary>
        /// WxCustAddr
        /// </summary>
        public string WxCustAddr { get; set; }
        /// <summary>
        /// WxCustRemark
        /// </summary>
        public string WxCustRemark { get; set; }
        /// <summary>
        /// WxBookPersons
        /// </summary>
        public string WxBookPersons { get; set; }
        /// <summary>
        /// WxBookTime
        /// </summary>
        public string WxBookTime { get; set; }
        /// <summary>
        /// RC_CMD
        /// </summary>
        public string RcCmd { get; set; }
        /// <summary>
        /// Ver
        /// </summary>
        public string Ver { get; set; }
        /// <summary>
        /// YyZlPass
        /// </summary>
        public string YyZlPass { get; set; }
        /// <summary>
        /// WxdcPass
        /// </summary>
        public string WxdcPass { get; set; }
        /// <summary>
        /// VmDogNo
        /// </summary>
        public string VmDogNo { get; set; }
        /// <summary>
        /// FuncType
        /// </summary>
        public string FuncType { get; set; }
        /// <summary>
        /// WxKcAutoGenPaiHao
        /// </summary>
        public string WxKcAutoGenPaiHao { get; set; }
        /// <summary>
        /// WxTableManage
        /// </summary>
        public string WxTableManage { get; set; }
        /// <summary>
        /// WxOnlinePayStyle
        /// </summary>
        public string WxOnlinePayStyle { get; set; }
        /// <summary>
        /// WxWmStartAmt
        /// </summary>
        public string WxWmStartAmt { get; set; }
        /// <summary>
        /// WxESaleTime
        /// </summary>
        public string WxESaleTime { get; set; }
        /// <summary>
        /// WxBSaleTime
        /// </summary>
        public string WxBSaleTime { get; set; }
        /// <summary>
        /// DcConfirmPaidBill
        /// </summary>
        public string DcConfirmPaidBill { get; set; }
        /// <summary>
        /// DcFuncStr
        /// </summary>
        public string DcFuncStr { get; set; }
        /// <summary>
        /// DcCatView
        /// </summary>
        public string DcCatView { get; set; }
        /// <summary>
        /// BsAuthPass
        /// </summary>
        public string BsAuthPass { get; set; }
        /// <summary>
        /// WxAppId
        /// </summary>
        public string WxAppId { get; set; }
        /// <summary>
        /// WxAppSecret
        /// </summary>
        public string WxAppSecret { get; set; }
        /// <summary>
        /// StoreName
        /// </summary>
        public string StoreName { get; set; }
        /// <summary>
        /// Version
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// MenuState
        /// </summary>
        public string MenuState { get; set; }
        /// <summary>
        /// URL
        /// </summary>
        public string URL { get; set; }
        /// <summary>
        /// MenuFunc
        /// </summary>
        public string MenuFunc { get; set; }
        /// <summary>
        /// MenuType
        /// </summary>
        public string MenuType { get; set; }
        /// <summary>
        /// MenuName
        /// </summary>
        public string MenuName { get; set; }
        /// <summary>
        /// MenuPrtId
        /// </summary>
        public string MenuPrtId { get; set; }
        /// <summary>
        /// MenuId
        /// </summary>
        public string MenuId { get; set; }
        /// <summary>
        /// CltVersion
        /// </summary>
        public string CltVersion { get; set; }
        /// <summary>
        /// UserLevel
        /// </summary>
        public string UserLevel { get; set; }
        /// <summary>
        /// JwKeyValue
        /// </summary>
        public string JwKeyValue { get; set; }
        /// <summary>
        /// JwKeyCode
        /// </summary>
        public string JwKeyCode { get; set; }
        /// <summary>
        /// JxsToken
        /// </summary>
        public string JxsToken { get; set; }
        /// <summary>
        /// DevType
        /// </summary>
        public string DevType { get; set; }
        /// <summary>
        /// Command
        /// </summary>
        public string Command { get; set; }
        /// <summary>
        /// CommandMode
        /// </summary>
        public string CommandMode { get; set; }
        /// <summary>
        /// UserID
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// UserPass
        /// </summary>
        public string UserPass { get; set; }
        /// <summary>
        /// UserOldPass
        /// </summary>
        public string UserOldPass { get; set; }
        /// <summary>
        /// UserNewPass
        /// </summary>
        public string UserNewPass { get; set; }
        /// <summary>
        /// CustName
        /// </summary>
        public string CustName { get; set; }
        /// <summary>
        /// CustProv
        /// </summary>
        public string CustProv { get; set; }
        /// <summary>
        /// CustArea
        /// </summary>
        public string CustArea { get; set; }
        /// <summary>
        /// CustAddr
        /// </summary>
        public string CustAddr { get; set; }
        /// <summary>
        /// CustTel
        /// </summary>
        public string CustTel { get; set; }
        /// <summary>
        /// CustMan
        /// </summary>
        public string CustMan { get; set; }
        /// <summary>
        /// CustNum
        /// </summary>
        public string CustNum { get; set; }
        /// <summary>
        /// SoftType
        /// </summary>
        public string SoftType { get; set; }
        /// <summary>
        /// UserCount
        /// </summary>
        public string UserCount { get; set; }
        /// <summary>
        /// SnCode
        /// </summary>
        public string SnCode { get; set; }
        /// <summary>
        /// Remark
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// DogNo
        /// </summary>
        public string DogNo { get; set; }
        /// <summary>
        /// CmPro
        /// </summary>
        public string CmPro { get; set; }
        /// <summary>
        /// CmProExt
        /// </summary>
        public string CmProExt { get; set; }
        /// <summary>
        /// CustRemark
        /// </summary>
        public string CustRemark { get; set; }
        /// <summary>
        /// BeginDate
        /// </summary>
        public string BeginDate { get; set; }
        /// <summary>
        /// EndDate
        /// </summary>
        public string EndDate { get; set; }
        /// <summary>
        /// QryType
        /// </summary>
        public string QryType { get; set; }
        /// <summary>
        /// FlowID
        /// </summary>
        public string FlowID { get; set; }
        /// <summary>
        /// StoreNo
        /// </summary>
        public string StoreNo { get; set; }
        /// <summary>
        /// WxOpenId
        /// </summary>
        public string WxOpenId { get; set; }
        /// <summary>
        /// WxAccount
        /// </summary>
        public string WxAccount { get; set; }
        /// <summary>
        /// WxToken
        /// </summary>
        public string WxToken { get; set; }
        /// <summary>
        /// FollowType
        /// </summary>
        public string FollowType { get; set; }
        /// <summary>
        /// DataType
        /// </summary>
        public string DataType { get; set; }
        /// <summary>
        /// MobileNo
        /// </summary>
        public string MobileNo { get; set; }
        /// <summary>
        /// WxBindType
        /// </summary>
        public string WxBindType { get; set; }
        /// <summary>
        /// WxMenuKey
        /// </summary>
        public string WxMenuKey { get; set; }
        /// <summary>
        /// WxUserMsgStr
        /// </summary>
        public string WxUserMsgStr { get; set; }
        /// <summary>
        /// DogPass
        /// </summary>
        public string DogPass { get; set; }
        /// <summary>
        /// FlowNo
        /// </summary>
        public string FlowNo { get; set; }
        /// <summary>
        /// ClientType
        /// </summary>
        public string ClientType { get; set; }
        /// <summary>
        /// DogCertify
        /// </summary>
        public string DogCertify { get; set; }
        /// <summary>
        /// PayType
        /// </summary>
        public string PayType { get; set; }
        /// <summary>
        /// NickName
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// OrderCount
        /// </summary>
        public string OrderCount { get; set; }
        /// <summary>
        /// ServiceType
        /// </summary>
        public string ServiceType { get; set; }
        /// <summary>
        /// DcAuthPass
        /// </summary>
        public string DcAuthPass { get; set; }
        /// <summary>
        /// FwAuthPass
        /// </summary>
        public string FwAuthPass { get; set; }
        /// <summary>
        /// SuportRmbPay
        /// </summary>
        public string SuportRmbPay { get; set; }
        /// <summary>
        /// WxOrderType
        /// </summary>
        public string WxOrderType { get; set; }
        /// <summary>
        /// ValidCode
        /// </summary>
        public string ValidCode { get; set; }
        /// <summary>
        /// WxTextMsg
        /// </summary>
        public string WxTextMsg { get; set; }
        /// <summary>
        /// WxPaidFlag
        /// </summary>
        public string WxPaidFlag { get; set; }
        /// <summary>
        /// WxUnPaidKitMode
        /// </summary>
        public string WxUnPaidKitMode { get; set; }
        /// <summary>
        /// WxWaiMaiRemark
        /// </summary>
        public string WxWaiMaiRemark { get; set; }
        /// <summary>
        /// WxRoundOptionExt
        /// </summary>
        public string WxRoundOptionExt { get; set; }
        /// <summary>
        /// TerminalSn
        /// </summary>
        public string TerminalSn { get; set; }
        /// <summary>
        /// OrderPay
        /// </summary>
        public string OrderPay { get; set; }
        /// <summary>
        /// ClickedPay
        /// </summary>
        public string ClickedPay { get; set; }
        /// <summary>
        /// YyzlDogState
        /// </summary>
        public string YyzlDogState { get; set; }
        /// <summary>
        /// WxdcDogState
        /// </summary>
        public string WxdcDogState { get; set; }
        /// <summary>
        /// FwzlDogState
        /// </summary>
        public string FwzlDogState { get; set; }
        /// <summary>
        /// QrpayDogState
        /// </summary>
        public string QrpayDogState { get; set; }
        /// <summary>
        /// QuickMode
        /// </summary>
        public string QuickMode { get; set; }
        /// <summary>
        /// XmlTokenStr
        /// </summary>
        public string XmlTokenStr { get; set; }
        /// <summary>
        /// RoomNo
        /// </summary>
        public string RoomNo { get; set; }
        /// <summary>
        /// CardNo
        /// </summary>
        public string CardNo { get; set; }
        /// <summary>
        /// UseMemberPrice
        /// </summary>
        public string UseMemberPrice { get; set; }
        /// <summary>
        /// CheckOnly
        /// </summary>
        public string CheckOnly { get; set; }
        /// <summary>
        /// Builds the whole command as one string with no whitespace or line breaks between
        /// elements. isRcCommand decides how Command is sent: when true, the Command element is the
        /// literal RC_Command and the Command property moves into RC_CMD; when false, the property
        /// goes straight into Command. outputXmlDeclaration affects only the leading declaration;
        /// with false the result is a bare ClientCommand element. Element order follows the call
        /// order below, so reordering calls changes the output.
        /// </summary>
        public string ToCommandXml(bool isRcCommand = true, bool outputXmlDeclaration = true)
        {
            // One builder collects the whole document, and every helper call appends to it in
            // place.
            StringBuilder clientCommandStrBuilder = new StringBuilder();
            // The declaration has to be the very first thing in an XML document, which is why it
            // is written before the root element.
            if (outputXmlDeclaration)
            {
                clientCommandStrBuilder.Append(XML_DECLARATION);
            }
            // Root element; every child appended below lands inside it until the closing tag at
            // the end.
            clientCommandStrBuilder.Append("<ClientCommand>");
            // Ver is the only child written before Command. NotNullOrTrimEmpty receives RequestVer
            // as its fallback for a null or blank Ver.
            AppendIfNotNull(clientCommandStrBuilder, "Ver", Ver.NotNullOrTrimEmpty(RequestVer));
            if (isRcCommand)
            {
                // RC mode, for example with Command set to X, yields
                // <Command>RC_Command</Command><RC_CMD>X</RC_CMD>.
                AppendIfNotNull(clientCommandStrBuilder, "Command", "RC_Command");
                // RC_CMD takes the Command property, not RcCmd. A null Command omits RC_CMD while
                // the fixed Command element is still written.
                AppendIfNotNull(clientCommandStrBuilder, "RC_CMD", Command);
            }
            else
            {
                // In this mode a null Command means the output has no Command element at all.
                AppendIfNotNull(clientCommandStrBuilder, "Command", Command);
            }
            // JwKeyCode and JwKeyValue are written from fixed literals on every call; the
            // JwKeyCode and JwKeyValue properties are not read here.
            AppendIfNotNull(clientCommandStrBuilder, "JwKeyCode", "YOUR_JW_KEY_CODE");
            AppendIfNotNull(clientCommandStrBuilder, "JwKeyValue", "YOUR_JW_KEY_VALUE");
            // CharSet falls back to DEFAULT_CHARSET through NotNullOrTrimEmpty. If a caller sets
            // another charset, this element names it while the declaration above still says
            // gb2312.
            AppendIfNotNull(clientCommandStrBuilder, "CharSet", CharSet.NotNullOrTrimEmpty(DEFAULT_CHARSET));
            // From here on each element depends only on its own property. A null property produces
            // no element, and a property holding only whitespace produces an empty element.
            AppendIfNotNull(clientCommandStrBuilder, "DevType", DevType);
            AppendIfNotNull(clientCommandStrBuilder, "UserID", UserID);
            // Password fields are written as ordinary element text, escaped like every other
            // value.
            AppendIfNotNull(clientCommandStrBuilder, "UserPass", UserPass);
            AppendIfNotNull(clientCommandStrBuilder, "UserOldPass", UserOldPass);
            AppendIfNotNull(clientCommandStrBuilder, "UserNewPass", UserNewPass);
            AppendIfNotNull(clientCommandStrBuilder, "CustName", CustName);
            AppendIfNotNull(clientCommandStrBuilder, "CustProv", CustProv);
            AppendIfNotNull(clientCommandStrBuilder, "CustArea", CustArea);
            AppendIfNotNull(clientCommandStrBuilder, "CustAddr", CustAddr);
            AppendIfNotNull(clientCommandStrBuilder, "CustTel", CustTel);
            AppendIfNotNull(clientCommandStrBuilder, "CustMan", CustMan);
            AppendIfNotNull(clientCommandStrBuilder, "CustNum", CustNum);
            AppendIfNotNull(clientCommandStrBuilder, "SoftType", SoftType);
            AppendIfNotNull(clientCommandStrBuilder, "UserCount", UserCount);
            AppendIfNotNull(clientCommandStrBuilder, "SnCode", SnCode);
            AppendIfNotNull(clientCommandStrBuilder, "Remark", Remark);
            AppendIfNotNull(clientCommandStrBuilder, "DogNo", DogNo);
            AppendIfNotNull(clientCommandStrBuilder, "CmPro", CmPro);
            AppendIfNotNull(clientCommandStrBuilder, "CmProExt", CmProExt);
            AppendIfNotNull(clientCommandStrBuilder, "CustRemark", CustRemark);
            // BeginDate and EndDate go through FormatDate, which turns null into an empty string.
            // Unlike the other optional fields, these two elements therefore appear on every call,
            // as <BeginDate /> and <EndDate /> when unset.
            AppendIfNotNull(clientCommandStrBuilder, "BeginDate", FormatDate(BeginDate));
            AppendIfNotNull(clientCommandStrBuilder, "EndDate", FormatDate(EndDate));
            AppendIfNotNull(clientCommandStrBuilder, "QryType", QryType);
            AppendIfNotNull(clientCommandStrBuilder, "FlowID", FlowID);
            AppendIfNotNull(clientCommandStrBuilder, "FlowNo", FlowNo);
            AppendIfNotNull(clientCommandStrBuilder, "StoreNo", StoreNo);
            // These element names start lower case (wxOpenId, wxAccount, wxToken) although the
            // properties are Pascal case. XML names are case-sensitive, so the name string, not
            // the property name, decides which element the receiver sees.
            AppendIfNotNull(clientCommandStrBuilder, "wxOpenId", WxOpenId);
            AppendIfNotNull(clientCommandStrBuilder, "wxAccount", WxAccount);
            AppendIfNotNull(clientCommandStrBuilder, "wxToken", WxToken);
            AppendIfNotNull(clientCommandStrBuilder, "FollowType", FollowType);
            AppendIfNotNull(clientCommandStrBuilder, "DataType", DataType);
            AppendIfNotNull(clientCommandStrBuilder, "MobileNo", MobileNo);
            AppendIfNotNull(clientCommandStrBuilder, "wxBindType", WxBindType);
            AppendIfNotNull(clientCommandStrBuilder, "wxMenuKey", WxMenuKey);
            AppendIfNotNull(clientCommandStrBuilder, "wxUserMsgStr", WxUserMsgStr);
            AppendIfNotNull(clientCommandStrBuilder, "DogPass", DogPass);
            // ServiceType gets R as the fallback argument of NotNullOrTrimEmpty when it is null or
            // blank.
            AppendIfNotNull(clientCommandStrBuilder, "ServiceType", ServiceType.NotNullOrTrimEmpty("R"));
            AppendIfNotNull(clientCommandStrBuilder, "dcAuthPass", DcAuthPass);
            AppendIfNotNull(clientCommandStrBuilder, "fwAuthPass", FwAuthPass);
            // The element name adds a wx_ prefix and keeps the property's Suport spelling;
            // changing either changes the element name on the wire.
            AppendIfNotNull(clientCommandStrBuilder, "wx_SuportRmbPay", SuportRmbPay);
            AppendIfNotNull(clientCommandStrBuilder, "wxOrderType", WxOrderType);
            AppendIfNotNull(clientCommandStrBuilder, "ValidCode", ValidCode);
            AppendIfNotNull(clientCommandStrBuilder, "WxTextMsg", WxTextMsg);
            AppendIfNotNull(clientCommandStrBuilder, "wxPaidFlag", WxPaidFlag);
            // More wx_ prefixed element names whose spelling differs from their properties.
            AppendIfNotNull(clientCommandStrBuilder, "wx_UnPaidKitMode", WxUnPaidKitMode);
            AppendIfNotNull(clientCommandStrBuilder, "wx_WaiMaiRemark", WxWaiMaiRemark);
            AppendIfNotNull(clientCommandStrBuilder, "wx_RoundOptionExt", WxRoundOptionExt);
            // Desk, order and cashier fields; their place in the element list is fixed only by
            // this call order.
            AppendIfNotNull(clientCommandStrBuilder, "DeskNo", DeskNo);
            AppendIfNotNull(clientCommandStrBuilder, "OrderPackStyle", OrderPackStyle);
            AppendIfNotNull(clientCommandStrBuilder, "PosNo", PosNo);
            AppendIfNotNull(clientCommandStrBuilder, "CashierID", CashierID);
            AppendIfNotNull(clientCommandStrBuilder, "WaiterMan", WaiterMan);
            AppendIfNotNull(clientCommandStrBuilder, "CustCount", CustCount);
            AppendIfNotNull(clientCommandStrBuilder, "OrdRemarkDef", OrdRemarkDef);
            AppendIfNotNull(clientCommandStrBuilder, "OrdRemarkManual", OrdRemarkManual);
            AppendIfNotNull(clientCommandStrBuilder, "wxCustName", WxCustName);
            AppendIfNotNull(clientCommandStrBuilder, "wxCustAddr", WxCustAddr);
            AppendIfNotNull(clientCommandStrBuilder, "wxCustRemark", WxCustRemark);
            AppendIfNotNull(clientCommandStrBuilder, "wxBookPersons", WxBookPersons);
            AppendIfNotNull(clientCommandStrBuilder, "wxBookTime", WxBookTime);
            // ClientSign is written as given; no signature is computed in this class.
            AppendIfNotNull(clientCommandStrBuilder, "ClientSign", ClientSign);
            AppendIfNotNull(clientCommandStrBuilder, "CommandMode", CommandMode);
            AppendIfNotNull(clientCommandStrBuilder, "DevSerial", DevSerial);
            AppendIfNotNull(clientCommandStrBuilder, "PayType", PayType);
            AppendIfNotNull(clientCommandStrBuilder, "OrderPay", OrderPay);
            AppendIfNotNull(clientCommandStrBuilder, "UniqueFlowNo", UniqueFlowNo);
            AppendIfNotNull(clientCommandStrBuilder, "ClickedPay", ClickedPay);
            AppendIfNotNull(clientCommandStrBuilder, "NickName", NickName);
            AppendIfNotNull(clientCommandStrBuilder, "OrderCount", OrderCount);
            // The four DogState properties are written under different names: YyzlDogState as
            // bsServerEnable, WxdcDogState as DcServerEnable, FwzlDogState as FwServerEnable and
            // QrpayDogState as PayServerEnable.
            AppendIfNotNull(clientCommandStrBuilder, "bsServerEnable", YyzlDogState);
            AppendIfNotNull(clientCommandStrBuilder, "DcServerEnable", WxdcDogState);
            AppendIfNotNull(clientCommandStrBuilder, "FwServerEnable", FwzlDogState);
            AppendIfNotNull(clientCommandStrBuilder, "PayServerEnable", QrpayDogState);
            AppendIfNotNull(clientCommandStrBuilder, "QuickMode", QuickMode);
            // XmlTokenStr is escaped as text. If it holds markup, that markup arrives as escaped
            // characters inside this element, not as nested elements.
            AppendIfNotNull(clientCommandStrBuilder, "XmlTokenStr", XmlTokenStr);
            // The element name roomNo starts lower case, unlike the RoomNo property.
            AppendIfNotNull(clientCommandStrBuilder, "roomNo", RoomNo);
            AppendIfNotNull(clientCommandStrBuilder, "CardNo", CardNo);
            AppendIfNotNull(clientCommandStrBuilder, "UseMemberPrice", UseMemberPrice);
            // CheckOnly is the last child element before the root is closed.
            AppendIfNotNull(clientCommandStrBuilder, "CheckOnly", CheckOnly);
            // Closing tag of the root; nothing is appended after it.
            clientCommandStrBuilder.Append("</ClientCommand>");
            return clientCommandStrBuilder.ToString();
        }
        /// <summary>
        /// Normalises the text of BeginDate and EndDate. Null becomes an empty string. A string
        /// that DateTime.TryParse accepts is rewritten in yyyy-MM-dd form, which drops any time of
        /// day. Anything else passes through unchanged, so an unparseable date reaches the output
        /// exactly as typed.
        /// </summary>
        private string FormatDate(string str)
        {
            // An empty string rather than null is what makes ToCommandXml write an empty element
            // for an unset date instead of skipping it.
            if (str == null)
            {
                return string.Empty;
            }
            try
            {
                DateTime dt;
                // TryParse reports failure through its return value instead of throwing. It reads
                // the string under the current culture, so the day and month order of an ambiguous
                // date follows the thread's culture.
                if (DateTime.TryParse(str, out dt))
                {
                    // A fixed custom pattern with four-digit year and two-digit month and day; a
                    // value carrying a time keeps only its date part.
                    return dt.ToString("yyyy-MM-dd");
                }
                // Input TryParse rejects is returned untouched.
                return str;
            }
            catch (Exception)
            {
                // Any exception here also yields an empty string, which again becomes an empty
                // element in the output.
                return string.Empty;
            }
        }
        /// <summary>
        /// Appends one element named nodeName to sb, in one of three cases. A null value appends
        /// nothing. A value that is empty or all whitespace appends a self-closing element such as
        /// &lt;Remark /&gt;. Any other value appends a start tag, the escaped value and an end tag.
        /// nodeName is inserted unescaped, so it must already be a valid XML name.
        /// </summary>
        private void AppendIfNotNull(StringBuilder sb, string nodeName, string nodeVal)
        {
            if (nodeVal == null)
            {
                return;
            }

            // Trim is used only for this test; a non-blank value is written with its surrounding
            // whitespace kept. For example, two spaces give <Remark />, while " a " gives <Remark>
            // a </Remark>.
            if (nodeVal.Trim().Length == 0)
            {
                sb.Append("<" + nodeName + " />");
            }
            else
            {
                // SecurityElement.Escape replaces <, >, &, double quote and apostrophe with entity
                // references. For example, A&B is written as A&amp;B, so such characters stay
                // character data inside the element.
                sb.Append("<" + nodeName + ">" + SecurityElement.Escape(nodeVal) + "</" + nodeName + ">");
            }
        }
    }
}
