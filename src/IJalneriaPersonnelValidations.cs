namespace Qualerex.RulesEngine.Client
{
	/// <summary>
	/// Check that rules call through IRuleSetFullDataSetContainer.JalneriaPersonnel.
	/// </summary>
	public interface IJalneriaPersonnelValidations
	{
		bool IsPersonnelDataValid();
	}
}
