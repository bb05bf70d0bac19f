/*
 * Combines expression-tree predicates with short-circuit OR and AND, reusing the first predicate's
 * parameters and invoking the second on them. Starting values are a constant true or false.
 */
using System;
using System.Linq;
using System.Linq.Expressions;

public static class PredicateConstructor
{
    /// <summary>
    /// Builds expression1.Body || expression2(p), so expression2 is evaluated only when the first
    /// part is false.
    /// </summary>
    public static Expression<Func<T, bool>> OR<T>(this Expression<Func<T, bool>> expression1,
                                                  Expression<Func<T, bool>> expression2)
    {
        return Expression.Lambda<Func<T, bool>>(
                                   Expression.OrElse(
                                       expression1.Body,
                                       Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>())),
                                   expression1.Parameters);
    }

    public static Expression<Func<T, bool>> AND<T>(this Expression<Func<T, bool>> expression1,
                                                   Expression<Func<T, bool>> expression2)
    {
        return Expression.Lambda<Func<T, bool>>(
                                   Expression.AndAlso(
                                     expression1.Body,
                                     Expression.Invoke(expression2, expression1.Parameters.Cast<Expression>())),
                                     expression1.Parameters);
    }

    /// <summary>
    /// Neutral start for AND chains; InitializeWithFalse is the start for OR chains, as in
    /// InitializeWithFalse&lt;int&gt;().OR(x =&gt; x &gt; 3).
    /// </summary>
    public static Expression<Func<T, bool>> InitializeWithTrue<T>()
    {
        return item => true;
    }

    public static Expression<Func<T, bool>> InitializeWithFalse<T>()
    {
        return item => false;
    }
}
