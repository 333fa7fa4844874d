/*
 * Computes the great-circle distance in metres between two latitude/longitude points using the
 * haversine formula, with a decimal overload that wraps the double version.
 */
using System;

namespace MELMEMEX.Common
{
    /// <summary>
    /// 空间计算相关
    /// </summary>
    public class GeoHelper
    {       
        /// <summary>  
        /// 获取指定位置坐标的距离  
        /// </summary>  
        /// <param name="lat1">第一个位置纬度</param>  
        /// <param name="lng1">第一个位置经度</param>  
        /// <param name="lat2">第二个位置纬度</param>  
        /// <param name="lng2">第二个位置经度</param>  
        /// <returns>单位 米</returns>  
        public static double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {
            //求出弧度  
            double radLat1 = lat1 * Math.PI / 180.0;
            double radLat2 = lat2 * Math.PI / 180.0;

            double a = radLat1 - radLat2;
            double b = (lng1 * Math.PI / 180.0) - (lng2 * Math.PI / 180.0);

            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
            // The central angle in radians is scaled by 6378.137 km, the WGS-84 equatorial radius;
            // two points one degree of latitude apart on the same meridian give 0.0174533 rad,
            // about 111.319 km.
            result = result * 6378.137;
            // The value is converted to metres and rounded to two decimals, so that example yields
            // 111319.49.
            result = Math.Round(result * 1000, 2);

            return result;
        }

        /// <summary>  
        /// 获取指定位置坐标的距离  
        /// </summary>  
        /// <param name="lat1">第一个位置纬度</param>  
        /// <param name="lng1">第一个位置经度</param>  
        /// <param name="lat2">第二个位置纬度</param>  
        /// <param name="lng2">第二个位置经度</param>  
        /// <returns>单位 米，出错返回-1</returns>  
        public static decimal GetDistance(decimal lat1, decimal lng1, decimal lat2, decimal lng2)
        {
            try
            {
                return Convert.ToDecimal(GetDistance(Convert.ToDouble(lat1), Convert.ToDouble(lng1), Convert.ToDouble(lat2), Convert.ToDouble(lng2)));
            }
            catch
            {
                // Any exception while converting between decimal and double is reported as -1, a
                // value no real distance can take.
                return -1;
            }
        }
    }
}
