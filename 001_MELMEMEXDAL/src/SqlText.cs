/*
 * Doubles every single quote so that a value can sit inside a quoted SQL literal. A null value is
 * returned as null.
 */
namespace MELMEMEX.DAL
{
    internal static class SqlText
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string Escape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
