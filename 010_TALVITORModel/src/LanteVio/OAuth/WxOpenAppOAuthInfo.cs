/*
 * Holds one authorization record linking a WeChat Open Platform third-party app (AppId) to an
 * authorizer app. It keeps the authorization code with its expiry, the access and refresh tokens
 * with their update time, ExpiresIn, Status and creation time. It has no behavior.
 */
using System;

namespace TALVITOR.Model.LanteVio.OAuth
{
    public class WxOpenAppOAuthInfo
    {
        //账套
        public int TId { get; set; }
        //微信开放平台第三方平台AppId
        public string AppId { get; set; }
        //授权的APPID
        public string AuthorizerAppid { get; set; }
        //授权码
        public string AuthorizationCode { get; set; }
        //授权码的过期时间
        public long AuthorizationCodeExpiredTime { get; set; }
        //令牌
        public string AuthorizerAccessToken { get; set; }
        //刷新令牌
        public string AuthorizerRefreshToken { get; set; }
        //令牌更新时间
        public DateTime AuthorizerAccessTokenUpdateTime { get; set; }
        //授权码有效时间
        public int ExpiresIn { get; set; }
        //授权状态
        public int Status { get; set; }
        //创建时间
        public DateTime CreateTime { get; set; }
    }
}
