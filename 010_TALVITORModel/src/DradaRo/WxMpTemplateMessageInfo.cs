using System.Collections.Generic;
using System.Xml.Serialization;

namespace TALVITOR.Model.DradaRo
{
    /// <summary>
    ///  微信公众号模板消息定义；
    /// </summary>
    public class WxMpTemplateMessageInfo
    {
        /// <summary>
        ///  公众号模板消息中显示的消息名称
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }
        /// <summary>
        ///  公众号模板消息编号
        /// </summary>
        [XmlAttribute("ShortId")]
        public string ShortId { get; set; }
        /// <summary>
        ///  消息模板内容
        /// </summary>
        [XmlAttribute("Content")]
        public string Content { get; set; }
        /// <summary>
        ///  公众号模板消息所属的类型
        /// </summary>
        [XmlAttribute("Type")]
        public string Type { get; set; }
        /// <summary>
        ///  公众号模板消息是否支持小程序消息的推送
        /// </summary>
        [XmlAttribute("IsMiniProgram")]
        public bool IsMiniProgram { get; set; }
        
        /// <summary>
        /// 关键词ID列表
        /// </summary>
        [XmlIgnore]
        public List<int> KeywordIdList { get; set; }
        /// <summary>
        /// 微餐模板ID
        /// </summary>
        [XmlIgnore]
        public string YcCShengHuoTemplateId { get; set; }
    }
}
