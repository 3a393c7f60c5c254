/*
 * Stores WF rule sets as XML text in the RULESET_DATA lookup table, keyed by RULESET_NAME. Each
 * call loads a fresh RuleSetEventContainers from RISDataStore and filters rows with a
 * DataTable.Select expression built from the escaped name. Loading deserializes RULESET_TEXT with
 * WorkflowMarkupSerializer. Saving serializes, then updates or inserts the row, writes the table
 * back, and logs the XML.
 */
using System.Data;
using System.IO;
using System.Text;
using System.Workflow.Activities.Rules;
using System.Workflow.ComponentModel.Serialization;
using System.Xml;
using Velneto.RISr2.Datastore;
using Velneto.RISr2.Datastore.WebReference;
using RulesEngineCommon;
using Velneto.RISr2.Lib.LogWriter;

namespace Qualerex.RulesEngine.Client
{
	public class RuleSetSerializer : IRuleSetSerializer
	{
		#region IRuleSetSerializer Members

		/// <summary>
		/// Takes the first matching row. It throws RuleSetException when no row matches or when
		/// RULESET_TEXT is null.
		/// </summary>
		public RuleSet LoadRuleSet(string ruleSetName)
		{
			var sqlDataContainer = new RuleSetEventContainers();
			RISDataStore.getInstance().loadLookupTable(sqlDataContainer);
			// The name is embedded in a quoted filter literal. For example, O'Brien becomes
			// RULESET_NAME = 'O''Brien'.
			var rows = (RuleSetEventContainers.RULESET_DATARow[])sqlDataContainer.RULESET_DATA.Select("RULESET_NAME = '" + EscapeFilterValue(ruleSetName) + "'");
			if (rows.Length > 0)
			{
				if (!rows[0].IsRULESET_TEXTNull())
				{
					string resultToDeserialize = rows[0].RULESET_TEXT;
					var xmlReader = new XmlTextReader(new StringReader(resultToDeserialize));
					// DTDs are refused, so the stored XML must not declare one or reading fails.
					xmlReader.DtdProcessing = DtdProcessing.Prohibit;
					var wfms = new WorkflowMarkupSerializer();
					var result = (RuleSet)wfms.Deserialize(xmlReader);
					xmlReader.Close();

					return result;
				}
			}
            throw new RuleSetException(string.Format("Can not find RuleSet '{0}'", ruleSetName));
		}

		/// <summary>
		/// The markup is serialized before the row lookup, so a serialization failure leaves the
		/// table untouched.
		/// </summary>
		public void SaveRuleSet(RuleSet rulesObject, string ruleSetName, string ruleSetType)
		{
			var sqlDataContainer = new RuleSetEventContainers();
			RISDataStore.getInstance().loadLookupTable(sqlDataContainer);
			var xmlstring = new StringBuilder();
			var xmlwriterObj = XmlWriter.Create(xmlstring);
			var wfms = new WorkflowMarkupSerializer();
			wfms.Serialize(xmlwriterObj, rulesObject);
			xmlwriterObj.Close();

			var rows = (RuleSetEventContainers.RULESET_DATARow[])sqlDataContainer.RULESET_DATA.Select("RULESET_NAME = '" + EscapeFilterValue(ruleSetName) + "'");
			if (rows.Length > 0)
			{
				// An existing row keeps its RULESET_TYPE, ACTIVE and SYSTEM values, and only the
				// text is replaced.
				rows[0].RULESET_TEXT = xmlstring.ToString();
			}
			else
			{
				var row = sqlDataContainer.RULESET_DATA.NewRULESET_DATARow();
				row.RULESET_NAME = ruleSetName;
				row.RULESET_TYPE = ruleSetType;
				row.RULESET_TEXT = xmlstring.ToString();
				// New rows start active and marked as non-system.
				row.ACTIVE = "Y";
				row.SYSTEM = "N";
				sqlDataContainer.RULESET_DATA.AddRULESET_DATARow(row);
			}

			// Nothing is written to the store until this call. The log entry is written only after
			// it returns.
			RISDataStore.getInstance().updateLookupTable(sqlDataContainer);
			LogRuleSet(ruleSetName, xmlstring.ToString());
		}

		/// <summary>
		/// Writes the name and the full XML as two separate debug entries under one logger.
		/// </summary>
		public static void LogRuleSet(string ruleSetName, string ruleSetText)
		{
			var loggerName = "RIS.RulesEngine.RuleSets";

			LogManager.Debug(loggerName, ruleSetName);
			LogManager.Debug(loggerName, ruleSetText);
		}

		#endregion

		/// <summary>
		/// Doubles single quotes, the escape DataTable filter syntax uses inside string literals. A
		/// null input returns null.
		/// </summary>
		private static string EscapeFilterValue(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}
		
	}
}
