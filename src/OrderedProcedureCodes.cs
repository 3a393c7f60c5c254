using System.Collections.Generic;

namespace Qualerex.RulesEngine.Client
{
    /// <summary>
    /// The codes of an order's ordered or scheduled procedures.
    /// </summary>
    public class OrderedProcedureCodes
    {
        public List<string> StudyGroupCodes = new List<string>();

        public List<string> StudyCodes = new List<string>();

        public List<string> ProcedureCodes = new List<string>();
    }
}
