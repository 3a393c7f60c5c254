/*
 * Declares the reduced rule-set repository over a RISContext. It offers configuration,
 * translation, permission checks and notifications. Its only data are the order and patient
 * identifiers. RuleSetLimitedContextContainer implements it by forwarding these to its RISContext.
 */
using Velneto.RISr2;
using Velneto.RISr2.Configuration;
using Velneto.RISr2.Datastore.WebReference;
using Velneto.RISr2.UI.Main_Components.DataWindowViewers;

namespace Qualerex.RulesEngine.Client
{
	public interface IRuleSetLimitedContextContainer : IRuleSetRepositoryDefinition<RISContext>
	{
		#region IRuleSetRepositoryDefinitionConfiguration Members
		SystemConfiguration Configuration { get; }

		string ApplyTranslation(string text);
		bool UserHasPermission(string authorizationItem);
		void Notification(string text, params object[] args);
		void HardStopNotification(string text, params object[] args);
		void SoftStopNotification(string text, params object[] args);
		#endregion



		#region IRuleSetRepositoryDataContainer Members
		decimal OrderID { get; set; }
		string PatientID { get; set; }
		#endregion
	}
}
