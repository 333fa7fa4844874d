/*
 * Reads special-price rows from pm_spPrice and product-group rows from pm_spplugrp through one
 * DataBase instance per DAL object, and returns them as model lists. Each price query that has a
 * validity window formats the current date and time as invariant-culture text and compares them
 * with the stored start and end columns, so only rows active at the moment of the call come back.
 * Query text is built by string concatenation or string.Format. Every caller-supplied value first
 * goes through SqlText.Escape, which doubles single quotes, and is then placed between quotes.
 */
using DataAccess;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using MELMEMEX.IDAL;
using MELMEMEX.Model;


namespace MELMEMEX.DAL
{
    public class PmSpPriceDAL :IPmSpPriceDAL
    {
        /// <summary>
        /// Every query method of this instance uses this one DataBase, which the field initializer
        /// creates.
        /// </summary>
        DataBase Db = new DataBase(true);
        /// <summary>
        /// 根据产品号获取单品属性信息
        /// </summary>
        /// <param name="productno"></param>
        /// <returns></returns>
        public List<PmSpPriceModel> getPmSpPriceListBypno(string productno)
        {
            // DateTime.Now.Date drops the time part, so cdate always ends in 00:00:00.
            // InvariantCulture keeps the digits and separators fixed whatever the machine's
            // culture is.
            var cdate = DateTime.Now.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            // The 24-hour, zero-padded form makes text order match time order, so 09:05:00 sorts
            // before 13:00:00.
            string ctime = DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
             // Rows match only when today lies within startDate..endDate and the current time
             // within startTime..endTime; both bounds are inclusive. The comparison is on text,
             // in the ISO forms the stored columns use (yyyy-MM-dd HH:mm:ss and HH:mm:ss).
             string temp = string.Format(" select * from pm_spPrice where productno='{0}' and (startDate<='{1}' and endDate>='{1}')"+
       "and (startTime<='{2}' and endTime>='{2}') ",SqlText.Escape(productno),cdate,ctime);
            // The null argument means no parameters are passed, because every value is already
            // inside the query text.
            return Db.Query<PmSpPriceModel>(temp, null).ToList();
        }
        /// <summary>
        /// 获取所有单品属性
        /// </summary>
        /// <returns></returns>
        public List<PmSpPriceModel> getPmSpPriceList()
        {
            var cdate = DateTime.Now.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            string ctime = DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            // Joins each active price row to its product in tbl_foodinfo, and that product to its
            // stock row in tbl_stock by account, warehouse and item number. The left joins keep
            // price rows that have no product or stock match, and IfNULL turns a missing stock
            // quantity into 0 before the cast to double. Rows come back ordered by spprice, lowest
            // first.
            string temp = string.Format(" select a.*,b.foodname,b.catno,"+
"cast((IfNULL(c.stockQty,0.00)) as double) as stockQty,b.discFlag,b.changepxFlag "+
",b.MemberPrice  ,b.foodType,b.itemsize   "+
"from pm_spPrice a "+
"left join tbl_foodinfo b on a.TAccount=b.TAccount and a.productno=b.foodno "+
"left join tbl_stock c on b.TAccount=c.TAccount and b.WarehouseID=c.WarehouseID and b.foodno=c.pluno  "+
"where  (a.startDate<='{0}' and a.endDate>='{0}')"+
"and (a.startTime<='{1}' and a.endTime>='{1}')  order by a.spprice ", cdate, ctime);
            return Db.Query<PmSpPriceModel>(temp, null).ToList();
        }
       
        /// <summary>
        /// 根据类型获取单品属性
        /// </summary>
        /// <param name="sptype">C：快餐，</param>
        /// <returns></returns>
        public List<PmSpPriceModel> getPmSpPriceListBySptype(string sptype="C")
        {
            var cdate = DateTime.Now.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            string ctime = DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            // In this format string, {2} holds sptype while {0} and {1} hold the date and time,
            // matching the argument order below. The default sptype is "C".
            string temp = string.Format(" select * from pm_spPrice where sptype='{2}' and (startDate<='{0}' and endDate>='{0}')"+
"and (startTime<='{1}' and endTime>='{1}')", cdate, ctime, SqlText.Escape(sptype));
            return Db.Query<PmSpPriceModel>(temp, null).ToList();
        }
        /// <summary>
        /// 获取单品属性组
        /// </summary>
        /// <param name="codeno"></param>
        /// <param name="pluno"></param>
        /// <param name="itemsizeNo"></param>
        /// <returns></returns>
        public List<PmSpplugrpModel> getPmSpplugrpByPlunoCodeno(string codeno, string pluno = "", string itemsizeNo = "")
        {
            // codeno always filters. pluno and itemsizeNo add conditions only when they are
            // non-empty, so a call with only codeno returns every group row for that code.
            string temp = string.Format(" select * from pm_spplugrp where codeno='{0}' ", SqlText.Escape(codeno));
            if (!string.IsNullOrEmpty(pluno))
            {
                temp += " and pluno='" + SqlText.Escape(pluno) + "' ";
            }
            if (!string.IsNullOrEmpty(itemsizeNo))
            {
                  temp += " and itemsizeNo='" + SqlText.Escape(itemsizeNo) + "' ";
            }
          var note=  Db.Query<PmSpplugrpModel>(temp, null).ToList();
            return note;
        }
        /// <summary>
        /// 获取组合产品的属性列表
        /// </summary>
        /// <param name="productno">组合商品编号</param>
        /// <param name="dtpluno">明细商品编号</param>
        /// <returns></returns>
        public List<PmSpPriceModel> getPmSpPriceByProduct(string productno,string dtpluno)
        {
            var cdate = DateTime.Now.Date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            string ctime = DateTime.Now.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            // Uses the same joins and validity window as getPmSpPriceList, narrowed to spType 'G'
            // rows for one combo product and one detail item, with no ordering.
            string temp = string.Format(" select a.*,b.foodname,b.catno,cast(("+
" IfNULL( c.stockQty,0)) as double) as stockQty,b.discFlag,b.changepxFlag "+
",b.MemberPrice  ,b.foodType ,b.itemsize "+
"from pm_spPrice a "+
"left join tbl_foodinfo b on a.TAccount=b.TAccount and a.productno=b.foodno "+
"left join tbl_stock c on b.TAccount=c.TAccount and b.WarehouseID=c.WarehouseID and b.foodno=c.pluno  "+
"where  (a.startDate<='{0}' and a.endDate>='{0}')"+
"and (a.startTime<='{1}' and a.endTime>='{1}') and a.productno='{2}' and a.spType='G' and a.dtpluno='{3}' ", cdate, ctime,SqlText.Escape(productno),SqlText.Escape(dtpluno));
            return Db.Query<PmSpPriceModel>(temp, null).ToList();
        }
        /// <summary>
        /// 获取所有单品组
        /// </summary>
        /// <returns></returns>
        public List<PmSpplugrpModel> getAllpmSpgrpList()
        {
             // Group rows have no date or time window here, unlike the price queries, so the whole
             // table is returned.
             string temp = string.Format(" select * from pm_spplugrp ");
             var note=  Db.Query<PmSpplugrpModel>(temp, null).ToList();
            return note;
        }



    }
}
