/*
 * Tests the order facts that the Full rules container exposes. Each test builds its order with
 * Full from inline XML rows, and where codes must be looked up it first writes code tables to the
 * test's datastore folder with Store. Full loads rows as unchanged, so a test can call Delete on
 * one row and check that the property under test skips rows in the Deleted state. Some tests first
 * set the shared GUIConfiguration singleton, which relies on the assembly running its tests one at
 * a time.
 */
using System;
using System.Data;
using Qualerex.RulesEngine.Client;
using Velneto.RISr2.r2Common.Utils;
using Xunit;

namespace Qualerex.RulesEngine.Tests
{
    public class OrderTests : RulesTestBase
    {
        /// <summary>
        /// Writes three lookup tables that map keys to codes: RP key 1 to CT, SPS keys 10 and 11 to
        /// CTH and MRK, and procedure key 100 to 70450. The procedure tests below resolve their
        /// keys through these tables.
        /// </summary>
        private void StoreCodes()
        {
            Store("RPCODES", "<RP_CODE><RP_CODE_KEY>1</RP_CODE_KEY><CODE>CT</CODE></RP_CODE>");
            Store("SPSCODES", "<SPS_CODE><SPS_CODE_KEY>10</SPS_CODE_KEY><CODE>CTH</CODE></SPS_CODE><SPS_CODE><SPS_CODE_KEY>11</SPS_CODE_KEY><CODE>MRK</CODE></SPS_CODE>");
            Store("PROCEDURECODES", "<PROCEDURE_CODE><PROCEDURE_CODE_KEY>100</PROCEDURE_CODE_KEY><CODE>70450</CODE></PROCEDURE_CODE>");
        }

        [Fact]
        public void OrderedProcedureItemsSkipDeletedRowsAndUnknownKeys()
        {
            StoreCodes();
            // Row one resolves every key. Row two has an RP key with no code, yet its SPS key 11
            // still yields MRK, so an unknown key drops only its own code. Row three is deleted
            // below and must add nothing.
            var full = Full("<ORDERED_PROCEDURE_ITEM><RP_CODE_KEY>1</RP_CODE_KEY><SPS_CODE_KEY>10</SPS_CODE_KEY><PROCEDURE_CODE_KEY>100</PROCEDURE_CODE_KEY></ORDERED_PROCEDURE_ITEM>"
                + "<ORDERED_PROCEDURE_ITEM><RP_CODE_KEY>99</RP_CODE_KEY><SPS_CODE_KEY>11</SPS_CODE_KEY></ORDERED_PROCEDURE_ITEM>"
                + "<ORDERED_PROCEDURE_ITEM><RP_CODE_KEY>1</RP_CODE_KEY><SPS_CODE_KEY>11</SPS_CODE_KEY></ORDERED_PROCEDURE_ITEM>");
            // Full has already accepted changes, so this marks the row Deleted but leaves it in
            // the table.
            full.DataContainer.orderDetail.ORDERED_PROCEDURE_ITEM[2].Delete();

            OrderedProcedureCodes items = full.OrderedProcedureItems;

            Assert.Equal(new[] { "CT" }, items.StudyGroupCodes);
            Assert.Equal(new[] { "CTH", "MRK" }, items.StudyCodes);
            Assert.Equal(new[] { "70450" }, items.ProcedureCodes);
        }

        [Fact]
        public void ScheduledProcedureItemsSkipARequestedProcedureWithNoKey()
        {
            StoreCodes();
            // The first requested procedure has no RP_CODE_KEY and must be skipped, not fail. The
            // second gives CT, the SPS gives MRK and the SPS item gives 70450.
            var full = Full("<REQUESTED_PROCEDURE /><REQUESTED_PROCEDURE><RP_CODE_KEY>1</RP_CODE_KEY></REQUESTED_PROCEDURE>"
                + "<SPS><SPS_CODE_KEY>11</SPS_CODE_KEY></SPS><SPS_ITEM><PROCEDURE_CODE_KEY>100</PROCEDURE_CODE_KEY></SPS_ITEM>");

            OrderedProcedureCodes items = full.ScheduledProcedureItems;

            Assert.Equal(new[] { "CT" }, items.StudyGroupCodes);
            Assert.Equal(new[] { "MRK" }, items.StudyCodes);
            Assert.Equal(new[] { "70450" }, items.ProcedureCodes);
        }

        [Fact]
        public void PerformedProcedureItemsUseTheSpsCodes()
        {
            StoreCodes();
            // PPS_CODE_KEY 10 is resolved against the SPS code table and gives CTH. The empty PPS
            // row adds no study code.
            var full = Full("<PPS><PPS_CODE_KEY>10</PPS_CODE_KEY></PPS><PPS /><PPS_ITEM><PROCEDURE_CODE_KEY>100</PROCEDURE_CODE_KEY></PPS_ITEM>");

            Assert.Equal(new[] { "CTH" }, full.PerformedProcedureItems.StudyCodes);
            Assert.Equal(new[] { "70450" }, full.PerformedProcedureItems.ProcedureCodes);
        }

        [Theory]
        [InlineData(0, 120)]
        [InlineData(1, 119)]
        public void AgeCountsOnlyCompletedMonths(int daysAfterToday, int months)
        {
            // The date is built from day 1 and then days are added, so the constructor never gets
            // a day the month lacks. With 0 days the birth date is today ten years ago, which
            // gives 120 months and 10 years. With 1 day the birthday is tomorrow, so only 119
            // months are complete and 119 / 12 gives 9 years.
            DateTime birth = new DateTime(DateTime.Today.Year - 10, DateTime.Today.Month, 1).AddDays(DateTime.Today.Day - 1 + daysAfterToday);
            var full = Full("<PERSON><BIRTH_DATE>" + birth.ToString("yyyy-MM-dd") + "</BIRTH_DATE></PERSON>");

            Assert.Equal(months, full.PatientAgeInMonths);
            Assert.Equal(months / 12, full.PatientAgeInYears);
        }

        [Fact]
        public void PatientFactsWithoutValues()
        {
            var full = (RuleSetFullDataSetContainer)Full("<PERSON /><PATIENT /><ORDERS><PREGNANT>y</PREGNANT></ORDERS>");

            // The PERSON and PATIENT rows exist but hold no values. The nullable facts give null,
            // while PATIENT_GENDER_KEY throws InvalidCastException on the empty value.
            Assert.Null(full.PatientAgeInYears);
            Assert.Null(full.PatientGenderKey);
            Assert.Throws<InvalidCastException>(() => full.PATIENT_GENDER_KEY);
            // Assert.Same requires PatientData to be the first PERSON row itself, not an equal
            // row.
            Assert.Same(full.DataContainer.patientDetail.PERSON[0], full.PatientData);
            // The pregnancy flag reads the text y as true, and the missing pacemaker value reads
            // as false.
            Assert.True(full.PatientIsPregnant);
            Assert.False(full.PatientHasPacemaker);
        }

        [Fact]
        public void PatientHistoryHoldsOnlyThisPatientsOrders()
        {
            // There are two worklist rows, for persons 5 and 6. Only the row matching the
            // patient's PATIENT_PERSON_KEY of 5 should come back.
            Store("PATIENTHISTORY", "<SITE_WORKLIST><PERSON_KEY>5</PERSON_KEY><DESCRIPTION>CT Chest</DESCRIPTION></SITE_WORKLIST><SITE_WORKLIST><PERSON_KEY>6</PERSON_KEY></SITE_WORKLIST>");
            var full = Full("<PATIENT><PATIENT_PERSON_KEY>5</PATIENT_PERSON_KEY></PATIENT>");

            DataTable history = full.PatientHistory;

            Assert.Equal(1, history.Rows.Count);
            Assert.Equal("CT Chest", history.Rows[0]["DESCRIPTION"]);
        }

        [Fact]
        public void JustificationRequiredFillsOnlyAnEmptyStatus()
        {
            // Sets the shared configured status key; the next test changes it too, so each test
            // sets its own value.
            GUIConfiguration.getInstance().OrderJustificationRequiredStatusKey = 7;
            var empty = Full("<ORDERS />");
            var justified = Full("<ORDERS><JUSTIFICATION_STATUS_KEY>3</JUSTIFICATION_STATUS_KEY></ORDERS>");

            // With no status yet, JustificationRequired reads false. Setting it to true writes the
            // configured 7 into the empty status. It leaves the existing 3 alone, and that order
            // then still reads false.
            Assert.False(empty.JustificationRequired);
            empty.JustificationRequired = true;
            justified.JustificationRequired = true;

            Assert.Equal(7m, empty.JustificationStatusKey);
            Assert.True(empty.JustificationRequired);
            Assert.Equal(3m, justified.JustificationStatusKey);
            Assert.False(justified.JustificationRequired);
            // Once the setter has run, the status column is expected to be read-only.
            Assert.True(empty.DataContainer.orderDetail.ORDERS.JUSTIFICATION_STATUS_KEYColumn.ReadOnly);
        }

        [Fact]
        public void JustificationStatusKeyClearsThroughTheReadOnlyColumn()
        {
            // No key is configured here. Clearing the status must still work even though the
            // column is read-only afterwards, and with both values null JustificationRequired is
            // expected to read true.
            GUIConfiguration.getInstance().OrderJustificationRequiredStatusKey = null;
            var full = Full("<ORDERS><JUSTIFICATION_STATUS_KEY>3</JUSTIFICATION_STATUS_KEY></ORDERS>");

            full.JustificationStatusKey = null;

            Assert.Null(full.JustificationStatusKey);
            Assert.True(full.JustificationRequired);
            Assert.True(full.DataContainer.orderDetail.ORDERS.JUSTIFICATION_STATUS_KEYColumn.ReadOnly);
        }

        /// <summary>
        /// The end time counts as inside, to the minute: 17:00 is in and 17:01 is out. When the
        /// start comes after the end, the window wraps past midnight, so 05:59 is inside 22:00 to
        /// 06:00 and noon is not. A start that cannot be parsed gives false.
        /// </summary>
        [Theory]
        [InlineData("2026-03-01 17:00", "08:00", "17:00", true)]
        [InlineData("2026-03-01 17:01", "08:00", "17:00", false)]
        [InlineData("2026-03-01 05:59", "22:00", "06:00", true)]
        [InlineData("2026-03-01 12:00", "22:00", "06:00", false)]
        [InlineData("2026-03-01 12:00", "soon", "17:00", false)]
        public void CheckOfficeHours(string checkedDate, string start, string end, bool expected)
        {
            Assert.Equal(expected, Full("").CheckOfficeHours(checkedDate, start, end));
        }

        [Fact]
        public void SettingsChecks()
        {
            var full = Full("<REPORT><APPROVED_DATE>2026-03-01T10:00:00</APPROVED_DATE></REPORT><LINKED_REPORT />");

            // Bounds equal to the approval time count as inside the range. An end of 2026-03-01
            // with no time is expected to fall before the 10:00 approval, so that range fails.
            Assert.True(full.ReportApprovedDateRange("2026-03-01 10:00", "2026-03-01 10:00"));
            Assert.False(full.ReportApprovedDateRange("2026-02-01", "2026-03-01"));
            // Only the two extreme percentages are checked: 0 must not select the order and 100
            // must.
            Assert.False(full.IsSelectedBasedOnPercent(0));
            Assert.True(full.IsSelectedBasedOnPercent(100));
            // A LINKED_REPORT row, even an empty one, makes the order a linked study; an order
            // without one is not.
            Assert.True(full.IsLinkedStudy());
            Assert.False(Full("").IsLinkedStudy());
        }

        [Fact]
        public void StudyChecks()
        {
            var empty = Full("");
            // Unassociated has a reviewed study and an imported study that share SPS_ID A.
            // Duplicate has two imported studies with SPS_ID B.
            var unassociated = Full("<REVIEWED_STUDY><SPS_ID>A</SPS_ID></REVIEWED_STUDY><IMPORTED_STUDY><SPS_ID>A</SPS_ID></IMPORTED_STUDY>");
            var duplicate = Full("<IMPORTED_STUDY><SPS_ID>B</SPS_ID></IMPORTED_STUDY><IMPORTED_STUDY><SPS_ID>B</SPS_ID></IMPORTED_STUDY>");

            // With no studies, the minimum check fails while the association and one-procedure
            // checks pass.
            Assert.False(empty.ImportStudy.CheckForMinImportedOrCurrentStudies());
            Assert.True(empty.ImportStudy.CheckForAssociation());
            Assert.True(empty.ImportStudy.IsOneProcedurePerStudy());
            Assert.True(unassociated.ImportStudy.CheckForMinImportedOrCurrentStudies());
            Assert.False(unassociated.ImportStudy.CheckForAssociation());
            Assert.True(unassociated.ImportStudy.IsOneProcedurePerStudy());
            Assert.False(duplicate.ImportStudy.IsOneProcedurePerStudy());

            // Deleting the conflicting row must make each check pass again, which shows that both
            // checks skip Deleted rows.
            unassociated.DataContainer.orderDetail.REVIEWED_STUDY[0].Delete();
            Assert.True(unassociated.ImportStudy.CheckForAssociation());
            duplicate.DataContainer.orderDetail.IMPORTED_STUDY[0].Delete();
            Assert.True(duplicate.ImportStudy.IsOneProcedurePerStudy());
        }

        [Fact]
        public void ResourceSpsDescriptionsListTheStudiesOfTheRoles()
        {
            // The role's study list holds SPS code keys 10 and 11. The descriptions of SPS rows
            // with those keys are joined with a comma and a space. A key outside the list gives an
            // empty string, and a deleted SPS row is left out.
            Store("ROLEXSTUDY", "<ROLE_X_STUDY><STUDY>10</STUDY></ROLE_X_STUDY><ROLE_X_STUDY><STUDY>11</STUDY></ROLE_X_STUDY>");
            string sps = "<SPS><SPS_CODE_KEY>10</SPS_CODE_KEY><DESCRIPTION>CT Head</DESCRIPTION></SPS><SPS><SPS_CODE_KEY>11</SPS_CODE_KEY><DESCRIPTION>MR Knee</DESCRIPTION></SPS>";

            Assert.Equal("CT Head, MR Knee", Full(sps).SchedulingUtils.GetResourceSpsDescriptions());
            Assert.Equal("", Full("<SPS><SPS_CODE_KEY>12</SPS_CODE_KEY></SPS>").SchedulingUtils.GetResourceSpsDescriptions());
            var deleted = Full(sps);
            deleted.DataContainer.spsDetail.SPS[0].Delete();
            Assert.Equal("MR Knee", deleted.SchedulingUtils.GetResourceSpsDescriptions());
        }

        [Fact]
        public void PersonnelNeedsBothKeysOnLiveReferences()
        {
            // The second reference has a resource but no PERSON_REFERENCE_TYPE_KEY, so validation
            // fails until that row is deleted.
            var full = Full("<PPS_PERSON_REFERENCE><RESOURCE_ID_KEY>5</RESOURCE_ID_KEY><PERSON_REFERENCE_TYPE_KEY>1</PERSON_REFERENCE_TYPE_KEY></PPS_PERSON_REFERENCE>"
                + "<PPS_PERSON_REFERENCE><RESOURCE_ID_KEY>6</RESOURCE_ID_KEY></PPS_PERSON_REFERENCE>");

            Assert.False(full.JalneriaPersonnel.IsPersonnelDataValid());
            full.DataContainer.ppsDetail.PPS_PERSON_REFERENCE[1].Delete();
            Assert.True(full.JalneriaPersonnel.IsPersonnelDataValid());
        }
    }
}
