/*
 * xUnit tests of LookupTable and the ISearchInLookupTables searches on the full container. Each
 * test stores XML rows under a lookup name and builds a container from order XML with Full. It
 * then checks searches that follow keys from the order's rows into one or more lookup tables.
 * These searches compare the code, name or key they reach with a single value or a comma list.
 */
using System.Data;
using Qualerex.RulesEngine.Client;
using Xunit;

namespace Qualerex.RulesEngine.Tests
{
    public class LookupTests : RulesTestBase
    {
        /// <summary>
        /// Modality 7 sits in org 30 and has type 1. Two tests reuse it.
        /// </summary>
        private const string Modality = "<MODALITY><MODALITY_KEY>7</MODALITY_KEY><ORG_STRUCTURE_KEY>30</ORG_STRUCTURE_KEY><MODALITY_TYPE_KEY>1</MODALITY_TYPE_KEY></MODALITY>";

        [Fact]
        public void LookupTableGivesACopyOfTheSetOrNamedTable()
        {
            Store("USERGROUP", "<USER_GROUP><USER_GROUP_KEY>2</USER_GROUP_KEY><NAME>Radiologists</NAME></USER_GROUP>");
            var full = Full("");

            // Clearing the returned table does not reach the stored lookup: the next call still
            // finds the Radiologists row, so each call hands out a copy.
            full.LookupTable("USERGROUP", "USER_GROUP").Rows.Clear();

            Assert.Equal("Radiologists", full.LookupTable("USERGROUP", "USER_GROUP").Rows[0]["NAME"]);
            // Without a table name, the test expects USER_X_USER_GROUP, although only USER_GROUP
            // rows were stored.
            Assert.Equal("USER_X_USER_GROUP", full.LookupTable("USERGROUP").TableName);
            // A table name the lookup lacks gives null rather than an exception.
            Assert.Null(full.LookupTable("USERGROUP", "GROUPS"));
        }

        [Fact]
        public void HospitalAndUserGroupsFollowTheLookups()
        {
            Store("MODALITY", Modality);
            Store("ORGANIZATIONSTRUCTURE", "<ORG_STRUCTURE><ORG_STRUCTURE_KEY>30</ORG_STRUCTURE_KEY><PARENT_ORG_STRUCTURE_KEY>20</PARENT_ORG_STRUCTURE_KEY><CODE>RAD</CODE></ORG_STRUCTURE>"
                + "<ORG_STRUCTURE><ORG_STRUCTURE_KEY>20</ORG_STRUCTURE_KEY><CODE>HOSP1</CODE></ORG_STRUCTURE>");
            Store("PERSONRESOURCE", "<RESOURCE_ID><RESOURCE_ID_KEY>50</RESOURCE_ID_KEY><PERSON_KEY>8</PERSON_KEY></RESOURCE_ID>");
            Store("USERGROUP", "<USER_X_USER_GROUP><PERSON_KEY>8</PERSON_KEY><USER_GROUP_KEY>2</USER_GROUP_KEY></USER_X_USER_GROUP><USER_GROUP><USER_GROUP_KEY>2</USER_GROUP_KEY><NAME>Radiologists</NAME></USER_GROUP>");
            ISearchInLookupTables search = Full("<PPS><MODALITY_KEY>7</MODALITY_KEY></PPS>").SearchInLookupTables;

            // Org 30's parent is 20, and 20 names no parent, so the chain ends there.
            Assert.Equal("30,20", search.GetOrgHeirarchyFromSon(30));
            // Modality 7 lies in org 30, whose own code is RAD, so the HOSP1 match comes from its
            // parent 20. "hosp1" fails, so codes compare case-sensitively.
            Assert.True(search.Hospital("HOSP1"));
            Assert.False(search.Hospital("hosp1"));
            // Resource 50 maps to person 8, who is linked to group 2, Radiologists. Resource 51
            // has no row, and no group is named Nurses.
            Assert.True(search.IsResourceIDInUserGroup(50, "Radiologists"));
            Assert.False(search.IsResourceIDInUserGroup(51, "Radiologists"));
            Assert.False(search.IsPersonInUserGroup(8, "Nurses"));
        }

        [Fact]
        public void KeysInLookupValuesListOverOneOrTwoHops()
        {
            Store("MODALITY", Modality + "<MODALITY><MODALITY_KEY>8</MODALITY_KEY><ORG_STRUCTURE_KEY>31</ORG_STRUCTURE_KEY></MODALITY>");
            Store("MODALITYTYPE", "<MODALITY_TYPE><MODALITY_TYPE_KEY>1</MODALITY_TYPE_KEY><CODE>CT</CODE></MODALITY_TYPE>");
            var full = Full("<PPS><MODALITY_KEY>7</MODALITY_KEY></PPS>");
            var noJoin = Full("<PPS><MODALITY_KEY>8</MODALITY_KEY></PPS>");
            DataTable pps = full.DataContainer.ppsDetail.PPS;

            // One hop: PPS key 7 finds modality 7, whose ORG_STRUCTURE_KEY 30 matches "30".
            Assert.True(full.SearchInLookupTables.IsKeysInLookupValuesList("MODALITY", "MODALITY", "ORG_STRUCTURE_KEY", "30", pps, "MODALITY_KEY"));
            // A PPS row with no MODALITY_KEY reaches no modality, so even the stored CT type gives
            // false.
            Assert.False(Full("<PPS />").SearchInLookupTables.ModalityType("CT"));
            // Modality 8 carries org 31 but no MODALITY_TYPE_KEY, and this two-hop search through
            // MODALITYTYPE is expected to give false.
            Assert.False(noJoin.SearchInLookupTables.IsKeysInLookupValuesList("MODALITY", "MODALITY", "MODALITYTYPE", "MODALITY_TYPE", "MODALITY_TYPE_KEY", "ORG_STRUCTURE_KEY", "31", noJoin.DataContainer.ppsDetail.PPS, "MODALITY_KEY"));
        }

        [Fact]
        public void NamedLookupSearches()
        {
            Store("SPSCODES", "<SPS_CODE><SPS_CODE_KEY>10</SPS_CODE_KEY><DESCRIPTION>CT Head</DESCRIPTION></SPS_CODE>");
            Store("ORDERINGORGANIZATION", "<ORDERING_ORGANIZATION><ORDERING_ORGANIZATION_KEY>3</ORDERING_ORGANIZATION_KEY><CODE>ER</CODE></ORDERING_ORGANIZATION>");
            Store("PATIENTCLASS", "<PATIENT_CLASS><PATIENT_CLASS_KEY>4</PATIENT_CLASS_KEY><CODE>IN</CODE></PATIENT_CLASS>");
            Store("MESSAGEPRIORITY", "<MESSAGE_PRIORITY><MESSAGE_PRIORITY_KEY>2</MESSAGE_PRIORITY_KEY><NAME>STAT</NAME></MESSAGE_PRIORITY>");
            Store("PERSONRESOURCE", "<RESOURCE_ID><RESOURCE_ID_KEY>50</RESOURCE_ID_KEY><PERSON_KEY>8</PERSON_KEY></RESOURCE_ID><RESOURCE_ID><RESOURCE_ID_KEY>51</RESOURCE_ID_KEY><PERSON_KEY>9</PERSON_KEY></RESOURCE_ID>");
            Store("APPLICATIONUSER", "<APPLICATION_USER><PERSON_KEY>8</PERSON_KEY><USERID>drsmith</USERID></APPLICATION_USER><APPLICATION_USER><PERSON_KEY>9</PERSON_KEY><USERID>drjones</USERID></APPLICATION_USER>");
            // Each order table points at one lookup row: SPS code 10, organization 3, patient
            // class 4 and priority 2. The report's approver and third verifier are resource 50,
            // and its first and second verifiers are resource 51.
            ISearchInLookupTables search = Full("<PPS><PPS_CODE_KEY>10</PPS_CODE_KEY></PPS><ORDERS><ORDERING_ORGANIZATION_KEY>3</ORDERING_ORGANIZATION_KEY></ORDERS>"
                + "<VISIT><PATIENT_CLASS_KEY>4</PATIENT_CLASS_KEY></VISIT><MESSAGE><MESSAGE_PRIORITY_KEY>2</MESSAGE_PRIORITY_KEY></MESSAGE>"
                + "<REPORT><APPROVED_BY_RESOURCE_ID_KEY>50</APPROVED_BY_RESOURCE_ID_KEY><VERIFIED1_BY_RESOURCE_ID_KEY>51</VERIFIED1_BY_RESOURCE_ID_KEY>"
                + "<VERIFIED2_BY_RESOURCE_ID_KEY>51</VERIFIED2_BY_RESOURCE_ID_KEY><VERIFIED3_BY_RESOURCE_ID_KEY>50</VERIFIED3_BY_RESOURCE_ID_KEY></REPORT>").SearchInLookupTables;

            Assert.True(search.SpsCode("CT Head"));
            // ER, the second item of the list, matches the order's organization code.
            Assert.True(search.OrderingOrganization("OP,ER"));
            Assert.False(search.PatientClass("OUT"));
            Assert.True(search.MessagePriority("STAT"));
            // Resource 50 maps to person 8, whose user ID is matched here. Resource 51 maps to
            // person 9, so the first verifier does not match person 8's ID.
            Assert.True(search.ReportApprovedByUser("drsmith"));
            Assert.False(search.ReportSigned1ByUser("drsmith"));
            Assert.True(search.ReportSigned2ByUser("drjones"));
            Assert.True(search.ReportSigned3ByUser("drsmith"));
        }

        [Fact]
        public void SiteLookupMatchesQuotedCodes()
        {
            // The first site row has a code with an apostrophe, value Emergency and name E. The OP
            // row has no name.
            Store("SITEORDERTYPE", "<ROW><CODE>O'B</CODE><VALUE>Emergency</VALUE><NAME>E</NAME></ROW><ROW><CODE>OP</CODE><VALUE>Outpatient</VALUE></ROW>");
            Store("ORDERINGORGANIZATION", "<ORDERING_ORGANIZATION><ORDERING_ORGANIZATION_KEY>3</ORDERING_ORGANIZATION_KEY><CODE>O'B</CODE></ORDERING_ORGANIZATION>");
            var full = Full("");
            DataTable organizations = full.LookupTable("ORDERINGORGANIZATION");

            // Organization 3 has code O'B, so the apostrophe must survive matching against the
            // site row's CODE, whose VALUE is Emergency.
            Assert.True(full.SearchInLookupTables.IsKeysInSiteLookupTableValuesList("SITEORDERTYPE", organizations, "CODE", "Emergency"));
            // With NAME as the last argument, E is matched against the NAME column instead.
            Assert.True(full.SearchInLookupTables.IsKeysInSiteLookupTableValuesList("SITEORDERTYPE", organizations, "CODE", "E", "NAME"));
            // Outpatient belongs to the OP row, and no organization has code OP.
            Assert.False(full.SearchInLookupTables.IsKeysInSiteLookupTableValuesList("SITEORDERTYPE", organizations, "CODE", "Outpatient"));
            // An unknown site lookup gives false rather than an exception.
            Assert.False(full.SearchInLookupTables.IsKeysInSiteLookupTableValuesList("NOSUCHSITE", organizations, "CODE", "Emergency"));
        }
    }
}
