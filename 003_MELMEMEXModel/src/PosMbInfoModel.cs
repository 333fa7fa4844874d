/*
 * Holds one member profile row from pos_mbInfo, keyed by TId. It carries contact details, card
 * number and state, delivery and audit fields, hold-amount limits, and several open-id fields. The
 * constructor sets every property: strings to empty text, numbers to 0 and dates to 1 January
 * 1900. A fresh instance therefore has no nulls, and the class has no other behaviour.
 */
using System;
using DataAccess.Entity;

namespace MELMEMEX.Model
{
    /// <summary>
    /// 会员列表
    /// </summary>
    [TableName("pos_mbInfo")]
    [PrimaryKey("TId", AutoIncrement = false)]
    public class PosMbInfoModel
    {
        /// <summary>
        /// mbBirthday starts at 1 January 1900 like the other dates. Code that treats any non-null
        /// birthday as real will see that date on a fresh instance.
        /// </summary>
        public PosMbInfoModel()
        {
            this.TId = 0;
            this.TId_local = 0;
            this.TAccount = 0;
            this.WarehouseID = string.Empty;
            this.mbNo = string.Empty;
            this.mbName = string.Empty;
            this.mbtype = string.Empty;
            this.idCardno = string.Empty;
            this.mbSex = string.Empty;
            this.mbAdd = string.Empty;
            this.mbZip = string.Empty;
            this.mbTel = string.Empty;
            this.mbMobile = string.Empty;
            this.mbMail = string.Empty;
            this.mbBirthday = new DateTime(1900, 1, 1);
            this.mbDateLimit = new DateTime(1900, 1, 1);
            this.mbNumLimit = 0;
            this.mbCardNo = string.Empty;
            this.mbPassword = string.Empty;
            this.cardState = string.Empty;
            this.DeliveryCardFlag = string.Empty;
            this.DeliveryDate = new DateTime(1900, 1, 1);
            this.Remark = string.Empty;
            this.CreateMan = string.Empty;
            this.CreateDate = new DateTime(1900, 1, 1);
            this.ModifyMan = string.Empty;
            this.ModifyDate = new DateTime(1900, 1, 1);
            this.CanHoldAmt = 0;
            this.HaveHoldAmt = 0;
            this.MbExt = string.Empty;
            this.mbSpellName = string.Empty;
            this.RespectName = string.Empty;
            this.wxOpenId = string.Empty;
            this.wxCardSetId = string.Empty;
            this.mbPromotText = string.Empty;
            this.wxOpenIdSelf = string.Empty;
            this.wxCardSetMode = 0;
            this.mbRankId = 0;
            this.miniOpenId = string.Empty;
            this.miniOpenIdSelf = string.Empty;
            this.wxBind = string.Empty;
            this.AliOpenId = string.Empty;
            this.miniAliOpenId = string.Empty;
            this.miniAliOpenIdSelf = string.Empty;
            this.plusPromNo = 0;
            this.fromWareId = string.Empty;
            this.fromOperId = string.Empty;
            this.headImgUrl = string.Empty;
            this.mbGrowUp = 0;
        }

        /// <summary>
        /// TId is the key named by the attribute, with AutoIncrement = false. TId_local and
        /// TAccount are nullable but start at 0.
        /// </summary>
        public int TId
        {
            get;
            set;
        }
        public int? TId_local
        {
            get;
            set;
        }
        public int? TAccount
        {
            get;
            set;
        }
        public string WarehouseID
        {
            get;
            set;
        }
        /// <summary>
        /// mbNo here differs only in case from mbno in the card, log and hold models. mbCardNo
        /// below is a separate field.
        /// </summary>
        public string mbNo
        {
            get;
            set;
        }
        public string mbName
        {
            get;
            set;
        }
        public string mbtype
        {
            get;
            set;
        }

        public string idCardno
        {
            get;
            set;
        }

        public string mbSex { get; set; }

        public string mbAdd
        {
            get;
            set;
        }


        public string mbZip
        {
            get;
            set;
        }
        public string mbTel
        {
            get;
            set;
        }
        public string mbMobile
        {
            get;
            set;
        }
        public string mbMail
        {
            get;
            set;
        }
        /// <summary>
        /// 生日
        /// </summary>		
        public DateTime? mbBirthday
        {
            get;
            set;
        }

        /// <summary>
        /// 累计日期范围
        /// </summary>		
        public DateTime? mbDateLimit
        {
            // The date and count limits are stored as given; nothing here applies them.
            get;
            set;
        }

        /// <summary>
        /// 累计笔数范围
        /// </summary>		
        public int? mbNumLimit
        {
            get;
            set;
        }

        /// <summary>
        /// 卡号
        /// </summary>		
        public string mbCardNo
        {
            get;
            set;
        }

        /// <summary>
        /// 密码
        /// </summary>		
        public string mbPassword
        {
            // mbPassword, like CardPwd on the card model, is an ordinary string property that
            // starts empty, and nothing here reads it.
            get;
            set;
        }

        /// <summary>
        /// 卡状态(N-未启用 B-正常 V-冻结 C-挂失 D-删除)
        /// </summary>		
        public string cardState
        {
            // cardState is stored as a single string. The class does not check it against the
            // letters listed in its summary.
            get;
            set;
        }

        /// <summary>
        /// 卡是否已发放标记
        /// </summary>		
        public string DeliveryCardFlag
        {
            get;
            set;
        }

        /// <summary>
        /// 发放日期
        /// </summary>		
        public DateTime? DeliveryDate
        {
            get;
            set;
        }

        /// <summary>
        /// 说明
        /// </summary>		
        public string Remark
        {
            get;
            set;
        }

        /// <summary>
        /// 创建人
        /// </summary>		
        public string CreateMan
        {
            get;
            set;
        }

        /// <summary>
        /// 创建时间
        /// </summary>		
        public DateTime? CreateDate
        {
            get;
            set;
        }

        /// <summary>
        ///修改人
        /// </summary>		
        public string ModifyMan
        {
            get;
            set;
        }

        /// <summary>
        /// 修改日期
        /// </summary>		
        public DateTime? ModifyDate
        {
            get;
            set;
        }
        /// <summary>
        /// CanHoldAmt and HaveHoldAmt are independent nullable decimals, and no limit check between
        /// them is made here. PosmbHoldRecFlowModel has a HvHoldAmt field on each of its rows.
        /// </summary>
        public decimal? CanHoldAmt
        {
            get;
            set;
        }
        public decimal? HaveHoldAmt
        {
            get;
            set;
        }
        public string MbExt
        {
            get;
            set;
        }
        public string mbSpellName
        {
            get;
            set;
        }
        public string RespectName
        {
            get;
            set;
        }
        /// <summary>
        /// The wx, mini and miniAli open-ids each come in a plain and a Self variant. The class
        /// stores both without relating them, and AliOpenId has no Self variant.
        /// </summary>
        public string wxOpenId
        {
            get;
            set;
        }

        public string wxCardSetId
        {
            get;
            set;
        }
        public string mbPromotText
        {
            get;
            set;
        }
        public string wxOpenIdSelf
        {
            get;
            set;
        }
        /// <summary>
        /// wxCardSetMode and mbRankId are nullable ints starting at 0. No values are defined for
        /// them in this class.
        /// </summary>
        public int? wxCardSetMode
        {
            get;
            set;
        }
        public int? mbRankId
        {
            get;
            set;
        }
        public string miniOpenId { get; set; }

        public string miniOpenIdSelf { get; set; }

        public string wxBind
        {
            get;
            set;
        }

        public string AliOpenId { get; set; }

        public string miniAliOpenId { get; set; }

        public string miniAliOpenIdSelf { get; set; }

        public int? plusPromNo
        {
            get;
            set;
        }

        /// <summary>
        /// fromWareId and fromOperId are strings that start empty and are kept separate from
        /// WarehouseID.
        /// </summary>
        public string fromWareId { get; set; }
        public string fromOperId { get; set; }
        public string headImgUrl { get; set; }

        /// <summary>
        /// mbGrowUp matches CardGrowUp on the card model in type and in its default of 0.
        /// </summary>
        public int? mbGrowUp { get; set; }
    }
}
