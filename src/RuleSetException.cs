/*
 * Message-only exception that the example host's load command reports with exit code 1.
 */
using System;

namespace RulesEngineCommon
{
    public class RuleSetException : Exception
    {
        public RuleSetException(string message) : base(message)
        {
        }
    }
}
