namespace DalmeRio.Common.Enums
{
    /// <summary>
    /// 数据库版本类型
    /// </summary>
    public enum DatabaseVersion
    {
        /// <summary>
        /// 未知版本
        /// </summary>
        Unknown,

        /// <summary>
        /// 场园版V2
        /// </summary>
        ZENRORIA,

        /// <summary>
        /// 深圳版V2
        /// </summary>
        YCSY,

        /// <summary>
        /// 企业会员版
        /// </summary>
        EnterpriseMember,

        /// <summary>
        /// 专业会员版
        /// </summary>
        ProMember
    }
}
