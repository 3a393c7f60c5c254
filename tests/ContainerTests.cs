/*
 * xUnit tests of the two rule containers that the registry creates by name: the full one over a
 * DataSetContainer, and the limited one over a RISContext. Each test uses helpers inherited from
 * RulesTestBase. Store sets up lookup rows, Full builds a container from order XML, and Answer
 * sets the reply for the next notification or print call, which it always precedes. The tests then
 * check search results, the AbortAction flag, write-through to the context, host singletons and
 * value conversions.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Qualerex.RulesEngine.Client;
using Velneto.RISr2.Datastore.WebReference;
using Velneto.RISr2.Lib.LogWriter;
using Velneto.RISr2.r2Common.ControlIntercept;
using Velneto.RISr2.r2Common.Login;
using Velneto.RISr2.r2Common.Utils;
using Velneto.RISr2.UI.Main_Components.DataWindowViewers;
using Xunit;

namespace Qualerex.RulesEngine.Tests
{
    public class ContainerTests : RulesTestBase
    {
        [Fact]
        public void RegistryCreatesBothContainersAndTheFullOneRunsOnStoredData()
        {
            // Modality 7 has type 1, and type 1 has code CT. The PPS row below points at modality
            // 7, so the search runs from PPS through MODALITY to MODALITY_TYPE.
            Store("MODALITY", "<MODALITY><MODALITY_KEY>7</MODALITY_KEY><MODALITY_TYPE_KEY>1</MODALITY_TYPE_KEY></MODALITY>");
            Store("MODALITYTYPE", "<MODALITY_TYPE><MODALITY_TYPE_KEY>1</MODALITY_TYPE_KEY><CODE>CT</CODE></MODALITY_TYPE>");
            var full = Create<IRuleSetRepositoryDefinition<DataSetContainer>>("FullDataSetContainer");
            var limited = Create<IRuleSetRepositoryDefinition<RISContext>>("LimitedContextContainer");

            // Only the DataContainer of a Full container is taken, so the registry-made container
            // runs on those order rows.
            full.DataContainer = Full("<PPS><MODALITY_KEY>7</MODALITY_KEY></PPS>").DataContainer;
            full.CustomContainer = new Dictionary<string, object>();
            limited.DataContainer = new RISContext();

            // Key 7 leads to type 1 and code CT. CT is in "MR, CT" despite the space after the
            // comma, but not in "MR".
            Assert.True(full.SearchInLookupTables.ModalityType("MR, CT"));
            Assert.False(full.SearchInLookupTables.ModalityType("MR"));
            Assert.False(full.AbortAction);
        }

        [Fact]
        public void LimitedContainerWritesThroughToItsContext()
        {
            Store("ORGANIZATIONSTRUCTURE", "<ORG_STRUCTURE><ORG_STRUCTURE_KEY>30</ORG_STRUCTURE_KEY><PARENT_ORG_STRUCTURE_KEY>20</PARENT_ORG_STRUCTURE_KEY></ORG_STRUCTURE>");
            var limited = Create<IRuleSetLimitedContextContainer>("LimitedContextContainer");
            // The context starts at order 12 and patient P-1, so the later asserts pass only if
            // the container changed this very object.
            var context = new RISContext { OrderID = 12, PatientID = "P-1" };
            limited.DataContainer = context;

            limited.OrderID = 15;
            limited.PatientID = "P-2";

            // The context itself now shows 15 and P-2, so the container's setters write through to
            // it instead of keeping copies.
            Assert.Equal(15m, context.OrderID);
            Assert.Equal("P-2", context.PatientID);
            // Org 30 has parent 20, and 20 has no row of its own, so the chain stops there and
            // reads "30,20", son first.
            Assert.Equal("30,20", ((RuleSetLimitedContextContainer)limited).GetOrgHeirarchyFromSon(30));
        }

        [Fact]
        public void HardStopAbortsAndPlainNotificationDoesNot()
        {
            var full = Full("");
            Answer("OK");
            // The extra argument fills the {0} placeholder. A plain notification leaves
            // AbortAction false after OK.
            full.Notification("Order {0} checked", 12);
            Assert.False(full.AbortAction);

            Answer("OK");
            // A hard stop sets AbortAction even though the dialog was closed with OK.
            full.HardStopNotification("Pregnant patient");
            Assert.True(full.AbortAction);
        }

        [Fact]
        public void SoftStopAbortsOnNoAndLogsTheDialogOnYes()
        {
            var no = Full("");
            Answer("No");
            no.SoftStopNotification("Continue?");
            Assert.True(no.AbortAction);

            var yes = Full("");
            Answer("Yes");
            // StandardError runs the call and returns what went to standard error, where the Yes
            // path is expected to log the dialog line.
            string log = StandardError(() => yes.SoftStopNotification("Continue?"));
            Assert.False(yes.AbortAction);
            Assert.Contains("Dialog - RulesEngine SoftStopNotification", log);
        }

        [Fact]
        public void LimitedContainerStopsAbort()
        {
            // No DataContainer is set, yet the soft and hard stops are expected to set the flag as
            // on the full container.
            var limited = Create<IRuleSetLimitedContextContainer>("LimitedContextContainer");
            Answer("Yes");
            limited.SoftStopNotification("Continue?");
            Assert.False(limited.AbortAction);

            Answer("OK");
            limited.HardStopNotification("Stop");
            Assert.True(limited.AbortAction);
        }

        [Fact]
        public void PrintLabelAndFormOpensTheDialogWithTheDefaults()
        {
            var full = Full("");
            var shown = new List<string>();
            // Answer gets this reader with the Close reply, so each shown dialog adds its
            // label-or-form, copies and printer texts to the list.
            Action<Form> read = form => shown.Add(form.Controls["labelsOrForm"].Text + "|" + form.Controls["copies"].Text + "|" + form.Controls["printer"].Text);

            Answer("Close", read);
            full.PrintLabelAndForm("Consent", 2, "Printer7");
            Answer("Close", read);
            full.PrintLabelAndForm();

            // With no arguments, the dialog is expected to show an empty name, one copy and no
            // printer.
            Assert.Equal(new[] { "Consent|2|Printer7", "|1|" }, shown);
        }

        [Fact]
        public void PermissionTranslationAndConfigurationComeFromTheHost()
        {
            var full = Full("");
            AuthorizationManager.FullPermissionItems = new HashSet<string> { "Orders.Edit" };
            GUIIntercept.Translations["Hello"] = "Shalom";

            Assert.True(full.UserHasPermission("Orders.Edit"));
            Assert.False(full.UserHasPermission("Orders.Delete"));
            Assert.Equal("Shalom", full.ApplyTranslation("Hello"));
            Assert.Equal("Bye", full.ApplyTranslation("Bye"));
            // Same rather than Equal: the container hands out the host's singleton itself.
            Assert.Same(GUIConfiguration.getInstance(), full.Configuration);
        }

        [Fact]
        public void UserContextGivesSectionAndUserGroup()
        {
            // SectionCode is expected to give the user context's current organization, and
            // UserGroupCode its role group key.
            UserContext.getInstance().CurrentOrganization = 4;
            UserContext.getInstance().RoleGroupKey = 9;
            var full = Full("");

            Assert.Equal(4m, full.SectionCode);
            Assert.Equal(9m, full.UserGroupCode);
        }

        [Fact]
        public void ValuesConvertOnBothContainers()
        {
            var full = Create<IRuleSetRepositoryDefinition<DataSetContainer>>("FullDataSetContainer");
            var limited = Create<IRuleSetRepositoryDefinition<RISContext>>("LimitedContextContainer");

            // Strings are parsed to numbers and dates, DBNull.Value and null give null on either
            // container, and decimal 3 becomes "3".
            Assert.Equal(12.5m, full.GetValueAsNumber("12.5"));
            Assert.Null(full.GetValueAsNumber(DBNull.Value));
            Assert.Equal("3", full.GetValueAsString(3m));
            Assert.Equal(new DateTime(2026, 1, 2), full.GetValueAsDateTime("2026-01-02"));
            Assert.Null(limited.GetValueAsString(null));
            Assert.Equal(7m, limited.GetValueAsNumber(7));
            Assert.Null(limited.GetValueAsDateTime(DBNull.Value));
        }
    }
}
