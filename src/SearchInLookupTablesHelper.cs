/*
 * Answers rule-engine questions about the current case by matching rows held in a DataSetContainer
 * against lookup datasets fetched from the RISDataStore singleton. Most checks go through
 * IsKeysInLookupValuesList, which gathers key values from a container table and selects the lookup
 * rows with those primary keys. It can follow one more key into a second lookup table, then
 * reports whether any row's value column equals an entry of a comma-separated list. Hospital and
 * the user-group checks walk the organization and group lookups directly.
 * IsKeysInSiteLookupTableValuesList does the same list match, keyed on string codes.
 */
using System;
using System.Linq;

using System.Data;

using Velneto.RISr2.Datastore.WebReference;

using Velneto.RISr2.Datastore;
using Velneto.RISr2.r2Common.Utils;

namespace Qualerex.RulesEngine.Client
{
    public class SearchInLookupTablesHelper: ISearchInLookupTables
    {
        /// <summary>
        /// The case data every check reads; it is set once by the constructor and its tables are
        /// read at call time.
        /// </summary>
        DataSetContainer _dataContainer;
        
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="dataContainer"></param>
        public SearchInLookupTablesHelper( DataSetContainer dataContainer )
        {
            _dataContainer = dataContainer;
        }

        /// <summary>
        /// returns the organization hierarchy of the given organization
        /// </summary>
        /// <param name="decSonOrgStruchture"></param>
        /// <returns></returns>
        public string GetOrgHeirarchyFromSon( decimal decSonOrgStruchture )
        {
            // Hospital puts this result straight into an "in (...)" filter, so it is used as a
            // comma-separated list of org-structure keys.
            return OrganizationStructureHelper.GetOrgHeirarchyFromSon( decSonOrgStruchture );
        }

        /// <summary>
        /// run on the lookup of Modality get the page number and then run on the org_structure lookup
        /// been returned from the lookup of modality and go to the table holds the hospitals and looks if 
        /// this line is of hospital by heckling it is the hospital with the given code [true/false]
        /// </summary>
        /// <param name="hospitalCode"></param>
        /// <returns></returns>
        public bool Hospital( string hospitalCode )
        {
            Modality datasetModality = new Modality();
            // The new instance only supplies DataSetName; it is then replaced by the store's
            // lookup dataset for that name, cast back to the typed Modality dataset.
            datasetModality = (Modality)RISDataStore.getInstance().getLookupTable(datasetModality.DataSetName);    
            // Reads the modality key of the first PPS row only, so the container must hold at
            // least one PPS row; any other PPS rows are not considered.
            Modality.MODALITYRow[] modalityDataRow = (Modality.MODALITYRow[])datasetModality.MODALITY.Select("modality_key = " + _dataContainer.ppsDetail.PPS[0].MODALITY_KEY);
            if (modalityDataRow.Length>0) 
            {                
                // Expands the org-structure key of the first matching modality row into its
                // hierarchy; an empty result leaves nothing to match, and the method returns
                // false.
                string hospitals = GetOrgHeirarchyFromSon(modalityDataRow[0].ORG_STRUCTURE_KEY);
                if (!String.IsNullOrEmpty(hospitals))
                {
                    OrganizationStructure datasetOrgStruc = new OrganizationStructure();
                    datasetOrgStruc = (OrganizationStructure)RISDataStore.getInstance().getLookupTable(datasetOrgStruc.DataSetName);
                    // For example, a hierarchy of "12,4,1" gives the filter org_structure_key in
                    // (12,4,1), which yields those organization rows.
                    OrganizationStructure.ORG_STRUCTURERow[] orgStructRows = (OrganizationStructure.ORG_STRUCTURERow[])datasetOrgStruc.ORG_STRUCTURE.Select("org_structure_key in (" + hospitals + ")");

                    if (orgStructRows.Length > 0)
                    {
                        for (int i = 0; i < orgStructRows.Length; i++)
                        {
                            // Exact, case-sensitive comparison; the first row whose CODE equals
                            // hospitalCode ends the search with true.
                            if (orgStructRows[i].CODE == hospitalCode)
                            {
                                return true;
                            }
                        }
                    }
                }    
            }
            return false;
        }

        /// <summary>
        /// look if the given user belongs to the user group that's been enterd
        /// </summary>
        /// <param name="resourceIDKey">resource_id_key</param>
        /// <param name="userGroupName">user group name</param>
        /// <returns></returns>
        public bool IsResourceIDInUserGroup( decimal resourceIDKey, string userGroupName )
        {
            PersonResource datasetPersonResource = new PersonResource();
            datasetPersonResource = (PersonResource)RISDataStore.getInstance().getLookupTable(datasetPersonResource.DataSetName);           
            // The typed FindBy method looks the key up through the table's primary key and gives
            // null when it is absent, which leads to false rather than an exception.
            PersonResource.RESOURCE_IDRow resource_idRow = datasetPersonResource.RESOURCE_ID.FindByRESOURCE_ID_KEY(resourceIDKey); 
            if (resource_idRow != null) 
            {
                // The resource is mapped to its person, so the group test itself is done by
                // IsPersonInUserGroup.
                return IsPersonInUserGroup( resource_idRow.PERSON_KEY, userGroupName );
            }
            return false;
        }

        /// <summary>
        /// look if the given user belongs to the user group that's been enterd
        /// </summary>
        /// <param name="personKey">person_key</param>
        /// <param name="userGroupName">user group name</param>
        /// <returns></returns>
        public bool IsPersonInUserGroup( decimal personKey, string userGroupName )
        {
            UserGroup datasetUserGroup = new UserGroup();
            datasetUserGroup = (UserGroup)RISDataStore.getInstance().getLookupTable(datasetUserGroup.DataSetName);
            // The group join followed by "from userGroup in personGroup" acts as an inner join:
            // this person's membership links are paired with their group rows and kept only where
            // the group NAME equals userGroupName exactly.
            var GroupList = (from userXgroup in (UserGroup.USER_X_USER_GROUPRow[])datasetUserGroup.USER_X_USER_GROUP.Select()
                             where userXgroup.PERSON_KEY == personKey
                             join Group in (UserGroup.USER_GROUPRow[])datasetUserGroup.USER_GROUP.Select()
                             on userXgroup.USER_GROUP_KEY equals Group.USER_GROUP_KEY
                             into personGroup
                             from userGroup in personGroup
                             where userGroup.NAME == userGroupName
                             select userGroup);

            // One matching group is enough; a person linked to the same group twice still yields
            // true.
            if (GroupList.Count() > 0) 
            {
                return true;
            }            
            return false;
        }

        /// <summary>
        /// look if lookup table holds a field with the same name of the field in the request table
        /// and look in the request if this field was filed
        /// </summary>
        /// <param name="primaryLookupName"></param>
        /// <param name="primaryLookupTableName"></param>
        /// <param name="secondaryLookupName"></param>
        /// <param name="secondaryLookupTableName"></param>
        /// <param name="joinKeyColumnName"></param>
        /// <param name="valueColumnName"></param>
        /// <param name="values"></param>
        /// <param name="referencedTable"></param>
        /// <param name="keyColumnName"></param>
        /// <returns></returns>
        public bool IsKeysInLookupValuesList(string primaryLookupName, string primaryLookupTableName, string secondaryLookupName, string secondaryLookupTableName, string joinKeyColumnName, string valueColumnName, string values, DataTable referencedTable, string keyColumnName)
        {
            // Works in up to three stages. It collects keys from referencedTable and selects the
            // primary lookup rows with those primary keys. When secondaryLookupTableName is given,
            // it swaps them for the secondary rows whose primary key equals the primary rows'
            // joinKeyColumnName values. Finally it compares valueColumnName of the remaining rows
            // with the list.
            DataSet datasetprimary = RISDataStore.getInstance().getLookupTable(primaryLookupName);
            // CurrentRows leaves deleted rows out, and rows whose key column is DBNull are dropped
            // before the non-nullable Field<Decimal> read, which would otherwise throw.
            var referencedKeysRows =
                from DataRow PriRows in referencedTable.Select("", "", DataViewRowState.CurrentRows).AsEnumerable()
                where PriRows.Field<Decimal?>(keyColumnName) != null
                select PriRows.Field<Decimal>(keyColumnName).ToString();
            // With no usable key the filter would have an empty "in ()" list, so the method
            // returns false instead.
            if (referencedKeysRows.Any())
            {
                String keysList = string.Join(",", referencedKeysRows.ToArray());
                // Filters on the first primary-key column of the lookup table, so that table must
                // have a primary key set; for example, keys 5 and 7 give "<key column> in (5,7)".
                DataRow[] lookupRows = datasetprimary.Tables[primaryLookupTableName].Select(datasetprimary.Tables[primaryLookupTableName].PrimaryKey[0] + " in (" + keysList + ")");
                if (lookupRows.Length > 0)
                {
                    // Loaded only when a separate secondary lookup is named; otherwise the
                    // secondary table is looked for inside the primary dataset.
                    DataSet datasetsecondary = null;
                    if (!string.IsNullOrEmpty(secondaryLookupName))
                    {
                        datasetsecondary = RISDataStore.getInstance().getLookupTable(secondaryLookupName);
                    }
                    // An empty secondaryLookupTableName skips the second hop, so the primary rows
                    // themselves are compared; the six-argument overload relies on this.
                    if (!string.IsNullOrEmpty(secondaryLookupTableName))
                    {
                        // Join values come from the matched primary rows, not from
                        // referencedTable.
                        var secondRowKeys = from DataRow secRows in lookupRows.AsEnumerable()
                                            where secRows.Field<Decimal?>(joinKeyColumnName) != null
                                            select secRows.Field<Decimal>(joinKeyColumnName).ToString();
                        // If every join value is null, no secondary row matches.
                        if (secondRowKeys.Any())
                        {
                            keysList = string.Join(",", secondRowKeys.ToArray());
                            // As in the first hop, the secondary table's first primary-key column
                            // is matched, so it must hold the values found in joinKeyColumnName.
                            if (!string.IsNullOrEmpty(secondaryLookupName))
                            {
                                lookupRows = datasetsecondary.Tables[secondaryLookupTableName].Select(datasetsecondary.Tables[secondaryLookupTableName].PrimaryKey[0] + " in (" + keysList + ")");
                            }
                            else
                            {
                                // With no secondary lookup name, the secondary table has to exist
                                // in the primary dataset itself.
                                lookupRows = datasetprimary.Tables[secondaryLookupTableName].Select(datasetprimary.Tables[secondaryLookupTableName].PrimaryKey[0] + " in (" + keysList + ")");
                            }
                        }
                        else
                        {
                            // Clearing the rows makes the final check fail, so null join values
                            // never fall back to comparing the primary rows.
                            lookupRows = new DataRow[0];
                        }
                    }
                    if (lookupRows.Length > 0)
                    {
                        for (int i = 0; i < lookupRows.Length; i++)
                        {
                            // values is split on commas and each entry is trimmed, then matched
                            // exactly and case-sensitively against the column's ToString(); for
                            // example, "CT, MR" gives "CT" and "MR", so a row whose column holds
                            // "MR" returns true.
                            String[] valuesArray = values.Split(',');
                            for (int j = 0; j < valuesArray.Length; j++)
                            {
                                if (valuesArray[j].Trim() == lookupRows[i][valueColumnName].ToString())
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// IsKeysInLookupValuesList
        /// </summary>
        /// <param name="primaryLookupName"></param>
        /// <param name="primaryLookupTableName"></param>
        /// <param name="valueColumnName"></param>
        /// <param name="values"></param>
        /// <param name="referencedTable"></param>
        /// <param name="keyColumnName"></param>
        /// <returns></returns>
        public bool IsKeysInLookupValuesList(string primaryLookupName, string primaryLookupTableName, string valueColumnName, string values, DataTable referencedTable, string keyColumnName)
        {
            // Empty strings for both secondary names and the join column mean only the primary
            // lookup rows are compared.
            return IsKeysInLookupValuesList(primaryLookupName, primaryLookupTableName, "", "", "", valueColumnName, values, referencedTable, keyColumnName);
        }

        /// <summary>
        /// ModalityType
        /// </summary>
        /// <param name="modalityTypeNameList"></param>
        /// <returns></returns>
        public bool ModalityType( string modalityTypeNameList )
        {
            // PPS modality keys select MODALITY rows, whose MODALITY_TYPE_KEY values select
            // MODALITY_TYPE rows in the separate MODALITYTYPE lookup; those rows' CODE is then
            // tested against the list.
            return IsKeysInLookupValuesList("MODALITY", "MODALITY", "MODALITYTYPE", "MODALITY_TYPE", "MODALITY_TYPE_KEY", "CODE", modalityTypeNameList,  _dataContainer.ppsDetail.PPS, "MODALITY_KEY" );
        }

        /// <summary>
        /// SpsCode
        /// </summary>
        /// <param name="spsCodeDescriptionList"></param>
        /// <returns></returns>
        public bool SpsCode(string spsCodeDescriptionList)
        {
            // A single hop: SPS_CODE rows are keyed by the PPS rows' PPS_CODE_KEY and tested on
            // DESCRIPTION.
            return IsKeysInLookupValuesList("SPSCODES", "SPS_CODE", "", "", "" , "DESCRIPTION", spsCodeDescriptionList, _dataContainer.ppsDetail.PPS, "PPS_CODE_KEY");
        }

        /// <summary>
        /// OrderingOrganization
        /// </summary>
        /// <param name="orderingOrganizationCodeList"></param>
        /// <returns></returns>
        public bool OrderingOrganization( string orderingOrganizationCodeList )
        {           
            // A single hop from the order rows' ORDERING_ORGANIZATION_KEY, tested on CODE.
            return IsKeysInLookupValuesList("ORDERINGORGANIZATION", "ORDERING_ORGANIZATION", "", "", "", "CODE", orderingOrganizationCodeList, _dataContainer.orderDetail.ORDERS, "ORDERING_ORGANIZATION_KEY");
        }

        /// <summary>
        /// PatientClass
        /// </summary>
        /// <param name="patientClassList"></param>
        /// <returns></returns>
        public bool PatientClass(string patientClassList)
        {
            // A single hop from the visit rows' PATIENT_CLASS_KEY, tested on CODE.
            return IsKeysInLookupValuesList("PATIENTCLASS", "PATIENT_CLASS", "", "", "", "CODE", patientClassList, _dataContainer.visitDetail.VISIT, "PATIENT_CLASS_KEY");
        }

        /// <summary>
        /// MessagePriority
        /// </summary>
        /// <param name="messagePriorityList"></param>
        /// <returns></returns>
        public bool MessagePriority(string messagePriorityList)
        {
            // A single hop from the message rows' MESSAGE_PRIORITY_KEY, tested on NAME rather than
            // CODE.
            return IsKeysInLookupValuesList("MESSAGEPRIORITY", "MESSAGE_PRIORITY", "", "", "", "NAME", messagePriorityList, _dataContainer.messageDetail.MESSAGE, "MESSAGE_PRIORITY_KEY");
        }

        /// <summary>
        /// ReportApprovedByUser
        /// </summary>
        /// <param name="userList"></param>
        /// <returns></returns>
        public bool ReportApprovedByUser(string userList)
        {
            // Two hops: the approving resource key selects RESOURCE_ID rows, their PERSON_KEY
            // selects APPLICATION_USER rows by that table's primary key, and USERID is tested
            // against the list.
            return IsKeysInLookupValuesList("PERSONRESOURCE", "RESOURCE_ID", "APPLICATIONUSER", "APPLICATION_USER", "PERSON_KEY", "USERID", userList,  _dataContainer.reportDetail.REPORT, "APPROVED_BY_RESOURCE_ID_KEY");
        }

        /// <summary>
        /// ReportSigned1ByUser
        /// </summary>
        /// <param name="userList"></param>
        /// <returns></returns>
        public bool ReportSigned1ByUser(string userList)
        {
            // Same path as ReportApprovedByUser, starting from the first verification resource
            // key.
            return IsKeysInLookupValuesList("PERSONRESOURCE", "RESOURCE_ID", "APPLICATIONUSER", "APPLICATION_USER", "PERSON_KEY", "USERID", userList,  _dataContainer.reportDetail.REPORT, "VERIFIED1_BY_RESOURCE_ID_KEY");
        }

        /// <summary>
        /// ReportSigned2ByUser
        /// </summary>
        /// <param name="userList"></param>
        /// <returns></returns>
        public bool ReportSigned2ByUser(string userList)
        {
            // Same path as ReportApprovedByUser, starting from the second verification resource
            // key.
            return IsKeysInLookupValuesList("PERSONRESOURCE", "RESOURCE_ID", "APPLICATIONUSER", "APPLICATION_USER", "PERSON_KEY", "USERID", userList,  _dataContainer.reportDetail.REPORT, "VERIFIED2_BY_RESOURCE_ID_KEY");
        }

        /// <summary>
        /// ReportSigned3ByUser
        /// </summary>
        /// <param name="userList"></param>
        /// <returns></returns>
        public bool ReportSigned3ByUser(string userList)
        {
            // Same path as ReportApprovedByUser, starting from the third verification resource
            // key.
            return IsKeysInLookupValuesList("PERSONRESOURCE", "RESOURCE_ID", "APPLICATIONUSER", "APPLICATION_USER", "PERSON_KEY", "USERID", userList,  _dataContainer.reportDetail.REPORT, "VERIFIED3_BY_RESOURCE_ID_KEY");
        }

        /// <summary>
        /// IsKeysInSiteLookupTableValuesList
        /// </summary>
        /// <param name="lookupName"></param>
        /// <param name="referencedTable"></param>
        /// <param name="referencedFieldName"></param>
        /// <param name="valuesList"></param>
        /// <param name="valuesField"></param>
        /// <returns></returns>
        public bool IsKeysInSiteLookupTableValuesList(string lookupName, DataTable referencedTable, string referencedFieldName, string valuesList, string valuesField)
        {
            // Uses only the first table of the lookup dataset, and matches string codes rather
            // than decimal keys.
            DataSet datasetprimary = RISDataStore.getInstance().getLookupTable(lookupName);
            // An empty lookup, or a null referencedTable, gives false.
            if (datasetprimary.Tables.Count > 0 && datasetprimary.Tables[0].Rows.Count > 0)
            {
                if (referencedTable != null)
                {
                    // Skips deleted rows and rows the IsNullEmptyOrSpaces check rejects, and
                    // doubles each single quote so that a code fits inside a quoted filter
                    // literal.
                    var referencedKeysRows = from DataRow rows
                                             in referencedTable.Select("", "", DataViewRowState.CurrentRows).AsEnumerable()
                                             where !rows.Field<string>(referencedFieldName).IsNullEmptyOrSpaces()
                                             select rows.Field<string>(referencedFieldName).ToString().Replace("'", "''");
                    if (referencedKeysRows.Any())
                    {
                        // For example, codes A1 and O'B become 'A1','O''B', giving the filter CODE
                        // in ('A1','O''B').
                        string keysList = "'" + string.Join("','", referencedKeysRows.ToArray()) + "'";
                        if (keysList != "''")
                        {
                            DataRow[] lookupRows = datasetprimary.Tables[0].Select("CODE in (" + keysList + ")");
                            if (lookupRows.Length > 0)
                            {
                                for (int i = 0; i < lookupRows.Length; i++)
                                {
                                    // The same comma-split, trimmed, exact match as in
                                    // IsKeysInLookupValuesList, applied to valuesField.
                                    String[] valuesArray = valuesList.Split(',');
                                    for (int j = 0; j < valuesArray.Length; j++)
                                    {
                                        if (valuesArray[j].Trim() == lookupRows[i][valuesField].ToString())
                                        {
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// IsKeysInSiteLookupTableValuesList
        /// </summary>
        /// <param name="lookupName"></param>
        /// <param name="referencedTable"></param>
        /// <param name="referencedFieldName"></param>
        /// <param name="valuesList"></param>
        /// <returns></returns>
        public bool IsKeysInSiteLookupTableValuesList(string lookupName, DataTable referencedTable, string referencedFieldName, string valuesList)
        {
            // Compares the VALUE column by default.
            return IsKeysInSiteLookupTableValuesList(lookupName, referencedTable,referencedFieldName, valuesList, "VALUE");
        }
    }
}
