/*
 * Member endpoints for a point-of-sale client. Each public method takes plain arguments or a JSON
 * string, calls the business-layer objects, and returns a JSON string built from
 * AjaxResult.Success or AjaxResult.Error; most methods catch exceptions and turn them into error
 * results. The single-member lookups by record id or by card/mobile store the member's info, card
 * and type parts in static CacheUser fields. The edit branch of saveMbInfo and getMbRealAddAmt
 * read those fields later, so the same member must be looked up first. View models are filled by
 * copying same-named properties through reflection, and the type and card fields are then set by
 * hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using MELMEMEX.Common.Utility;
using MELMEMEX.Model.apiModel;
using MELMEMEX.Model;
using MELMEMEX.Model.viewModel;
using MELMEMEX.Bll;
using MELMEMEX.Common;
using Newtonsoft.Json.Linq;
using log4net;
using System.Windows.Forms;
using System.Data.SqlClient;
using Aspose.Cells;
using System.Reflection;
using System.Data;
using DataAccess.Entity;
using DataAccess;

namespace MELMEMEX.SuperMarket.control
{
    public partial class member
    {
       
        /// <summary>
        /// Each method assigns a new MbInfoBll here before using it, so no state carries over
        /// between calls through this field.
        /// </summary>
        private MbInfoBll bll = new MbInfoBll();
        private OrderBll orderbll = new OrderBll();
        private TsBaseInfoBll baseInfoBll = new TsBaseInfoBll();
        private TsPosInfoBll posinfoBll = new TsPosInfoBll();
        private TsSysInfoBll sysinfoBll = new TsSysInfoBll();
        private DataBase db;

        private TblSoluMasterBll soluBll = new TblSoluMasterBll();

        private SubCardBll subCardBll = new SubCardBll();

       
        /// <summary>
        /// Declares the Windows Internet API call that reports through dwFlag whether the machine
        /// currently has a network connection.
        /// </summary>
        [DllImport("winInet.dll")]
        private static extern bool InternetGetConnectedState(ref int dwFlag, int dwReserved);
        /// <summary>
        /// 获取会员信息列表
        /// </summary>
        /// <param name="page">当前页</param>
        /// <param name="perPage">每页条数</param>
        /// <param name="mbno">会员号</param>
        /// <param name="LcMbView">是否只读取允许跨店会员</param>
        /// <param name="vipType">会员类型</param>
        /// <returns></returns>
        public string getMbInfoList(int  page, int perPage,string mbno,int LcMbView, string vipType="")
        {
            // The whole body is wrapped so that any failure, including deserialization errors,
            // comes back as an error result with the exception message.
            try
            {

                // Maps the requested member type to the AmtFlag value stored on members: "E"
                // becomes "H" and "D" becomes "Y". Any other value leaves vtpye empty, so no type
                // filter is applied.
                string vtpye = "";
                if (!string.IsNullOrEmpty(vipType))
                {
                    if (vipType == "E")
                    {
                        vtpye = "H";
                    }
                    if (vipType == "D")
                    {
                        vtpye = "Y";
                    }
                }
               
                CacheUser cashUser = CacheUser.GetCacheUser();
                bll = new MbInfoBll();
                // The page is taken without the cashier's account or warehouse; only page, size,
                // member number and the cross-store switch are passed.
                var datamodel = bll.getList1(page, perPage, mbno, LcMbView);
   
                // Serializing the entity and reading it back converts the loosely typed result
                // into EntityItem<MbInfoViewModel>, so Count and Data can be used directly.
                EntityItem<MbInfoViewModel> datas = JsonConvert.DeserializeObject<EntityItem<MbInfoViewModel>>(JsonConvert.SerializeObject(datamodel.entity));
                Page<MbInfoViewModel> pageData = new Page<MbInfoViewModel>();
                // TotalItems is the unfiltered count from the query, so after the type filter
                // below Items can hold fewer rows than TotalItems says.
                pageData.TotalItems = datas.Count;
                if (!string.IsNullOrEmpty(vtpye))
                {
                    // Keeps members whose AmtFlag equals the mapped type and whose card number is
                    // not the empty string. A null mbCardNo still passes this test. For example,
                    // vipType "D" keeps only members with AmtFlag "Y".
                    pageData.Items = datas.Data.Where(p => p.mbCardNo!="" && p.AmtFlag == vtpye).ToList();
                }
                else
                {
                    pageData.Items = datas.Data.ToList<MbInfoViewModel>();
                }
                return JsonConvert.SerializeObject(AjaxResult.Success(pageData, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }
        /// <summary>
        /// Returns the bll result as is. Here the page is scoped to the cashier's account and
        /// warehouse; if tAccount is not numeric, int.Parse throws and an error result is returned.
        /// </summary>
        public string getMbInfoList1(int page, int perPage, string mbno, int LcMbView)
        {
            try
            {
                CacheUser cashUser = CacheUser.GetCacheUser();
                bll = new MbInfoBll();
                var pageData = bll.getList(page, perPage, int.Parse(cashUser.tAccount), cashUser.wareHouseID, mbno, LcMbView);
                return JsonConvert.SerializeObject(AjaxResult.Success(pageData, "查询成功"));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败," + ex.Message));
            }
        }
        /// <summary>
        /// Loads one member by record id, fills the CacheUser member fields, and returns a view
        /// model that merges member, type and card data.
        /// </summary>
        public string getMbInfoByTid(int Tid)
        {
            try
            {
                // Zero is treated as "no id given" and rejected before any lookup.
                if(Tid==0)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("Tid不能为空" ));
                }
                bll = new MbInfoBll();
                CacheUser cashUser = CacheUser.GetCacheUser();
                var mbRes = bll.getOneMbInfoByTId(Tid);
                if(mbRes.IsSucceed==false)
                {
                    // On failure this method reports mbRes.entity as the error text, while the
                    // card-number lookup below reports mbRes.Message.
                    return JsonConvert.SerializeObject(AjaxResult.Error(mbRes.entity));
                }
                string mbResStr = mbRes.entity;
                MbLoginModel mdata = JsonConvert.DeserializeObject<MbLoginModel>(mbResStr);
                // These static fields are what saveMbInfo edits and what getMbRealAddAmt uses for
                // the type's top-up rules, so this lookup must run before either of them.
                CacheUser.mbInfoModel = mdata.mbInfo;
                CacheUser.mbCardModel = mdata.mbCard;
                CacheUser.mbTypeModel = mdata.mbType;
                MbInfoViewModel mbInfoViewModel = new MbInfoViewModel();
                // Copies every non-null member property whose name also exists on the view model;
                // type and card fields are then set one by one.
                SetMbInfoViewModel(mdata.mbInfo, mbInfoViewModel);
                mbInfoViewModel.TypeName = mdata.mbType.TypeName;
                mbInfoViewModel.MbCardProp = mdata.mbType.MbCardProp;
                mbInfoViewModel.Discount = mdata.mbType.Discount;
                mbInfoViewModel.SellWay = mdata.mbType.SellWay;
                mbInfoViewModel.RtnType = mdata.mbType.RtnType;
                mbInfoViewModel.AmtFlag = mdata.mbType.AmtFlag;
                // A member without a card gets 0 for balance and score; a card whose CardCurrAmt
                // is null throws on .Value and ends in the catch.
                mbInfoViewModel.CardCurrAmt = mdata.mbCard != null ? mdata.mbCard.CardCurrAmt.Value : 0;
                mbInfoViewModel.SpPriceFlag = mdata.mbType.SpPriceFlag;
                mbInfoViewModel.cardCurrScore = mdata.mbCard != null ? mdata.mbCard.CardCurrScore : 0;
                return JsonConvert.SerializeObject(AjaxResult.Success(mbInfoViewModel));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败，"+ex.Message));
            }
        }
        /// <summary>
        /// Returns the member record for this id within the cashier's account without touching the
        /// CacheUser member fields.
        /// </summary>
        public string getMbInfoByTid1(int Tid)
        {
            try
            {
                bll = new MbInfoBll();
                CacheUser cashUser = CacheUser.GetCacheUser();
                var datamodel = bll.getOneMbInfoByTId(Tid, int.Parse(cashUser.tAccount));
                return JsonConvert.SerializeObject(AjaxResult.Success(datamodel));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败,"+ ex.Message));
            }
        }

        /// <summary>
        /// code may be a card number or a mobile number. Exactly one member is expected, and its
        /// data replaces the CacheUser member fields.
        /// </summary>
        public string getMbInfoByCardNo(string code)
        {
            try
            {
                if (string.IsNullOrEmpty(code))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("手机号或者卡号不能为空"));
                }
                bll = new MbInfoBll();
                CacheUser cashUser = CacheUser.GetCacheUser();
                
                var mbRes = bll.getOneMbInfo(code);
                if (mbRes.IsSucceed == false)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(mbRes.Message));
                }
                string mbResStr = mbRes.entity;
                MbLoginModel mdata = JsonConvert.DeserializeObject<MbLoginModel>(mbResStr);
                CacheUser.mbInfoModel = mdata.mbInfo;
                CacheUser.mbCardModel = mdata.mbCard;
                CacheUser.mbTypeModel = mdata.mbType;
                MbInfoViewModel viewModel = new MbInfoViewModel();
                SetMbInfoViewModel(mdata.mbInfo, viewModel);
                viewModel.TypeName = mdata.mbType.TypeName;
                viewModel.MbCardProp = mdata.mbType.MbCardProp;
                viewModel.Discount = mdata.mbType.Discount;
                viewModel.SellWay = mdata.mbType.SellWay;
                viewModel.RtnType = mdata.mbType.RtnType;
                viewModel.AmtFlag = mdata.mbType.AmtFlag;
                // Unlike the Tid lookup, these reads call .Value and use mbCard without a null
                // check. A member without a card, or with a null flag or amount, therefore throws
                // and returns the "查询失败" error.
                viewModel.LcMbFlag = mdata.mbType.LcMbFlag.Value;
                viewModel.CardCostAmt = mdata.mbType.CardCostAmt.Value;
                viewModel.CardCurrAmt = mdata.mbCard.CardCurrAmt.Value;
                viewModel.SpPriceFlag = mdata.mbType.SpPriceFlag;
                viewModel.cardCurrScore = mdata.mbCard.CardCurrScore.Value;
                // LcMbFlag 1 binds the member to its own store: WarehouseID, copied from the
                // member info, must equal the cashier's warehouse. The cache was already filled
                // above, so a member rejected here still stays in CacheUser.
                if (viewModel.LcMbFlag==1 && viewModel.WarehouseID!=cashUser.wareHouseID)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("当前会员只能在所属门店使用"));
                }
                return JsonConvert.SerializeObject(AjaxResult.Success(viewModel));
            }
            catch(Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败，"+ex.Message));
            }
        }
        /// <summary>
        /// Searches by card number or mobile and can return several members. It builds a filtered
        /// list and does not change the CacheUser member fields.
        /// </summary>
        public string getMbInfoByCardNoOrMobile(string code,string vipType)
        {
            try
            {
                if (string.IsNullOrEmpty(code))
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("手机号或者卡号不能为空"));
                }
                bll = new MbInfoBll();
                CacheUser cashUser = CacheUser.GetCacheUser();

                var mbRes = bll.getOneMbInfoByCardIdOrMbMobile(code,vipType);
                if (mbRes.IsSucceed == false)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error(mbRes.Message));
                }
                string mbResStr = mbRes.entity;
                // The entity is a JSON array of MbLoginModel, one entry per matching member.
                var dataList = JsonConvert.DeserializeObject<List<MbLoginModel>>(mbResStr);
                var viewList = new List<MbInfoViewModel>();
                for (int i = 0; i < dataList.Count; i++)
                {
                    MbLoginModel mdata = dataList[i];
                    MbInfoViewModel viewModel = new MbInfoViewModel();
                    SetMbInfoViewModel(mdata.mbInfo, viewModel);
                    viewModel.TypeName = mdata.mbType.TypeName;
                    viewModel.MbCardProp = mdata.mbType.MbCardProp;
                    viewModel.Discount = mdata.mbType.Discount;
                    viewModel.SellWay = mdata.mbType.SellWay;
                    viewModel.RtnType = mdata.mbType.RtnType;
                    viewModel.AmtFlag = mdata.mbType.AmtFlag;
                    viewModel.LcMbFlag = mdata.mbType.LcMbFlag.Value;
                    // Null cost amounts and missing cards become 0, so members without a card are
                    // still listed.
                    viewModel.CardCostAmt = mdata.mbType.CardCostAmt.HasValue ? mdata.mbType.CardCostAmt.Value : 0m;
                    viewModel.CardCurrAmt = mdata.mbCard == null ? 0 : mdata.mbCard.CardCurrAmt.Value;
                    viewModel.SpPriceFlag = mdata.mbType.SpPriceFlag;
                    viewModel.cardCurrScore = mdata.mbCard == null ? 0 : mdata.mbCard.CardCurrScore.Value;
                    // Store-bound members from another warehouse are skipped silently instead of
                    // failing the whole search.
                    if (viewModel.LcMbFlag == 1 && viewModel.WarehouseID != cashUser.wareHouseID)
                    {
                        continue;
                    }
                    // An empty vipType or "Y" keeps every type. "E" is compared as "H" and "D" as
                    // "Y", and any other value is compared as given. For example, vipType "D"
                    // keeps only members whose type AmtFlag is "Y".
                    if (!string.IsNullOrEmpty(vipType))
                    {
                        if (vipType != "Y")
                        {
                            string vipType_ = vipType;
                            if (vipType == "E")
                            {
                                vipType_ = "H";
                            }
                            if (vipType == "D")
                            {
                                vipType_ = "Y";
                            }
                            if (mdata.mbType.AmtFlag != vipType_)
                            {
                                continue;
                            }
                        }
                    }
                    viewList.Add(viewModel);
                }
                // If every match was filtered out, or none came back, the caller gets a "not
                // found" error instead of an empty list.
                if (viewList.Count<1)
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("未找到相关记录"));
                }
                return JsonConvert.SerializeObject(AjaxResult.Success(viewList));
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询失败，" + ex.Message));
            }
        }
        /// <summary>
        /// Copies into newObj each public property of obj's runtime type that is non-null and has a
        /// property of the same name on MbInfoViewModel. Null source values leave the target's
        /// current value. Types are not checked, so a same-named property of an incompatible type
        /// makes SetValue throw. The filled newObj is returned.
        /// </summary>
        public static MbInfoViewModel SetMbInfoViewModel<T>(T obj, MbInfoViewModel newObj)
        {

            Type MbInfoViewModelType = newObj.GetType();
            PropertyInfo[] MbInfoViewModelProperties = MbInfoViewModelType.GetProperties();

            Type objType = obj.GetType();
            PropertyInfo[] objProperties = objType.GetProperties();
            foreach (var item in objProperties)
            {
                string name = item.Name;
                object value = item.GetValue(obj, null);
                if (value != null)
                {
                    // Matching is by exact, case-sensitive name.
                    PropertyInfo v = MbInfoViewModelProperties.Where(o => o.Name == item.Name).FirstOrDefault();
                    if (v != null)
                    {
                        v.SetValue(newObj, value, null);
                    }

                }
            }

            return newObj;

        }
        /// <summary>
        /// Saves a member from a PosMbInfoModel JSON string. TId 0 creates a new member on the
        /// server. Any other TId edits the member held in CacheUser.mbInfoModel, and the saved data
        /// is sent with CacheUser.Token.
        /// </summary>
        public string saveMbInfo(string entity)
        {
            if(string.IsNullOrEmpty(entity))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("无效参数"));
            }
            try
            {
                sysinfoBll = new TsSysInfoBll();
                // When this parameter is "Y", a mobile number may belong to only one member; both
                // branches below check this before saving.
                string  mobile_S = sysinfoBll.GetSysinfoByPName("icCardUniqueMobileNo"); // 会员卡手机号是否唯一参数 Y N  ICCard_MBNO_FLAG
                PosMbInfoModel mbInfoModel = JsonConvert.DeserializeObject<PosMbInfoModel>(entity);
                CacheUser cashUser = CacheUser.GetCacheUser();
                bll = new MbInfoBll();
                bool docResult = false;
                ApiResultModel<string> docResult_V2 = new ApiResultModel<string>();
                if (mbInfoModel.TId == 0)
                {
                   
                    string mbtype = mbInfoModel.mbtype;
                    // Formatting and reparsing drops the fraction of a second, so 12:30:45.678 is
                    // stored as 12:30:45. Creation, modification and delivery dates all share this
                    // one value.
                    DateTime dateTimeNow = DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
                    mbInfoModel.TAccount = int.Parse(cashUser.tAccount);
                    mbInfoModel.WarehouseID = cashUser.wareHouseID;
                    mbInfoModel.CreateDate = dateTimeNow;
                    mbInfoModel.CreateMan = cashUser.userId;
                    mbInfoModel.ModifyDate = dateTimeNow;
                    mbInfoModel.ModifyMan = cashUser.userId;
                    mbInfoModel.DeliveryCardFlag = "N";
                    // mbtype must arrive as "type_ext"; for example "01_A" gives mbtype "01" and
                    // MbExt "A". A value without an underscore makes [1] throw, and the catch
                    // returns the parameter error.
                    mbInfoModel.mbtype = mbtype.Split('_')[0];
                    mbInfoModel.MbExt = mbtype.Split('_')[1];
                    mbInfoModel.DeliveryDate = dateTimeNow;
                    mbInfoModel.mbSex = mbInfoModel.mbSex;
                    // The spell name is derived from mbName by PinYinHelper.GetFirstSpell for both
                    // new and edited members.
                    string mbSpellName = MELMEMEX.Common.Utility.PinYinHelper.GetFirstSpell(mbInfoModel.mbName);
                    mbInfoModel.mbSpellName = mbSpellName;

                    if (mobile_S == "Y")
                    {
                        if (!string.IsNullOrEmpty(mbInfoModel.mbMobile))
                        {
                            bll = new MbInfoBll();
                            var mbRes = bll.getOneMbInfoByCardIdOrMbMobile(mbInfoModel.mbMobile, "Y");
                            // This exact message means no member has the mobile, so there is
                            // nothing to check. Otherwise the returned list is scanned, and any
                            // member with an identical mobile blocks creation.
                            if (mbRes.Message == "会员不存在或不可用")
                            {
                              
                            }
                            else
                            {
                                string mbResStr = mbRes.entity;
                                var dataList = JsonConvert.DeserializeObject<List<MbLoginModel>>(mbResStr);
                                for (int Ind = 0; Ind < dataList.Count; Ind++)
                                {
                                    if (dataList[Ind].mbInfo.mbMobile == mbInfoModel.mbMobile)
                                    {
                                        return JsonConvert.SerializeObject(AjaxResult.Error("手机号码(" + mbInfoModel.mbMobile + ")已存在! 可通过会员参数设置"));
                                    }
                                }
                            }
                               
                        }
                    }

                    // New members go to the server with the cashier's token; the result is checked
                    // after the branches.
                    docResult_V2 = bll.SaveMbInfoByServer(mbInfoModel, CacheUser.Token);
                }
                else
                {
                    // Edits the cached object in place rather than a copy, so the member must have
                    // been loaded by a lookup first. The TId in the request does not choose the
                    // record, and an empty cache throws and ends in the catch.
                    PosMbInfoModel mbInfoModel_Old = CacheUser.mbInfoModel;
                    mbInfoModel_Old.mbNo = mbInfoModel.mbNo;
                    mbInfoModel_Old.mbName = mbInfoModel.mbName;
                    // Only the type part before the underscore is kept; MbExt of the cached member
                    // is not changed on edit.
                    mbInfoModel_Old.mbtype = mbInfoModel.mbtype.Split('_')[0];
                    mbInfoModel_Old.mbSex = mbInfoModel.mbSex;
                    mbInfoModel_Old.mbMobile = mbInfoModel.mbMobile;
                    mbInfoModel_Old.mbBirthday = mbInfoModel.mbBirthday;
                    mbInfoModel_Old.mbDateLimit = mbInfoModel.mbDateLimit;
                    mbInfoModel_Old.cardState = mbInfoModel.cardState;
                    mbInfoModel_Old.DeliveryDate = mbInfoModel.DeliveryDate;
                    mbInfoModel_Old.ModifyDate = DateTime.Now;
                    mbInfoModel_Old.ModifyMan = cashUser.userId;
                    mbInfoModel_Old.mbSpellName = mbInfoModel.mbName;
                    mbInfoModel_Old.RespectName = mbInfoModel.RespectName;
                    string mbSpellName = MELMEMEX.Common.Utility.PinYinHelper.GetFirstSpell(mbInfoModel.mbName);
                    mbInfoModel_Old.mbSpellName = mbSpellName;
                    
                    if (mobile_S == "Y")
                    {
                        if (!string.IsNullOrEmpty(mbInfoModel.mbMobile))
                        { 
                            bll = new MbInfoBll();
                            var mbRes = bll.getOneMbInfoByCardIdOrMbMobile(mbInfoModel.mbMobile, "Y");
                            // A conflict needs a different member number with the same mobile, so
                            // the member being edited never conflicts with itself.
                            if (mbRes.IsSucceed && mbRes.Message != "会员不存在或不可用")
                            {

                                string mbResStr = mbRes.entity;
                                var dataList = JsonConvert.DeserializeObject<List<MbLoginModel>>(mbResStr);
                                for (int Ind = 0; Ind < dataList.Count; Ind++)
                                {
                                    if (dataList[Ind].mbInfo.mbNo!= mbInfoModel.mbNo && dataList[Ind].mbInfo.mbMobile == mbInfoModel.mbMobile)
                                    {
                                        return JsonConvert.SerializeObject(AjaxResult.Error("手机号码(" + mbInfoModel.mbMobile + ")已存在! 可通过会员参数设置"));
                                    }
                                }


                            }
                        }
                    }

                    docResult_V2 = bll.SaveMbInfoByServer(mbInfoModel_Old, CacheUser.Token);
                    // A successful edit returns the updated model. Because the cached object was
                    // changed in place, the assignment below keeps CacheUser pointing at it.
                    if (docResult_V2.IsSucceed && docResult_V2.StatusCode == 200)
                    {
                        CacheUser.mbInfoModel = mbInfoModel_Old;
                        return JsonConvert.SerializeObject(AjaxResult.Success(mbInfoModel_Old, "保存成功"));
                    }
                }
                
                    // Shared result check. An edit reaches it only when its save did not succeed,
                    // so it always ends in the error result.
                    if (docResult_V2.IsSucceed && docResult_V2.StatusCode == 200)
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Success("保存成功"));
                    }
                    else
                    {
                        return JsonConvert.SerializeObject(AjaxResult.Error("保存失败," + docResult_V2.Message));
                    }

                
                
                
            }
            catch(Exception ex)
            {
                // Every exception, whatever its cause, is reported as a parameter error; the
                // exception message is not returned.
                return JsonConvert.SerializeObject(AjaxResult.Error("请传入正确的参数"));
            }
        }
        /// <summary>
        /// 添加或修改会员
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public string saveMbInfo1(string entity)
        {
            // Same add-or-edit flow as saveMbInfo, but writes through AddPosInfo and UpdatePosInfo
            // and loads the existing record by TId within the cashier's account.
            if (string.IsNullOrEmpty(entity))
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("无效参数"));
            }
            try
            {
                PosMbInfoModel mbInfoModel = JsonConvert.DeserializeObject<PosMbInfoModel>(entity);
                CacheUser cashUser = CacheUser.GetCacheUser();
                bll = new MbInfoBll();
                bool docResult = false;
                if (mbInfoModel.TId == 0)
                {
                    orderbll = new OrderBll();
                    // The new record id is the largest stored TId plus one; for example, a maximum
                    // of 57 gives 58.
                    int maxTid = orderbll.GetMaxTID<PosMbInfoModel>();
                    mbInfoModel.TId = ++maxTid;
                    mbInfoModel.TAccount = int.Parse(cashUser.tAccount);
                    mbInfoModel.WarehouseID = cashUser.wareHouseID;
                    mbInfoModel.CreateDate = DateTime.Now;
                    mbInfoModel.CreateMan = cashUser.userId;
                    mbInfoModel.ModifyDate = DateTime.Now;
                    mbInfoModel.ModifyMan = cashUser.userId;
                    docResult = bll.AddPosInfo(mbInfoModel);
                }
                else
                {
                    // Only the fields listed below are copied from the request; every other stored
                    // value stays as it was.
                    PosMbInfoModel mbInfoModel_Old = bll.getOneMbInfoByTId(mbInfoModel.TId, int.Parse(cashUser.tAccount));
                    mbInfoModel_Old.mbName = mbInfoModel.mbName;
                    mbInfoModel_Old.mbtype = mbInfoModel.mbtype;
                    mbInfoModel_Old.mbSex = mbInfoModel.mbSex;
                    mbInfoModel_Old.mbMobile = mbInfoModel.mbMobile;
                    mbInfoModel_Old.mbBirthday = mbInfoModel.mbBirthday;
                    mbInfoModel_Old.mbDateLimit = mbInfoModel.mbDateLimit;
                    mbInfoModel_Old.mbCardNo = mbInfoModel.mbCardNo;
                    mbInfoModel_Old.cardState = mbInfoModel.cardState;
                    mbInfoModel_Old.DeliveryDate = mbInfoModel.DeliveryDate;
                    mbInfoModel_Old.ModifyDate = DateTime.Now;
                    mbInfoModel_Old.ModifyMan = cashUser.userId;
                    mbInfoModel_Old.mbSpellName = mbInfoModel.mbName;
                    docResult = bll.UpdatePosInfo(mbInfoModel_Old);
                    if (docResult)
                    {
                        // After an update the member is reloaded by member number, or by mobile
                        // when the member number is empty, and returned with the success message.
                        var s = bll.getOneMbInfo(string.IsNullOrEmpty(mbInfoModel_Old.mbNo) ? mbInfoModel_Old.mbMobile : mbInfoModel_Old.mbNo, int.Parse(cashUser.tAccount));
                        return JsonConvert.SerializeObject(AjaxResult.Success(s, "保存成功"));
                    }
                }
                if (docResult)
                {

                    return JsonConvert.SerializeObject(AjaxResult.Success("保存成功"));
                }
                else
                {
                    return JsonConvert.SerializeObject(AjaxResult.Error("保存失败"));
                }
            }
            catch (Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("请传入正确的参数"));
            }
        }

        /// <summary>
        /// Returns the member type list from the business layer in a success result, or the
        /// exception message in an error result.
        /// </summary>
        public string getTypeList()
        {
            try
            {
                bll = new MbInfoBll();
                var datas = bll.getMbTypeList();
                return JsonConvert.SerializeObject(AjaxResult.Success(datas, "查询会员分类成功"));
            }
            catch(Exception ex)
            {
                return JsonConvert.SerializeObject(AjaxResult.Error("查询会员分类失败,"+ex.Message));
            }
        }
        /// <summary>
        /// Issues card cardId to member mbno. It builds a card record, a card flow record and a
        /// member log record that share one timestamp, and sends all three in one call with the
        /// cashier's token. There is no try block, so parse or lookup exceptions reach the caller.
        /// </summary>
        public string addMbCard(string mbno,string mbType,string MbExt,string cardEndDate,string cardId)
        {
            orderbll = new OrderBll();
            CacheUser cashUser = CacheUser.GetCacheUser();
            int TIdCache = orderbll.GetMaxTID<PosMbCardModel>();
            int TIdCache_flow = orderbll.GetMaxTID<PosmbCardFlowModel>();
            int TIdCache_log = orderbll.GetMaxTID<PosMbInfoLogModel>();
            DateTime dateTimeNow = DateTime.Now;
            //生成发卡记录
            baseInfoBll = new TsBaseInfoBll();
            var baseInfoList = baseInfoBll.getBaseInfoList();
            // The accounting date comes from the base info entry named "AccDate". If that entry is
            // missing, FirstOrDefault returns null and reading pvalue throws.
            string accDate = baseInfoList.Where(t => t.pname == "AccDate").FirstOrDefault().pvalue;
            bll = new MbInfoBll();
            // TId is left at 0 for every record. cardEndDate must parse as a date, and delivery
            // and start dates both use the current time.
            PosMbCardModel posMbcardModel = new PosMbCardModel
            {
                TId = 0,
                TAccount = int.Parse(cashUser.tAccount),
                WarehouseID = cashUser.wareHouseID,
                mbno = mbno,
                CardID = cardId,
                MbExt = MbExt,
                CardTypeID = mbType,
                CardIDFlow = "0",
                CardDeliveryDate = dateTimeNow,
                CardStartDate = dateTimeNow,
                CardEndDate = DateTime.Parse(cardEndDate),
                CardStatus = "正常",
                SellWay = "1",
                ScoreFlag = "Y",
                AmtFlag = "Y",
                WriteCardFlag = "Y",
                Remark = "发卡",
                CreateMan = cashUser.userId,
                CreateDate = dateTimeNow,
                ModifyMan = cashUser.userId,
                ModifyDate = dateTimeNow,
                CardUpFlag = "Y"
            };

            // The flow record carries the same card, member, MbExt and accounting date as the card
            // record, so the two can be matched.
            PosmbCardFlowModel posmbcardflowModel = new PosmbCardFlowModel
            {
                TId = 0,
                TAccount = int.Parse(cashUser.tAccount),
                WarehouseID = cashUser.wareHouseID,
                cardId = cardId,
                MbNo = mbno,
                operDate = dateTimeNow,
                AddType = "N",
                operId = cashUser.userId,
                remark = "发卡",
                POSNO = "SC",
                UploadStatus = "N",
                Accdate = accDate,
                MbExt = MbExt
            };
            //生成会员操作日志
            PosMbInfoLogModel posMbInfoLogModel = new PosMbInfoLogModel
            {
                TId = 0,
                TAccount = int.Parse(cashUser.tAccount),
                WarehouseID = cashUser.wareHouseID,
                mbno = mbno,
                mbState = "正常",
                mbRemark = "发卡(" + cardId + ")",
                operID = cashUser.userId,
                operdate = dateTimeNow,
                MbExt = MbExt
            };
            // Issuing counts as successful only when the call succeeds and the status code is 200;
            // otherwise the returned message is added to the error.
            var ressultAddMbCard = bll.addMbCard(posMbcardModel, posmbcardflowModel, posMbInfoLogModel,CacheUser.Token);
            if (ressultAddMbCard.IsSucceed && ressultAddMbCard.StatusCode==200)
            {
                return JsonConvert.SerializeObject(AjaxResult.Success("发卡成功"));
            }
            return JsonConvert.SerializeObject(AjaxResult.Error("发卡失败，"+ ressultAddMbCard.Message));
        }

        /// <summary>
        /// Computes the amount credited for a top-up payment from the rules of the cached member
        /// type, and returns it as text. Text that is not a number returns "0".
        /// </summary>
        public string getMbRealAddAmt(string payAmtStr)
        {
            decimal payAmt;
            if(!decimal.TryParse(payAmtStr,out payAmt))
            {
                return "0";
            }
            // Relies on CacheUser.mbTypeModel having been set by an earlier member lookup.
            PosMbTypeModel typeModel = CacheUser.mbTypeModel;

            // Rules are applied to the absolute amount and the sign is restored at the end. For
            // example, -100 with a 10 percent rate gives 110 and returns "-110".
            decimal payAmtAbs = payAmt < 0 ? payAmt * -1 : payAmt;

            decimal addAmt = payAmtAbs;
            //增加全局设置为空时再按之前对应方案
            string currentAddSolu = CacheUser.mbTypeModel.AddSolu;
            // Without an AddSolu scheme the type's AddGiveRate percentage applies: paying 200 at
            // rate 5 gives 200 × 105 / 100 = 210. With no rate the credited amount equals the
            // payment.
            if (string.IsNullOrEmpty(currentAddSolu))
            {
                if (typeModel.AddGiveRate.HasValue)
                {
                    addAmt = payAmtAbs * (100 + typeModel.AddGiveRate.Value) / 100;
                }
            }
            else //增值方案按二期设计返回
            {


                //直接读取tblsolumaster表andsoluType='SLMbA'and soluno=@addsolu里的soluprop1
                //结果等于”R”,读取tblsolu表操作，找payAmt符合的开始-结束范围，读取giftType,soluAmt
                //giftType等于A，realAddAmt = 输入的payAmt + tblsolu.soluAmt 
                //giftType=等于P, realAddAmt=payAmt*(tblsolu.soluAmt+100)/100
                soluBll = new TblSoluMasterBll();
                // Looks up the scheme of type "SLMbA" named by AddSolu. Only soluProp1 "R", in any
                // case, uses the amount ranges; any other value leaves the payment unchanged.
                var soluMasterModel = soluBll.getTblSoluMasterBysoluTypeAndSoluNo("SLMbA", currentAddSolu);
                if (soluMasterModel != null && soluMasterModel.soluProp1.ToUpper() == "R")
                {
                    var soluDetailLst = soluBll.getTblSoluDetailList(currentAddSolu);
                    // Takes the first detail whose inclusive startAmt to endAmt range contains the
                    // amount. If none matches, the payment is credited unchanged.
                    var detailModel = soluDetailLst.Where(t => t.startAmt <= payAmtAbs && t.endAmt >= payAmtAbs).FirstOrDefault();
                    if (detailModel != null)
                    {
                        if (detailModel.giftType.ToUpper() == "A")
                        {
                            // Type "A" adds a fixed amount: paying 500 with soluAmt 50 credits
                            // 550.
                            addAmt = payAmtAbs + detailModel.soluAmt.Value;
                        }
                        else if (detailModel.giftType.ToUpper() == "P")
                        {
                            // Type "P" adds a percentage: paying 500 with soluAmt 10 credits 500 ×
                            // 110 / 100 = 550.
                            addAmt = payAmtAbs * (100 + detailModel.soluAmt.Value) / 100;
                        }
                    }
                }
            }

            // The "0.##" format keeps at most two decimals and drops trailing zeros, so 210.00
            // becomes "210" and 105.50 becomes "105.5".
            return (payAmt < 0 ? addAmt * -1 : addAmt).ToString("0.##");
        }
    }
}
