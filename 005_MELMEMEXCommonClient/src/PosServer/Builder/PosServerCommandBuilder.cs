/*
 * Builds the XML command strings sent to the POS server for desk sale lists, payment info, paying
 * a desk, desk state and order notifications. Each public Build method fills a new ClientCommand
 * with its command name, caller values and fixed operator defaults, and derives the dog number
 * from the tenant account and warehouse through DogUtil. Every method except the order
 * notification then signs with GenClientSign, and the result is serialized without an XML
 * declaration. GenClientSign and GenSignKey compute the same lowercase-then-MD5 signature over
 * Command, DevSerial, UserID and UserPass.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TALVITOR.CommonTool.Algorithms;
using TALVITOR.CommonTool.Extension;
using TALVITOR.CommonTool.Tool;
using TALVITOR.Model;
using MELMEMEX.Common.Client.PosServer.Builder;
using MELMEMEX.Common.Client.PosServer.Consts;
using MELMEMEX.Common.Client.PosServer.Entity;
namespace MELMEMEX.Common.Client.PosServer.Builder
{
    /// <summary>
    /// POS服务端交易指令构建类
    /// </summary>
    public sealed class PosServerCommandBuilder
    {
        public static string BuildWxOrderNotifyCommand(string devType,int tAccount, string warehouse, string deskNo,string nickName,int orderCount)
        {
            // This notification sets no ClientSign, PosNo or user fields. It carries only the
            // desk, device type, dog number, nickname and the order count as a string.
            var package = new ClientCommand();
            package.Command = "WxOrderNotify";
            package.DeskNo = deskNo;
            package.DevType = devType;
            package.DogNo = GenDogNo(tAccount, warehouse);
            package.NickName = nickName;
            package.OrderCount = orderCount.ToString();

            return package.ToCommandXml(outputXmlDeclaration:false);
        }

        /// <summary>
        /// 查询台面开单情况
        /// </summary>
        public static string BuildDeskSaleListCommand(string devType, int tAccount, string warehouse, string deskNo,string code)
        {
            // The POS, cashier, user, password and dog-pass values are fixed, so every such
            // command signs with the same UserID and UserPass, and only Command varies the
            // signature between command types.
            var package = new ClientCommand();
            package.DevType = devType;

            package.Command = "GetDeskSaleList";
            package.DevSerial = string.Empty;
            package.PosNo = "01";
            package.CashierID = "0000";
            package.UserID = "0000";
            package.UserPass = "0000";
            package.DogPass = "900001";

            package.DeskNo = deskNo;
            package.CardNo = code;//理应传入手机号
            package.DogNo = GenDogNo(tAccount, warehouse);
            package.ClientSign = GenClientSign(package.DevSerial, package.Command, package.UserID, package.UserPass);
            return package.ToCommandXml(outputXmlDeclaration: false);
        }

        /// <summary>
        /// useMemberPrice is sent as Y or N; selectPayType goes into ClickedPay and payType into
        /// PayType.
        /// </summary>
        public static string BuildDeskPaymentInfoCommand(string devType,int tAccount, string warehouse, string deskNo, string payType, string code,string selectPayType,bool useMemberPrice)
        {
            var package = new ClientCommand();
            package.DevType = devType;
            package.Command = "GetDeskPaymentInfo";
            package.DevSerial = string.Empty;
            package.PosNo = "01";
            package.CashierID = "0000";
            package.UserID = "0000";
            package.UserPass = "0000";
            package.DogPass = "900001";

            package.DeskNo = deskNo;
            package.CardNo = code;//理应传入手机号
            package.PayType = payType;//支付类型
            package.DogNo = GenDogNo(tAccount, warehouse);
            package.ClickedPay = selectPayType;
            package.UseMemberPrice = useMemberPrice ? "Y" : "N";
            package.ClientSign = GenClientSign(package.DevSerial, package.Command, package.UserID, package.UserPass);
            return package.ToCommandXml(outputXmlDeclaration: false);
        }

        public static string BuildPayDeskCommand(string devType, int tAccount, string warehouse, string deskNo, string uniqueFlowNo, List<OrderPackPayData> payInfo = null, bool checkOnly = false, bool useMemberPrice = false)
        {
           // Resolves the dog number from account and warehouse, then delegates to the overload
           // that takes it directly.
           return BuildPayDeskCommand(devType, GenDogNo(tAccount, warehouse), deskNo, uniqueFlowNo, payInfo, checkOnly, useMemberPrice);
        }

        /// <summary>
        /// 生成结账指令
        /// </summary>
        public static string BuildPayDeskCommand(string devType, string dogNo, string deskNo, string uniqueFlowNo, List<OrderPackPayData> payInfo = null, bool checkOnly = false, bool useMemberPrice = false)
        {

            var package = new ClientCommand();
            package.DevType = devType;
            package.Command = "PayDesk";
            package.DevSerial = string.Empty;
            package.PosNo = "01";
            package.CashierID = "0000";
            package.UserID = "0000";
            package.UserPass = "0000";
            package.DogPass = "900001";
            package.DeskNo = deskNo;
            package.DogNo = dogNo;
            package.UniqueFlowNo = uniqueFlowNo;
            package.UseMemberPrice = useMemberPrice ? "Y" : "N";
            package.CheckOnly = checkOnly?"Y":"N";
           
            // Each pay entry is serialized separately and appended to the OrderPay string in list
            // order. With a null list nothing is appended, and OrderPay is then normalized by
            // NotNullOrEmpty.
            if (payInfo != null)
            {
                foreach (var pay in payInfo)
                {
                    package.OrderPay += XmlHelper.SerializeObject(pay,omitXmlDeclaration: false);
                }
            }

            package.OrderPay = package.OrderPay.NotNullOrEmpty();

            package.ClientSign = GenClientSign(package.DevSerial, package.Command, package.UserID, package.UserPass);
            return package.ToCommandXml(outputXmlDeclaration:false);
        }

        public static string BuildDeskStateInfoCommand(string devType, int tAccount, string warehouse, String roomNo, string deskNo) 
        {
            // UserPass is not assigned here, so the signature uses whatever value ClientCommand
            // holds by default. No cashier or dog pass is sent.
            var package = new ClientCommand();
            package.DevType = devType;
            package.Command = "GetDeskStateInfo";
            package.DevSerial = string.Empty;
            package.UserID = "0000";
            package.PosNo = "01";
            package.RoomNo = roomNo;
            package.DeskNo = deskNo;
            package.DogNo = GenDogNo(tAccount, warehouse);
            package.ClientSign = GenClientSign(package.DevSerial, package.Command, package.UserID, package.UserPass);
            return package.ToCommandXml(outputXmlDeclaration: false);
        }

        /// <summary>
        /// Only these four values feed the hash, so they must hold their final values before this
        /// is called. DeskNo, DogNo and the other fields do not affect the signature.
        /// </summary>
        public static string GenClientSign(string devSerial, string command, string userID, string userPass)
        {
            SortedDictionary<string, string> dict = new SortedDictionary<string, string>();
            dict.Add("Command", command);
            dict.Add("DevSerial", devSerial);
            dict.Add("UserID", userID);
            dict.Add("UserPass", userPass);

          return  GenSignKey(dict, "&skey=YOUR_CLIENT_SIGN_KEY");
        }

        /// <summary>
        /// Same algorithm as OrderPackBuilder.GenSignKey: sorted key=value pairs joined with
        /// '&amp;', trailing '&amp;' trimmed, lowercased, key suffix appended, then MD5.
        /// </summary>
        private static string GenSignKey(SortedDictionary<string, string> dict, string key)
        {
            string signkey = string.Empty;
            foreach (var p in dict)
            {
                signkey = signkey + ((p.Key + "=") + p.Value + "&");
            }
            signkey = signkey.TrimEnd('&');
            signkey = signkey.ToLower();
            signkey = signkey + key;
            return MD5Helper.ComputeMD5Hash(signkey);
        }

        /// <summary>
        /// Thin wrapper so that every builder taking an account and warehouse derives the dog
        /// number the same way.
        /// </summary>
        private static string GenDogNo(int tAccount, string warehouse)
        {
            return DogUtil.GenSaaSDog(tAccount, warehouse);
        }
    }
}
