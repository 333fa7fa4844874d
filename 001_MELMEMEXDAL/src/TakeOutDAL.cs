/*
 * Links the local takeout order tables to a remote takeout service whose base address comes from
 * the WmApiHost setting. Order queries read tc_ordMaster together with its tc_ordDetail and
 * tc_ordPayDetail rows through Db. State changes are written either after a remote order action or
 * directly by flow number. Remote calls are plain GETs that carry a cert parameter derived from
 * the caller's authorization code. Order endpoints answer in XML and the two group-buying coupon
 * endpoints answer in JSON. WmOrderOption combines both sides: it performs the remote action, then
 * maps it to a new StateFlag on the local master row.
 */
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;
using TALVITOR.Model.ServerResult;
using DataAccess;
using DataAccess.Entity;
using System;
using System.Configuration;
using System.Linq;
using MELMEMEX.Common;
using Newtonsoft.Json;
using MELMEMEX.Model.apiModel;
using MELMEMEX.Common.Utility;

namespace MELMEMEX.DAL
{
    public class TakeOutDAL : ITakeOutDAL
    {
        public DataBase Db = new DataBase(true);
        /// <summary>
        /// No path is appended here, so the setting must end with a slash for WmApiHost + "api/..."
        /// to form a proper address.
        /// </summary>
        private string WmApiHost = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["WmApiHost"].Value;
        #region 基础
        /// <summary>
        /// 新交易同步
        /// </summary>
        /// <param name="from">来源</param>
        /// <param name="type">类型</param>
        /// <param name="Gou">授权码</param>
        /// <returns></returns>
        public ServerResultOrderDetail GetWmNewOrder(string from, string type, string Gou)
        {
            // Base64 output can contain =, / and +, which carry meaning in a query string. They
            // are swapped for -, ) and ( before the value goes into the cert parameter.
            var cert = Encrypt.Base64Encode(Gou).Replace("=", "-").Replace("/", ")").Replace("+", "(");
            string url = "";
            // ele and meituan each have their own endpoint, and any other source falls through to
            // YcWm. from must not be null, since Equals is called on it.
            if (from.Equals("ele"))
            {
                url = WmApiHost+"api/ele/NewOrder?";
            }
            else if (from.Equals("meituan"))
            {
                url = WmApiHost + "api/meituan/NewOrder?";
            }
            else
            {
                url = WmApiHost + "api/YcWm/NewOrder?";
            }
            url += string.Format("cert={0}&cmd={1}",cert, type);
            var httpPost = new HttpUtils();
            string strResult = httpPost.HttpGet(url);          
            // The reply is XML; it is turned into ServerResultOrderDetail and returned as it is.
            var obj = SerializationHelper.XmlDeserializeToObject<ServerResultOrderDetail>(strResult);
            return obj;
        }

        /// <summary>
        /// 交易操作
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="Gou"></param>
        /// <returns></returns>
        public ServerResultOrderDetail WmOrderOption(string from, string type, string id, string Gou)
        {
            var cert = Encrypt.Base64Encode(Gou).Replace("=", "-").Replace("/", ")").Replace("+", "(");
            string url = "";
            // There is no fallback here, unlike GetWmNewOrder: only ele, meituan or YcWm give the
            // address a host.
            if (from.Equals("ele"))
            {
                url = WmApiHost + "api/ele/Order?";
            }
            if (from.Equals("meituan"))
            {
                url = WmApiHost + "api/meituan/Order?";
            }
            if (from.Equals("YcWm"))
            {
                url = WmApiHost + "api/YcWm/Order?";
            }
            url += string.Format("cert={0}&cmd={1}&id={2}", cert, type, id);
            var httpPost = new HttpUtils();
            string strResult = httpPost.HttpGet(url);         
            var obj = SerializationHelper.XmlDeserializeToObject<ServerResultOrderDetail>(strResult);//订单详情信息
            var sql = " select * from tc_ordMaster where flowno=@flowno";
            // The local master row is found by the same id that was sent to the remote service,
            // and its current StateFlag is the starting value. The row must exist, since master is
            // used directly.
            var master = Db.Query<TcOrdMasterModel>(sql, new { flowno = id }).FirstOrDefault();
            int newCode = master.StateFlag;

            // confirm maps to 2, cancel to 3, agreerefund to 4 and disagreerefund to 5; any other
            // type keeps the current state.
            if (type == "confirm")
            {
                newCode = 2;
            }
            if (type == "cancel")
            {
                newCode = 3;
            }
            if (type == "agreerefund")
            {
                newCode = 4;
            }
            if (type == "disagreerefund")
            {
                newCode = 5;
            }
            //已经是取消状态
            newCode = obj.ReturnValue.IndexOf("被取消") > 0 ? 6 : newCode;

            // The row is written only when the state changes; confirm on an order already at 2
            // performs no update.
            if (newCode != master.StateFlag)
            {
                master.StateFlag = newCode;
                Db.Update(master);
            }
            return obj;
        }
        #endregion

        #region 交易
        /// <summary>
        /// 获取外卖订单
        /// </summary>
        /// <returns></returns>
        public Page<TakeOutViewModel> GetTcOrderList(int page, int perPage, string from, string Status)
        {
            // The filtered select is closed as derived table t and passed to Db.Page as its
            // source, which pages it sorted by Tid desc.
            var sql = " ( select * from tc_ordMaster where 1=1 ";
            if (!string.IsNullOrEmpty(from))
            {
                // from is inlined with single quotes doubled, so a value like a'b stays one SQL
                // string literal.
                sql += " and wmFrom = '" + from.Replace("'", "''") + "' ";
            }
            if (!string.IsNullOrEmpty(Status))
            {
                // Status 0 lists orders in any state except -1 and 1, while 1 and -1 select
                // exactly that state. Any other non-empty value adds no state filter.
                if(Status=="0")
                {
                    sql += " and StateFlag != -1 and StateFlag!= 1 ";
                }
                if (Status == "1")
                {
                    sql += " and StateFlag= 1 ";
                }
                if (Status == "-1")
                {
                    sql += " and StateFlag= -1 ";
                }
            }          
            
            sql += " ) t ";
            var Tc_ordMaterList = Db.Page<TakeOutViewModel>(page, perPage, "Tid desc",null, sql);
            // For every order on the page, two more queries load its detail lines and payment
            // lines, so a page of n orders costs 2n extra queries.
            foreach (var item in Tc_ordMaterList.Items)
            {
                string FlowNo = item.FlowNo;
                sql = " select * from tc_ordDetail where FlowNo = @FlowNo ";
                var detailList = Db.Query<TcOrdDetailModel>(sql, new { FlowNo = FlowNo }).ToList();
                item.detailList = detailList;

                sql = " select * from tc_ordPayDetail where FlowNo = @FlowNo";
                var payList = Db.Query<TcOrdPayDetailModel>(sql, new { FlowNo = FlowNo }).ToList();
                foreach (var item2 in payList)
                {
                    // The payment name is derived from PayNo through WmPayHelper rather than read
                    // from the table.
                    item2.payName = WmPayHelper.getWmPayName(item2.PayNo);
                }

                item.payList = payList;
                //自助单
                if (Status == "0" && item.CustAddr.Contains("自取") && (item.StateFlag == 2 || item.StateFlag == 7))
                {
                    item.ZTName = "【自助单】#" + item.TranFlowNo.Substring(item.TranFlowNo.Length - 4);
                }
                else
                {
                    item.ZTName = "";
                }

            }
            return Tc_ordMaterList;
        }

        /// <summary>
        /// 更新订单状态
        /// </summary>
        /// <param name="FlowNo"></param>
        /// <param name="StateFlag"></param>
        /// <returns></returns>
        public bool updateTcOrdStateFlag(string FlowNo, int StateFlag, string billState = "")
        {
            var sql = " select * from tc_ordMaster where flowno=@flowno";
            var TcOrdMasterModel = Db.Query<TcOrdMasterModel>(sql, new { flowno = FlowNo }).FirstOrDefault();
            // StateFlag is always overwritten. billState changes only when a non-empty value is
            // given; the default empty string keeps the stored value.
            TcOrdMasterModel.StateFlag = StateFlag;            
            TcOrdMasterModel.billState = string.IsNullOrEmpty(billState) ? TcOrdMasterModel.billState : billState;

            var result = Db.Update(TcOrdMasterModel);
            return result > 0 ? true : false;
        }

        /// <summary>
        /// 根据FlowNo获取外卖单据
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public TcOrdMasterModel getMasterWM(string flowno)
        {
            // The left join keeps orders that have no payment row, in which case OutFlowNo is
            // null. With several payment rows the master appears once per row and FirstOrDefault
            // takes the first, whose order the query leaves unset.
            var sql = " select a.*,b.OutFlowNo from tc_ordMaster a left join tc_ordPayDetail b on a.FlowNo=b.FlowNo where a.FlowNo=@flowno";
            var masterModel = Db.Query<TcOrdMasterModel>(sql, new { flowno = flowno }).FirstOrDefault();
            return masterModel;
        }

        public TcOrdMasterModel getMasterWMBytranflowno(string tranflowno)
        {
            // Looks the order up by tranflowno instead of FlowNo. Null is returned when nothing
            // matches, and the first row when several do.
            var sql = " select * from tc_ordMaster where tranflowno=@tranflowno";
            var masterModel = Db.Query<TcOrdMasterModel>(sql, new { tranflowno = tranflowno }).FirstOrDefault();
            return masterModel;
        }
        
        /// <summary>
        /// 更新实际配送时间/自助单完成更新
        /// </summary>
        /// <param name="flowno"></param>
        /// <returns></returns>
        public bool updateMasterWM(string flowno)
        {
            // Sets state 7 and stamps DeliveryTime with the database's local current time via
            // datetime('now', 'localtime'). The result is false when no row has that FlowNo.
            var sql = " update tc_ordMaster set StateFlag='7',DeliveryTime=datetime('now', 'localtime')  where FlowNo=@flowno";
            var result = Db.Execute(sql, new { flowno = flowno });
            return result > 0 ? true : false;
        }
        #endregion

        #region 抖音团购
        /// <summary>
        /// 抖音
        /// </summary>
        /// <param name="Gou">授权码</param>
        /// <param name="type">类型</param>
        /// <param name="coupon">券</param>
        /// <returns></returns>
        public DyApi DyGeneralClass(string type, string Gou, string coupon = "", string encryptedCodeStr = "", string cpCodeStr = "", string verifyToken = "", string verifyId = "", string certificateId = "")
        {
            // Uses Base64EncodeToGb instead of Base64Encode, followed by the same three character
            // swaps.
            var cert = Encrypt.Base64EncodeToGb(Gou).Replace("=", "-").Replace("/", ")").Replace("+", "(");
            string url = WmApiHost+"api/douyin/CouponV3?";
            // Each type adds its own parameters, and any other type requests the bare address.
            // Only encryptedCodeStr is URL-encoded; the other values are appended as given.
            if (type == "prepare")
            {
                url += string.Format("cert={0}&coupon={1}", cert, coupon);
            }
            if (type == "execute")
            {
                encryptedCodeStr = System.Web.HttpUtility.UrlEncode(encryptedCodeStr);
                url += string.Format("cert={0}&encryptedCodeStr={1}&cpCodeStr={2}&verifyToken={3}", cert, encryptedCodeStr, cpCodeStr, verifyToken);
            }
            if (type == "cancel")
            {
                url += string.Format("cert={0}&verifyId={1}&certificateId={2}", cert, verifyId, certificateId);
            }
            var httpPost = new HttpUtils();
            string strResult = httpPost.HttpGet(url);
            var api = JsonConvert.DeserializeObject<DyApi>(strResult);           
            return api;
        }
        #endregion

        #region 美团团购
        /// <summary>
        /// 美团
        /// </summary>
        /// <param name="Gou">授权码</param>
        /// <param name="type">类型</param>
        /// <param name="coupon">券</param>
        /// <param name="couponCode">券密钥</param>
        /// <param name="count">核销份数</param>
        /// <param name="eOrderId">第三方业务单号</param>
        /// <param name="eId">门店ID</param>
        /// <param name="eName">门店名称</param>
        /// <returns></returns>
        public MtApi mtGeneralClass(string type, string Gou, string coupon = "", string couponCode = "", int count = 0, string eOrderId = "", string eId = "", string eName = "")
        {
            // Built like DyGeneralClass but against TuanGouV2. prepare sends the coupon, execute
            // sends couponCode with count and the order and store fields, and cancel sends
            // couponCode with the store fields.
            var cert = Encrypt.Base64EncodeToGb(Gou).Replace("=", "-").Replace("/", ")").Replace("+", "(");
            string url = WmApiHost+ "api/meituan/TuanGouV2?";
            if (type == "prepare")
            {
                url += string.Format("cert={0}&coupon={1}", cert, coupon);
            }
            if (type == "execute")
            {
                url += string.Format("cert={0}&couponCode={1}&count={2}&eOrderId={3}&eId={4}&eName={5}", cert, couponCode, count, eOrderId, eId, eName);
            }
            if (type == "cancel")
            {
                url += string.Format("cert={0}&couponCode={1}&eId={2}&eName={3}", cert, couponCode, eId, eName);
            }
            var httpPost = new HttpUtils();
            string strResult = httpPost.HttpGet(url);
            // The JSON reply is returned as MtApi with no success check here.
            var api = JsonConvert.DeserializeObject<MtApi>(strResult);
            return api;
        }    
        #endregion
    }
}
