// Stand-in for the WF3 rule set (System.Workflow.Activities.Rules.RuleSet): Mono ships System.Workflow
// only as empty shells. Holds the members that the project calls: the name and the description.
namespace System.Workflow.Activities.Rules
{
    public class RuleSet
    {
        public RuleSet(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string Description { get; set; }
    }
}
