/*
 * Declares what a container answers for rules through its SearchInLookupTables property. One
 * method returns a string and every other one a bool, and the two overloaded pairs differ in
 * parameter count.
 */
using System.Data;

namespace Qualerex.RulesEngine.Client
{
    /// <summary>
    /// Lookup questions that rules ask through the container's SearchInLookupTables.
    /// </summary>
    public interface ISearchInLookupTables
    {
        string GetOrgHeirarchyFromSon(decimal decSonOrgStruchture);

        bool Hospital(string hospitalCode);

        bool IsResourceIDInUserGroup(decimal resourceIDKey, string userGroupName);

        bool IsPersonInUserGroup(decimal personKey, string userGroupName);

        /// <summary>
        /// The host's call strings pick an overload by argument count: 6 arguments take the
        /// 6-parameter form, and 7 or 8 also land there with the extras joined by commas into
        /// keyColumnName. 9 or more take this one.
        /// </summary>
        bool IsKeysInLookupValuesList(string primaryLookupName, string primaryLookupTableName, string secondaryLookupName, string secondaryLookupTableName, string joinKeyColumnName, string valueColumnName, string values, DataTable referencedTable, string keyColumnName);

        bool IsKeysInLookupValuesList(string primaryLookupName, string primaryLookupTableName, string valueColumnName, string values, DataTable referencedTable, string keyColumnName);

        bool ModalityType(string modalityTypeNameList);

        bool SpsCode(string spsCodeDescriptionList);

        bool OrderingOrganization(string orderingOrganizationCodeList);

        bool PatientClass(string patientClassList);

        bool MessagePriority(string messagePriorityList);

        bool ReportApprovedByUser(string userList);

        bool ReportSigned1ByUser(string userList);

        bool ReportSigned2ByUser(string userList);

        bool ReportSigned3ByUser(string userList);

        /// <summary>
        /// Likewise, 6 or more arguments from a call string resolve to this 5-parameter form, with
        /// the extras joined into valuesField.
        /// </summary>
        bool IsKeysInSiteLookupTableValuesList(string lookupName, DataTable referencedTable, string referencedFieldName, string valuesList, string valuesField);

        bool IsKeysInSiteLookupTableValuesList(string lookupName, DataTable referencedTable, string referencedFieldName, string valuesList);
    }
}
