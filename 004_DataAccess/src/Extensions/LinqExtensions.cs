/*
 * Combines two predicate expressions with short-circuit AndAlso or OrElse under exp1's parameter
 * list, so exp2's body must use that same parameter instance or the combined lambda has an unbound
 * parameter.
 */
using System.Linq.Expressions;

namespace DataAccess.Extensions
{
    public static class LinqExtensions
    {
        public static Expression<System.Func<T, bool>> And<T>(this Expression<System.Func<T, bool>> exp1, Expression<System.Func<T, bool>> exp2)
        {
            return Expression.Lambda<System.Func<T, bool>>(Expression.AndAlso(exp1.Body, exp2.Body), exp1.Parameters);
        }

        public static Expression<System.Func<T, bool>> Or<T>(this Expression<System.Func<T, bool>> exp1, Expression<System.Func<T, bool>> exp2)
        {
            return Expression.Lambda<System.Func<T, bool>>(Expression.OrElse(exp1.Body, exp2.Body), exp1.Parameters);
        }

    }
}
