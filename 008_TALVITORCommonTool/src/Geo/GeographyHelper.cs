/*
 * Measures the great-circle distance in metres between two latitude/longitude points with the
 * haversine formula on a sphere of fixed radius. It also gathers the 3×3 block of geohash cells
 * around a given cell. ComputeDistance is the only caller of the degree-to-radian and haversine
 * helpers.
 */
using System;
using System.Collections.Generic;

namespace TALVITOR.CommonTool.Geo
{
    public static class GeographyHelper
    {
        /// <summary>
        /// Radius in kilometres; ComputeDistance multiplies its kilometre result by 1000 to return
        /// metres.
        /// </summary>
        private static double EARTH_RADIUS = 6371.393; // 地球平均半径

        /// <summary>
        /// 计算2个坐标点距离，米
        /// </summary>
        public static double ComputeDistance(double lat1, double lon1, double lat2, double lon2)
        {
            // All trigonometry below works in radians. Example: (0,0) to (1,0) gives h =
            // sin²(0.5°) ≈ 7.615e-5 and a distance ≈ 2 × 6371.393 × 0.0087266 ≈ 111.20 km,
            // returned as about 111201 m.
            lat1 = ConvertDegreesToRadians(lat1);
            lon1 = ConvertDegreesToRadians(lon1);
            lat2 = ConvertDegreesToRadians(lat2);
            lon2 = ConvertDegreesToRadians(lon2);

            // Math.Abs does not change the result, because the squared sine in HaverSin is the
            // same for a negative angle.
            var vLon = Math.Abs(lon1 - lon2);
            var vLat = Math.Abs(lat1 - lat2);
            var h = HaverSin(vLat) + Math.Cos(lat1) * Math.Cos(lat2) * (HaverSin(vLon));
            var distance = 2*EARTH_RADIUS*Math.Asin(Math.Sqrt(h));
            return distance*1000;
        }

        private static double HaverSin(double theta)
        {
            var v = Math.Sin(theta / 2);
            return v*v;
        }

        /// <summary> 
        /// 将角度换算为弧度
        /// </summary> 
        /// <param name="degrees"> 角度</param>
        /// <returns> 
        /// 弧度
        /// </returns> 
        private static double ConvertDegreesToRadians(double degrees)
        {
            return degrees*Math.PI/180;
        }

        /// <summary> 
        /// 将弧度转换为角度
        /// </summary>
        /// <param name="radian"> 弧度</param>
        /// <returns> 
        /// 角度
        /// </returns> 
        private static double ConvertRadiansToDegrees(double radian)
        {
            return radian*180.0/Math.PI;
        }

        /// <summary>
        /// Returns nine cells, with the input first, then its top, bottom, left and right
        /// neighbours, then the four corners.
        /// </summary>
        public static List<string> GetGeoHashExpand(string geohash)
        {
            string geohash_top = Geohash.CalculateAdjacent(geohash, Geohash.Direction.Top);
            string geohash_bottom = Geohash.CalculateAdjacent(geohash, Geohash.Direction.Bottom);
            string geohash_left = Geohash.CalculateAdjacent(geohash, Geohash.Direction.Left);
            string geohash_right = Geohash.CalculateAdjacent(geohash, Geohash.Direction.Right);


            // Each corner is reached in two steps: first to the left or right neighbour, then from
            // that cell to the top or bottom one.
            string geohash_top_left = Geohash.CalculateAdjacent(geohash_left, Geohash.Direction.Top);
            string geohash_top_right = Geohash.CalculateAdjacent(geohash_right, Geohash.Direction.Top);
            string geohash_bottom_left = Geohash.CalculateAdjacent(geohash_left, Geohash.Direction.Bottom);
            string geohash_bottom_right = Geohash.CalculateAdjacent(geohash_right, Geohash.Direction.Bottom);
            return new List<string>()
                {
                    geohash,geohash_top,geohash_bottom,geohash_left,
                    geohash_right,geohash_top_left,geohash_top_right,
                    geohash_bottom_left,geohash_bottom_right
                };
        }
    } 
}
