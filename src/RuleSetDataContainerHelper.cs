/*
 * Each converter applies the same null guard and otherwise defers to Convert under the current
 * culture. An empty or unparsable string is therefore not treated as null; for numbers and dates
 * it throws FormatException.
 */
using System;

namespace Qualerex.RulesEngine.Client
{
    /// <summary>
    /// Converts a column value for a rule: null and DBNull give null.
    /// </summary>
    public static class RuleSetDataContainerHelper
    {
        public static decimal? GetValueAsNumber(object data)
        {
            if (data == null || data == DBNull.Value)
            {
                return null;
            }
            return Convert.ToDecimal(data);
        }

        public static string GetValueAsString(object data)
        {
            if (data == null || data == DBNull.Value)
            {
                return null;
            }
            return Convert.ToString(data);
        }

        public static DateTime? GetValueAsDateTime(object data)
        {
            if (data == null || data == DBNull.Value)
            {
                return null;
            }
            return Convert.ToDateTime(data);
        }
    }
}
