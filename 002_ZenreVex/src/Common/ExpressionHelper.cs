using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using NCalc;
using ZenreVex.Common.Expression;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// Evaluates statistical expressions: NCalc formulas in which each filter appears as its id
    /// and stands for that filter's value.
    /// </summary>
    public static class ExpressionHelper
    {
        /// <summary>
        /// The value every filter takes in a test run.
        /// </summary>
        public const double TestFilterValue = 50.0;

        /// <summary>
        /// Evaluates the expression with every filter at TestFilterValue, to check its syntax and
        /// the type of its result. Throws when NCalc cannot parse or evaluate it.
        /// </summary>
        public static object TestEvaluate(StatisticalExpression expression)
        {
            var ncalc = new NCalc.Expression(WithParameters(expression), EvaluateOptions.NoCache);
            foreach (var id in expression.FiltersIds)
                ncalc.Parameters[ParameterName(id)] = TestFilterValue;

            return ncalc.Evaluate();
        }

        /// <summary>
        /// The expression's value for a player's statistics of one game type (FilterValues). Throws
        /// when it does not parse or a filter in it has no value.
        /// </summary>
        public static object Evaluate(StatisticalExpression expression, GameTypeStatData data)
        {
            var ncalc = new NCalc.Expression(WithParameters(expression), EvaluateOptions.NoCache);
            foreach (KeyValuePair<int, double> value in FilterValues.Get(expression.FiltersIds, data))
                ncalc.Parameters[ParameterName(value.Key)] = value.Value;

            return ncalc.Evaluate();
        }

        /// <summary>
        /// As Evaluate, but null when there is no expression or it cannot be evaluated.
        /// </summary>
        public static object TryEvaluate(StatisticalExpression expression, GameTypeStatData data)
        {
            if (expression?.Value == null)
                return null;
            try
            {
                return Evaluate(expression, data);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Replaces each filter id by a parameter [fID]; an id inside a longer number (12 in 0.125
        /// or 120) is left alone.
        /// </summary>
        public static string WithParameters(StatisticalExpression expression)
        {
            var text = expression.Value ?? string.Empty;
            foreach (var id in expression.FiltersIds)
                text = Regex.Replace(text, @"(?<![\w.\[])" + id + @"(?![\w.])", "[" + ParameterName(id) + "]");

            return text;
        }

        private static string ParameterName(int id)
        {
            return "f" + id;
        }
    }
}
