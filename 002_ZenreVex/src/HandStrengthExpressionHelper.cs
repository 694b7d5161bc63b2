using NCalc;
using System;
using System.Collections.Generic;

namespace ZenreVex
{
	/// <summary>
	/// Evaluates filter expressions with NCalc and memoizes results in two static caches, split at
	/// 25 characters.
	/// </summary>
	public class HandStrengthExpressionHelper
	{
		public static Dictionary<string, bool> ShortCache;

		public static Dictionary<string, bool> LongCache;

		public static bool Evaluate(string expression)
		{
			bool result;
			// Four-character expressions always count as true and five-character ones as false,
			// without parsing or caching.
			if (expression.Length == 4)
			{
				return true;
			}
			if (expression.Length == 5)
			{
				return false;
			}
			if (expression.Length > 25)
			{
				// The lookup takes the lock, so a reader never overlaps a writer on the same
				// Dictionary and two threads never both Add the same key, which would throw.
				lock (LongCache)
				{
					if (!LongCache.TryGetValue(expression, out result))
					{
						// The expression is lowercased for evaluation but cached under its
						// original casing.
						result = Convert.ToBoolean(new Expression(expression.ToLower(), EvaluateOptions.NoCache).Evaluate());
						LongCache.Add(expression, result);
					}
					return result;
				}
			}
			lock (ShortCache)
			{
				if (!ShortCache.TryGetValue(expression, out result))
				{
					result = Convert.ToBoolean(new Expression(expression.ToLower(), EvaluateOptions.NoCache).Evaluate());
					ShortCache.Add(expression, result);
				}
				return result;
			}
		}

		static HandStrengthExpressionHelper()
		{
			ShortCache = new Dictionary<string, bool>();
			LongCache = new Dictionary<string, bool>();
		}
	}
}
