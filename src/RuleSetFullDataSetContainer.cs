/*
 * Gives a rule set one object through which it reads and changes the order, scheduling,
 * performed-procedure, report and patient data of one DataSetContainer, and through which it
 * raises notifications and prints. Procedure codes, the lookup helper, the patient history and the
 * three validation helpers are built on first access and cached; any later change to DataContainer
 * or its rows does not refresh them. The notification methods share the AbortAction flag, which a
 * hard stop or a declined soft stop sets and only the property setter clears. Patient, order and
 * report members read row 0 of their tables, so DataContainer must be set and hold those rows
 * before they are read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Velneto.RISr2.r2Common.ControlIntercept;
using Velneto.RISr2.Lib.LogWriter;
using Velneto.RISr2.r2Common.Logging;
using Velneto.RISr2.r2Common.Utils;
using Velneto.RISr2.Datastore;
using Velneto.RISr2.Datastore.WebReference;

namespace Qualerex.RulesEngine.Client
{
    /// <summary>
    /// Everything it reads about the case comes from _dataContainer. Lookup tables, configuration
    /// and the user context come from process-wide singletons, so two instances over different
    /// containers still share those.
    /// </summary>
    public class RuleSetFullDataSetContainer : IRuleSetFullDataSetContainer, IRuleSetRepositoryDefinition<DataSetContainer>
    {
        private SearchInLookupTablesHelper _lookupTablesHelper;
        /// <summary>
        /// Becomes true when a hard stop runs or a soft stop is not answered Yes. Nothing here
        /// resets it, so once set it stays set until a caller writes AbortAction = false.
        /// </summary>
        private bool _abortAction;
        private DataSetContainer _dataContainer;
        /// <summary>
        /// Held only for callers; no member here reads or writes its contents.
        /// </summary>
        private Dictionary<string, object> _customContainer;
        /// <summary>
        /// Each cache below stays null until its property is first read. After that the same
        /// instance is returned, even if the rows it was built from change.
        /// </summary>
        private OrderedProcedureCodes _orderedProcedureItems;
        private OrderedProcedureCodes _scheduledProcedureItems;
        private PerformedProcedureCodes _performedProcedureItems;
        private IImportStudyValidations _importStudy;
        private ISchedulingUtils _schedulingUtils;
        private IJalneriaPersonnelValidations _jalneriaPersonnel;

        #region IRuleSetFullDataSetContainer Members

        public bool AbortAction
        {
            get { return _abortAction; }
            set { _abortAction = value; }
        }

        public DataSetContainer DataContainer
        {
            get { return _dataContainer; }
            set { _dataContainer = value; }
        }

        public System.Collections.Generic.Dictionary<string, object> CustomContainer
        {
            get { return _customContainer; }
            set { _customContainer = value; }
        }

        /// <summary>
        /// Both overloads pass straight through to RuleSetCommonFunctions and add no caching or
        /// checks of their own.
        /// </summary>
        public DataTable LookupTable(string lookupSet)
        {
            return RuleSetCommonFunctions.LookupTable(lookupSet);
        }

        public DataTable LookupTable(string lookupSet, string tableName)
        {
            return RuleSetCommonFunctions.LookupTable(lookupSet, tableName);
        }

        /// <summary>
        /// Created lazily over the container that was current at first access. Replacing
        /// DataContainer afterwards does not rebuild this helper or ImportStudy, SchedulingUtils
        /// and JalneriaPersonnel.
        /// </summary>
        public ISearchInLookupTables SearchInLookupTables
        {
            get
            {
                if (_lookupTablesHelper == null)
                {
                    _lookupTablesHelper = new SearchInLookupTablesHelper(_dataContainer);
                }
                return _lookupTablesHelper;
            }
        }

        public Velneto.RISr2.Configuration.SystemConfiguration Configuration
        {
            // Looked up on every read rather than stored, so the value always reflects the current
            // configuration singleton.
            get { return GUIConfiguration.getInstance(); }
        }

        public OrderedProcedureCodes OrderedProcedureItems
        {
            // On the first read, turns the key columns of each live ordered procedure item into
            // code strings by matching them against three lookup tables. The debug dump below runs
            // on every read, including reads served from the cache.
            get
            {
                if (_orderedProcedureItems == null)
                {
                    _orderedProcedureItems = new OrderedProcedureCodes();

                    //Study Group Codes RP_CODE.CODE;
                    Velneto.RISr2.Datastore.WebReference.RPCodes rpCodes = new Velneto.RISr2.Datastore.WebReference.RPCodes();
                    // The new instance serves only to supply DataSetName; the variable is then
                    // replaced by the cached lookup table the data store returns under that name.
                    rpCodes = (Velneto.RISr2.Datastore.WebReference.RPCodes)RISDataStore.getInstance().getLookupTable(rpCodes.DataSetName);

                    //Study Codes SPS_CODE.CODE;
                    Velneto.RISr2.Datastore.WebReference.SPSCodes spsCodes = new Velneto.RISr2.Datastore.WebReference.SPSCodes();
                    spsCodes = (Velneto.RISr2.Datastore.WebReference.SPSCodes)RISDataStore.getInstance().getLookupTable(spsCodes.DataSetName);

                    //Prodedure Codes OrderedProcedureItems.PROCEDURE_CODE.CODE;
                    Velneto.RISr2.Datastore.WebReference.ProcedureCodes procedureCodes = new Velneto.RISr2.Datastore.WebReference.ProcedureCodes();
                    procedureCodes = (Velneto.RISr2.Datastore.WebReference.ProcedureCodes)RISDataStore.getInstance().getLookupTable(procedureCodes.DataSetName);

                    foreach (OrderDetail.ORDERED_PROCEDURE_ITEMRow orderedProcedureItem in DataContainer.orderDetail.ORDERED_PROCEDURE_ITEM.Rows)
                    {
                        // Deleted rows would throw when their fields are read, and detached rows
                        // no longer belong to the order, so both are left out.
                        if ((orderedProcedureItem.RowState == DataRowState.Deleted) || (orderedProcedureItem.RowState == DataRowState.Detached))
                        {
                            continue;
                        }
                        // Each of the three keys has its own try, so a failed lookup drops only
                        // that one code and the row's other codes are still collected.
                        try
                        {
                            if (!orderedProcedureItem.IsRP_CODE_KEYNull())
                            {
                                // FindBy returns null when no lookup row has the key, so .CODE
                                // then throws and the empty catch skips that key.
                                string code = rpCodes.RP_CODE.FindByRP_CODE_KEY(orderedProcedureItem.RP_CODE_KEY).CODE;
                                _orderedProcedureItems.StudyGroupCodes.Add(code);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            if (!orderedProcedureItem.IsSPS_CODE_KEYNull())
                            {
                                string code = spsCodes.SPS_CODE.FindBySPS_CODE_KEY(orderedProcedureItem.SPS_CODE_KEY).CODE;
                                _orderedProcedureItems.StudyCodes.Add(code);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        try
                        {
                            if (!orderedProcedureItem.IsPROCEDURE_CODE_KEYNull())
                            {
                                string code = procedureCodes.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(orderedProcedureItem.PROCEDURE_CODE_KEY).CODE;
                                _orderedProcedureItems.ProcedureCodes.Add(code);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                }

                if (LogManager.IsDebugEnabled("RIS.RulesEngine") == true)
                {
                    // Builds a comma-joined list, for example "A,B", and the log line then wraps
                    // it in quotes. An empty list logs as ''.
                    string tmpString = String.Join(",", _orderedProcedureItems.StudyGroupCodes.Select(x => x.ToString()).ToArray());

                    LogManager.Debug("RIS.RulesEngine", String.Format("OrderedProcedureItems.StudyGroupCodes '{0}'", tmpString));

                    tmpString = String.Join(",", _orderedProcedureItems.StudyCodes.Select(x => x.ToString()).ToArray());

                    LogManager.Debug("RIS.RulesEngine", String.Format("OrderedProcedureItems.StudyCodes '{0}'", tmpString));

                    tmpString = String.Join(",", _orderedProcedureItems.ProcedureCodes.Select(x => x.ToString()).ToArray());

                    LogManager.Debug("RIS.RulesEngine", String.Format("OrderedProcedureItems.ProcedureCodes '{0}'", tmpString));
                }

                return _orderedProcedureItems;
            }
        }

        public OrderedProcedureCodes ScheduledProcedureItems
        {
            // Collects the same three kinds of code as OrderedProcedureItems, but from the
            // scheduling tables. Study group codes come from requested procedures, study codes
            // from SPS rows and procedure codes from SPS items.
            get
            {
                if (_scheduledProcedureItems == null)
                {
                    _scheduledProcedureItems = new OrderedProcedureCodes();

                    //Study Group Codes RP_CODE.CODE;
                    Velneto.RISr2.Datastore.WebReference.RPCodes rpCodes = new Velneto.RISr2.Datastore.WebReference.RPCodes();
                    rpCodes = (Velneto.RISr2.Datastore.WebReference.RPCodes)RISDataStore.getInstance().getLookupTable(rpCodes.DataSetName);

                    //Study Codes SPS_CODE.CODE;
                    Velneto.RISr2.Datastore.WebReference.SPSCodes spsCodes = new Velneto.RISr2.Datastore.WebReference.SPSCodes();
                    spsCodes = (Velneto.RISr2.Datastore.WebReference.SPSCodes)RISDataStore.getInstance().getLookupTable(spsCodes.DataSetName);
                    
                    //Procedure Codes SPS_ITEM.PROCEDCODE_CODE.CODE;
                    Velneto.RISr2.Datastore.WebReference.ProcedureCodes procedureCodes = new Velneto.RISr2.Datastore.WebReference.ProcedureCodes();
                    procedureCodes = (Velneto.RISr2.Datastore.WebReference.ProcedureCodes)RISDataStore.getInstance().getLookupTable(procedureCodes.DataSetName);

                    foreach (SPSDetail.REQUESTED_PROCEDURERow requestedProcedure in DataContainer.spsDetail.REQUESTED_PROCEDURE.Rows)
                    {
                        if ((requestedProcedure.RowState == DataRowState.Deleted) || (requestedProcedure.RowState == DataRowState.Detached))
                        {
                            continue;
                        }
                        // There is no null check here, unlike the ordered branch. A null key makes
                        // the typed accessor throw, and the empty catch then skips that row.
                        try
                        {
                            string code = rpCodes.RP_CODE.FindByRP_CODE_KEY(requestedProcedure.RP_CODE_KEY).CODE;
                            _scheduledProcedureItems.StudyGroupCodes.Add(code);
                        }
                        catch (Exception)
                        {
                        }

                    }
                    // This loop and the SPS_ITEM loop do not test RowState. A deleted row throws
                    // when its key is read, so the catch leaves it out of the result.
                    foreach (SPSDetail.SPSRow spsRow in DataContainer.spsDetail.SPS.Rows)
                    {
                        try
                        {
                            string code = spsCodes.SPS_CODE.FindBySPS_CODE_KEY(spsRow.SPS_CODE_KEY).CODE;
                            _scheduledProcedureItems.StudyCodes.Add(code);
                        }
                        catch (Exception)
                        {
                        }

                    }
                    foreach (SPSDetail.SPS_ITEMRow spsItem in DataContainer.spsDetail.SPS_ITEM.Rows)
                    {
                        try
                        {
                            string code = procedureCodes.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(spsItem.PROCEDURE_CODE_KEY).CODE;
                            _scheduledProcedureItems.ProcedureCodes.Add(code);
                        }
                        catch (Exception)
                        {
                        }

                    }


                }

                if (LogManager.IsDebugEnabled("RIS.RulesEngine") == true)
                {
                    string tmpString = String.Join(",", _scheduledProcedureItems.StudyGroupCodes.Select(x => x.ToString()).ToArray());

                    LogManager.Debug("RIS.RulesEngine", String.Format("ScheduledProcedureItems.StudyGroupCodes '{0}'", tmpString));

                    tmpString = String.Join(",", _scheduledProcedureItems.StudyCodes.Select(x => x.ToString()).ToArray());

                    LogManager.Debug("RIS.RulesEngine", String.Format("ScheduledProcedureItems.StudyCodes '{0}'", tmpString));

                    tmpString = String.Join(",", _scheduledProcedureItems.ProcedureCodes.Select(x => x.ToString()).ToArray());

                    LogManager.Debug("RIS.RulesEngine", String.Format("ScheduledProcedureItems.ProcedureCodes '{0}'", tmpString));
                }
                return _scheduledProcedureItems;
            }
        }

        public PerformedProcedureCodes PerformedProcedureItems
        {
            // Study codes come from the PPS rows and procedure codes from the PPS items. There are
            // no study group codes for performed procedures.
            get
            {
                if (_performedProcedureItems == null)
                {
                    _performedProcedureItems = new PerformedProcedureCodes();

                    //Study Codes SPS_CODE.CODE;
                    Velneto.RISr2.Datastore.WebReference.SPSCodes spsCodes = new Velneto.RISr2.Datastore.WebReference.SPSCodes();
                    spsCodes = (Velneto.RISr2.Datastore.WebReference.SPSCodes)RISDataStore.getInstance().getLookupTable(spsCodes.DataSetName);

                    //Procedure Codes PPS_ITEM.PROCEDURE_CODE.CODE;
                    Velneto.RISr2.Datastore.WebReference.ProcedureCodes procedureCodes = new Velneto.RISr2.Datastore.WebReference.ProcedureCodes();
                    procedureCodes = (Velneto.RISr2.Datastore.WebReference.ProcedureCodes)RISDataStore.getInstance().getLookupTable(procedureCodes.DataSetName);

                    //PPS
                    foreach (PPSDetail.PPSRow performedProcedure in DataContainer.ppsDetail.PPS.Rows)
                    {
                        if ((performedProcedure.RowState == DataRowState.Deleted) || (performedProcedure.RowState == DataRowState.Detached))
                        {
                            continue;
                        }
                        try
                        {
                            if (!performedProcedure.IsPPS_CODE_KEYNull())
                            {
                                // The PPS_CODE_KEY value is matched against the SPS_CODE lookup,
                                // so performed studies are listed in the same code set as ordered
                                // and scheduled ones.
                                string code = spsCodes.SPS_CODE.FindBySPS_CODE_KEY(performedProcedure.PPS_CODE_KEY).CODE;
                                _performedProcedureItems.StudyCodes.Add(code);
                            }
                        }
                        catch (Exception)
                        {
                        }

                    }
                    foreach (PPSDetail.PPS_ITEMRow ppsItem in DataContainer.ppsDetail.PPS_ITEM.Rows)
                    {
                        try
                        {
                            string code = procedureCodes.PROCEDURE_CODE.FindByPROCEDURE_CODE_KEY(ppsItem.PROCEDURE_CODE_KEY).CODE;
                            _performedProcedureItems.ProcedureCodes.Add(code);
                        }
                        catch (Exception)
                        {
                        }

                    }

                }
                if (LogManager.IsDebugEnabled("RIS.RulesEngine") == true)
                {
                    string tmpString = String.Join(",", _performedProcedureItems.StudyCodes.Select(x => x.ToString()).ToArray());

                    LogManager.Debug("RIS.RulesEngine", String.Format("PerformedProcedureCodes.StudyCodes '{0}'", tmpString));

                    tmpString = String.Join(",", _performedProcedureItems.ProcedureCodes.Select(x => x.ToString()).ToArray());

                    LogManager.Debug("RIS.RulesEngine", String.Format("PerformedProcedureCodes.ProcedureCodes '{0}'", tmpString));
                }
                return _performedProcedureItems;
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
        /// Sends the same notification as Notification and then always sets the abort flag,
        /// whatever the user does with the message.
        /// </summary>
        public void HardStopNotification(string text, params object[] args)
        {
            RuleSetCommonFunctions.Notification(text, args);
            _abortAction = true;
        }

        public void SoftStopNotification(string text, params object[] args)
        {
            // The times are measured around the dialog so they can be logged after it closes.
            DateTime start = DateTime.Now;

            DialogResult result = RuleSetCommonFunctions.Notification(text, MessageBoxButtons.YesNo, args);

            DateTime stop = DateTime.Now;

            // Any answer other than Yes counts as a refusal and sets abort. The timing is logged
            // only when the user answers Yes.
            if (result != DialogResult.Yes)
            {
                _abortAction = true;
            }
            else
            {
                RISPerformanceLogManager.Log("Dialog - RulesEngine SoftStopNotification", start, stop);
            }
        }

        public void PrintLabelAndForm()
        {
            // Passes null, 0 and null. The dialog's defaults method decides what those values
            // mean.
            PrintLabelAndForm(null, 0, null);
        }

        public void PrintLabelAndForm(string selectedLabelsOrForm, int copies)
        {
            PrintLabelAndForm(selectedLabelsOrForm, copies, null);
        }

        /// <summary>
        /// Builds the label and form dialog at run time: it loads a UI assembly by name, finds the
        /// dialog type, creates it, calls its defaults method with the three arguments in this
        /// order, shows it modally and then disposes it.
        /// </summary>
        public void PrintLabelAndForm(string selectedLabelsOrForm, int copies, string printer)
        {
            try
            {
                var assembly = System.Reflection.Assembly.Load("Lanvirio RIS");

                var t = assembly.GetType("Velneto.RISr2.UI.Main_Components.MgmtRpts.LabelAndFormDialog");

                var windowObject = Activator.CreateInstance(t) as Form;

                var mi = t.GetMethod("DefaultValuesForLabelAndFormDialog");

                mi.Invoke(windowObject, new object[] { selectedLabelsOrForm, copies, printer });

                windowObject.ShowDialog();

                windowObject.Dispose();
            }
            catch (Exception ex)
            {
                if (LogManager.IsErrorEnabled("RIS.RulesEngine"))
                {
                    LogManager.Error("RIS.RulesEngine", "", ex);
                }
            }
        }

        public decimal? JustificationStatusKey
        {
            // Reads the first order row. A DB null is returned as null, because reading the typed
            // property of a null column would throw.
            get
            {
                if (DataContainer.orderDetail.ORDERS[0].IsJUSTIFICATION_STATUS_KEYNull() == true)
                {
                    return null;
                }

                return DataContainer.orderDetail.ORDERS[0].JUSTIFICATION_STATUS_KEY;
            }

            // The column is kept read-only. Each branch lifts that flag just long enough to write
            // row 0 and then sets it back. Assigning null clears the column, and any other value
            // is stored as the key.
            set
            {
                if (value == null)
                {
                    DataContainer.orderDetail.ORDERS.JUSTIFICATION_STATUS_KEYColumn.ReadOnly = false;

                    DataContainer.orderDetail.ORDERS[0].SetJUSTIFICATION_STATUS_KEYNull();

                    DataContainer.orderDetail.ORDERS.JUSTIFICATION_STATUS_KEYColumn.ReadOnly = true;
                }
                else
                {
                    DataContainer.orderDetail.ORDERS.JUSTIFICATION_STATUS_KEYColumn.ReadOnly = false;

                    DataContainer.orderDetail.ORDERS[0].JUSTIFICATION_STATUS_KEY = ((decimal)value);

                    DataContainer.orderDetail.ORDERS.JUSTIFICATION_STATUS_KEYColumn.ReadOnly = true;
                }
            }
        }

        public int? PatientAgeInMonths
        {
            // Counts whole months elapsed. Example: born on the 15th of month 3, and today is the
            // 10th of month 3 fourteen years later: 0 + 12*14 = 168, and because day 10 is before
            // day 15 one is taken off, giving 167. A missing birth date returns null.
            get
            {
                if (DataContainer.patientDetail.PERSON[0].IsBIRTH_DATENull() == true)
                {
                    return null;
                }

                DateTime dateOfBirth = DataContainer.patientDetail.PERSON[0].BIRTH_DATE;

                return ((DateTime.Today.Month - dateOfBirth.Month) + 12 * (DateTime.Today.Year - dateOfBirth.Year)) - (DateTime.Today.Day < (dateOfBirth.Day) ? 1 : 0);
            }
        }

        public int? PatientAgeInYears
        {
            get
            {
                if (DataContainer.patientDetail.PERSON[0].IsBIRTH_DATENull() == true)
                {
                    return null;
                }

                // Integer division truncates, so 167 months gives 13 years. The null check above
                // is needed because a null month count would also give null.
                return (this.PatientAgeInMonths / 12);
            }
        }

        public decimal? PatientGenderKey
        {
            get
            {
                if (DataContainer.patientDetail.PERSON[0].IsGENDER_KEYNull() == true)
                {
                    return null;
                }

                return DataContainer.patientDetail.PERSON[0].GENDER_KEY;
            }
        }

        public bool PatientIsPregnant
        {
            get
            {
                // Reads the column by name as an object. DBNull turns into an empty string and so
                // gives false, and "y" and "Y" both count as yes. A missing column or order row
                // throws and also ends in false.
                try
                {
                    return DataContainer.orderDetail.ORDERS[0]["PREGNANT"].ToString().ToUpper() == "Y";
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        public bool PatientHasPacemaker
        {
            get
            {
                // Follows the same pattern as PatientIsPregnant, but reads the first PATIENT row
                // rather than the order.
                try
                {
                    return DataContainer.patientDetail.PATIENT[0]["PACEMAKER_PATIENT"].ToString().ToUpper() == "Y";
                }
                catch (Exception)
                {
                }
                return false;
            }
        }

        public PatientDetail.PERSONRow PatientData
        {
            get { return DataContainer.patientDetail.PERSON[0]; }
        }

        public decimal PATIENT_GENDER_KEY
        {
            // Unlike PatientGenderKey, there is no null check, so a null gender throws from the
            // typed accessor instead of returning null.
            get
            {
                return (DataContainer.patientDetail.PERSON[0]).GENDER_KEY;
            }
        }

        private Velneto.RISr2.Datastore.WebReference.PatientHistory _patientHistory = null;

        public DataTable PatientHistory
        {
            get
            {
                // Fetched once per instance, using the patient's person key. Later reads return
                // the same SITE_WORKLIST table without asking the data store again.
                if (_patientHistory == null)
                {
                    _patientHistory = ((Velneto.RISr2.Datastore.WebReference.ServiceWse)RISDataStore.getInstance()).getPatientHistory(DataContainer.patientDetail.PATIENT[0].PATIENT_PERSON_KEY);
                }
                return _patientHistory.SITE_WORKLIST;
            }
        }

        public bool JustificationRequired
        {
            // A null status key never equals the configured key, so an order with no justification
            // status reports false.
            get
            {
                return (JustificationStatusKey == GUIConfiguration.getInstance().OrderJustificationRequiredStatusKey);
            }

            set
            {
                // Only true has an effect, and only when the key is null, so an existing status is
                // never overwritten. Assigning false does nothing at all.
                if (value == true)
                {
                    if (DataContainer.orderDetail.ORDERS[0].IsJUSTIFICATION_STATUS_KEYNull() == true)
                    {
                        JustificationStatusKey = GUIConfiguration.getInstance().OrderJustificationRequiredStatusKey;
                    }
                }
            }
        }

        public decimal SectionCode
        {
            // Both codes come from the signed-in user's context, not from the case data, so they
            // are the same for every container.
            get
            {
                return UserContext.getInstance().CurrentOrganization;
            }
        }

        public decimal UserGroupCode
        {
            get
            {
                return UserContext.getInstance().RoleGroupKey;
            }
        }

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

        // One generator for all calls: generators created together from the clock give the same numbers.
        private static readonly Random rand = new Random();

        /// <summary>
        /// Uses the shared static generator, so every instance draws from one sequence.
        /// </summary>
        public bool IsSelectedBasedOnPercent(decimal percentToSelect)
        {
            //introduce random number in scale of 0-99.999 and see if it's above percentage
            // Next(0, 100000) returns 0..99999, and dividing by 1000m gives 0.000..99.999 in steps
            // of 0.001. A percentage of 0 never selects, 100 or more always selects, and 25
            // selects about one call in four.
            return rand.Next(0, 100000) / 1000m < percentToSelect;

        }

        public bool IsLinkedStudy()
        {
            // True as soon as the linked-report table holds any row.
            return DataContainer.ppsDetail.LINKED_REPORT.Count > 0;
        }

        /// <summary>
        /// Check if current report date is between the provided start and end dates
        /// </summary>
        public bool ReportApprovedDateRange(string startDate, string endDate)
        {
            // Both ends are inclusive, and the strings are parsed with the current culture. An end
            // date written without a time parses as midnight, so a report approved later on that
            // day falls outside the range.
            return ((DataContainer.reportDetail.REPORT[0].APPROVED_DATE >= Convert.ToDateTime(startDate)) && (DataContainer.reportDetail.REPORT[0].APPROVED_DATE <= Convert.ToDateTime(endDate)));
        }

        /// <summary>
        /// Compares only the time of day and ignores the date part. If the checked value or either
        /// time string cannot be parsed, the result is false rather than an exception.
        /// </summary>
        public bool CheckOfficeHours(object objCheckedDate, string strStartTime, string strEndTime)
        {
            bool bSucceed = false;
            DateTime dCheckedDate;
            DateTime dStartTime;
            DateTime dEndTime;

            try
            {
                dCheckedDate = Convert.ToDateTime(objCheckedDate);// formatted: 28/11/18 10:46:00
                dStartTime = DateTime.Parse(strStartTime);
                dEndTime = DateTime.Parse(strEndTime);
            }
            catch 
            {
                return false;
            }

            // When start is not after end, the window lies within one day, for example 08:00 to
            // 17:00 with both ends inclusive. If start equals end, only that exact time matches.
            if (dStartTime.TimeOfDay <= dEndTime.TimeOfDay)
            {
                if ((dCheckedDate.TimeOfDay >= dStartTime.TimeOfDay) && (dCheckedDate.TimeOfDay <= dEndTime.TimeOfDay))
                    bSucceed = true;
            }
            else //  start time > end time, between 22:00-06:00
            {
                // Here the window crosses midnight. For 22:00 to 06:00, a check at 23:30 passes
                // the start test and one at 05:00 passes the end test, while 12:00 fails both and
                // gives false.
                if ((dCheckedDate.TimeOfDay >= dStartTime.TimeOfDay) || (dCheckedDate.TimeOfDay <= dEndTime.TimeOfDay))
                    bSucceed = true;
            }

            return bSucceed;
        }

        public IImportStudyValidations ImportStudy
        {
            get
            {
                // Built over whatever DataContainer holds at first access, just like
                // SchedulingUtils and JalneriaPersonnel below.
                if (_importStudy == null)
                {
                    _importStudy = new ImportStudyValidations(DataContainer);
                }
                return _importStudy;
            }
        }

        public ISchedulingUtils SchedulingUtils
        {
            get
            {
                if (_schedulingUtils == null)
                {
                    _schedulingUtils = new SchedulingUtils(DataContainer);
                }
                return _schedulingUtils;
            }
        }

        public IJalneriaPersonnelValidations JalneriaPersonnel
        {
            get
            {
                if (_jalneriaPersonnel == null)
                {
                    _jalneriaPersonnel = new JalneriaPersonnelValidations(DataContainer);
                }
                return _jalneriaPersonnel;
            }
        }

        #endregion
    }

    /// <summary>
    /// Checks the reviewed and imported study tables of the order for rules about importing
    /// studies. It keeps only the container passed in, so it reads the live rows on every call.
    /// </summary>
    public class ImportStudyValidations : IImportStudyValidations
    {
        DataSetContainer _dataContainer;
        public ImportStudyValidations(DataSetContainer dataContainer)
        {
            _dataContainer = dataContainer;
        }

        /// <summary>
        /// The CurrentRows filter leaves out deleted rows. The result is true when either table
        /// still has at least one live row.
        /// </summary>
        public bool CheckForMinImportedOrCurrentStudies()
        {
            return ((_dataContainer.orderDetail.REVIEWED_STUDY.Select("", "", DataViewRowState.CurrentRows).Count() > 0) || (_dataContainer.orderDetail.IMPORTED_STUDY.Select("", "", DataViewRowState.CurrentRows).Count() > 0));
        }

        public bool CheckForAssociation()
        {
            // Starts at true, so an empty or all-deleted table passes. It fails at the first live
            // reviewed study that has no associated SPS id.
            bool bSucceed = true;
            foreach (OrderDetail.REVIEWED_STUDYRow reviewedStudy in _dataContainer.orderDetail.REVIEWED_STUDY.Rows)
            {
                if ((reviewedStudy.RowState == DataRowState.Deleted) || (reviewedStudy.RowState == DataRowState.Detached))
                {
                    continue;
                }
                if (reviewedStudy.IsASSOCIATED_SPS_IDNull())
                {
                    bSucceed = false;
                    break;
                }
            }
            return bSucceed;
        }

        /// <summary>
        /// Fails when two rows share an SPS_ID within the same table. The same id across the two
        /// tables is allowed, deleted rows are left out, and null ids group together.
        /// </summary>
        public bool IsOneProcedurePerStudy()
        {
            //Group by SPS_ID
            var importedStudyGroup = _dataContainer.orderDetail.IMPORTED_STUDY.Select("", "", DataViewRowState.CurrentRows).GroupBy(importedRow => importedRow["SPS_ID"]);
            foreach (var group in importedStudyGroup)
            {
                if (group.Count() > 1)
                {
                    return false;
                }
            }

            // Checked separately from the imported study groups, so an id that appears once in
            // each table is not counted as a duplicate.
            var reviewedStudyGroup = _dataContainer.orderDetail.REVIEWED_STUDY.Select("", "", DataViewRowState.CurrentRows).GroupBy(reviewRow => reviewRow["SPS_ID"]);
            foreach (var group in reviewedStudyGroup)
            {
                if (group.Count() > 1)
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Combines the scheduled procedures in the container with the ROLE_X_STUDY lookup table.
    /// </summary>
    public class SchedulingUtils : ISchedulingUtils
    {
        DataSetContainer _dataContainer;
        public SchedulingUtils(DataSetContainer dataContainer)
        {
            _dataContainer = dataContainer;
        }

        /// <summary>
        /// Collects the description of each non-deleted SPS whose study key appears in
        /// ROLE_X_STUDY. Two matches A and B build "A, B, ", and the trim leaves "A, B". No match
        /// returns an empty string.
        /// </summary>
        public string GetResourceSpsDescriptions()
        {
            Velneto.RISr2.Datastore.WebReference.RoleXStudy roleXStudy = new Velneto.RISr2.Datastore.WebReference.RoleXStudy();
            roleXStudy = (Velneto.RISr2.Datastore.WebReference.RoleXStudy)RISDataStore.getInstance().getLookupTable(roleXStudy.DataSetName);

            StringBuilder ts = new StringBuilder();
            foreach (Velneto.RISr2.Datastore.WebReference.SPSDetail.SPSRow spsRow in _dataContainer.spsDetail.SPS.Rows)
            {
                if (spsRow.RowState == DataRowState.Deleted)
                {
                    continue;
                }
                // Builds a filter expression of the form STUDY = key for each row. A row matches
                // when at least one role-study row exists for it.
                DataRow[] rs = roleXStudy.ROLE_X_STUDY.Select(String.Format("{0} = {1}", roleXStudy.ROLE_X_STUDY.STUDYColumn.ColumnName, spsRow.SPS_CODE_KEY));
                if (rs.Length > 0)
                {
                    ts.Append(spsRow.DESCRIPTION);
                    ts.Append(", ");
                }
            }
            // TrimEnd strips every trailing comma and space character, including any that end the
            // last description itself.
            return ts.ToString().TrimEnd(new char[] { ',', ' ' });
        }
    }

    /// <summary>
    /// Checks the person references of the performed procedure in the container, reading the live
    /// rows on every call.
    /// </summary>
    public class JalneriaPersonnelValidations : IJalneriaPersonnelValidations
    {
        DataSetContainer _dataContainer;
        public JalneriaPersonnelValidations(DataSetContainer dataContainer)
        {
            _dataContainer = dataContainer;
        }

        /// <summary>
        /// Returns true when there are no live rows. It returns false at the first live reference
        /// whose resource id or reference type is null. Columns are checked by name, so a name
        /// missing from the table throws instead of returning false.
        /// </summary>
        public bool IsPersonnelDataValid()
        {
            foreach (Velneto.RISr2.Datastore.WebReference.PPSDetail.PPS_PERSON_REFERENCERow personRef in _dataContainer.ppsDetail.PPS_PERSON_REFERENCE)
            {
                if ((personRef.RowState == DataRowState.Deleted) || (personRef.RowState == DataRowState.Detached))
                {
                    continue;
                }

                if ((personRef.IsNull("RESOURCE_ID_KEY")) || (personRef.IsNull("PERSON_REFERENCE_TYPE_KEY")))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
