/*
 * Writes shift records and builds both the end-of-shift summary and the shift history from
 * pos_tranpay, pos_tranflow, pos_mbCardFlow and pos_shift. GetPosShiftByFlowmo runs several
 * aggregate queries for one shift flow number and packs them into an OverWorkViewModel with five
 * sections: turnover by payment, cash, order counts, member top-ups and sales by category. Amounts
 * are signed in SQL by sellWay, with 'B' rows subtracted, and multiplied by 1.000000 so the sums
 * come back as floating-point values. GetShiftList pages grouped pos_shift rows and then fills in
 * each row's cash difference with a separate query.
 */
using System.Collections.Generic;
using System.Linq;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using DataAccess;
using DataAccess.Entity;
using MELMEMEX.Model.viewModel;
using MELMEMEX.Common.Utility;
namespace MELMEMEX.DAL
{
    public class PosShiftDAL : IPosShiftDAL
    {
        public DataBase Db = new DataBase(true);

        public int InsertPosShift(List<PosShiftModel> model)
        {
            return Db.Insert<PosShiftModel>(model, true);
        }

        public OverWorkViewModel GetPosShiftByFlowmo(string flowno, bool IsHistory = false)
        {
            string sql = "";
            OverWorkViewModel owvModel = new OverWorkViewModel();
            #region 现金数据
            // Produces one row per payment method, leaving out sellWay 'O' and 'F' rows and
            // remarks matching CK_%. For payAmt, 'M' rows add 0, 'B' and 'D' rows add
            // OverAmt-payAmt, and all other rows add payAmt-OverAmt. For example, a sale paid 100
            // with 5 over gives 95, and a 'B' row with the same figures gives -95.
            sql = string.Format(
                    @"  select b.payname,count(1) as count,
ifnull(SUM(case sellway when 'B' then -GrosalAmt else GrosalAmt end),0) * 1.000000 as GrosalAmt,
ifnull(SUM(case sellway when 'B' then -SaleAmt else SaleAmt end),0) * 1.000000 as SaleAmt,
ifnull(SUM(case sellway when 'B' then -OverAmt else OverAmt end),0) * 1.000000 as OverAmt,
payWay,
ifnull(SUM(case sellway when 'M' then 0 else (case sellway when 'B' then -payAmt+OverAmt when 'D' then -payAmt+OverAmt else payAmt-OverAmt end)end),0) * 1.000000 as payAmt
from pos_tranpay a left join tbl_payment b
  on a.TAccount=b.TAccount and a.payWay=b.payno
where ShiftFlowNo = '{0}' and sellWay != 'O' and sellWay != 'F' and a.remark not like 'CK_%'
group by payway
 ", SqlText.Escape(flowno));
            List<StatisticalItem> xjsModel = Db.Query<StatisticalItem>(sql, null).ToList();
            // Every nonzero OverAmt is added both to payOverAmt and to a separate overpayment row.
            // That row is appended only when the total is positive, but payOverAmt still feeds the
            // turnover figures below even when it is zero or negative.
            decimal payOverAmt = 0;
            StatisticalItem overPayItem = new StatisticalItem();
            overPayItem.payname = "支付溢收";
            foreach (var p in xjsModel)
            {
                if (p.OverAmt != 0)
                {
                    payOverAmt = payOverAmt + p.OverAmt;
                    overPayItem.payAmt = overPayItem.payAmt + p.OverAmt;
                }
            }
            if (payOverAmt > 0)
            {
                xjsModel.Add(overPayItem);
            }
            #endregion
            #region 班结单头
            sql = string.Format(
                @"  select a.payWay,b.payname,sum(SaleAmt)*1.000000 as SaleAmt,count(1) as count from pos_tranpay a left join tbl_payment b
  on (a.TAccount=b.TAccount and a.payWay=b.payno)
   where a.ShiftFlowNo='{0}' and a.sellWay!='O' and a.sellWay!='F' and a.sellWay='B'
	group by a.payWay,b.payname ", SqlText.Escape(flowno));
            List<StatisticalItem> zdModel = Db.Query<StatisticalItem>(sql, null).ToList();
            // Counts sale orders (sellWay 'A') rather than payment rows. An order paid in three
            // parts counts once because of the inner group by flowno.
            sql = string.Format(" select count(1) from (select flowno from pos_tranpay where ShiftFlowNo='{0}' and sellWay='A' group by flowno) t ", SqlText.Escape(flowno));
            decimal zdjdCount = Db.Query<decimal>(sql, null).FirstOrDefault();
            //退货订单
            sql = string.Format(" select count(1) from (select flowno from pos_tranpay where  ShiftFlowNo='{0}' and sellWay='B' group by flowno) t ", SqlText.Escape(flowno));
            decimal zdthdCount = Db.Query<decimal>(sql, null).FirstOrDefault();
            //退货金额
            sql = string.Format(" select ifnull(sum(payAmt),0) from pos_tranpay where  ShiftFlowNo='{0}' and sellWay='B'", SqlText.Escape(flowno));
            // The ifnull makes a shift with no returns yield 0 instead of null.
            decimal zdthjeCount = Db.Query<decimal>(sql, null).FirstOrDefault();
            if (IsHistory)
            {
                // Grouping by flowno merges the per-payment-method pos_shift rows into one total.
                // If no row exists, an empty shift model is used so the totals start from zero.
                sql = string.Format(" select flowno,sum(SaleAmt)*1.000000 as SaleAmt,sum(tranInCount) as tranInCount,sum(CardRealAmt)*1.000000 as CardRealAmt,CashierId,operDate from pos_shift where flowno='{0}' group by flowno ", SqlText.Escape(flowno));
                var shiftModel = Db.Query<PosShiftModel>(sql, null).FirstOrDefault() ?? new PosShiftModel();
                owvModel.shiftModel = shiftModel;
            }
            else
            {
                // For a live shift, turnover is the sum of the signed per-payment SaleAmt just
                // queried, and the other shift fields keep their defaults.
                PosShiftModel shiftModel = new PosShiftModel();
                shiftModel.SaleAmt = xjsModel.Sum(t => t.SaleAmt);
                owvModel.shiftModel = shiftModel;
            }
            // The cash section is the payment way 'A' rows, and its total is their net payAmt.
            List<StatisticalItem> XjYyeModel = xjsModel.Where(t => t.payWay == "A").ToList();

            #endregion
            #region 会员储值统计
            // Top-ups are limited to the cached user's account. int.Parse throws if tAccount is
            // not an integer string, and the parsed number goes into the SQL unquoted.
            var user = CacheUser.GetCacheUser();
            sql = string.Format(" select a.PayWay,sum(a.realAmt)*1.000000 as realAmt,b.[payname] from pos_mbCardFlow  a left join tbl_payment b on a.PayWay=b.payno  and a.[TAccount]=b.[TAccount]  where a.taccount={0} and a.ShiftFlowNo='{1}' and a.AddType='A' group by  a.PayWay", int.Parse(user.tAccount), SqlText.Escape(flowno));
            var czmodel = Db.Query<PosmbCardFlowModel>(sql, null).ToList();

            // This is the total of all top-up amounts, or 0 when the shift has none.
            decimal chuzhi = czmodel.Count > 0 ? czmodel.Sum(t => t.realAmt) : 0;
            List<StatisticalItem> czModel = new List<StatisticalItem>();
            // Each top-up group becomes an item that carries the same amount as both SaleAmt and
            // payAmt.
            foreach (var item in czmodel)
            {
                StatisticalItem cz = new StatisticalItem();
                cz.payname = item.payname;
                cz.SaleAmt = item.realAmt;
                cz.payAmt = item.realAmt;
                czModel.Add(cz);
            }
            #endregion
            #region 分类销售统计 
            // Computes category sales from pos_tranflow: sellWay 'A' and 'C' add saleAmt, 'B'
            // subtracts it, and any other value counts 0. Rows load into PosmbCardFlowModel with
            // the category id in PayWay and its name in payname. In SQLite, INDEXED BY makes the
            // statement fail if the named index is absent.
            sql = string.Format(@" select A.scatno as PayWay,B.catName as payname,
                                sum(case when (A.sellWay = 'A' or A.sellWay = 'C') then A.saleAmt when A.sellWay = 'B' then -A.saleAmt else 0 end)*1.000000 as realAmt
                                from pos_tranflow as A INDEXED BY idx_pos_tranflow_shiftFlowno left join tbl_catdefine B INDEXED BY idx_tbl_catdefine on A.scatno=B.catid 
                                where shiftFlowno='{0}'
                                group by A.scatno,B.catName,B.pcatid", SqlText.Escape(flowno));
            var flowsmodel = Db.Query<PosmbCardFlowModel>(sql, null).ToList();
            List<StatisticalItem> flowModel = new List<StatisticalItem>();
            foreach (var item in flowsmodel)
            {
                StatisticalItem cz = new StatisticalItem();
                cz.payname = item.payname;
                cz.SaleAmt = item.realAmt;
                cz.payAmt = item.realAmt;
                flowModel.Add(cz);
            }
            #endregion

            // The sections are built in a fixed order. Turnover adds payOverAmt here, but the
            // category section uses shiftModel.SaleAmt before the increment below. For example,
            // with SaleAmt 1000 and 5 overpaid, turnover shows 1005 and the category section shows
            // 1000.
            List<OverStatisticalModel> osmModel = new List<OverStatisticalModel>()
            {
                
                new OverStatisticalModel   { title="收银营业额", total =owvModel.shiftModel.SaleAmt + payOverAmt,statisticalItemList= xjsModel },
                new OverStatisticalModel   {title="收银现金",total =XjYyeModel.Sum(t=>t.payAmt), statisticalItemList=XjYyeModel },
                 new OverStatisticalModel   {title="总订单",total =zdjdCount, statisticalItemList= new List<StatisticalItem>(){
                    new StatisticalItem() { payname="结账订单", payAmt=zdjdCount },
                    new StatisticalItem() { payname="退货订单", payAmt=zdthdCount },
                    new StatisticalItem() { payname="退货金额", payAmt=zdthjeCount }} },
                new OverStatisticalModel   {title="会员储值",total =chuzhi, statisticalItemList= czModel },
                  new OverStatisticalModel   {title="分类销售统计",total =owvModel.shiftModel.SaleAmt, statisticalItemList= flowModel },
            };
            owvModel.statisticalList = osmModel;
            // This runs after the sections are built, so only the returned shift model gains the
            // overpayment. For a history shift it changes the loaded object, not the pos_shift
            // table.
            owvModel.shiftModel.SaleAmt += payOverAmt;
            return owvModel;
        }

        public Page<PosShiftModel> GetShiftList(int page = 1, int perpage = 10, string bTime = "", string eTime = "")
        {
            // Sums pos_shift rows per flowno. bTime and eTime compare operDate as text, both
            // bounds are inclusive, and either may be left out. The whole text is a derived table
            // handed to Db.Page, which orders it by operDate with the newest first.
            string sql = string.Format(@" ( select flowno,sum(SaleAmt)*1.000000 as SaleAmt,sum(tranInCount) as tranInCount,sum(CardRealAmt)*1.000000 as CardRealAmt,CashierId,operDate from pos_shift  where 1=1 ");
            if (!string.IsNullOrEmpty(bTime))
            {
                sql += " and operDate >= '" + SqlText.Escape(bTime) + "' ";
            }
            if (!string.IsNullOrEmpty(eTime))
            {
                sql += " and operDate <= '" + SqlText.Escape(eTime) + "' ";
            }
            sql += " group by flowno ) t ";
            Page<PosShiftModel> list = Db.Page<PosShiftModel>(page, perpage, "operDate desc", null, sql);
            foreach (var p in list.Items)
            {
                // This issues one extra query per listed shift. A shift with no cash row gets a
                // difference of 0, because no value comes back.
                sql = string.Format(" select (RealRmbAmt-payAmt) as RmbDiff  from pos_shift where flowno='{0}' and payway='A' ", SqlText.Escape(p.flowno));
                var rmbDiff = Db.ExecuteScalar(sql);
                p.RmbDiff = string.IsNullOrEmpty(rmbDiff) ? 0 : decimal.Parse(rmbDiff);
            }
            return list;
        }

        /// <summary>
        /// 根据上下班记录标识获取会员卡储值统计
        /// </summary>
        /// <param name="ShiftFlowNo"></param>
        /// <returns></returns>
        public List<PosmbCardFlowModel> getCardFlowListByShiftFlowNo(string ShiftFlowNo)
        {
            // Uses the same top-up grouping as the shift summary, adds a row count and drops the
            // account filter.
            string sql = string.Format(" select a.PayWay,sum(a.realAmt)*1.000000 as realAmt,b.[payname],count(1) as count from pos_mbCardFlow  a left join tbl_payment b on a.PayWay=b.payno  and a.[TAccount]=b.[TAccount]  where  a.ShiftFlowNo='{0}' and a.AddType='A' group by  a.PayWay", SqlText.Escape(ShiftFlowNo));
            var list = Db.Query<PosmbCardFlowModel>(sql, null).ToList();
            return list;

        }

        /// <summary>
        /// 根据上下班记录标识获取支付方式统计
        /// </summary>
        /// <param name="ShiftFlowno"></param>
        /// <returns></returns>
        public List<StatisticalItem> getTranPayShiftByShiftFlowno(string ShiftFlowno)
        {
            // Gives sales per payment method without returns or 'O' and 'F' rows. Unlike the
            // summary query, SaleAmt here is neither signed nor net of overpayment.
            string sql = string.Format(@" select a.PayWay,sum(a.saleamt)*1.000000 as SaleAmt,b.[payname],count(1) as count
  from pos_tranpay  a left join tbl_payment b on a.PayWay=b.payno  and a.[TAccount]=b.[TAccount]  
  where  a.ShiftFlowNo='{0}' and a.[sellWay] !='B' and a.sellWay!='O' and a.sellWay!='F' group by  a.PayWay ", SqlText.Escape(ShiftFlowno));
            var list = Db.Query<StatisticalItem>(sql, null).ToList();
            return list;
        }


    }
}
