/*
 * Declares the full rule-set repository over a DataSetContainer. It gives rules lookup tables,
 * system configuration, and the ordered, scheduled and performed procedure codes. It also gives
 * patient history and derived patient facts, plus the section and user group codes. It offers
 * translation, permission checks, notifications, printing and date or percent checks. Grouped
 * helpers for import-study, scheduling and personnel checks hang off it as properties.
 */
using System.Data;
using Velneto.RISr2.Configuration;
using Velneto.RISr2.Datastore.WebReference;

namespace Qualerex.RulesEngine.Client
{
	public interface IRuleSetFullDataSetContainer : IRuleSetRepositoryDefinition<DataSetContainer>
	{
        DataTable LookupTable(string lookupSet);

        DataTable LookupTable(string lookupSet, string tableName);

		SystemConfiguration Configuration { get; }

		OrderedProcedureCodes OrderedProcedureItems { get; }

		OrderedProcedureCodes ScheduledProcedureItems { get; }

		PerformedProcedureCodes PerformedProcedureItems { get; }

		DataTable PatientHistory { get; }

        #region Intercepts

        string ApplyTranslation(string text);
        bool UserHasPermission(string authorizationItem);

        void Notification(string text, params object[] args);
        void HardStopNotification(string text, params object[] args);
        void SoftStopNotification(string text, params object[] args);

        #endregion

        #region Settings

        bool IsSelectedBasedOnPercent(decimal percentToSelect);
        bool IsLinkedStudy();
        bool ReportApprovedDateRange(string startDate, string endDate);
        bool CheckOfficeHours(object objCheckedDate, string strStartTime, string strEndTime);

        #endregion

        #region Label & Form

        void PrintLabelAndForm();
        void PrintLabelAndForm(string selectedLabelsOrForm, int copies);
        void PrintLabelAndForm(string selectedLabelsOrForm, int copies, string printer);

        #endregion

        /// <summary>
        /// The only data members settable by rules here are JustificationStatusKey and
        /// JustificationRequired.
        /// </summary>
        decimal? JustificationStatusKey { get; set; }

        int? PatientAgeInMonths { get; }

        int? PatientAgeInYears { get; }

        decimal? PatientGenderKey { get; }

        bool PatientIsPregnant { get; }
        
        bool PatientHasPacemaker { get; }

		bool JustificationRequired { get; set; }

        decimal SectionCode { get; }

        decimal UserGroupCode { get; }

		IImportStudyValidations ImportStudy
		{
			get;
		}

        ISchedulingUtils SchedulingUtils 
        {
            get;
        }

		IJalneriaPersonnelValidations JalneriaPersonnel
		{
			get;
		}
	}
}
