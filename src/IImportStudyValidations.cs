/*
 * Declares the checks a rule set can run on imported or current studies.
 */
namespace Qualerex.RulesEngine.Client
{
	public interface IImportStudyValidations
	{
		bool CheckForMinImportedOrCurrentStudies();

		bool CheckForAssociation();

		bool IsOneProcedurePerStudy();
	}
}
