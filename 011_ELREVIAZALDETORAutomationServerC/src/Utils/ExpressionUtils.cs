/*
 * Combines several single-parameter predicate lambdas into one lambda by joining their bodies with
 * Or or And. Each lambda has its own parameter object, so ParameterRebinder first rewrites every
 * body to use the parameters of one chosen lambda. Without that step, the merged body would
 * reference parameters that the final lambda does not declare.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace ELREVIA.ZALDETOR.AutomationServerCommon.Utils
{
    public static class ExpressionUtils
    {
        public class ParameterRebinder : ExpressionVisitor
        {
            private readonly Dictionary<ParameterExpression, ParameterExpression> _map;

            public ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map)
            {
                _map = map ?? new Dictionary<ParameterExpression, ParameterExpression>();
            }

            public static Expression ReplaceParameters(
                Dictionary<ParameterExpression, ParameterExpression> map, Expression exp)
            {
                return new ParameterRebinder(map).Visit(exp);
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Parameters that are missing from the map are left as they are.
                if (_map.TryGetValue(node, out var replacement))
                {
                    node = replacement;
                }
                return base.VisitParameter(node);
            }
        }

        public static Expression<Func<T, bool>> Or<T>(params Expression<Func<T, bool>>[] expressions)
        {
            // Expression.Or and Expression.And evaluate both sides for bool operands; they do not
            // short-circuit the way OrElse and AndAlso do.
            return Merge(
                Expression.Or,
                expressions);
        }

        public static Expression<Func<T, bool>> And<T>(params Expression<Func<T, bool>>[] expressions)
        {
            return Merge(
                Expression.And,
                expressions);
        }

        // ReSharper disable once MemberCanBePrivate.Global
        public static Expression<T> Merge<T>(Func<Expression, Expression, Expression> merger,
            params Expression<T>[] expressions)
        {
            if (expressions == null || expressions.Length < 1)
            {
                throw new ArgumentNullException(nameof(expressions));
            }

            if (expressions.Length == 1)
            {
                return expressions[0];
            }

            // Building a stack reverses the array, so the last expression supplies the parameters
            // and the bodies join in reverse: for [a, b, c] the result is (c op b) op a.
            var stack = new Stack<Expression<T>>(expressions);

            var first = stack.Pop();
            var left = first.Body;
            while (stack.Count > 0)
            {
                var expr = stack.Pop();

                var mapper = ParameterRebinder.ReplaceParameters(
                    first.Parameters
                        .Select((firstParam, i) => new {firstParam, lastParam = expr.Parameters[i]})
                        .ToDictionary(p => p.lastParam, p => p.firstParam),
                    expr.Body);

                left = merger(left, mapper);
            }

            return Expression.Lambda<T>(left, first.Parameters.First());
        }
    }
}
