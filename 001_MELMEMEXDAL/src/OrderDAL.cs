/*
 * Reads and writes a point-of-sale database: sale lines in pos_tranflow, payment rows in
 * pos_tranpay (plus their history and cloud-copy tables), payment types in tbl_payment, and shift
 * open and close rows marked by sellWay 'O' and 'F'. Every method builds SQL text by
 * concatenation, passing quoted string values through EscapeSql, and runs it on the shared Db
 * instance; most queries use SQLite syntax (ifnull, ||, limit, INDEXED BY). GetCloudOrderList
 * fetches orders from a web API into the *server tables, which GetOrderList and
 * getOrderListByflownoServer then read like local data. GetOrderList turns grouped sale lines into
 * per-order views with an amount breakdown, while GetSaleReport and GetCashReportInfo filter rows
 * by operator, category, date, time and band and total them in memory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using DataAccess;
using DataAccess.Entity;
using MELMEMEX.Model.viewModel;
using Newtonsoft.Json;
using MELMEMEX.Model.apiModel;
using MELMEMEX.Common.Utility;
using System.Net;
using MELMEMEX.Common;
using PosPrint;

namespace MELMEMEX.DAL
{
    /// <summary>
    /// Implements IOrderDAL; it has no state beyond the database handle and the API host, both set
    /// when an instance is created.
    /// </summary>
    public class OrderDAL : IOrderDAL
    {
        /// <summary>
        /// Every query, insert and update in this class runs through this one instance, so all
        /// methods of an OrderDAL share its connection settings.
        /// </summary>
        public DataAccess.DataBase Db = new DataAccess.DataBase(true);

        /// <summary>
        /// Read from the "ApiHost" setting of the executable's own configuration file when the
        /// object is constructed; if the key is absent the indexer returns null and reading Value
        /// throws, so construction fails before any method can be called.
        /// </summary>
        private string apiHost =  System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;

        /// <summary>
        /// Doubles every single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null passes through as null. It is applied only to values placed
        /// between quotes, never to table names or numeric values.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 获取最大编号
        /// </summary>
        public int GetMaxTID<T>(string tableName = "") 
        {
            // Chooses the null-coalescing function by dialect (ifnull on SQLite, isnull
            // otherwise); a non-empty tableName replaces the table mapped from T. On an empty
            // table max(tid) is null and the coalesce turns it into 0, so Convert.ToInt32 always
            // receives a number.
            string sql = "";
            TableInfo info = Db.ForType(typeof(T));
            if (Db.IsSqLiteConnection)
                sql = string.Format(" select ifnull(max(tid),0) from {0}", string.IsNullOrEmpty(tableName) ? info.TableName : tableName);
            else
                sql = string.Format(" select isnull(max(tid),0) from {0}", string.IsNullOrEmpty(tableName) ? info.TableName : tableName);
            return Convert.ToInt32(Db.ExecuteScalar(sql));
        }


        /// <summary>
        /// 获取当天订单单号最后一个订单号
        /// </summary>
        public string GetToDaySerialNo()
        {
            // The date is the current local date as eight digits (year, month, day), matched
            // anywhere inside flowno; the subquery picks the matching row with the highest tid, so
            // the result is the flowno most recently inserted today rather than the largest flowno
            // by text.
            string date = DateTime.Now.ToString("yyyyMMdd");
            string sql = string.Format(@"select flowno from pos_tranflow where tid in (
                            select max(tid) from pos_tranflow where flowno like '%{0}%' ) ", date);
            string maxValue = Db.ExecuteScalar(sql);
            return maxValue;
        }

        /// <summary>
        /// With IsAdd the lists are inserted and stock is adjusted per line; otherwise the existing
        /// rows are updated and stock is left untouched. IsOrder chooses the direction of the stock
        /// change, with sales taking stock out and returns putting it back.
        /// </summary>
        public bool SaveOrder(List<PosTranFlowModel> flow, List<PosTranPayModel> pay, bool IsOrder = true,  bool IsAdd = true)
        {
            if (IsAdd)
            {
                // Both inserts run before any stock change and their counts are checked only at
                // the end, so stock is adjusted even when one of the inserts reports no rows.
                int flowResult = Db.Insert<PosTranFlowModel>(flow);
                int payResult = Db.Insert<PosTranPayModel>(pay);
				foreach (var item in flow)
				{
                    // Each sale line looks up its stock row by pluno; only the first matching row
                    // is adjusted, and lines with no stock row leave stock unchanged.
                    string stockSql = string.Format(@" select * from tbl_stock where pluno ='{0}' ", EscapeSql(item.pluno));
                    var stock = Db.Query<StockModel>(stockSql).FirstOrDefault();
                    //订单
                    if (IsOrder)
                    {
                        if (stock != null)
                        {
                            // A sale reduces stock by the line quantity: stock 10 with saleQty 2
                            // becomes 8, while the same line as a return (IsOrder false) gives 12.
                            stock.stockQty = stock.stockQty - item.saleQty;
                        }
                    }
                    //退单
                    else
                    {
                        if (stock != null)
                        {
                            stock.stockQty = stock.stockQty + item.saleQty;
                        }
                    }
                   
                    if (stock != null)
					    Db.Update(stock);
				}
				// Success needs both insert counts to be positive; the stock updates have no
				// effect on the returned value.
				if (flowResult > 0 && payResult>0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // An empty list skips the update and counts as 0, which equals its Count of 0, so
                // an empty list never causes failure. Example: 3 flow rows with Update returning 3
                // and an empty pay list gives true; Update returning 2 gives false.
                int flowResult = flow.Count() > 0 ? Db.Update<PosTranFlowModel>(flow) : 0;
                int payResult = pay.Count() > 0 ? Db.Update<PosTranPayModel>(pay) : 0;
                if (flowResult == flow.Count() &&  payResult == pay.Count())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
           
           
        }

        /// <summary>
        /// 获取云端订单列表
        /// </summary>
        public bool GetCloudOrderList(string startDate, string endDate, string token, string flowno = "")
        {
            try
            {
                // Start date, end date and flowno are appended to the query string as given; the
                // token is passed to HttpGet separately.
                string url = apiHost + "/api/UpPayRecord/GetTranFlowAndPay?StartTime=" + startDate + "&EndTime=" + endDate +
                                                                          "&flowno=" + flowno;


                HttpUtils h = new HttpUtils();
                string ret = h.HttpGet(url, token);
                // The reply must deserialize as ApiResultModel<PayRecord> and report both
                // IsSucceed and status 200; anything else returns false without touching local
                // tables.
                ApiResultModel<PayRecord> obj = JsonConvert.DeserializeObject<ApiResultModel<PayRecord>>(ret);
                if (obj.IsSucceed && obj.StatusCode == (int)HttpStatusCode.OK)
                {
                    List<PosTranFlowServerModel> list = obj.entity.tranflow;
                    List<PosTranPayServerModel> paylist = obj.entity.tranpay;
                    // The server copies are replaced only when the cloud returns at least one sale
                    // line; an empty line list keeps the previous copies yet still returns true.
                    if (list != null && list.Count>0)
                    {
                        // Both server tables are emptied before inserting, so after a successful
                        // fetch they hold only this fetch's rows, and earlier fetches for other
                        // date ranges are gone.
                        string deleteSql = "DELETE FROM pos_tranflowserver";
                        string deleteSql1 = "DELETE FROM pos_tranpayserver";
                        Db.Execute(deleteSql);
                        Db.Execute(deleteSql1);
                        Db.Insert<PosTranFlowServerModel>(list);
                        Db.Insert<PosTranPayServerModel>(paylist);

                    }
                    return true;
                  
                }
                return false;
            }
            catch(Exception e)
            {
                // Network errors, unparsable JSON and a missing entity all end up here: the
                // message is logged and false is returned.
                LogHelper.WriteLog("获取云端订单失败:"+e.Message);
                return false;
            }
         
        }

        /// <summary>
        /// 获取订单列表
        /// </summary>
        public Page<OrderViewModel> GetOrderList(int page = 1, int perPage = 1000, string startDate = "", string endDate = "", string flowno = "",bool IsHistory = false,bool IsServerData=false)
        {
            string tablename1 = "pos_tranflow";
            string tablename2 = "pos_tranpay";
            // The table pair is chosen in two steps, so when both flags are set IsServerData wins
            // because it is checked last.
            if (IsHistory)
            {
                tablename1 = "pos_tranflowhistory";
                tablename2 = "pos_tranpayhistory";
            }
            if (IsServerData)
            {
                tablename1 = "pos_tranflowserver";
                tablename2 = "pos_tranpayserver";
            }
            // The inner query yields one row per flowno, operDate and operId with placeholder
            // totalAmt, payWay and RtnFlowNo that the loop below fills in; multiplying by 1.000000
            // makes the quantity sum non-integer. INDEXED BY makes SQLite use idx_tbl_foodinfo for
            // the join, and SQLite raises an error if that index does not exist.
            string sql = " ( select flowno,0 as totalAmt,operDate,sum(saleQty)*1.000000 as totalQty,operId,'' as payWay,'' as RtnFlowNo,sellWay  from "+ tablename1 + @" A  left join tbl_foodinfo B INDEXED BY idx_tbl_foodinfo  on A.TAccount=B.TAccount and A.WarehouseID=B.WarehouseID and A.pluno=B.foodno   where 1=1  ";
            // The date filter applies only when both ends are given. The end date is moved one day
            // forward and compared with '<', so all of the end day is included: an end date D
            // becomes D+1 at midnight, and a row at 23:59 on D still matches.
            if (!string.IsNullOrEmpty(startDate) && !string.IsNullOrEmpty(endDate))
            {
                DateTime TimeEnd = DateTime.Parse(endDate);
                TimeEnd = TimeEnd.AddDays(1);
                endDate = TimeEnd.ToString("yyyy-MM-dd");

                sql = sql + " and (operDate>='" + EscapeSql(startDate) +
                                                                                "' and operDate< '" + endDate + "' ) ";
            }

            if (!string.IsNullOrEmpty(flowno))
            {
                string key = EscapeSql(flowno);
                // The keyword is matched as a substring of the order number, the item code or the
                // food name; any single matching line makes its whole order group appear.
                sql = sql + " and (flowno like '%" + key +"%' or pluno like '%"+ key+"%'or foodname like  '%"+key+"%')";
            }
            sql +="  group by flowno,operDate,operId ) t";


            // The query is passed as a parenthesised derived table aliased t, the form every
            // Db.Page call in this class uses, and is paged by operDate descending.
            Page<OrderViewModel> list = Db.Page<OrderViewModel>(page, perPage, "operDate desc", null, sql);

           if (list.Items.Count > 0)
            {
                // All payment types are loaded once per call and searched in memory for every
                // payment row, rather than queried per row.
                sql = string.Format(@"select * from tbl_payment  ");
                List<PaymentModel> paylist = Db.Query<PaymentModel>(sql).ToList();
                foreach (var item in list.Items)
                {

                    // Lines of one order, at most 1000 in tid order; give-away lines (sellWay 'C')
                    // get the suffix (赠送) added to their food name.
                    sql = string.Format(@" ( select case a.[sellWay] when 'C' then (b.foodname||'(赠送)') else b.foodname end as foodname,0 as rtnNum
                                            , a.* from " + tablename1 + @" a left join tbl_foodinfo b on a.pluno=b.foodno where a.flowno = '{0}' ) t ", EscapeSql(item.flowno));
                    Page<PosTranFlowModel> tranFlow = Db.Page<PosTranFlowModel>(1, 1000, "tid asc", null, sql);
                    item.tranFlowList = tranFlow.Items;


                    foreach (var item1 in item.tranFlowList)
                    {
                        // A non-empty size is shown after the name, e.g. a food name followed by
                        // "(L)" when itemsize is "L".
                        if (item1.itemsize != "")
                        {
                            item1.foodname = item1.foodname + "(" + item1.itemsize + ")";
                        }
                    }

                    sql = string.Format(@" ( select * from " + tablename2 + @" where flowno = '{0}' order by tid asc ) t ", EscapeSql(item.flowno));
                    Page<PosTranPayModel> tranPay = Db.Page<PosTranPayModel>(1, 1000, "tid asc", null, sql);

                    // Total of line-level discounts for the order, used both as its own breakdown
                    // row and to separate the whole-order discount below.
                    decimal beforeDiscAmt = item.tranFlowList.Where(t => t.beforeDiscAmt != 0).ToList().Sum(t => t.beforeDiscAmt);

                    // The first payment row supplies the order-level totals; an order with no
                    // payment rows keeps totalAmt 0 and an empty payWay and gets no breakdown.
                    var tranpayModel = tranPay.Items.FirstOrDefault();
                    if (tranpayModel == null)
                        continue;
                    var detail_3 = tranPay.Items.Where(t => t.payWay == "0").FirstOrDefault(); //积分
                    //赠送金额
                    decimal giveAmount = tranPay.Items.Where(t => t.GiveAmt > 0).ToList().Sum(t => t.GiveAmt);
                    //支付溢收金额
                    decimal overAmount = tranPay.Items.Where(t => t.OverAmt != 0).ToList().Sum(t => t.OverAmt);
                    // A payWay "0" row (points) is taken off the receivable: SaleAmt 50 with a
                    // points row of 5 gives totalAmt 45.
                    item.totalAmt = detail_3 != null ? tranpayModel.SaleAmt - detail_3.payAmt : tranpayModel.SaleAmt;
                    item.payWay = tranpayModel.payWay;
                    item.RtnFlowNo = tranpayModel.RtnFlowNo;
                    item.tranType = tranpayModel.tranType;

                    // Member number and name are filled only for 20-character order numbers, from
                    // the first payment row that carries a vipNo.
                    if (item.flowno.Length == 20)
                    {
                        var vipNoNull = tranPay.Items.Where(t => !string.IsNullOrEmpty(t.vipNo)).FirstOrDefault();
                        if (vipNoNull != null)
                        {
                            item.vipNo = vipNoNull.vipNo;
                            if (!string.IsNullOrEmpty(vipNoNull.Remark))
                            {
                                // The member name is taken from Remark as the text after the first
                                // '|' within the part before the first 'L'; a non-empty Remark
                                // without a '|' in that part gives an empty name.
                                var vipParts = vipNoNull.Remark.Split('L')[0].Split('|');
                                item.vipName = vipParts.Length > 1 ? vipParts[1] : "";
                            }
                            else
                            {
                                item.vipName = "";
                            }
                        }
                    }
                    // The breakdown is built in a fixed order: order amount, give-away, line
                    // discount, whole-order discount, reduction, overpayment, receivable, then one
                    // row per payment row. Each optional row is added only when its amount is
                    // non-zero or positive.
                    item.tranPayList.Add(new TranPayView()
                    {
                        typeName = "订单金额",
                        payAmt = tranpayModel.GrosalAmt
                    });

                    if (giveAmount != 0)
                        item.tranPayList.Add(new TranPayView()
                        {
                            typeName = "赠送金额",
                            payAmt = giveAmount
                        });

                   

                    //单品折扣
                    if (beforeDiscAmt > 0)
                    {
                        item.tranPayList.Add(new TranPayView()
                        {
                            typeName = "单品折扣",
                            payAmt = beforeDiscAmt
                        });
                    }

                    //整单折扣
                    if (tranpayModel.AfterDiscAmt > 0)
                    {
                        // The whole-order discount shown is AfterDiscAmt minus the line discounts,
                        // and it is skipped when the rounded difference is zero: AfterDiscAmt 15
                        // with line discounts 5 shows 10, while AfterDiscAmt 12.004 with line
                        // discounts 12 rounds to 12.00 and is skipped.
                        if ((Math.Round(tranpayModel.AfterDiscAmt, 2) - beforeDiscAmt) != 0)
                        {
                            item.tranPayList.Add(new TranPayView()
                            {
                                typeName = "整单折扣",
                                payAmt = tranpayModel.AfterDiscAmt - beforeDiscAmt
                            });
                        }
                    }

                    //减免金额
                    if (tranpayModel.SpDiscAmt != 0)
                    {
                        item.tranPayList.Add(new TranPayView()
                        {
                            typeName = "减免金额",
                            payAmt = tranpayModel.SpDiscAmt
                        });
                    }

                    if (overAmount != 0)
                    {
                        item.tranPayList.Add(new TranPayView()
                        {
                            typeName = "支付溢收",
                            payAmt = overAmount
                        });
                    }

                    item.tranPayList.Add(new TranPayView()
                    {
                        typeName = "应收金额",
                        payAmt = tranpayModel.SaleAmt
                    });


                    // Each payment row becomes one entry: sellWay 'D' rows are change given (找零)
                    // with an empty NetPay; the others are named from tbl_payment.
                    foreach (var payModel in tranPay.Items)
                    {
                        if (payModel.sellWay == "D")
                        {
                            TranPayView view = new TranPayView();

                            view.typeName = "找零";
                            view.payWay = payModel.payWay;
                            view.sellWay = payModel.sellWay;
                            view.payAmt = payModel.payAmt;
                            view.NetPay = "";
                            view.PayNoExt = payModel.PayNoExt;
                            view.itemseq = payModel.itemseq;
						view.PayRemark = payModel.PayRemark;
                            item.tranPayList.Add(view);
                        }
                        else
                        {
                            var type = payModel.payWay;
                            // When payWay has no entry in tbl_payment, model is null, so both
                            // typeName and NetPay end up null for that row.
                            var model = paylist.Where(t => t.payno == type).FirstOrDefault();


                            var ptype = model?.payname;

                            string ttt;
                            //订单号没有wm
                            if (!payModel.flowno.Contains("wm"))
                                ttt = model?.NetPay;
                            else
                                ttt = "";


                            TranPayView tranPayView = new TranPayView();
 
                            // A sellWay 'M' row whose PayRemark contains "LZC" is labelled 零转储
                            // instead of its payment-type name.
                            if (payModel.sellWay == "M")
                            {
                                if (!string.IsNullOrEmpty(payModel.PayRemark) && payModel.PayRemark.Contains("LZC"))
                                {
                                    ptype = "零转储";
                                }
                            }

                          
                            tranPayView.typeName = ptype;
                            tranPayView.payWay = type;
                            tranPayView.sellWay = payModel.sellWay;
                            tranPayView.payAmt = payModel.payAmt;
                            tranPayView.NetPay = ttt;
                            tranPayView.PayNoExt = payModel.PayNoExt;
                            tranPayView.itemseq = payModel.itemseq;
                            tranPayView.rtnPayAmt = payModel.rtnPayAmt;
						tranPayView.PayRemark = payModel.PayRemark;
                            item.tranPayList.Add(tranPayView);
                        }
                    }

                   
                }
            }
           
            return list;
        }

        public string getMbName(string code)
        {
            // Fetches member info by code and returns "" when the call does not succeed; otherwise
            // the entity text is read as MbLoginModel JSON and its mbInfo.mbName is returned.
            MbInfoDAL mdal = new MbInfoDAL();
            var result = mdal.getOneMbInfo(code);

            if (!result.IsSucceed)
            {
                return "";
            }
           string mbResult = result.entity;
          MbLoginModel mbLoginModel = JsonConvert.DeserializeObject<MbLoginModel>(mbResult);

            return mbLoginModel.mbInfo.mbName;
        }

        /// <summary>
        /// 获取门市付款类型
        /// </summary>
        public String GetPayment(string payWay)
        {
            // Maps a platform payment code (NetPay) to the local payno, considering only payment
            // types whose payStatus is not 'N'; GetPaymentByPayno below does the reverse lookup.
            string sql = string.Format(@" select payno from tbl_payment where payStatus!='N' and NetPay = '{0}'", EscapeSql(payWay));
            string payno = Db.ExecuteScalar(sql);

            return payno;
        }


        /// <summary>
        /// 获取门市付款名称
        /// </summary>
        public String GetPaymentByPayno(string payno)
        {
            // Returns the NetPay code for a local payno, under the same payStatus rule as
            // GetPayment.
            string sql = string.Format(@" select NetPay from tbl_payment where payStatus!='N' and payno = '{0}'", EscapeSql(payno));
            string payname = Db.ExecuteScalar(sql);
            
            return payname;
        }



        public PaymentModel GetPaymentInfoByNetPay(string NetPay)
        {
            // Full payment-type row for a platform code, or null when no active type has it; if
            // several match, the first returned row is used.
            string sql = string.Format(@" select * from tbl_payment where payStatus!='N' and NetPay = '{0}'", EscapeSql(NetPay));
            return Db.Query<PaymentModel>(sql).FirstOrDefault();
        }


        public PaymentModel GetPaymentInfoByPayNo(string PayNo)
        {
            // Full payment-type row for a local payno, or null when none is active.
            string sql = string.Format(@" select * from tbl_payment where payStatus!='N' and payno = '{0}'", EscapeSql(PayNo));
            return Db.Query<PaymentModel>(sql).FirstOrDefault();
        }

        /// <summary>
        /// 获取支付方式
        /// </summary>
        public List<PaymentModel>getPaymentList(int Taccount)
        {
            // Active payment types of one account, excluding payno '0' and '1'; Taccount is an int
            // and is appended as a number.
            string sql = @" select * from tbl_payment where TAccount=" + Taccount + " and payStatus!='N' and payno!='0' and payno!='1' ";
            var list = Db.Query<PaymentModel>(sql).ToList();
            return list;
        }
       /// <summary>
       /// 获取不在线的第三方支付方式
       /// </summary>
        public List<PaymentModel> getPaymentListNoOrder(int Taccount)
        {
            // Same as getPaymentList but also drops payno 'E' and any type with a non-empty
            // netPay, leaving only types not linked to a platform.
            string sql = @" select * from tbl_payment where TAccount=" + Taccount + " and ifnull(netPay,'')=''  and payStatus !='N' and payno!='0' and payno!='1' and  payno !='E'";
            var list = Db.Query<PaymentModel>(sql).ToList();
            return list;
        }
        /// <summary>
        /// 根据平台编号获取pos平台的支付方式
        /// </summary>
        public string getPaymentForNetpay(int Taccount,string  netpay)
        {
            // Returns "payno_payname_netPay" for the first active type whose netPay equals the
            // argument, with a null netPay treated as ''; an empty argument therefore matches
            // types that have no platform code.
            string sql = @" select  payno ||'_' || payname ||'_'|| ifnull(netPay,'') from tbl_payment where TAccount=" + Taccount + " and ifnull(netPay,'')='"+ EscapeSql(netpay) + "'  and payStatus !='N'";
            string netres = Db.ExecuteScalar(sql);
            return netres;
        }


        /// <summary>
        /// 添加支付记录
        /// </summary>
        public int SavePosTranPayInfo(PosTranPayModel model)
        {

           // Returns whatever Db.Insert reports for the single row.
           return Db.Insert(model);
        }

        public bool IsTranPayByAccDate(string AccDate)
        {
            // Compares the number of shift-open ('O') and shift-close ('F') payment rows for the
            // accounting date; equal counts return true, e.g. 2 opens and 1 close return false,
            // and a date with neither returns true.
            string sql = string.Format(@" select * from pos_tranpay where AccDate='{0}' and sellWay='O' ", EscapeSql(AccDate));
            List<PosTranPayModel> openList = Db.Query<PosTranPayModel>(sql).ToList();
            sql = string.Format(@" select * from pos_tranpay where  AccDate='{0}' and sellWay='F' ", EscapeSql(AccDate));
            List<PosTranPayModel> closeList = Db.Query<PosTranPayModel>(sql).ToList();
            if (openList.Count==closeList.Count)
            {
                return true;
            }
            else
            return false;
        }

        /// <summary>
        /// 根据验班流水号查询支付记录
        /// </summary>
        /// <param name="shiftFlowno"></param>
        public List<PosTranPayModel> GetTranPayListByShiftFlowno(string shiftFlowno) 
        {
            // Every payment row recorded under the given shift flow number, in the order the query
            // returns them.
            string sql = string.Format(@" select * from  pos_tranpay where ShiftFlowNo='{0}'", EscapeSql(shiftFlowno));
            IEnumerable<PosTranPayModel> posTranPayModels= Db.Query<PosTranPayModel>(sql);
            return posTranPayModels.ToList();
        }

        /// <summary>
        /// 根据营业日期查看是否有班次未关闭
        /// </summary>
        public int IsTranPayOperation(string AccDate)
        {
            // Looks at the latest shift-open row of the date: none returns 1; a matching row in
            // pos_shift returns 2; an open row with no pos_shift entry returns 0.
            string sql = string.Format(@" select shiftflowno from pos_tranpay where accDate='{0}' and sellway='O' order by tid desc limit 1 ", EscapeSql(AccDate));
            string shifflowno = Db.ExecuteScalar(sql);
            if (string.IsNullOrEmpty(shifflowno))
            {
                return 1;//返回1  代表班次没开业
            }
            else
            {
              sql = string.Format(@" select count(1) from pos_shift where flowno='{0}' ", EscapeSql(shifflowno));
             string count = Db.ExecuteScalar(sql);
                // ExecuteScalar returns text here, so the count is compared with the string "0".
                if (count!= "0")
                {
                    return 2; //返回2  正常情况
                }
            }
            return 0;
        }

        /// <summary>
        /// 根据销售流水号查看订单
        /// </summary>
        public Page<T> getOrderListByflowno<T>(string flowno)
        {
            Type type = typeof(T);
            // The table comes from the type's mapping; for sale lines the query also brings the
            // food name, with 临时商品 for items missing from tbl_foodinfo, and the size number from
            // tbl_foodItemsize.
            TableInfo info =DbCommon.ForType(type);
            string tablename = string.Format(@" ( select * from {0} where flowno='{1}' ) t", info.TableName, EscapeSql(flowno));
            if (info.TableName == "pos_tranflow")
            {
                tablename = string.Format(@" ( select a.*,ifnull(b.foodname,'临时商品')  as foodname,c.ItemsizeNo as itemsizeno  from pos_tranflow a left join tbl_foodinfo b on a.pluno=b.foodno and a.TAccount=b.TAccount
                left join tbl_foodItemsize c on a.pluno=c.foodno and c.itemsize=a.itemsize   and c.TAccount=a.TAccount  where a.flowno='{0}' ) t ", EscapeSql(flowno));
            }
            // One page of up to 1000 rows for the order, sorted by tid.
            Page<T> list = Db.Page<T>(1, 1000, "order by tid", null, tablename);
            return list;
        }


        /// <summary>
        /// 根据销售流水号查看云端订单
        /// </summary>
        public Page<T> getOrderListByflownoServer<T>(string flowno)
        {
            Type type = typeof(T);
            TableInfo info = DbCommon.ForType(type);
            string tablename ="";
            // Redirects the mapped local table to its cloud copy; for any other mapped table
            // tablename stays empty.
            if(info.TableName == "pos_tranflow")
            {
                tablename = "pos_tranflowserver";
            }
            else if (info.TableName == "pos_tranpay")
            {
                tablename = "pos_tranpayserver";
            }

            string sql = string.Format(@" ( select * from {0} where flowno='{1}' ) t", tablename, EscapeSql(flowno));
            if (tablename == "pos_tranflowserver")
            {
                // Sale lines from the cloud copy get the same food-name and size-number joins as
                // the local query in getOrderListByflowno.
                sql = string.Format(@" ( select a.*,ifnull(b.foodname,'临时商品')  as foodname,c.ItemsizeNo as itemsizeno  from pos_tranflowserver a left join tbl_foodinfo b on a.pluno=b.foodno and a.TAccount=b.TAccount
                left join tbl_foodItemsize c on a.pluno=c.foodno and c.itemsize=a.itemsize   and c.TAccount=a.TAccount  where a.flowno='{0}' ) t ", EscapeSql(flowno));
            }
            Page<T> list = Db.Page<T>(1, 1000, "order by tid", null, sql);
            return list;
        }

        /// <summary>
        /// 根据条件查询商品销售明细信息
        /// </summary>
        public Page<PosTranFlowModel> getTranFlowList(int page=1,int perPage=1000,string catid="",
                                       string pcatid = "",
                                        string operId = "",
                                        string operDateHourStart = "",
                                        string operDateHourEnd= "",
                                        string accDateStart = "",
										string accDateEnd="",
                                        string codeKey="")
        {
            // Sale lines joined to food name and category, with each filter added only when its
            // argument is non-empty.
            string sql = @"( select c.catid,c.catName,c.pcatid,
                            b.foodname,a.* from pos_tranflow a left join tbl_foodinfo b on a.pluno = b.foodno and a.TAccount = b.taccount
                            left join tbl_catdefine c on b.catno = c.catid and c.TAccount = a.TAccount
                            where 1=1  ";
            if (!string.IsNullOrEmpty(operId))
            {
                sql = sql + " and a.operId='" + EscapeSql(operId) + "' ";
            }
			// Category rules: catid and pcatid together match catid exactly to pcatid; catid alone
			// matches categories whose pcatid starts with it or whose catid equals it; pcatid
			// alone matches catid exactly.
			if (!string.IsNullOrEmpty(catid))
			{
				if (!string.IsNullOrEmpty(pcatid))
				{
					sql = sql + " and c.catid = '" + EscapeSql(pcatid) + "'";
				}
				else
				{
					sql = sql + " and (c.pcatid like '" + EscapeSql(catid) + "%' or c.catid ='"+EscapeSql(catid)+"') ";
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(pcatid))
				{
					sql = sql + " and c.catid = '" + EscapeSql(pcatid) + "'";

				}
			}



            // Start bound: a date plus an "HH:mm" time filters operDate from that moment, e.g.
            // date D and "08:30" gives operDate >= D 08:30:00; a time alone is applied to the
            // cached accounting date; a date alone filters AccDate from that date. The time text
            // must contain ':' or the index [1] throws.
            if (!string.IsNullOrEmpty(accDateStart) || !string.IsNullOrEmpty(operDateHourStart))
            {
                if (!string.IsNullOrEmpty(accDateStart) && !string.IsNullOrEmpty(operDateHourStart ))
                {
                    
                    DateTime date = DateTime.Parse(accDateStart);
                    date = date.AddHours(Double.Parse(operDateHourStart.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourStart.Split(':')[1]));

                    // The bound is written in a fixed invariant format, so the compared
                    // text does not follow the machine's date format.
                    sql = sql + " and a.operDate >= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (string.IsNullOrEmpty(accDateStart) && !string.IsNullOrEmpty(operDateHourStart ))
                {

                    DateTime date = DateTime.Parse(CacheUser.AccDate);
                    date = date.AddHours(Double.Parse(operDateHourStart.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourStart.Split(':')[1]));

                    sql = sql + " and a.operDate >= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (!string.IsNullOrEmpty(accDateStart) && string.IsNullOrEmpty(operDateHourStart))
                {
                    sql = sql + " and a.AccDate >= '" + EscapeSql(accDateStart) + "'";
                }

            }
           
            // The end bound follows the same three cases with <=, so a date-only end includes rows
            // of that accounting date.
            if (!string.IsNullOrEmpty(accDateEnd) || !string.IsNullOrEmpty(operDateHourEnd ))
            {
                if (!string.IsNullOrEmpty(operDateHourEnd ) && !string.IsNullOrEmpty(accDateEnd))
                {
					
					DateTime date = DateTime.Parse(accDateEnd);
					date = date.AddHours(Double.Parse(operDateHourEnd.Split(':')[0]));
					DateTime dtime = date.AddMinutes(Double.Parse(operDateHourEnd.Split(':')[1]));

					sql = sql + " and a.operDate <= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
				}
                if (!string.IsNullOrEmpty( operDateHourEnd )  && string.IsNullOrEmpty( accDateEnd))
                {
                    DateTime date = DateTime.Parse(CacheUser.AccDate);
                    date = date.AddHours(Double.Parse(operDateHourEnd.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourEnd.Split(':')[1]));

                    sql = sql + " and a.operDate <= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (string.IsNullOrEmpty( operDateHourEnd ) && !string.IsNullOrEmpty(accDateEnd))
                {
                    sql = sql + " and a.AccDate <= '" + EscapeSql(accDateEnd) + "'";
                }

            }

            if (!string.IsNullOrEmpty(codeKey))
            {
                // codeKey matches the TimeBand column exactly.
                sql = sql + " and a.TimeBand = '" + EscapeSql(codeKey) + "' ";
            }
            // The inner query is ordered by tid descending and the page sort uses TId descending
            // as well.
            sql += " order by a.tid desc ) t ";
            Page<PosTranFlowModel> list = Db.Page<PosTranFlowModel>(page, perPage, "TId desc", null,sql);
            return list;
        }

        /// <summary>
        /// 综合报表
        /// </summary>
        public SaleReportViewModel GetSaleReport(string catid = "",
                                       string pcatid = "",
                                        string operId = "",
                                        string operDateHourStart = "",
                                        string operDateHourEnd = "",
                                        string accDateStart = "",
                                        string accDateEnd = "",
                                        string codeKey = "")
        {
            // The filters are gathered in whereSql instead of being added to sql, so the detail
            // query and the per-food query below apply the same conditions.
            string sql = @" select c.catid,c.catName,c.pcatid,
                            b.foodname,a.* from pos_tranflow a left join tbl_foodinfo b on a.pluno = b.foodno and a.TAccount = b.taccount
                            left join tbl_catdefine c on b.catno = c.catid and c.TAccount = a.TAccount
                            where 1=1  ";

            string whereSql = "";
            if (!string.IsNullOrEmpty(operId)) 
            {
                whereSql = whereSql + " and a.operId='" + EscapeSql(operId) + "' ";
            }
            // Unlike getTranFlowList, pcatid and catid are separate exact filters (catid on the
            // category id, pcatid on the parent id), and both apply when both are given.
            if (!string.IsNullOrEmpty(pcatid))
            {
                whereSql = whereSql + " and c.catid = '" + EscapeSql(pcatid) + "'";
            }
            if (!string.IsNullOrEmpty(catid))
            {
                whereSql = whereSql + " and c.pcatid = '" + EscapeSql(catid) + "'";
            }
            // Start and end bounds follow the same three cases as getTranFlowList, with times
            // applied to the cached accounting date when no date is given.
            if (!string.IsNullOrEmpty(accDateStart) || !string.IsNullOrEmpty(operDateHourStart))
            {
                if (!string.IsNullOrEmpty(accDateStart) && !string.IsNullOrEmpty(operDateHourStart))
                {

                    DateTime date = DateTime.Parse(accDateStart);
                    date = date.AddHours(Double.Parse(operDateHourStart.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourStart.Split(':')[1]));

                    whereSql = whereSql + " and a.operDate >= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (string.IsNullOrEmpty(accDateStart) && !string.IsNullOrEmpty(operDateHourStart))
                {

                    DateTime date = DateTime.Parse(CacheUser.AccDate);
                    date = date.AddHours(Double.Parse(operDateHourStart.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourStart.Split(':')[1]));

                    whereSql = whereSql + " and a.operDate >= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (!string.IsNullOrEmpty(accDateStart) && string.IsNullOrEmpty(operDateHourStart))
                {
                    whereSql = whereSql + " and a.AccDate >= '" + EscapeSql(accDateStart) + "'";
                }

            }

            if (!string.IsNullOrEmpty(accDateEnd) || !string.IsNullOrEmpty(operDateHourEnd))
            {
                if (!string.IsNullOrEmpty(operDateHourEnd) && !string.IsNullOrEmpty(accDateEnd))
                {

                    DateTime date = DateTime.Parse(accDateEnd);
                    date = date.AddHours(Double.Parse(operDateHourEnd.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourEnd.Split(':')[1]));

                    whereSql = whereSql + " and a.operDate <= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (!string.IsNullOrEmpty(operDateHourEnd) && string.IsNullOrEmpty(accDateEnd))
                {
                    DateTime date = DateTime.Parse(CacheUser.AccDate);
                    date = date.AddHours(Double.Parse(operDateHourEnd.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourEnd.Split(':')[1]));

                    whereSql = whereSql + " and a.operDate <= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (string.IsNullOrEmpty(operDateHourEnd) && !string.IsNullOrEmpty(accDateEnd))
                {
                    whereSql = whereSql + " and a.AccDate <= '" + EscapeSql(accDateEnd) + "'";
                }
            }

            if (!string.IsNullOrEmpty(codeKey))
            {
                whereSql = whereSql + " and a.TimeBand = '" + EscapeSql(codeKey) + "' ";
            }

            //本次全部数据
            List<PosTranFlowModel> allData = Db.Query<PosTranFlowModel>(sql+ whereSql).ToList(); 

            SaleReportViewModel model = new SaleReportViewModel();
            // Lines are split by sellWay in memory: 'A' sales, 'B' returns, 'C' give-aways.
            var plusA = allData.Where(t => t.sellWay == "A");//商品
            var subtractB = allData.Where(t => t.sellWay == "B");//退货
            var subtractD = allData.Where(t => t.sellWay == "D");//外送
            var plusC = allData.Where(t => t.sellWay == "C");//赠品

            // Order amount is list price times quantity for sales minus the amount of returns: two
            // sales lines at 10 each minus a return of 8 give 12. The sale amount subtracts
            // returns in the same way.
            model.grosalAmt = plusA.Sum(t => t.unitPrice*t.saleQty) - subtractB.Sum(t => t.saleAmt);//订单金额=原价总金额
			model.saleAmt = plusA.Sum(t => t.saleAmt) - subtractB.Sum(t => t.saleAmt);//销售金额
            model.discAmt = plusA.Sum(t => t.DiscAmt);//折扣金额
            // Counts distinct order numbers among sales lines only, so an order made only of
            // returns or give-aways is not counted.
            model.orderCount = plusA.Select(t => t.flowno).Distinct().ToList().Count;//订单总数
            // Give-away value is taken at list price (unitPrice times quantity), not at sale
            // amount.
            model.sendAmt = plusC.Sum(t => t.unitPrice*t.saleQty);//赠送金额

            //商品销售统计
            string sql2 = @" select case when ifnull(b.foodname,'')='' then '临时商品' else b.foodname end as foodName, sum(case when (a.sellWay = 'A' or a.sellWay = 'C') then a.saleQty when a.sellWay = 'B' then -a.saleQty else 0 end) as saleQty,
                                    sum(case when (a.sellWay = 'A' or a.sellWay = 'C') then a.saleQty*a.salePrice when a.sellWay = 'B' then -a.saleQty*a.salePrice else 0 end) as saleAmt
                                    from pos_tranflow a 
                                    left join tbl_foodinfo b on a.pluno = b.foodno and a.TAccount = b.taccount
                                    left join tbl_catdefine c on b.catno = c.catid and c.TAccount = a.TAccount 
                                    where 1=1 ";
            // Grouped by food name, so items with no name share one row shown as 临时商品; 'A' and 'C'
            // lines add and 'B' lines subtract, e.g. 3 sold at 5 and 1 returned give quantity 2
            // and amount 10.
            sql2 = sql2 + whereSql+ " group by b.foodname";
            List<SaleModel> result2 = Db.Query<SaleModel>(sql2).ToList();
             model.saleList = result2;
            return model;
        }

        /// <summary>
        ///营业日报
        /// </summary>
        public SaleReportViewModel GetCashReportInfo(string operId = "",
                                        string businessHours = "",
                                        string operDateHourStart = "",
                                        string operDateHourEnd = "",
                                        string accDateStart = "",
                                        string accDateEnd = "",
                                        string codeKey = ""
                                        )
        {
            // Payment rows with their payment-type name, leaving out shift-open and shift-close
            // rows.
            string sql = @" select b.payname,a.* from pos_tranpay a left join tbl_payment b on a.payWay=b.payno and a.TAccount=b.TAccount where 1=1 and a.sellWay!='O' and a.sellWay!='F' ";
            if (!string.IsNullOrEmpty(operId))
            {
                sql = sql + " and a.operId='" + EscapeSql(operId) + "' ";
            }
            // Date and time bounds follow the same three cases as the other reports.
            if (!string.IsNullOrEmpty(accDateStart) || !string.IsNullOrEmpty(operDateHourStart))
            {
                if (!string.IsNullOrEmpty(accDateStart) && !string.IsNullOrEmpty(operDateHourStart))
                {

                    DateTime date = DateTime.Parse(accDateStart);
                    date = date.AddHours(Double.Parse(operDateHourStart.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourStart.Split(':')[1]));

                    sql = sql + " and a.operDate >= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (string.IsNullOrEmpty(accDateStart) && !string.IsNullOrEmpty(operDateHourStart))
                {

                    DateTime date = DateTime.Parse(CacheUser.AccDate);
                    date = date.AddHours(Double.Parse(operDateHourStart.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourStart.Split(':')[1]));

                    sql = sql + " and a.operDate >= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (!string.IsNullOrEmpty(accDateStart) && string.IsNullOrEmpty(operDateHourStart))
                {
                    sql = sql + " and a.AccDate >= '" + EscapeSql(accDateStart) + "'";
                }
            }

            if (!string.IsNullOrEmpty(accDateEnd) || !string.IsNullOrEmpty(operDateHourEnd))
            {
                if (!string.IsNullOrEmpty(operDateHourEnd) && !string.IsNullOrEmpty(accDateEnd))
                {

                    DateTime date = DateTime.Parse(accDateEnd);
                    date = date.AddHours(Double.Parse(operDateHourEnd.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourEnd.Split(':')[1]));

                    sql = sql + " and a.operDate <= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (!string.IsNullOrEmpty(operDateHourEnd) && string.IsNullOrEmpty(accDateEnd))
                {
                    DateTime date = DateTime.Parse(CacheUser.AccDate);
                    date = date.AddHours(Double.Parse(operDateHourEnd.Split(':')[0]));
                    DateTime dtime = date.AddMinutes(Double.Parse(operDateHourEnd.Split(':')[1]));

                    sql = sql + " and a.operDate <= '" + dtime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + "'";
                }
                if (string.IsNullOrEmpty(operDateHourEnd) && !string.IsNullOrEmpty(accDateEnd))
                {
                    sql = sql + " and a.AccDate <= '" + EscapeSql(accDateEnd) + "'";
                }
            }
            // With no date or time given at all, the report covers only the current cached
            // accounting date.
            if (string.IsNullOrEmpty(accDateEnd) && string.IsNullOrEmpty(operDateHourEnd) &&
               string.IsNullOrEmpty(accDateStart) && string.IsNullOrEmpty(operDateHourStart))
            {
                sql = sql + " and a.AccDate = '" + CacheUser.AccDate + "'";
            }
            if (!string.IsNullOrEmpty(codeKey))
            {
                sql = sql + " and a.TimeBand = '" + EscapeSql(codeKey) + "' ";
            }
                List<PosTranPayModel> list = Db.Query<PosTranPayModel>(sql).ToList();

            SaleReportViewModel model = new SaleReportViewModel();
            var plusA = list.Where(t => t.sellWay == "A");//商品
            var subtractB = list.Where(t => t.sellWay == "B");//退货
            var subtractD = list.Where(t => t.sellWay == "D");//找零
            // Overpayment, order amount and sale amount are sales minus returns over every payment
            // row.
            model.overAmt = plusA.Sum(t => t.OverAmt) - subtractB.Sum(t => t.OverAmt);
            model.grosalAmt = plusA.Sum(t => t.GrosalAmt) - subtractB.Sum(t => t.GrosalAmt);
            model.saleAmt = plusA.Sum(t => t.SaleAmt) - subtractB.Sum(t => t.SaleAmt);
            // Discounts are summed only from rows with itemseq 1, for sales and for returns.
            model.discAmt = plusA.Where(t=>t.itemseq==1).Sum(t => t.AfterDiscAmt +t.SpDiscAmt)-subtractB.Where(t=>t.itemseq==1).Sum(t => t.AfterDiscAmt + t.SpDiscAmt);

            // Order count is distinct order numbers among sales rows; the refund count below does
            // the same for return rows.
            model.orderCount = plusA.Select(t => t.flowno).Distinct().ToList().Count;
            model.sendAmt = plusA.Sum(t => t.GiveAmt)-subtractB.Sum(t=>t.GiveAmt);
            model.refundAmt = subtractB.Sum(t => t.SaleAmt);
            model.refundCount = subtractB.Select(t => t.flowno).Distinct().ToList().Count;

            // Payment names come from sales rows only, so a name seen only on returns or change
            // rows gets no entry.
            List<string> paynameList = plusA.Select(t => t.payname).Distinct().ToList();
            List<PayModel> payList = new List<PayModel>();
            foreach (var item in paynameList)
            {
                PayModel m = new PayModel();
                m.payName = item;
                // Per name, sales minus returns minus change given: cash taken 100 with change 20
                // gives 80.
                m.payAmt = plusA.Where(t=>t.payname==item).Sum(t => t.payAmt) - subtractB.Where(t => t.payname == item).Sum(t => t.payAmt) - subtractD.Where(t => t.payname == item).Sum(t => t.payAmt) ;
                // payCount is the number of sales rows with that name, not the number of orders.
                m.payCount = plusA.Where(t => t.payname == item).Distinct().ToList().Count;
                payList.Add(m);
            }
            model.payList = payList;

            return model;
        }
        /// <summary>
        /// 获取开班员工
        /// </summary>
        public string OpenUser(string AccDate)
        {
            // Operator of the latest shift-open row for the accounting date, using the same row
            // choice as IsTranPayOperation.
            string sql = string.Format(@" select operId from pos_tranpay where accDate='{0}' and sellway='O' order by tid desc limit 1 ", EscapeSql(AccDate));
            string operId = Db.ExecuteScalar(sql);
            return operId;
        }
        /// <summary>
        /// 根据销售流水号跟行号去销售明细表里面查询数据
        /// </summary>
        public PosTranFlowModel GetTranFlowByItemseq(string flowno, int itemseq)
        {
            // One sale line picked by order number and line number; itemseq is an int and is
            // written into the query unquoted. Returns null when no line matches.
            string sql = string.Format(@" select * from pos_tranflow where flowno='{0}' and itemseq={1}", EscapeSql(flowno), itemseq);
            PosTranFlowModel model = Db.Query<PosTranFlowModel>(sql).FirstOrDefault();
            return model;
        }

        /// <summary>
        /// 根据销售流水号查看支付记录
        /// </summary>
        public PosTranPayModel GetTranPay(string flowno)
        {
            // The first payment row of the order, or null when there is none; orders with several
            // payment rows return only that first row.
            string sql = string.Format(@" select * from pos_tranpay where flowno='{0}'", EscapeSql(flowno));
            PosTranPayModel model = Db.Query<PosTranPayModel>(sql).FirstOrDefault();
            return model;
        }

        /// <summary>
        /// 获取开班最大流水号
        /// </summary>
        public string GetMaxShiftFlowNo()
        {
            // Highest shift flow number among shift-open rows, compared as text.
            string sql = string.Format(@" select max(shiftflowno) from pos_tranpay where sellway = 'O'");
            string shiftFlowNo = Db.ExecuteScalar(sql);
            return shiftFlowNo;
        }

        /// <summary>
        /// 根据交班取会账日期
        /// </summary>
        public string GetAccDate(string shiftFlowNo)
        {
            // Accounting date recorded on the shift-open row of the given shift.
            string sql = string.Format(@" select accdate from pos_tranpay where sellway = 'O' and shiftflowno='{0}'", EscapeSql(shiftFlowNo));
            string accDate = Db.ExecuteScalar(sql);
            return accDate;
        }

        /// <summary>
        /// 获取最后一笔订单
        /// </summary>
        public string GetLastOrderFlowno()
        {
            // Order number of the sales payment row with the highest tid, i.e. the latest recorded
            // sale.
            string sql = string.Format(@" select  flowno from pos_tranpay where sellway = 'A' order by tid desc limit 1");
            string flowno = Db.ExecuteScalar(sql);
            return flowno;
        }

        /// <summary>
        /// 获取明细数量
        /// </summary>
        public string getTranFlowTotalQty(string flowno)
        {
            // The total has two parts: lines whose item exists in tbl_foodinfo count 1 each when
            // the fifth character of FlagGroup is 'Y', or their saleQty otherwise; lines whose
            // item is not in tbl_foodinfo count their saleQty. Example: a 'Y' line with quantity
            // 0.5, a normal line of 3 and an unknown item of 2 give 1 + 3 + 2 = 6.
            string sql = string.Format(@" SELECT SUM(resultQty) as resultQty FROM
                                    (    
                                        SELECT SUM(CASE WHEN SUBSTR(b.FlagGroup, 5, 1) = 'Y' THEN 1 ELSE a.saleQty END) AS resultQty
                                        FROM pos_tranflow a
                                        JOIN tbl_foodinfo b
                                          ON a.TAccount = b.TAccount
                                         AND a.pluno = b.foodno
                                        WHERE a.flowno = '{0}'
                                        UNION ALL   
                                        SELECT SUM(saleQty) AS resultQty
                                        FROM pos_tranflow
                                        WHERE flowno = '{0}'
                                          AND pluno NOT IN (
                                              SELECT a.pluno
                                              FROM pos_tranflow a
                                              JOIN tbl_foodinfo b
                                                ON a.TAccount = b.TAccount
                                               AND a.pluno = b.foodno
                                              WHERE a.flowno = '{0}'
                                                AND a.pluno IS NOT NULL  
                                          )
                                    )",EscapeSql(flowno));
            // The sum comes back as text, as ExecuteScalar returns it.
            var total = Db.ExecuteScalar(sql);
            return total;
        }
    }
}
