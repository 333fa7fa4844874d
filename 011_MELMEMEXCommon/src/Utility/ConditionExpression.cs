using System;
using System.Linq;
using System.Linq.Expressions;

namespace MELMEMEX.Common.Utility
{
    /// <summary>
    /// Lambda表达式超级大于号，大于等于号，小于号，小于等于号
    /// 可以用于筛选
    /// </summary>
    public static class ConditionExpression
    {
        /// <summary>
        /// true
        /// </summary>
        /// <typeparam name="T">泛型类</typeparam>
        /// <returns></returns>
        public static Expression<Func<T, bool>> True<T>() { return f => true; }
        /// <summary>
        /// false
        /// </summary>
        /// <typeparam name="T">泛型类</typeparam>
        /// <returns></returns>
        public static Expression<Func<T, bool>> False<T>() { return f => false; }
        /// <summary>
        /// “或”超级大于号
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression1">表达式1</param>
        /// <param name="expression2">表达式2</param>
        /// <returns></returns>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            // The second lambda is applied to the first one's parameter through Invoke, so the
            // result has a single parameter. Query providers that cannot translate an
            // InvocationExpression will reject it.
            var invokedExpr = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            // Expression.Or does not short-circuit: both sides are always evaluated, so the second
            // cannot rely on the first to skip null values.
            return Expression.Lambda<Func<T, bool>>
                  (Expression.Or(expression1.Body, invokedExpr), expression1.Parameters);
        }

        /// <summary>
        /// “且”超级大于号
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="expression1"></param>
        /// <param name="expression2"></param>
        /// <returns></returns>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> expression1, Expression<Func<T, bool>> expression2)
        {
            // Start an And chain from True<T>() and an Or chain from False<T>() so the seed does
            // not change the result.
            var invokedExpr = Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>());
            return Expression.Lambda<Func<T, bool>>
                  (Expression.And(expression1.Body, invokedExpr), expression1.Parameters);
        }
    }
}
