/*
 * Gives rules a limited view of a RISContext. Most members hand straight off to shared static
 * helpers: RuleSetCommonFunctions, RuleSetDataContainerHelper, GUIIntercept and
 * OrganizationStructureHelper. The class keeps only the context, a custom dictionary and an abort
 * flag. The hard-stop and soft-stop notifications set that flag, so callers can read AbortAction
 * after the rules run to decide whether to cancel. DataContainer has to be assigned before OrderID
 * or PatientID is used, because both read and write through it.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Velneto.RISr2;
using Velneto.RISr2.Configuration;
using Velneto.RISr2.Datastore;
using Velneto.RISr2.Datastore.WebReference;
using Velneto.RISr2.UI.Main_Components.DataWindowViewers;
using Velneto.RISr2.r2Common.ControlIntercept;
using Velneto.RISr2.r2Common.Utils;

namespace Qualerex.RulesEngine.Client
{
	public class RuleSetLimitedContextContainer : IRuleSetLimitedContextContainer
	{
		/// <summary>
		/// Becomes true after a hard stop, or after a soft stop not answered Yes. Nothing in this
		/// class sets it back to false.
		/// </summary>
		private bool _abortAction;
		public bool AbortAction
		{
			get { return _abortAction; }
			set { _abortAction = value; }
		}

		private RISContext _dataContainer;

		public RISContext DataContainer
		{
			get { return _dataContainer; }
			set { _dataContainer = value; }
		}

		private Dictionary<string, object> _customContainer;

		public Dictionary<string, object> CustomContainer
		{
			get { return _customContainer; }
			set { _customContainer = value; }
		}

		#region IRuleSetRepositoryDefinition Members

		public DataTable LookupTable(string lookupSet)
		{
			return RuleSetCommonFunctions.LookupTable(lookupSet);
		}

		public DataTable LookupTable(string lookupSet, string tableName)
		{
			return RuleSetCommonFunctions.LookupTable(lookupSet, tableName);
		}

		public ISearchInLookupTables SearchInLookupTables
		{
			get
			{
				throw new NotImplementedException();
			}
		}
		#endregion


		#region IRuleSetRepositoryDefinitionConfiguration Members

		/// <summary>
		/// Returns the GUIConfiguration singleton instead of a per-context setting.
		/// </summary>
		public SystemConfiguration Configuration
		{
			get
			{
				return GUIConfiguration.getInstance();
			}
		}

		public string ApplyTranslation(string text)
		{
			return GUIIntercept.ApplyTranslation(text);
		}

		public bool UserHasPermission(string authorizationItem)
		{
			return RuleSetCommonFunctions.UserHasPermission(authorizationItem);
		}

		public void Notification(string text, params object[] args)
		{
			RuleSetCommonFunctions.Notification(text, args);
		}

		/// <summary>
		/// Shows the message with the default buttons and then always requests an abort, whatever
		/// the user clicks.
		/// </summary>
		public void HardStopNotification(string text, params object[] args)
		{
			RuleSetCommonFunctions.Notification(text, args);
			_abortAction = true;
		}

		/// <summary>
		/// Asks a Yes/No question. Yes lets the action continue, while No or any other result, such
		/// as a closed dialog, sets the abort flag.
		/// </summary>
		public void SoftStopNotification(string text, params object[] args)
		{
			var result = RuleSetCommonFunctions.Notification(text, System.Windows.Forms.MessageBoxButtons.YesNo, args);
			if (result != System.Windows.Forms.DialogResult.Yes)
			{
				_abortAction = true;
			}
		}
		#endregion

		#region IRuleSetRepositoryDataContainer Members

		/// <summary>
		/// Reads and writes the RISContext directly, so a change here is seen by every holder of
		/// that context.
		/// </summary>
		public decimal OrderID
		{
			get
			{
				return _dataContainer.OrderID;
			}
			set
			{
				_dataContainer.OrderID = value;
			}
		}

		public string PatientID
		{
			get { return _dataContainer.PatientID; }
			set { _dataContainer.PatientID = value; }
		}

		/// <summary>
		/// The conversion methods below return whatever RuleSetDataContainerHelper returns for the
		/// raw value.
		/// </summary>
		public decimal? GetValueAsNumber(object data)
		{
			return RuleSetDataContainerHelper.GetValueAsNumber(data);
		}

		public string GetValueAsString(object data)
		{
			return RuleSetDataContainerHelper.GetValueAsString(data);
		}

		public DateTime? GetValueAsDateTime(object data)
		{
			return RuleSetDataContainerHelper.GetValueAsDateTime(data);
		}
		#endregion
		
		public string GetOrgHeirarchyFromSon(decimal decSonOrgStruchture)
		{
			return OrganizationStructureHelper.GetOrgHeirarchyFromSon(decSonOrgStruchture);
		}
	}
}
