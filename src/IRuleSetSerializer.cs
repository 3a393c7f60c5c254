using System.Workflow.Activities.Rules;

namespace RulesEngineCommon
{
    /// <summary>
    /// Saves and loads rule sets by name.
    /// </summary>
    public interface IRuleSetSerializer
    {
        RuleSet LoadRuleSet(string ruleSetName);

        void SaveRuleSet(RuleSet rulesObject, string ruleSetName, string ruleSetType);
    }
}
