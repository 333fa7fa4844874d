/*
 * Finds the geohash of the cell next to a given one in one of four directions. The last character
 * is looked up in a table chosen by direction and by the parity of the hash length, and this gives
 * the neighbour's last character. When that character lies on the border of its parent cell, the
 * prefix is first shifted the same way, recursively.
 */
namespace TALVITOR.CommonTool.Geo
{
    public static class Geohash
    {
        public enum Direction
        {
            Top = 0,
            Right = 1,
            Bottom = 2,
            Left = 3
        }

        private const string Base32 = "0123456789bcdefghjkmnpqrstuvwxyz";

        // [方向][偶数长度=0, 奇数长度=1]
        private static readonly string[][] Neighbors =
        {
            new[] { "p0r21436x8zb9dcf5h7kjnmqesgutwvy", "bc01fg45238967deuvhjyznpkmstqrwx" },
            new[] { "bc01fg45238967deuvhjyznpkmstqrwx", "p0r21436x8zb9dcf5h7kjnmqesgutwvy" },
            new[] { "14365h7k9dcfesgujnmqp0r2twvyx8zb", "238967debc01fg45kmstqrwxuvhjyznp" },
            new[] { "238967debc01fg45kmstqrwxuvhjyznp", "14365h7k9dcfesgujnmqp0r2twvyx8zb" }
        };

        /// <summary>
        /// Last characters that sit on the edge of their parent cell for each direction and parity;
        /// hitting one means the prefix must move too.
        /// </summary>
        private static readonly string[][] Borders =
        {
            new[] { "prxz", "bcfguvyz" },
            new[] { "bcfguvyz", "prxz" },
            new[] { "028b", "0145hjnp" },
            new[] { "0145hjnp", "028b" }
        };

        /// <summary>
        /// 相邻格子的 geohash
        /// </summary>
        public static string CalculateAdjacent(string hash, Direction direction)
        {
            hash = hash.ToLower();
            char last = hash[hash.Length - 1];
            // Even length uses column 0 and odd length uses column 1, matching the table layout
            // noted above Neighbors.
            int type = hash.Length % 2;
            int dir = (int)direction;
            string nHash = hash.Substring(0, hash.Length - 1);
            // With a one-character hash the prefix is empty, so a border character wraps round
            // without carrying into a prefix.
            if (Borders[dir][type].IndexOf(last) != -1 && nHash.Length > 0)
            {
                nHash = CalculateAdjacent(nHash, direction);
            }
            // An empty hash throws when the last character is read. A character outside Base32,
            // such as 'a' or 'i', gives IndexOf -1 and throws here.
            return nHash + Base32[Neighbors[dir][type].IndexOf(last)];
        }
    }
}
