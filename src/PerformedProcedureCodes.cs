using System.Collections.Generic;

namespace Qualerex.RulesEngine.Client
{
    /// <summary>
    /// The codes of an order's performed procedures.
    /// </summary>
    public class PerformedProcedureCodes
    {
        public List<string> StudyCodes = new List<string>();

        public List<string> ProcedureCodes = new List<string>();
    }
}
