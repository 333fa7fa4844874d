/*
 * Keeps one local picture per food number in YunFoodPic under the program folder. DownLoadImg
 * fetches a URL to a given path, then copies the file into that folder named by food number plus
 * the downloaded file's extension. RetPicPath finds that copy again by food number.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;

namespace MELMEMEX.Common.Utility
{
    /// <summary>
    /// 商品图片，存在程序目录 YunFoodPic 下，以商品编码命名
    /// </summary>
    public static class ImgHelper
    {
        private static readonly string PicDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "YunFoodPic");

        /// <summary>
        /// 商品的本地图片路径，没有则返回空串
        /// </summary>
        public static string RetPicPath(string foodno)
        {
            if (!Directory.Exists(PicDir)) return "";
            // When one food number has several files, such as 1001.jpg and 1001.png, whichever
            // GetFiles lists first is returned.
            return Directory.GetFiles(PicDir, foodno + ".*").FirstOrDefault() ?? "";
        }

        /// <summary>
        /// 下载图片到 localPath，并存一份为该商品的图片
        /// </summary>
        public static bool DownLoadImg(string url, string localPath, string foodno)
        {
            try
            {
                // A localPath with no folder part gives an empty directory name, which throws and
                // ends in the catch below.
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
                using (var client = new WebClient())
                {
                    client.DownloadFile(url, localPath);
                }
                Directory.CreateDirectory(PicDir);
                // Overwrites an earlier copy with the same extension; a copy with a different
                // extension stays.
                File.Copy(localPath, Path.Combine(PicDir, foodno + Path.GetExtension(localPath)), true);
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, including a bad URL or path, is logged with the URL and reported as
                // false.
                LogHelper.WriteLog("下载商品图片失败," + url, ex);
                return false;
            }
        }
    }
}
