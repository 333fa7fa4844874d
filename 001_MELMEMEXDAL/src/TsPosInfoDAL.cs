/*
 * Reads and saves a cash register's settings in the local database. Per-register parameters are
 * name/value rows in ts_posinfo, while shared ones are single pvalue rows in ts_baseInfo,
 * ts_sysinfo and ts_scInfo. Reads pivot the name/value rows into one view model using max(case
 * ...) columns. Each save method re-reads the stored values, compares them field by field with the
 * caller's model, and queues one UPDATE per difference into a single batch that runs once.
 * ts_posinfo updates also set EditFlag=1, and the register save methods then post every flagged
 * row to the ApiHost service, clearing the flags only on a reported success. Some saves also copy
 * values into static CacheUser fields.
 */
using DataAccess;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Text;
using MELMEMEX.Common;
using MELMEMEX.Common.Utility;
using MELMEMEX.IDAL;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;

namespace MELMEMEX.DAL
{
    #region TsPosInfoDAL
    /// <summary>
    /// 数据访问类:TsPosInfo
    /// </summary>
    public class TsPosInfoDAL : ITsPosInfoDAL
    {
        /// <summary>
        /// Database helper used by every method of this instance. All SQL below reaches it as text
        /// built by string formatting, with values passed through SqlText.
        /// </summary>
        public DataBase Db = new DataBase(true);
        /// <summary>
        /// Base address for the settings upload; each register save method appends
        /// "/api/PosInfo/MoPosInfo" to it. The exe configuration is opened when the instance is
        /// constructed, so a missing ApiHost key makes the indexer return null and the constructor
        /// throw on .Value.
        /// </summary>
        string apiHost = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost"].Value;
        /// <summary>
        /// Base address used only by SaveSCinfo, which appends "StoreParaSet/SaveSCinfo" with no
        /// separator, so the configured value must already end with whatever separator the URL
        /// needs. It is read the same way as apiHost and fails the same way when the key is absent.
        /// </summary>
        string apiHost244 = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings["ApiHost244"].Value;

        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles every single quote so the text can sit inside a '...' SQL literal: a'b
            // becomes a''b. Convert.ToString turns a null object into an empty string, so a null
            // model field is written as ''.
            return (Convert.ToString(value) ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 获取收银机相关参数
        /// </summary>
        /// <param name="TAccount"></param>
        /// <param name="WarehouseId"></param>
        /// <param name="PosNo"></param>
        /// <returns></returns>
        public TsPosInfoViewModel GetPosInfoSetting(int TAccount, string WarehouseId, string PosNo)
        {
            // For each column, rows with another paraname give the else value and the matching row
            // gives its paraValue, so max keeps the stored text because any non-empty string sorts
            // above ''. If a name appears twice for the register, the larger string wins. For
            // PrintBillAfterEndTran and UniqueSameItem the filler is 'N': a stored 'Y' wins
            // because max('N','Y') is 'Y', and a missing row reads as 'N'. The select has only
            // aggregates and no GROUP BY, so it returns exactly one row even when nothing matches,
            // and then every column is NULL.
            string sql = string.Format(@" select  max(case paraname when 'trainningStatus' then paraValue else '' end) as  'trainningStatus',
		  max(case paraname when 'RoundOption' then paraValue else '' end) as  'RoundOption',
		  max(case paraname when 'RoundOptionExt' then paraValue else '' end) as  'RoundOptionExt',
		  max(case paraname when 'NegStockCanNotSale' then paraValue else '' end) as  'NegStockCanNotSale',
		  max(case paraname when 'DefaultSalePrice' then paraValue else '' end) as 'DefaultSalePrice',
          max(case paraname when 'CalcSmallMoney' then paraValue else '' end) as 'CalcSmallMoney',
		  max(case paraname when 'PosShowPluPic' then paraValue else '' end) as 'PosShowPluPic' ,
          max(case paraname when 'DMonitorShowMbQrCode' then paraValue else '' end) as 'DMonitorShowMbQrCode' ,
          max(case paraname when 'DMonitorShowFoodPic' then paraValue else '' end) as 'DMonitorShowFoodPic' ,
          max(case paraname when 'PosBillName' then paraValue else '' end) as 'PosBillName' , 
            max(case paraname when 'PrinterType' then paraValue else '' end) as 'PrinterType' , 
            max(case paraname when 'PrinterPaperSize' then paraValue else '' end) as 'PrinterPaperSize' ,
            max(case paraname when 'PrinterPaperCustSize' then paraValue else '' end) as 'PrinterPaperCustSize' ,
            max(case paraname when 'PrtFontName' then paraValue else '' end) as 'PrtFontName' ,
            max(case paraname when 'PrinterPort' then paraValue else '' end) as 'PrinterPort' ,
            max(case paraname when 'ComPrtRate' then paraValue else '' end) as 'ComPrtRate' ,
            max(case paraname when 'PrinterPaperHeight' then paraValue else '' end) as 'PrinterPaperHeight' ,
            max(case paraname when 'PrinterPaperCustHeight' then paraValue else '' end) as 'PrinterPaperCustHeight' ,
            max(case paraname when 'PrtDrvFontSize' then paraValue else '' end) as 'PrtDrvFontSize' ,
            max(case paraname when 'NetPrinterIP' then paraValue else '' end) as 'NetPrinterIP' ,
            max(case paraname when 'PrinterPortDelay' then paraValue else '' end) as 'PrinterPortDelay' ,
            max(case paraname when 'PrinterAutoCut' then paraValue else '' end) as 'PrinterAutoCut' ,
            max(case paraname when 'PrtDrvBPortrait' then paraValue else '' end) as 'PrtDrvBPortrait' ,
            max(case paraname when 'BillTitle' then paraValue else '' end) as 'BillTitle' ,
            max(case paraname when 'BillFooter1' then paraValue else '' end) as 'BillFooter1' ,
            max(case paraname when 'BillPrintCount' then paraValue else '' end) as 'BillPrintCount' ,
            max(case paraname when 'MbBillPrintCount' then paraValue else '' end) as 'MbBillPrintCount' ,
            max(case paraname when 'FooterEnterCount' then paraValue else '' end) as 'FooterEnterCount' ,
            max(case paraname when 'HeaderEnterCount' then paraValue else '' end) as 'HeaderEnterCount' ,
            max(case paraname when 'DiscAfterDisc' then paraValue else '' end) as 'DiscAfterDisc' ,
            max(case paraname when 'WindowsPrinterName' then paraValue else '' end) as 'WindowsPrinterName' ,
            max(case paraname when 'PrintBillAfterEndTran' then paraValue else 'N' end) as 'PrintBillAfterEndTran' , 
            max(case paraname when 'UniqueSameItem' then paraValue else 'N' end) as 'UniqueSameItem',
            max(case paraname when 'LineDisplayType' then paraValue else '' end) as 'LineDisplayType',
			max(case paraname when 'LinePlaySound' then paraValue else '' end) as 'LinePlaySound',
			max(case paraname when 'LineDisplayPort' then paraValue else '' end) as 'LineDisplayPort',
			max(case paraname when 'DisComRate' then paraValue else '' end) as 'DisComRate',
			max(case paraname when 'DisplayPluPrice' then paraValue else '' end) as 'DisplayPluPrice' ,
			max(case paraname when 'CashDrawerType' then paraValue else '' end) as 'CashDrawerType' ,
			max(case paraname when 'CashDrawerCode' then paraValue else '' end) as 'CashDrawerCode' ,
			max(case paraname when 'CashDrawerCardFile' then paraValue else '' end) as 'CashDrawerCardFile',
            max(case paraname when 'fICCardReader' then paraValue else '' end) as 'fICCardReader' ,
			max(case paraname when 'fICCardType' then paraValue else '' end) as 'fICCardType' ,
			max(case paraname when 'ICCardPort' then paraValue else '' end) as 'ICCardPort' ,
			max(case paraname when 'WeightDevCom' then paraValue else '' end) as 'WeightDevCom' ,
			max(case paraname when 'WeightDevRate' then paraValue else '' end) as 'WeightDevRate' ,
			max(case paraname when 'WeightDevSPValue' then paraValue else 0 end) as 'WeightDevSPValue' ,
			max(case paraname when 'WeightDevType' then paraValue else '' end) as 'WeightDevType' ,
			max(case paraname when 'WtManualConfirm' then paraValue else '' end) as 'WtManualConfirm' ,
			max(case paraname when 'WtDevRoundOp' then paraValue else '' end) as 'WtDevRoundOp' ,
            max(case paraname when 'RoundQty' then paraValue else '' end) as  'RoundQty',
            max(case paraname when 'RoundPrice' then paraValue else '' end) as  'RoundPrice',
            max(case paraname when 'SysAccAutoShift' then paraValue else '' end) as  'SysAccAutoShift', 
            max(case paraname when 'ShiftGetRealRmb' then paraValue else '' end) as 'ShiftGetRealRmb', 
            max(case paraname when 'ShowShiftReport' then paraValue else '' end) as 'ShowShiftReport',
            max(case paraname when 'PrintOpenShiftBill' then paraValue else '' end) as 'PrintOpenShiftBill',
            max(case paraname when 'AiBalZeroMargin' then paraValue else '' end) as 'AiBalZeroMargin',
            max(case paraname when 'AiCamDevName' then paraValue else '' end) as 'AiCamDevName',
            max(case paraname when 'AiCamVideoFormats' then paraValue else '' end) as 'AiCamVideoFormats',
            max(case paraname when 'AiCapAreaData' then paraValue else '' end) as 'AiCapAreaData',
            max(case paraname when 'AiCapAreaMode' then paraValue else '' end) as 'AiCapAreaMode',
            max(case paraname when 'AiEnableSound' then paraValue else '' end) as 'AiEnableSound',
            max(case paraname when 'AiGalleryTrigger' then paraValue else '' end) as 'AiGalleryTrigger',
            max(case paraname when 'AiPopFormShow' then paraValue else '' end) as 'AiPopFormShow',
            max(case paraname when 'AiPredictDelay' then paraValue else '' end) as 'AiPredictDelay',
            max(case paraname when 'AiPredictTrigger' then paraValue else '' end) as 'AiPredictTrigger',
            max(case paraname when 'AiSavePredictFile' then paraValue else '' end) as 'AiSavePredictFile',
            max(case paraname when 'AiThreshold' then paraValue else '' end) as 'AiThreshold',
            max(case paraname when 'PosAiFuncEnable' then paraValue else '' end) as 'PosAiFuncEnable',
            max(case paraname when 'PrintLogo' then paraValue else '' end) as 'PrintLogo',
            max(case paraname when 'PrintLogoPath' then paraValue else '' end) as 'PrintLogoPath',
            max(case paraname when 'PrintBtmLogo' then paraValue else '' end) as 'PrintBtmLogo',
            max(case paraname when 'PrintBtmLogoPath' then paraValue else '' end) as 'PrintBtmLogoPath',
            max(case paraname when 'PrintMultiItemSize' then paraValue else '' end) as 'PrintMultiItemSize'
          from ts_posinfo where TAccount={0}  and posno='{1}' ", TAccount, SqlText(PosNo));
            // Column aliases map onto view-model properties by name, so an alias and its property
            // must be spelled alike. Because the pivot always yields a row, FirstOrDefault
            // receives that row and the property assignments below have a model to write to.
            TsPosInfoViewModel model = Db.Query<TsPosInfoViewModel>(sql).FirstOrDefault();

            // From here on the values are shared, not per register. Each one is a single pvalue
            // row in ts_baseInfo found by pname alone, with no account or register filter, and is
            // copied straight onto the model.
            sql = " select pvalue from ts_baseInfo where pname='CatdeArray' ";
            var CheckedCatid = Db.ExecuteScalar(sql);
            // CheckedCatid receives the raw comma-separated list. SavePosSetting later splits it
            // on ',' and compares it with the stored list as a set.
            model.CheckedCatid = CheckedCatid;
            sql = "  select pvalue from ts_baseInfo where pname='IsAddFood' ";
            var IsAddFood = Db.ExecuteScalar(sql);
            // IsAddFood, IsUpdateFood and YcWmUsed are loaded here and written back by
            // SavePosSetting when the caller changes them.
            model.IsAddFood = IsAddFood;
            sql = "  select pvalue from ts_baseInfo where pname='IsUpdateFood' ";
            var IsUpdateFood = Db.ExecuteScalar(sql);
            model.IsUpdateFood = IsUpdateFood;
            sql = "  select pvalue from ts_baseInfo where pname='YcWmUsed' ";
            var YcWmUsed = Db.ExecuteScalar(sql);
            model.YcWmUsed = YcWmUsed;
            sql = "  select pvalue from ts_baseInfo where pname='foodCellLength' ";
            var foodCellLength = Db.ExecuteScalar(sql);
            // foodCellLength and foodRowLength stay text; nothing in this class parses them as
            // numbers, so any numeric use is up to the caller.
            model.foodCellLength = foodCellLength;
            sql = "  select pvalue from ts_baseInfo where pname='foodRowLength' ";
            var foodRowLength = Db.ExecuteScalar(sql);
            model.foodRowLength = foodRowLength;
            sql = "  select pvalue from ts_baseInfo where pname='IsLinePay' ";
            var IsLinePay = Db.ExecuteScalar(sql);
            model.IsLinePay = IsLinePay;
            sql = " select pvalue from ts_baseInfo where pname='TagWindowsPrintName' ";
            var TagWindowsPrintName = Db.ExecuteScalar(sql);
            // The Tag* values and tagFoodRowLength loaded below are the label settings that
            // SavaTagSetting compares and writes back.
            model.TagWindowsPrintName = TagWindowsPrintName;
            sql = " select pvalue from ts_baseInfo where pname='TagPrintTitle' ";
            var TagPrintTitle = Db.ExecuteScalar(sql);
            model.TagPrintTitle = TagPrintTitle;
            sql = " select pvalue from ts_baseInfo where pname='TagPrintSize' ";
            var TagPrintSize = Db.ExecuteScalar(sql);
            model.TagPrintSize = TagPrintSize;
            sql = " select pvalue from ts_baseInfo where pname='TagPrintURL' ";
            var TagPrintURL = Db.ExecuteScalar(sql);
            model.TagPrintURL = TagPrintURL;
            sql = " select pvalue from ts_baseInfo where pname='TagCatidArray' ";
            var TagCatidArray = Db.ExecuteScalar(sql);
            model.TagCatidArray = TagCatidArray;
            sql = " select pvalue from ts_sysinfo where PName='icCardPOSNeedPass' ";
            var icCardPOSNeedPass = Db.ExecuteScalar(sql);
            // icCardPOSNeedPass is the one value read from ts_sysinfo instead of ts_baseInfo.
            // SavePosSetting reads and writes it in that same table.
            model.icCardPOSNeedPass = icCardPOSNeedPass;
            sql = " select pvalue from ts_baseInfo where pname='isVersion' ";
            var isVersion = Db.ExecuteScalar(sql);
            model.isVersion = isVersion;
            sql = " select pvalue from ts_baseInfo where pname='IsCounterPrint' ";
            var IsCounterPrint = Db.ExecuteScalar(sql);
            // IsCounterPrint, CounterNo and CounterNoFirst are saved by SavePrintSetting, not by
            // SavePosSetting.
            model.IsCounterPrint = IsCounterPrint;
            sql = " select pvalue from ts_baseInfo where pname='CounterNo' ";
            var CounterNo = Db.ExecuteScalar(sql);
            model.CounterNo = CounterNo;
            sql = " select pvalue from ts_baseInfo where pname='CounterNoFirst' ";
            var CounterNoFirst = Db.ExecuteScalar(sql);
            model.CounterNoFirst = CounterNoFirst;
            sql = " select pvalue from ts_baseInfo where PName='WmAutoAcceptBill' ";
            var WmAutoAcceptBill = Db.ExecuteScalar(sql);
            // WmAutoAcceptBill, DefaultRmb, IsHasConfirmIntoAccount and TemporaryFoodCode below
            // are compared and saved by SavePosSetting.
            model.WmAutoAcceptBill = WmAutoAcceptBill;
            sql = " select pvalue from ts_baseInfo where pname='tagFoodRowLength' ";
            var tagFoodRowLength = Db.ExecuteScalar(sql);
            model.tagFoodRowLength = tagFoodRowLength;
            sql = " select pvalue from ts_baseInfo where pname='DefaultRmb' ";
            var DefaultRmb = Db.ExecuteScalar(sql);
            model.DefaultRmb = DefaultRmb;
            sql = " select pvalue from ts_baseInfo where pname='IsHasConfirmIntoAccount' ";
            var IsHasConfirmIntoAccount = Db.ExecuteScalar(sql);
            model.IsHasConfirmIntoAccount = IsHasConfirmIntoAccount;
            sql = " select pvalue from ts_baseInfo where pname='TemporaryFoodCode' ";
            var TemporaryFoodCode = Db.ExecuteScalar(sql);
            model.TemporaryFoodCode = TemporaryFoodCode;
            sql = "  select pvalue from ts_baseInfo where pname='AiRecognitionSound' ";
            var AiRecognitionSound = Db.ExecuteScalar(sql);
            // The two AiRecognition* values are saved by SavePosSettingAI together with the
            // per-register AI parameters.
            model.AiRecognitionSound = AiRecognitionSound;
            sql = "  select pvalue from ts_baseInfo where pname='AiRecognitionClickDisappear' ";
            var AiRecognitionClickDisappear = Db.ExecuteScalar(sql);
            model.AiRecognitionClickDisappear = AiRecognitionClickDisappear;
            return model;
        }
        /// <summary>
        /// 保存收银机设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool SavePosSetting(TsPosInfoViewModel model, string token)
        {
            // Saves the general register options. Only fields that differ from what is stored
            // produce statements, so an unchanged form writes nothing and uploads nothing. The
            // list declared here is filled only at the end, with the flagged rows fetched after
            // the batch runs.
            List<TsPosInfoModel> TsPosinfoModels = new List<TsPosInfoModel>();
            // Collects every queued UPDATE; each statement ends in ';', so all of them run
            // together in one Db.Execute call.
            StringBuilder sb = new StringBuilder();
            // Counts queued statements. A value of zero triggers the early return, and otherwise
            // it is the expected count in the final comparison with Db.Execute's result.
            int isEdit = 0;
            // Same pivot as GetPosInfoSetting but limited to the options compared below and
            // filtered by the model's TAccount and posno, so the model must carry both. Unlike the
            // getter, UniqueSameItem uses '' as filler here, so when no row exists a saved 'N'
            // compares as changed.
            var sql = $@" select  max(case paraname when 'trainningStatus' then paraValue else '' end) as  'trainningStatus',
		  max(case paraname when 'RoundOption' then paraValue else '' end) as  'RoundOption',
		  max(case paraname when 'RoundOptionExt' then paraValue else '' end) as  'RoundOptionExt',
		  max(case paraname when 'NegStockCanNotSale' then paraValue else '' end) as  'NegStockCanNotSale',
		  max(case paraname when 'DefaultSalePrice' then paraValue else '' end) as 'DefaultSalePrice',
          max(case paraname when 'CalcSmallMoney' then paraValue else '' end) as 'CalcSmallMoney',
		  max(case paraname when 'PosShowPluPic' then paraValue else '' end) as 'PosShowPluPic' ,
          max(case paraname when 'DMonitorShowMbQrCode' then paraValue else '' end) as 'DMonitorShowMbQrCode' ,
          max(case paraname when 'DMonitorShowFoodPic' then paraValue else '' end) as 'DMonitorShowFoodPic' ,
          max(case paraname when 'PosBillName' then paraValue else '' end) as 'PosBillName'  ,
          max(case paraname when 'DiscAfterDisc' then paraValue else '' end) as 'DiscAfterDisc' , 
          max(case paraname when 'UniqueSameItem' then paraValue else '' end) as 'UniqueSameItem' ,
          max(case paraname when 'RoundQty' then paraValue else '' end) as  'RoundQty',
          max(case paraname when 'RoundPrice' then paraValue else '' end) as  'RoundPrice', 
          max(case paraname when 'ShiftGetRealRmb' then paraValue else '' end) as  'ShiftGetRealRmb', 
          max(case paraname when 'ShowShiftReport' then paraValue else '' end) as  'ShowShiftReport',
          max(case paraname when 'PrintOpenShiftBill' then paraValue else '' end) as  'PrintOpenShiftBill'
          from ts_posinfo where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' ";
            // Holds the stored values. Because the select is aggregate-only it is a row even when
            // the register has no parameters, and in that case its columns are null.
            TsPosInfoViewModel parModel = Db.Query<TsPosInfoViewModel>(sql).FirstOrDefault();

            string temSql = "";
            // String != compares by value, so null and '' count as different. For example, a null
            // model field against a stored '' queues an UPDATE that writes '' and raises isEdit,
            // even though the stored text ends up the same.
            if (parModel.trainningStatus != model.trainningStatus)
            {
                isEdit++;
                // EditFlag=1 is set together with the value because the upload step at the end
                // finds changed rows only through this flag. An UPDATE changes existing rows and
                // never inserts, so a parameter with no row for this register is not created.
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.trainningStatus)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and paraname='trainningStatus' ; ";
                sb.Append(temSql);
            }
            // RoundOption and RoundOptionExt are separate rows compared independently, so changing
            // one queues only its own statement.
            if (parModel.RoundOption != model.RoundOption)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.RoundOption)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='RoundOption' ; ";
                sb.Append(temSql);
            }
            // In every block like this one, the paraname literal in the WHERE must match the alias
            // in the pivot above. Otherwise the value compared and the row written belong to
            // different parameters.
            if (parModel.RoundOptionExt != model.RoundOptionExt)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.RoundOptionExt)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='RoundOptionExt' ; ";
                sb.Append(temSql);
            }
            if (parModel.NegStockCanNotSale != model.NegStockCanNotSale)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.NegStockCanNotSale)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='NegStockCanNotSale' ; ";
                sb.Append(temSql);
            }
            // Values are written as quoted text whatever they mean. SqlText escapes quotes, but
            // nothing here formats or validates the value.
            if (parModel.DefaultSalePrice != model.DefaultSalePrice)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DefaultSalePrice)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='DefaultSalePrice' ; ";
                sb.Append(temSql);
            }
            // The batch length varies from zero up to one statement per compared field, depending
            // on how many fields differ.
            if (parModel.CalcSmallMoney != model.CalcSmallMoney)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.CalcSmallMoney)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='CalcSmallMoney' ; ";
                sb.Append(temSql);
            }
            // The pivot also reads DMonitorShowMbQrCode, DMonitorShowFoodPic and PosBillName, but
            // this method saves none of them. The first two are saved by SaveDmonitorSetting and
            // PosBillName by SavePrintSetting.
            if (parModel.PosShowPluPic != model.PosShowPluPic)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PosShowPluPic)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='PosShowPluPic' ; ";
                sb.Append(temSql);
            }
            if (parModel.DiscAfterDisc != model.DiscAfterDisc)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DiscAfterDisc)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='DiscAfterDisc' ; ";
                sb.Append(temSql);
            }
            if (parModel.UniqueSameItem != model.UniqueSameItem)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.UniqueSameItem)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='UniqueSameItem' ; ";
                sb.Append(temSql);
            }
            // RoundQty and RoundPrice are compared as text, so '0.10' and '0.1' count as different
            // values.
            if (parModel.RoundQty != model.RoundQty)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.RoundQty)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='RoundQty' ; ";
                sb.Append(temSql);
            }
            if (parModel.RoundPrice != model.RoundPrice)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.RoundPrice)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='RoundPrice' ; ";
                sb.Append(temSql);
            }
            // Block order only sets the order of statements in the batch. Each statement targets a
            // different paraname row, so reordering the blocks does not change the result.
            if (parModel.ShowShiftReport != model.ShowShiftReport)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.ShowShiftReport)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='ShowShiftReport' ; ";
                sb.Append(temSql);
            }
            // The shift options ShowShiftReport, PrintOpenShiftBill and ShiftGetRealRmb each map
            // to their own row and are saved only when changed.
            if (parModel.PrintOpenShiftBill != model.PrintOpenShiftBill)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrintOpenShiftBill)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PrintOpenShiftBill' ; ";
                sb.Append(temSql);
            }
            if (parModel.ShiftGetRealRmb != model.ShiftGetRealRmb)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.ShiftGetRealRmb)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='ShiftGetRealRmb' ; ";
                sb.Append(temSql);
            }
            // The shared ts_baseInfo settings are compared from here on. Their UPDATEs set no
            // EditFlag, so they change only locally and are never part of the upload below.
            sql = " select pvalue from ts_baseInfo where pname='CatdeArray' ";
            var CatdeArray = Db.ExecuteScalar(sql);
            #region 分类

            // Both lists are split on ',' and compared as sets by joining equal ids. Stored
            // '1,2,3' against '3,2,1' gives lengths 3 and 3 with three matches, so nothing is
            // written. '1,2' against '1,3' gives one match, so the update is queued.
            string[] CheckedCatid = CatdeArray.Split(',');
            string[] cids = model.CheckedCatid.Split(',');
            // Join emits one pair for each matching combination, so repeated ids inflate the
            // count. For example, '1,1' against '1,1' yields four pairs against a length of two
            // and is treated as changed.
            var intersection = CheckedCatid.Join(cids, a1 => a1, b1 => b1, (a1, b1) => a1);
            // An empty string splits into one empty element, so '' against '' is one match of
            // length one and counts as unchanged. A null on either side makes Split throw before
            // any statement runs.
            bool iscate = (CheckedCatid.Length == cids.Length && intersection.Count() == CheckedCatid.Length);
            if (!iscate)
            {
                isEdit++;
                // The whole list is rewritten exactly as the caller sent it, including the
                // caller's order of ids.
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.CheckedCatid)}' where pname='CatdeArray' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 添加商品
            sql = " select pvalue from ts_baseInfo where pname='IsAddFood' ";
            var IsAddFood = Db.ExecuteScalar(sql);
            // Each shared key is read just before its comparison, which costs one query per key.
            // The stored and sent values are compared as strings.
            if (IsAddFood != model.IsAddFood)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.IsAddFood)}' where pname='IsAddFood' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 更新商品
            sql = " select pvalue from ts_baseInfo where pname='IsUpdateFood' ";
            var IsUpdateFood = Db.ExecuteScalar(sql);
            if (IsUpdateFood != model.IsUpdateFood)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.IsUpdateFood)}' where pname='IsUpdateFood' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region YcWmUsed
            sql = " select pvalue from ts_baseInfo where pname='YcWmUsed' ";
            var YcWmUsed = Db.ExecuteScalar(sql);
            if (YcWmUsed != model.YcWmUsed)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.YcWmUsed)}' where pname='YcWmUsed' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 商品横向长度
            sql = " select pvalue from ts_baseInfo where pname='foodCellLength' ";
            var foodCellLength = Db.ExecuteScalar(sql);
            // Grid sizes are compared as text, so '05' and '5' count as a change and the caller's
            // spelling is what gets stored.
            if (foodCellLength != model.foodCellLength)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.foodCellLength)}' where pname='foodCellLength' ; ";
                sb.Append(temSql);
            }
            #endregion
            #region 商品纵向长度
            sql = " select pvalue from ts_baseInfo where pname='foodRowLength' ";
            var foodRowLength = Db.ExecuteScalar(sql);
            if (foodRowLength != model.foodRowLength)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.foodRowLength)}' where pname='foodRowLength' ; ";
                sb.Append(temSql);
            }
            #endregion
            #region 允许在线支付
            sql = " select pvalue from ts_baseInfo where pname='IsLinePay' ";
            var IsLinePay = Db.ExecuteScalar(sql);
            if (IsLinePay != model.IsLinePay)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.IsLinePay)}' where pname='IsLinePay' ; ";
                sb.Append(temSql);
            }
            #endregion
            #region 解锁码读取
            // This key is read from and written to ts_sysinfo, matching where GetPosInfoSetting
            // loads it from.
            sql = " select pvalue from ts_sysinfo where  pname='icCardPOSNeedPass' ";
            var icCardPOSNeedPass = Db.ExecuteScalar(sql);
            if (icCardPOSNeedPass != model.icCardPOSNeedPass)
            {
                isEdit++;
                temSql = $" update ts_sysinfo set pvalue='{SqlText(model.icCardPOSNeedPass)}' where pname='icCardPOSNeedPass' ; ";
                sb.Append(temSql);
            }
            #endregion
            #region 图文版本
            sql = " select pvalue from ts_baseInfo where pname='isVersion' ";
            var isVersion = Db.ExecuteScalar(sql);
            if (isVersion != model.isVersion)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.isVersion)}' where pname='isVersion' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 自动接受线上订单

            sql = "select PValue from ts_baseInfo where PName='WmAutoAcceptBill'";
            var WmAutoAcceptBill = Db.ExecuteScalar(sql);
            // A change queues a statement that rewrites the single shared row for this key; there
            // is no register or account condition.
            if (WmAutoAcceptBill != model.WmAutoAcceptBill)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set PValue='{SqlText(model.WmAutoAcceptBill)}' where PName='WmAutoAcceptBill' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 使用快捷品项设置

            sql = "select PValue from ts_baseInfo where PName='IsUseShortcuts'";
            var IsUseShortcuts = Db.ExecuteScalar(sql);
            // IsUseShortcuts and ShowVipPrice are compared and saved here, but GetPosInfoSetting
            // does not load them, so their model values are not filled by that method.
            if (IsUseShortcuts != model.IsUseShortcuts)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set PValue='{SqlText(model.IsUseShortcuts)}' where PName='IsUseShortcuts' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 默认币别

            sql = "select PValue from ts_baseInfo where PName='DefaultRmb'";
            var DefaultRmb = Db.ExecuteScalar(sql);
            // DefaultRmb is loaded by GetPosInfoSetting and compared here, so passing an unedited
            // model back leaves it unchanged.
            if (DefaultRmb != model.DefaultRmb)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set PValue='{SqlText(model.DefaultRmb)}' where PName='DefaultRmb' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 显示会员价

            sql = "select PValue from ts_baseInfo where PName='ShowVipPrice'";
            var ShowVipPrice = Db.ExecuteScalar(sql);
            if (ShowVipPrice != model.ShowVipPrice)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set PValue='{SqlText(model.ShowVipPrice)}' where PName='ShowVipPrice' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 收银确认入账

            sql = "select PValue from ts_baseInfo where PName='IsHasConfirmIntoAccount'";
            var IsHasConfirmIntoAccount = Db.ExecuteScalar(sql);
            if (IsHasConfirmIntoAccount != model.IsHasConfirmIntoAccount)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set PValue='{SqlText(model.IsHasConfirmIntoAccount)}' where PName='IsHasConfirmIntoAccount' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 临菜编码

            sql = "select PValue from ts_baseInfo where PName='TemporaryFoodCode'";
            var TemporaryFoodCode = Db.ExecuteScalar(sql);
            // TemporaryFoodCode is written as given; SqlText is the only transformation applied to
            // it.
            if (TemporaryFoodCode != model.TemporaryFoodCode)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set PValue='{SqlText(model.TemporaryFoodCode)}' where PName='TemporaryFoodCode' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 允许扫码二维码付款

            // IsScancodePayment is not read back from the database. Any non-empty value queues an
            // UPDATE and counts as an edit even if it equals what is stored, so a save with this
            // field set never takes the early return. A null or empty value leaves the stored
            // setting alone.
            if (!string.IsNullOrEmpty(model.IsScancodePayment))
            {
                isEdit++;
                temSql = $" update ts_baseInfo set PValue='{SqlText(model.IsScancodePayment)}' where PName='IsScancodePayment' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 是否需要交接班

            // IsShiftHandover follows the same rule: it is written whenever non-empty and skipped
            // when null or empty.
            if (!string.IsNullOrEmpty(model.IsShiftHandover))
            {
                isEdit++;
                temSql = $" update ts_baseInfo set PValue='{SqlText(model.IsShiftHandover)}' where PName='IsShiftHandover' ; ";
                sb.Append(temSql);
            }
            #endregion


            #region 启用开机

            sql = "select PValue from ts_baseInfo where PName='IsStartup'";
            var IsStartup = Db.ExecuteScalar(sql);
            // IsStartup is compared like the other shared keys and needs a value that differs from
            // the stored one to be written.
            if (IsStartup != model.IsStartup)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set PValue='{SqlText(model.IsStartup)}' where PName='IsStartup' ; ";
                sb.Append(temSql);
            }
            #endregion

            // No field differed, so no statement runs, no upload is attempted, and the method
            // reports success.
            if (isEdit == 0)
            {
                return true;
            }
            // The batch must run before the EditFlag query below. Otherwise the rows just changed
            // would not yet carry the flag and would be left out of the upload.
            var num = Db.Execute(sb.ToString());

            // Selects every flagged row in the table, not only this register's or this call's.
            // Rows left flagged after an earlier failed upload are therefore sent again now.
            string updateSql = string.Format(@" select * from ts_posinfo where EditFlag=1");

            TsPosinfoModels = Db.Query<TsPosInfoModel>(updateSql).ToList();

            if (TsPosinfoModels.Count() > 0)
            {
                // The body is the list of full ts_posinfo rows serialized with Newtonsoft.Json,
                // and the caller's token goes to HttpPost with it.
                string url = apiHost + "/api/PosInfo/MoPosInfo";
                HttpUtils http = new HttpUtils();
                string para = JsonConvert.SerializeObject(TsPosinfoModels);

                string result = http.HttpPost(url, para, token);
                // The reply must deserialize into ApiResultModel. Flags are cleared only when
                // IsSucceed is true and StatusCode is 200; otherwise they stay set for a later
                // save to resend.
                ApiResultModel<object> resultModel = JsonConvert.DeserializeObject<ApiResultModel<object>>(result);
                if (resultModel.IsSucceed && resultModel.StatusCode == 200)
                {
                    // Clears every flagged row at once, so the next upload starts with an empty
                    // set.
                    sql = string.Format(@" update ts_posinfo set EditFlag=0 where EditFlag=1 ");
                    Db.Execute(sql);
                     
                }
            }

            // The result reflects only the local batch, not the upload. For example, three changed
            // fields give isEdit 3, and the method returns true only if Db.Execute also returns 3.
            return num == isEdit;
        }


        /// <summary>
        /// 保存AI收银机设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool SavePosSettingAI(TsPosInfoViewModel model, string token)
        {
            // Saves the AI recognition options the same way as SavePosSetting. Per-register rows
            // in ts_posinfo are compared and flagged, three shared keys in ts_baseInfo are
            // compared without a flag, and the flagged rows are uploaded after the batch.
            List<TsPosInfoModel> TsPosinfoModels = new List<TsPosInfoModel>();
            StringBuilder sb = new StringBuilder();
            int isEdit = 0;
            // Pivot over the thirteen AI parameters of the register named in the model, each with
            // '' as filler.
            var sql = $@" select 
            max(case paraname when 'AiBalZeroMargin' then paraValue else '' end) as 'AiBalZeroMargin',
            max(case paraname when 'AiCamDevName' then paraValue else '' end) as 'AiCamDevName',
            max(case paraname when 'AiCamVideoFormats' then paraValue else '' end) as 'AiCamVideoFormats',
            max(case paraname when 'AiCapAreaData' then paraValue else '' end) as 'AiCapAreaData',
            max(case paraname when 'AiCapAreaMode' then paraValue else '' end) as 'AiCapAreaMode',
            max(case paraname when 'AiEnableSound' then paraValue else '' end) as 'AiEnableSound',
            max(case paraname when 'AiGalleryTrigger' then paraValue else '' end) as 'AiGalleryTrigger',
            max(case paraname when 'AiPopFormShow' then paraValue else '' end) as 'AiPopFormShow',
            max(case paraname when 'AiPredictDelay' then paraValue else '' end) as 'AiPredictDelay',
            max(case paraname when 'AiPredictTrigger' then paraValue else '' end) as 'AiPredictTrigger',
            max(case paraname when 'AiSavePredictFile' then paraValue else '' end) as 'AiSavePredictFile',
            max(case paraname when 'AiThreshold' then paraValue else '' end) as 'AiThreshold',
            max(case paraname when 'PosAiFuncEnable' then paraValue else '' end) as 'PosAiFuncEnable'
          from ts_posinfo where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' ";
            TsPosInfoViewModel parModel = Db.Query<TsPosInfoViewModel>(sql).FirstOrDefault();

            string temSql = "";
            // A changed AiBalZeroMargin goes only to the database; no cache field is assigned for
            // it.
            if (parModel.AiBalZeroMargin != model.AiBalZeroMargin)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiBalZeroMargin)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiBalZeroMargin' ; ";
                sb.Append(temSql);
            }
            if (parModel.AiCamDevName != model.AiCamDevName)
            {

                // Changed camera device, video format, capture area, sound, trigger and threshold
                // values are copied into static CacheUser fields as soon as the difference is
                // found, before the batch runs. The cache therefore holds the new value even if
                // the database write later fails.
                CacheUser.AiCamDevName = model.AiCamDevName;
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiCamDevName)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiCamDevName' ; ";
                sb.Append(temSql);
            }
            if (parModel.AiCamVideoFormats != model.AiCamVideoFormats)
            {

                CacheUser.AiCamVideoFormats = model.AiCamVideoFormats;
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiCamVideoFormats)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiCamVideoFormats' ; ";
                sb.Append(temSql);
            }
            if (parModel.AiCapAreaData != model.AiCapAreaData)
            {

                CacheUser.AiCapAreaData = model.AiCapAreaData;
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiCapAreaData)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiCapAreaData' ; ";
                sb.Append(temSql);
            }
            // AiCapAreaMode, AiGalleryTrigger, AiPopFormShow, AiPredictDelay, AiSavePredictFile
            // and PosAiFuncEnable change only the database here.
            if (parModel.AiCapAreaMode != model.AiCapAreaMode)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiCapAreaMode)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiCapAreaMode' ; ";
                sb.Append(temSql);
            }
            if (parModel.AiEnableSound != model.AiEnableSound)
            {

                CacheUser.AiEnableSound = model.AiEnableSound;

                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiEnableSound)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiEnableSound' ; ";
                sb.Append(temSql);
            }
           
            if (parModel.AiGalleryTrigger != model.AiGalleryTrigger)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiGalleryTrigger)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiGalleryTrigger' ; ";
                sb.Append(temSql);
            }
            if (parModel.AiPopFormShow != model.AiPopFormShow)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiPopFormShow)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiPopFormShow' ; ";
                sb.Append(temSql);
            }
            if (parModel.AiPredictDelay != model.AiPredictDelay)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiPredictDelay)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiPredictDelay' ; ";
                sb.Append(temSql);
            }
            // AiPredictTrigger is cached, while AiPredictDelay, compared just above, is not.
            if (parModel.AiPredictTrigger != model.AiPredictTrigger)
            {
                CacheUser.AiPredictTrigger = model.AiPredictTrigger;
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiPredictTrigger)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiPredictTrigger' ; ";
                sb.Append(temSql);
            }
            if (parModel.AiSavePredictFile != model.AiSavePredictFile)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiSavePredictFile)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiSavePredictFile' ; ";
                sb.Append(temSql);
            }
            if (parModel.AiThreshold != model.AiThreshold)
            {
                // AiThreshold is the only cached value converted with ToString; the others are
                // assigned as they are.
                CacheUser.AiThreshold = model.AiThreshold.ToString();
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.AiThreshold)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='AiThreshold' ; ";
                sb.Append(temSql);
            }
            if (parModel.PosAiFuncEnable != model.PosAiFuncEnable)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PosAiFuncEnable)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PosAiFuncEnable' ; ";
                sb.Append(temSql);
            }

            #region 收银机识别音量

            // Shared AI keys are compared and written in ts_baseInfo without EditFlag, so they
            // stay local and are not uploaded.
            sql = " select pvalue from ts_baseInfo where pname='AiRecognitionSound' ";
            var AiRecognitionSound = Db.ExecuteScalar(sql);
            if (AiRecognitionSound != model.AiRecognitionSound)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.AiRecognitionSound)}' where pname='AiRecognitionSound' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 窗口置顶

            sql = " select pvalue from ts_baseInfo where pname='AiTop' ";
            var AiTop = Db.ExecuteScalar(sql);
            // AiTop is compared and saved here, but GetPosInfoSetting does not load it into the
            // model.
            if (AiTop != model.AiTop)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.AiTop)}' where pname='AiTop' ; ";
                sb.Append(temSql);
            }
            #endregion

            #region 识别商品点击消失

            sql = " select pvalue from ts_baseInfo where pname='AiRecognitionClickDisappear' ";
            var AiRecognitionClickDisappear = Db.ExecuteScalar(sql);
            if (AiRecognitionClickDisappear != model.AiRecognitionClickDisappear)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.AiRecognitionClickDisappear)}' where pname='AiRecognitionClickDisappear' ; ";
                sb.Append(temSql);
            }
            #endregion

            // Reached only when nothing differed, and in that case no CacheUser field was assigned
            // either.
            if (isEdit == 0)
            {
                return true;
            }
            var num = Db.Execute(sb.ToString());


            string updateSql = string.Format(@" select * from ts_posinfo where EditFlag=1");

            // Any row flagged by another save method is sent here too, because the query has no
            // parameter-name or register filter.
            TsPosinfoModels = Db.Query<TsPosInfoModel>(updateSql).ToList();
            if (TsPosinfoModels.Count() > 0)
            {
                string url = apiHost + "/api/PosInfo/MoPosInfo";
                HttpUtils http = new HttpUtils();
                string para = JsonConvert.SerializeObject(TsPosinfoModels);
                string result = http.HttpPost(url, para, token);
                ApiResultModel<object> resultModel = JsonConvert.DeserializeObject<ApiResultModel<object>>(result);
                if (resultModel.IsSucceed && resultModel.StatusCode == 200)
                {
                    sql = string.Format(@" update ts_posinfo set EditFlag=0 where EditFlag=1 ");
                    Db.Execute(sql);
                }
            }
            // True when the count reported by Db.Execute equals the statements queued; the upload
            // outcome has no effect on it.
            return num == isEdit;
        }




        /// <summary>
        /// 保存打印设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool SavePrintSetting(TsPosInfoViewModel model, string token)
        {
            // Saves receipt printer settings and the counter-number options. Per-register printer
            // rows are compared, flagged and uploaded, while the three counter keys in ts_baseInfo
            // change locally only.
            List<TsPosInfoModel> TsPosinfoModels = new List<TsPosInfoModel>();
            StringBuilder sb = new StringBuilder();
            int isEdit = 0;
            // PrintBillAfterEndTran keeps 'N' as filler, as in GetPosInfoSetting. With no stored
            // row the current value reads 'N', so saving 'N' queues nothing, while saving 'Y'
            // queues an UPDATE that finds no row to change.
            var sql = $@" select 
            max(case paraname when 'PrinterPaperSize' then paraValue else '' end) as 'PrinterPaperSize' ,
            max(case paraname when 'PrinterPaperCustSize' then paraValue else '' end) as 'PrinterPaperCustSize' ,
            max(case paraname when 'PrtFontName' then paraValue else '' end) as 'PrtFontName' ,
            max(case paraname when 'PrinterPort' then paraValue else '' end) as 'PrinterPort' ,
            max(case paraname when 'ComPrtRate' then paraValue else '' end) as 'ComPrtRate' ,
            max(case paraname when 'PrinterPaperHeight' then paraValue else '' end) as 'PrinterPaperHeight' ,
            max(case paraname when 'PrinterPaperCustHeight' then paraValue else '' end) as 'PrinterPaperCustHeight' ,
            max(case paraname when 'PrtDrvFontSize' then paraValue else '' end) as 'PrtDrvFontSize' ,
            max(case paraname when 'NetPrinterIP' then paraValue else '' end) as 'NetPrinterIP' ,
            max(case paraname when 'PrinterPortDelay' then paraValue else '' end) as 'PrinterPortDelay' ,
            max(case paraname when 'PosBillName' then paraValue else '' end) as 'PosBillName' , 
            max(case paraname when 'PrinterAutoCut' then paraValue else '' end) as 'PrinterAutoCut' ,
            max(case paraname when 'PrtDrvBPortrait' then paraValue else '' end) as 'PrtDrvBPortrait' ,
            max(case paraname when 'BillTitle' then paraValue else '' end) as 'BillTitle' ,
            max(case paraname when 'BillFooter1' then paraValue else '' end) as 'BillFooter1' ,
            max(case paraname when 'BillPrintCount' then paraValue else '' end) as 'BillPrintCount' ,
            max(case paraname when 'MbBillPrintCount' then paraValue else '' end) as 'MbBillPrintCount' , 
            max(case paraname when 'FooterEnterCount' then paraValue else '' end) as 'FooterEnterCount' ,
            max(case paraname when 'HeaderEnterCount' then paraValue else '' end) as 'HeaderEnterCount' ,
            max(case paraname when 'WindowsPrinterName' then paraValue else '' end) as 'WindowsPrinterName' ,
            max(case paraname when 'PrintBillAfterEndTran' then paraValue else 'N' end) as 'PrintBillAfterEndTran',
            max(case paraname when 'PrinterType' then paraValue else '' end) as 'PrinterType',
            max(case paraname when 'PrintLogo' then paraValue else '' end) as 'PrintLogo',
            max(case paraname when 'PrintLogoPath' then paraValue else '' end) as 'PrintLogoPath',
            max(case paraname when 'PrintBtmLogo' then paraValue else '' end) as 'PrintBtmLogo',
            max(case paraname when 'PrintBtmLogoPath' then paraValue else '' end) as 'PrintBtmLogoPath',
            max(case paraname when 'PrintMultiItemSize' then paraValue else '' end) as 'PrintMultiItemSize'
          from ts_posinfo where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' ";
            TsPosInfoViewModel parModel = Db.Query<TsPosInfoViewModel>(sql).FirstOrDefault();

            string temSql = "";
            // PrintMultiItemSize is compared first; this position only decides where its statement
            // sits in the batch.
            if (parModel.PrintMultiItemSize != model.PrintMultiItemSize)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrintMultiItemSize)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and paraname='PrintMultiItemSize' ; ";
                sb.Append(temSql);
            }
            // Paper size, custom size and the two height parameters are separate rows, each saved
            // independently of the others.
            if (parModel.PrinterPaperSize != model.PrinterPaperSize)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrinterPaperSize)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and paraname='PrinterPaperSize' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrinterPaperCustSize != model.PrinterPaperCustSize)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrinterPaperCustSize)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PrinterPaperCustSize' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrtFontName != model.PrtFontName)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrtFontName)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='PrtFontName' ; ";
                sb.Append(temSql);
            }
            // Port, COM rate and port delay are stored as text exactly as given; no range or
            // format check happens here.
            if (parModel.PrinterPort != model.PrinterPort)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrinterPort)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='PrinterPort' ; ";
                sb.Append(temSql);
            }
            if (parModel.ComPrtRate != model.ComPrtRate)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.ComPrtRate)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='ComPrtRate' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrinterPaperHeight != model.PrinterPaperHeight)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrinterPaperHeight)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PrinterPaperHeight' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrinterPaperCustHeight != model.PrinterPaperCustHeight)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrinterPaperCustHeight)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PrinterPaperCustHeight' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrtDrvFontSize != model.PrtDrvFontSize)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrtDrvFontSize)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PrtDrvFontSize' ; ";
                sb.Append(temSql);
            }
            // The network printer address is stored as typed; nothing here checks its format.
            if (parModel.NetPrinterIP != model.NetPrinterIP)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.NetPrinterIP)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='NetPrinterIP' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrinterPortDelay != model.PrinterPortDelay)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrinterPortDelay)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PrinterPortDelay' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrinterAutoCut != model.PrinterAutoCut)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrinterAutoCut)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PrinterAutoCut' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrtDrvBPortrait != model.PrtDrvBPortrait)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrtDrvBPortrait)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PrtDrvBPortrait' ; ";
                sb.Append(temSql);
            }
            // Title and footer are free text and may contain quotes, which SqlText doubles so the
            // statement stays well formed.
            if (parModel.BillTitle != model.BillTitle)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.BillTitle)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='BillTitle' ; ";
                sb.Append(temSql);
            }
            if (parModel.BillFooter1 != model.BillFooter1)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.BillFooter1)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='BillFooter1' ; ";
                sb.Append(temSql);
            }
            // Print counts are compared as text, not numbers, so '2' and '02' count as different
            // values.
            if (parModel.BillPrintCount != model.BillPrintCount)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.BillPrintCount)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='BillPrintCount' ; ";
                sb.Append(temSql);
            }
            if (parModel.MbBillPrintCount != model.MbBillPrintCount)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.MbBillPrintCount)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='MbBillPrintCount' ; ";
                sb.Append(temSql);
            }
            if (parModel.FooterEnterCount != model.FooterEnterCount)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.FooterEnterCount)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='FooterEnterCount' ; ";
                sb.Append(temSql);
            }
            if (parModel.HeaderEnterCount != model.HeaderEnterCount)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.HeaderEnterCount)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='HeaderEnterCount' ; ";
                sb.Append(temSql);
            }
            // PosBillName also appears in the SavePosSetting pivot, but only this method writes
            // it.
            if (parModel.PosBillName != model.PosBillName)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PosBillName)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='PosBillName' ; ";
                sb.Append(temSql);
            }
            if (parModel.WindowsPrinterName != model.WindowsPrinterName)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.WindowsPrinterName)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='WindowsPrinterName' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrintBillAfterEndTran != model.PrintBillAfterEndTran)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrintBillAfterEndTran)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='PrintBillAfterEndTran' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrinterType != model.PrinterType)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrinterType)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='PrinterType' ; ";
                sb.Append(temSql);
            }
            // The logo flag and its path are separate rows, so changing only the path queues a
            // single statement.
            if (parModel.PrintLogo != model.PrintLogo)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrintLogo)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='PrintLogo' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrintLogoPath != model.PrintLogoPath)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrintLogoPath)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='PrintLogoPath' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrintBtmLogo != model.PrintBtmLogo)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrintBtmLogo)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='PrintBtmLogo' ; ";
                sb.Append(temSql);
            }
            if (parModel.PrintBtmLogoPath != model.PrintBtmLogoPath)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.PrintBtmLogoPath)}',EditFlag=1 where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' and  paraname='PrintBtmLogoPath' ; ";
                sb.Append(temSql);
            }
            #region 叫号
            // The counter keys are shared ts_baseInfo values. They apply to every register using
            // this database and are not uploaded.
            sql = " select pvalue from ts_baseInfo where pname='IsCounterPrint' ";
            var IsCounterPrint = Db.ExecuteScalar(sql);
            if (IsCounterPrint != model.IsCounterPrint)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.IsCounterPrint)}' where pname='IsCounterPrint' ; ";
                sb.Append(temSql);
            }
            sql = " select pvalue from ts_baseInfo where pname='CounterNo' ";
            var CounterNo = Db.ExecuteScalar(sql);
            if (CounterNo != model.CounterNo)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.CounterNo)}' where pname='CounterNo' ; ";
                sb.Append(temSql);
            }

            sql = " select pvalue from ts_baseInfo where pname='CounterNoFirst' ";
            var CounterNoFirst = Db.ExecuteScalar(sql);
            if (CounterNoFirst != model.CounterNoFirst)
            {
                isEdit++;
                temSql = $" update ts_baseInfo set pvalue='{SqlText(model.CounterNoFirst)}' where pname='CounterNoFirst' ; ";
                sb.Append(temSql);
            }
            #endregion
            // Nothing differed, so there is no write and no upload.
            if (isEdit == 0)
            {
                return true;
            }
            var num = Db.Execute(sb.ToString());

            // This upload step matches the other register saves: it posts every flagged row and
            // clears the flags only on a reported success.
            string updateSql = string.Format(@" select * from ts_posinfo where EditFlag=1");

            TsPosinfoModels = Db.Query<TsPosInfoModel>(updateSql).ToList();
            if (TsPosinfoModels.Count() > 0)
            {
                string url = apiHost + "/api/PosInfo/MoPosInfo";
                HttpUtils http = new HttpUtils();
                string para = JsonConvert.SerializeObject(TsPosinfoModels);
                string result = http.HttpPost(url, para, token);
                ApiResultModel<object> resultModel = JsonConvert.DeserializeObject<ApiResultModel<object>>(result);
                if (resultModel.IsSucceed && resultModel.StatusCode == 200)
                {
                    sql = string.Format(@" update ts_posinfo set EditFlag=0 where EditFlag=1 ");
                    Db.Execute(sql);
                }
            }


            return num == isEdit;
        }

        /// <summary>
        /// 获取当前收银机参数
        /// </summary>
        /// <param name="paraname"></param>
        /// <returns></returns>
        public string GetPosInfoByParaName(string paraname)
        {
            // Returns one parameter of the current register as text, or "0" when anything in the
            // outer block throws, so callers cannot tell a stored "0" from a failure.
            try
            {
                CacheUser cacheUser = CacheUser.GetCacheUser();
                string posno = "";
                // The register number comes from the static CacheUser.posNo. When that is null or
                // empty, the method falls back to the PosNo key in ts_baseInfo through
                // TsBaseInfoDAL.
                if (string.IsNullOrEmpty(CacheUser.posNo))
                {
                    try
                    {
                        TsBaseInfoDAL tsbaseDal = new TsBaseInfoDAL();
                        var baseinfoModel = tsbaseDal.getTsBaseInfoByPname("PosNo");
                        // A null result from getTsBaseInfoByPname leaves posno null, which SqlText
                        // later writes as ''.
                        posno = baseinfoModel?.pvalue;
                    } 
                    catch (Exception ex)
                    {
                        // A failing fallback is logged, and the lookup continues with an empty
                        // register number instead of failing.
                        posno = "";
                        LogHelper.WriteLog($"错误GetPosInfoByParaName：", ex);
                    }
                }
                else
                {
                     posno = CacheUser.posNo;
                }

                // The placeholders are swapped in the format string: {0} is paraname and {1} is
                // posno. TAccount is not part of the filter.
                string sql = string.Format(@" select paraValue from ts_posinfo where posno='{1}' and paraname='{0}' ", SqlText(paraname), SqlText(posno));
                var isVersion = Db.ExecuteScalar(sql);
                return isVersion;
            }
            catch
            {
                return "0";
            }
        }
        #region 副屏设置
        /// <summary>
        /// 副屏设置
        /// </summary>
        /// <returns></returns>
        public DmonitorViewModel GetDmonitorSetting()
        {
            // Pivot for the secondary display settings of the register in CacheUser.posNo,
            // filtered by register only. DMonitorTime uses '3000' as filler, so it reads '3000'
            // when no row exists.
            string sql = string.Format(@" select  max(case paraname when 'DMonitorMode' then paraValue else '' end) as  'DMonitorMode',
		  max(case paraname when 'DMonitorSPEfect' then paraValue else '' end) as  'DMonitorSPEfect',
		  max(case paraname when 'DMonitorTime' then paraValue else '3000' end) as  'DMonitorTime',
		  max(case paraname when 'DMonitorShowFoodInfo' then paraValue else '' end) as  'DMonitorShowFoodInfo',
          max(case paraname when 'DMonitorShowMbQrCode' then paraValue else '' end) as 'DMonitorShowMbQrCode',
		  max(case paraname when 'DMonitorShowFoodPic' then paraValue else '' end) as 'DMonitorShowFoodPic',
          max(case paraname when 'DMonitorText' then paraValue else '' end) as 'DMonitorText',
		  max(case paraname when 'DMonitorPicPath' then paraValue else '' end) as 'DMonitorPicPath' ,
          max(case paraname when 'DMonitorShowFoodPic' then paraValue else '' end) as 'DMonitorShowFoodPic' ,
          max(case paraname when 'DMonitorFoodPicPath' then paraValue else '' end) as 'DMonitorFoodPicPath' 
          from ts_posinfo where posno='{0}'", SqlText(CacheUser.posNo));
            // As with the other pivots, the aggregate-only select yields a row even for a register
            // with no stored values.
            DmonitorViewModel model = Db.Query<DmonitorViewModel>(sql).FirstOrDefault();
            return model;
        }
        /// <summary>
        /// 保存副屏展示设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool SaveDmonitorSetting(DmonitorViewModel model, string token)
        {
            // Saves the secondary display settings of the cached register, not of one named in the
            // model. The account comes from the CacheUser instance and the register from the
            // static CacheUser.posNo.
            StringBuilder sb = new StringBuilder();
            int isEdit = 0;
            // tAccount is parsed with int.Parse in the select and in every UPDATE. A non-numeric
            // account throws FormatException and a null one throws ArgumentNullException before
            // anything is written.
            CacheUser cacheUser = CacheUser.GetCacheUser();
            // Unlike GetDmonitorSetting, DMonitorTime has '' as filler here. When no row exists, a
            // model holding the '3000' shown by the getter therefore compares as changed.
            var sql = $@" select  max(case paraname when 'DMonitorMode' then paraValue else '' end) as  'DMonitorMode',
		  max(case paraname when 'DMonitorSPEfect' then paraValue else '' end) as  'DMonitorSPEfect',
		  max(case paraname when 'DMonitorTime' then paraValue else '' end) as  'DMonitorTime',
		  max(case paraname when 'DMonitorShowFoodInfo' then paraValue else '' end) as  'DMonitorShowFoodInfo',
		  max(case paraname when 'DMonitorShowFoodPic' then paraValue else '' end) as 'DMonitorShowFoodPic',
          max(case paraname when 'DMonitorShowMbQrCode' then paraValue else '' end) as 'DMonitorShowMbQrCode',
          max(case paraname when 'DMonitorText' then paraValue else '' end) as 'DMonitorText',
		  max(case paraname when 'DMonitorPicPath' then paraValue else '' end) as 'DMonitorPicPath' ,
          max(case paraname when 'DMonitorFoodPicPath' then paraValue else '' end) as 'DMonitorFoodPicPath' 
          from ts_posinfo where TAccount={int.Parse(cacheUser.tAccount)}  and posno='{SqlText(CacheUser.posNo)}' ";
            DmonitorViewModel parModel = Db.Query<DmonitorViewModel>(sql).FirstOrDefault();

            string temSql = "";
            // Each UPDATE uses the same cached account and register as the select, so the row
            // compared and the row written stay the same.
            if (parModel.DMonitorMode != model.DMonitorMode)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DMonitorMode)}',EditFlag=1 where TAccount={int.Parse(cacheUser.tAccount)} and posno='{SqlText(CacheUser.posNo)}' and paraname='DMonitorMode' ; ";
                sb.Append(temSql);
            }
            if (parModel.DMonitorSPEfect != model.DMonitorSPEfect)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DMonitorSPEfect)}',EditFlag=1 where TAccount={int.Parse(cacheUser.tAccount)} and posno='{SqlText(CacheUser.posNo)}' and  paraname='DMonitorSPEfect' ; ";
                sb.Append(temSql);
            }
            // The display time is compared and stored as text.
            if (parModel.DMonitorTime != model.DMonitorTime)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DMonitorTime)}',EditFlag=1 where TAccount={int.Parse(cacheUser.tAccount)} and posno='{SqlText(CacheUser.posNo)}' and  paraname='DMonitorTime' ; ";
                sb.Append(temSql);
            }
            if (parModel.DMonitorShowFoodInfo != model.DMonitorShowFoodInfo)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DMonitorShowFoodInfo)}',EditFlag=1 where TAccount={int.Parse(cacheUser.tAccount)} and posno='{SqlText(CacheUser.posNo)}' and  paraname='DMonitorShowFoodInfo' ; ";
                sb.Append(temSql);
            }
            if (parModel.DMonitorShowFoodPic != model.DMonitorShowFoodPic)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DMonitorShowFoodPic)}',EditFlag=1 where TAccount={int.Parse(cacheUser.tAccount)} and posno='{SqlText(CacheUser.posNo)}' and  paraname='DMonitorShowFoodPic' ; ";
                sb.Append(temSql);
            }
            if (parModel.DMonitorShowMbQrCode != model.DMonitorShowMbQrCode)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DMonitorShowMbQrCode)}',EditFlag=1 where TAccount={int.Parse(cacheUser.tAccount)} and posno='{SqlText(CacheUser.posNo)}' and  paraname='DMonitorShowMbQrCode' ; ";
                sb.Append(temSql);
            }
            // DMonitorText is free text; SqlText doubles any quotes in it.
            if (parModel.DMonitorText != model.DMonitorText)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DMonitorText)}',EditFlag=1 where TAccount={int.Parse(cacheUser.tAccount)} and posno='{SqlText(CacheUser.posNo)}' and  paraname='DMonitorText' ; ";
                sb.Append(temSql);
            }
            // The two picture paths are separate rows, saved independently.
            if (parModel.DMonitorPicPath != model.DMonitorPicPath)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DMonitorPicPath)}',EditFlag=1 where TAccount={int.Parse(cacheUser.tAccount)} and posno='{SqlText(CacheUser.posNo)}' and  paraname='DMonitorPicPath' ; ";
                sb.Append(temSql);
            }
            if (parModel.DMonitorFoodPicPath != model.DMonitorFoodPicPath)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DMonitorFoodPicPath)}',EditFlag=1 where TAccount={int.Parse(cacheUser.tAccount)} and posno='{SqlText(CacheUser.posNo)}' and  paraname='DMonitorFoodPicPath' ; ";
                sb.Append(temSql);
            }
            // Nothing differed, so there is no write and no upload.
            if (isEdit == 0)
            {
                return true;
            }
            var num = Db.Execute(sb.ToString());

            // Flagged rows from any register or screen are included in this upload, not only the
            // display rows changed above.
            string updateSql = string.Format(@" select * from ts_posinfo where EditFlag=1");

            var updateModels = Db.Query<TsPosInfoModel>(updateSql).ToList();

            if (updateModels.Count() > 0)
            {
                string url = apiHost + "/api/PosInfo/MoPosInfo";
                HttpUtils http = new HttpUtils();
                string para = JsonConvert.SerializeObject(updateModels);

                string result = http.HttpPost(url, para, token);
                ApiResultModel<object> resultModel = JsonConvert.DeserializeObject<ApiResultModel<object>>(result);
                if (resultModel.IsSucceed && resultModel.StatusCode == 200)
                {
                    sql = string.Format(@" update ts_posinfo set EditFlag=0 where EditFlag=1 ");

                    Db.Execute(sql);

                }
            }


            return num == isEdit;
        }

        #endregion

        #region 钱箱配置
        /// <summary>
        /// 保存钱箱配置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool SaveMoneyBoxSetting(TsPosInfoViewModel model, string token)
        {
            // Saves the peripheral settings for the register named in the model (line display,
            // cash drawer, IC card reader and scale), flagging and uploading changed rows like the
            // other register saves.
            StringBuilder sb = new StringBuilder();
            int isEdit = 0;
            var sql = $@" select   max(case paraname when 'LineDisplayType' then paraValue else '' end) as 'LineDisplayType',
			max(case paraname when 'LinePlaySound' then paraValue else '' end) as 'LinePlaySound',
			max(case paraname when 'LineDisplayPort' then paraValue else '' end) as 'LineDisplayPort',
			max(case paraname when 'DisComRate' then paraValue else '' end) as 'DisComRate',
			max(case paraname when 'DisplayPluPrice' then paraValue else '' end) as 'DisplayPluPrice' ,
			max(case paraname when 'CashDrawerType' then paraValue else '' end) as 'CashDrawerType' ,
			max(case paraname when 'CashDrawerCode' then paraValue else '' end) as 'CashDrawerCode' ,
			max(case paraname when 'CashDrawerCardFile' then paraValue else '' end) as 'CashDrawerCardFile',
            max(case paraname when 'fICCardReader' then paraValue else '' end) as 'fICCardReader' ,
			max(case paraname when 'fICCardType' then paraValue else '' end) as 'fICCardType' ,
			max(case paraname when 'ICCardPort' then paraValue else '' end) as 'ICCardPort' ,
			max(case paraname when 'WeightDevCom' then paraValue else '' end) as 'WeightDevCom' ,
			max(case paraname when 'WeightDevRate' then paraValue else '' end) as 'WeightDevRate' ,
			max(case paraname when 'WeightDevSPValue' then paraValue else 0 end) as 'WeightDevSPValue' ,
			max(case paraname when 'WeightDevType' then paraValue else '' end) as 'WeightDevType' ,
			max(case paraname when 'WtManualConfirm' then paraValue else '' end) as 'WtManualConfirm' ,
			max(case paraname when 'WtDevRoundOp' then paraValue else '' end) as 'WtDevRoundOp' 
          from ts_posinfo where TAccount={model.TAccount}  and posno='{SqlText(model.posno)}' ";
            TsPosInfoViewModel parModel = Db.Query<TsPosInfoViewModel>(sql).FirstOrDefault();

            string temSql = "";
            // Each UPDATE is filtered by TAccount, posno and paraname, so it changes only this
            // register's row for that parameter.
            if (parModel.LineDisplayType != model.LineDisplayType)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.LineDisplayType)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and paraname='LineDisplayType' ; ";
                sb.Append(temSql);
            }
            if (parModel.LinePlaySound != model.LinePlaySound)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.LinePlaySound)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='LinePlaySound' ; ";
                sb.Append(temSql);
            }
            if (parModel.LineDisplayPort != model.LineDisplayPort)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.LineDisplayPort)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='LineDisplayPort' ; ";
                sb.Append(temSql);
            }
            if (parModel.DisComRate != model.DisComRate)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DisComRate)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='DisComRate' ; ";
                sb.Append(temSql);
            }
            if (parModel.DisplayPluPrice != model.DisplayPluPrice)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.DisplayPluPrice)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='DisplayPluPrice' ; ";
                sb.Append(temSql);
            }
            if (parModel.CashDrawerType != model.CashDrawerType)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.CashDrawerType)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='CashDrawerType' ; ";
                sb.Append(temSql);
            }
            // The cash drawer code and card file are stored as text exactly as given; nothing here
            // interprets them.
            if (parModel.CashDrawerCode != model.CashDrawerCode)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.CashDrawerCode)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='CashDrawerCode' ; ";
                sb.Append(temSql);
            }
            if (parModel.CashDrawerCardFile != model.CashDrawerCardFile)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.CashDrawerCardFile)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='CashDrawerCardFile' ; ";
                sb.Append(temSql);
            }
            // The IC card reader flag, type and port are three independent rows.
            if (parModel.fICCardReader != model.fICCardReader)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.fICCardReader)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='fICCardReader' ; ";
                sb.Append(temSql);
            }
            if (parModel.fICCardType != model.fICCardType)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.fICCardType)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='fICCardType' ; ";
                sb.Append(temSql);
            }
            if (parModel.ICCardPort != model.ICCardPort)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.ICCardPort)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='ICCardPort' ; ";
                sb.Append(temSql);
            }
            // The scale port, rate, type and rounding parameters are saved independently, each
            // only when it differs.
            if (parModel.WeightDevCom != model.WeightDevCom)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.WeightDevCom)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='WeightDevCom' ; ";
                sb.Append(temSql);
            }
            if (parModel.WeightDevRate != model.WeightDevRate)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.WeightDevRate)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='WeightDevRate' ; ";
                sb.Append(temSql);
            }
            if (parModel.WeightDevSPValue != model.WeightDevSPValue)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.WeightDevSPValue)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='WeightDevSPValue' ; ";
                sb.Append(temSql);
            }
            if (parModel.WeightDevType != model.WeightDevType)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.WeightDevType)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='WeightDevType' ; ";
                sb.Append(temSql);
            }
            if (parModel.WtManualConfirm != model.WtManualConfirm)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.WtManualConfirm)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='WtManualConfirm' ; ";
                sb.Append(temSql);
            }
            if (parModel.WtDevRoundOp != model.WtDevRoundOp)
            {
                isEdit++;
                temSql = $" update ts_posinfo set paraValue = '{SqlText(model.WtDevRoundOp)}',EditFlag=1 where TAccount={model.TAccount} and posno='{SqlText(model.posno)}' and  paraname='WtDevRoundOp' ; ";
                sb.Append(temSql);
            }

            if (isEdit == 0)
            {
                return true;
            }
            // Runs only after at least one peripheral field changed and before the batch. The
            // cache receives the model's WtManualConfirm even if that field itself did not change,
            // and it keeps the new value if the batch fails.
            CacheUser.WtManualConfirm = model.WtManualConfirm;
            var num = Db.Execute(sb.ToString());

            string updateSql = string.Format(@" select * from ts_posinfo where EditFlag=1");

            // This upload works the same way as in the other register saves and clears the flags
            // only on a reported success.
            var updateModels = Db.Query<TsPosInfoModel>(updateSql).ToList();

            if (updateModels.Count() > 0)
            {
                string url = apiHost + "/api/PosInfo/MoPosInfo";
                HttpUtils http = new HttpUtils();
                string para = JsonConvert.SerializeObject(updateModels);

                string result = http.HttpPost(url, para, token);
                ApiResultModel<object> resultModel = JsonConvert.DeserializeObject<ApiResultModel<object>>(result);
                if (resultModel.IsSucceed && resultModel.StatusCode == 200)
                {
                    sql = string.Format(@" update ts_posinfo set EditFlag=0 where EditFlag=1 ");

                    Db.Execute(sql);

                }
            }


            return num == isEdit;
        }

        #endregion

        /// <summary>
        /// 获取标签打印纸张种类
        /// </summary>
        /// <returns></returns>
        public List<TblPosBillModel> GetPosBillName()
        {
            // Returns the tbl_posBill items that are parents of other items, leaving out the root
            // marker '0' and the top item whose own parent is '0'. With A (parent 0), B (parent A)
            // and C (parent B), the parents are A and B; A is dropped as the top item, so only B
            // is returned. The inner select is compared with !=, so it must yield a single itemno.
            string sql = @" select itemno,itemname from tbl_posBill
                    where itemno in (
                    select  distinct ParentNo from tbl_posBill  
                    where parentno!='0' and parentno != (select itemno from tbl_posBill where parentno='0' )  )";
            IEnumerable<TblPosBillModel> models = Db.Query<TblPosBillModel>(sql);
            return models.ToList();
        }
        /// <summary>
        /// 保存标签设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool SavaTagSetting(TsPosInfoViewModel model)
        {
            // Saves the label printing settings, all of them shared ts_baseInfo keys. No EditFlag
            // is set, nothing is uploaded, and the caller passes no token.
            int edit = 0;
            // sql holds both the read and the queued UPDATE text. Each UPDATE is appended to sb
            // before the next read overwrites sql.
            var sql = "";
            StringBuilder sb = new StringBuilder();

            #region 标签连接打印机名称

            sql = " select pvalue from ts_baseInfo where pname='TagWindowsPrintName' ";
            var TagWindowsPrintName = Db.ExecuteScalar(sql);
            if (TagWindowsPrintName != model.TagWindowsPrintName)
            {
                edit++;
                sql = $" update ts_baseInfo set pvalue='{SqlText(model.TagWindowsPrintName)}' where pname='TagWindowsPrintName' ; ";
                sb.Append(sql);
            }
            #endregion

            #region 标签打印语言

            sql = " select pvalue from ts_baseInfo where pname='TagPrintTitle' ";
            var TagPrintTitle = Db.ExecuteScalar(sql);
            if (TagPrintTitle != model.TagPrintTitle)
            {
                edit++;
                sql = $" update ts_baseInfo set pvalue='{SqlText(model.TagPrintTitle)}' where pname='TagPrintTitle' ; ";
                sb.Append(sql);
            }
            #endregion

            #region 标签打印尺寸

            sql = " select pvalue from ts_baseInfo where pname='TagPrintSize' ";
            var TagPrintSize = Db.ExecuteScalar(sql);
            if (TagPrintSize != model.TagPrintSize)
            {
                edit++;
                sql = $" update ts_baseInfo set pvalue='{SqlText(model.TagPrintSize)}' where pname='TagPrintSize' ; ";
                sb.Append(sql);
            }
            #endregion

            #region 标签打印分类设置

            sql = " select pvalue from ts_baseInfo where pname='TagCatidArray' ";
            var TagCatidArray = Db.ExecuteScalar(sql);
            // Same set comparison as CatdeArray in SavePosSetting: the order of ids is ignored,
            // repeated ids count as a change, and a null stored or sent list throws on Split.
            string[] CheckedCatid = TagCatidArray.Split(',');
            string[] cids = model.TagCatidArray.Split(',');
            var intersection = CheckedCatid.Join(cids, a1 => a1, b1 => b1, (a1, b1) => a1);
            bool iscate = (CheckedCatid.Length == cids.Length && intersection.Count() == CheckedCatid.Length);
            if (!iscate)
            {
                edit++;
                sql = $" update ts_baseInfo set pvalue='{SqlText(model.TagCatidArray)}' where pname='TagCatidArray' ; ";
                sb.Append(sql);
            }
            #endregion

            #region 标签页面字符长度

            sql = " select pvalue from ts_baseInfo where pname='tagFoodRowLength' ";
            var tagFoodRowLength = Db.ExecuteScalar(sql);
            if (tagFoodRowLength != model.tagFoodRowLength)
            {
                edit++;
                sql = $" update ts_baseInfo set pvalue='{SqlText(model.tagFoodRowLength)}' where pname='tagFoodRowLength' ; ";
                sb.Append(sql);
            }
            #endregion

            #region 标签打印图片
            sql = " select pvalue from ts_baseInfo where pname='TagPrintURL' ";
            var TagPrintURL = Db.ExecuteScalar(sql);
            // The label image address is compared and stored as plain text.
            if (TagPrintURL != model.TagPrintURL)
            {
                edit++;
                sql = $" update ts_baseInfo set pvalue='{SqlText(model.TagPrintURL)}' where pname='TagPrintURL' ; ";
                sb.Append(sql);
            }
            #endregion
            if (edit == 0)
            {
                return true;
            }
            var num = Db.Execute(sb.ToString());

            // True when the value Db.Execute returns equals the number of queued statements.
            return num == edit;
        }
        #region 条码秤
        /// <summary>
        /// 保存条码秤
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool saveBarCodeScale(BalanceViewModel model)
        {
            // Saves the barcode scale options into ts_scInfo with the same read-compare-queue
            // pattern. Nothing is flagged or uploaded here; SaveSCinfo is the separate call that
            // sends these values out.
            int isEdit = 0;
            var sql = "";
            StringBuilder sb = new StringBuilder();
            // ts_scInfo keys are looked up by pname alone, so they are shared by every register
            // and account using this database.
            sql = " select pvalue from ts_scInfo where pname='POSBalanceAmtRound' ";
            var POSBalanceAmtRound = Db.ExecuteScalar(sql);
            if (POSBalanceAmtRound != model.POSBalanceAmtRound)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceAmtRound)}' where pname='POSBalanceAmtRound' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceAutoSpPrice' ";
            var POSBalanceAutoSpPrice = Db.ExecuteScalar(sql);
            if (POSBalanceAutoSpPrice != model.POSBalanceAutoSpPrice)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceAutoSpPrice)}' where pname='POSBalanceAutoSpPrice' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceCalcType13' ";
            var POSBalanceCalcType13 = Db.ExecuteScalar(sql);
            if (POSBalanceCalcType13 != model.POSBalanceCalcType13)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceCalcType13)}' where pname='POSBalanceCalcType13' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceCalcType18' ";
            var POSBalanceCalcType18 = Db.ExecuteScalar(sql);
            if (POSBalanceCalcType18 != model.POSBalanceCalcType18)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceCalcType18)}' where pname='POSBalanceCalcType18' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceDSpPrice' ";
            var POSBalanceDSpPrice = Db.ExecuteScalar(sql);
            if (POSBalanceDSpPrice != model.POSBalanceDSpPrice)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceDSpPrice)}' where pname='POSBalanceDSpPrice' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceExportDir' ";
            var POSBalanceExportDir = Db.ExecuteScalar(sql);
            // The export and FTP directories are stored as given; no path check happens here.
            if (POSBalanceExportDir != model.POSBalanceExportDir)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceExportDir)}' where pname='POSBalanceExportDir' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceFlag' ";
            var POSBalanceFlag = Db.ExecuteScalar(sql);
            if (POSBalanceFlag != model.POSBalanceFlag)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceFlag)}' where pname='POSBalanceFlag' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceFtpDir' ";
            var POSBalanceFtpDir = Db.ExecuteScalar(sql);
            if (POSBalanceFtpDir != model.POSBalanceFtpDir)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceFtpDir)}' where pname='POSBalanceFtpDir' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalancePayHotKey' ";
            var POSBalancePayHotKey = Db.ExecuteScalar(sql);
            if (POSBalancePayHotKey != model.POSBalancePayHotKey)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalancePayHotKey)}' where pname='POSBalancePayHotKey' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalancePluCodeLen' ";
            var POSBalancePluCodeLen = Db.ExecuteScalar(sql);
            // PLU code length is compared as text, so '5' and '05' count as different values.
            if (POSBalancePluCodeLen != model.POSBalancePluCodeLen)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalancePluCodeLen)}' where pname='POSBalancePluCodeLen' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalancePluName' ";
            var POSBalancePluName = Db.ExecuteScalar(sql);
            if (POSBalancePluName != model.POSBalancePluName)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalancePluName)}' where pname='POSBalancePluName' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceQtyRdExt' ";
            var POSBalanceQtyRdExt = Db.ExecuteScalar(sql);
            if (POSBalanceQtyRdExt != model.POSBalanceQtyRdExt)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceQtyRdExt)}' where pname='POSBalanceQtyRdExt' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceQtyRound' ";
            var POSBalanceQtyRound = Db.ExecuteScalar(sql);
            if (POSBalanceQtyRound != model.POSBalanceQtyRound)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceQtyRound)}' where pname='POSBalanceQtyRound' ; ";
                sb.Append(sql);
            }
            sql = " select pvalue from ts_scInfo where pname='POSBalanceType' ";
            var POSBalanceType = Db.ExecuteScalar(sql);
            if (POSBalanceType != model.POSBalanceType)
            {
                isEdit++;
                sql = $" update ts_scInfo set pvalue='{SqlText(model.POSBalanceType)}' where pname='POSBalanceType' ; ";
                sb.Append(sql);
            }
            // Nothing differed, so no statement runs and the method reports success.
            if (isEdit == 0)
            {
                return true;
            }
            var num = Db.Execute(sb.ToString());

            return num == isEdit;

        }
        /// <summary>
        /// 保存条码秤到中心
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool SaveSCinfo(BalanceViewModel model)
        {
            // Sends the barcode scale settings to the StoreParaSet service. It builds a list of
            // name/value entries, obtains a token, and posts the full list without comparing it
            // with stored values or touching the local database.
            CacheUser user = CacheUser.GetCacheUser();
            string url = apiHost244 + "StoreParaSet/SaveSCinfo";

            List<TsScInfoModel> models = new List<TsScInfoModel>();
            TsScInfoModel scmodel = new TsScInfoModel();
            // The first entry carries the cached warehouse id under the name sltZhuZhi, ahead of
            // the fourteen POSBalance entries, for fifteen entries in all.
            scmodel.PName = "sltZhuZhi";
            scmodel.PValue = user.wareHouseID;
            models.Add(scmodel);
            // A new TsScInfoModel is created for each entry. Reusing one instance would make every
            // list element the same object holding the last values.
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceAmtRound";
            scmodel.PValue = model.POSBalanceAmtRound;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceAutoSpPrice";
            scmodel.PValue = model.POSBalanceAutoSpPrice;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceCalcType13";
            scmodel.PValue = model.POSBalanceCalcType13;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceCalcType18";
            scmodel.PValue = model.POSBalanceCalcType18;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceDSpPrice";
            scmodel.PValue = model.POSBalanceDSpPrice;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceExportDir";
            scmodel.PValue = model.POSBalanceExportDir;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceFlag";
            scmodel.PValue = model.POSBalanceFlag;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceFtpDir";
            scmodel.PValue = model.POSBalanceFtpDir;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalancePayHotKey";
            scmodel.PValue = model.POSBalancePayHotKey;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalancePluCodeLen";
            scmodel.PValue = model.POSBalancePluCodeLen;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalancePluName";
            scmodel.PValue = model.POSBalancePluName;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceQtyRdExt";
            scmodel.PValue = model.POSBalanceQtyRdExt;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceQtyRound";
            scmodel.PValue = model.POSBalanceQtyRound;
            models.Add(scmodel);
            scmodel = new TsScInfoModel();
            scmodel.PName = "POSBalanceType";
            scmodel.PValue = model.POSBalanceType;
            models.Add(scmodel);
            SQLiteDownLoadDAL sqlDal = new SQLiteDownLoadDAL();
            // Unlike the other save methods, which receive a token from the caller, this one
            // requests its token through GetToken_lei with the cached account, user id and
            // password. A non-numeric account throws FormatException from int.Parse.
            var token = sqlDal.GetToken_lei(int.Parse(user.tAccount), user.userId, user.userPass);
            HttpUtils http = new HttpUtils();
            var jsonResult = http.HttpPost(url, JsonConvert.SerializeObject(models),token);
            // The reply is parsed as a JSON object and its IsError member converted to text, where
            // a boolean false becomes "False" and means success. A reply without IsError makes the
            // indexer return null and ToString throw, and a reply that is not a JSON object makes
            // Parse throw.
            Newtonsoft.Json.Linq.JObject result = Newtonsoft.Json.Linq.JObject.Parse(jsonResult);
            if (result["IsError"].ToString() == "False")
            {
                return true;
            }
            else
            {
                return false;
            }

        }
        #endregion

        #region 商品热卖设置
        /// <summary>
        /// 保存商品热卖设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool SavaFoodHotseSetting(TsPosInfoViewModel model)
        {
            // Saves the single IsFoodinfohotselling key with the same compare-then-write pattern,
            // so edit is 0 or 1. The method returns true when nothing changed or when Db.Execute
            // returns 1.
            int edit = 0;
            var sql = "";
            StringBuilder sb = new StringBuilder();

            sql = " select pvalue from ts_baseInfo where pname='IsFoodinfohotselling' ";
            var IsFoodinfohotselling = Db.ExecuteScalar(sql);
            if (IsFoodinfohotselling != model.IsFoodinfohotselling)
            {
                edit++;
                sql = $" update ts_baseInfo set pvalue='{SqlText(model.IsFoodinfohotselling)}' where pname='IsFoodinfohotselling' ; ";
                sb.Append(sql);
            }
          
            if (edit == 0)
            {
                return true;
            }
            var num = Db.Execute(sb.ToString());

            return num == edit;
        }
        #endregion

        #region 简易收银快捷键
        /// <summary>
        /// 获取快捷键配置
        /// </summary>
        /// <param name="posNo"></param>
        /// <returns></returns>
        public List<TsPosInfoModel> GetPosKeyCodeList(string posNo)
        {
            // Loads the shortcut key rows for one register: paranames starting with PosKeyExCode
            // or PosKeyCode, in paraIndex order. Only posno filters the rows, and full ts_posinfo
            // rows are returned so they can be passed back to SavePosKeyCodeList.
            string sql = string.Format(" select * from ts_posinfo where  ( paraname like 'PosKeyExCode%' or paraName like 'PosKeyCode%' )  and posno='{0}' order by paraIndex ", SqlText(posNo));

            var models = Db.Query<TsPosInfoModel>(sql).ToList();
            return models;
        }
        /// <summary>
        /// 保存快捷键配置
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        public int SavePosKeyCodeList(List<TsPosInfoModel> models)
        {
            int effect = 0;
            // Hands the rows to Db.Update and returns its result unchanged. This method sets no
            // EditFlag value itself and makes no upload.
            effect = Db.Update<TsPosInfoModel>(models);
            return effect;
        }
        #endregion
    }
    #endregion
}
