/*
 * Tests that RuleSetSerializer saves rule sets to the test's datastore folder and loads them back
 * by name. Each test starts from the empty folder that RulesTestBase creates.
 */
using System.Workflow.Activities.Rules;
using Qualerex.RulesEngine.Client;
using RulesEngineCommon;
using Velneto.RISr2.Datastore;
using Velneto.RISr2.Datastore.WebReference;
using Velneto.RISr2.Lib.LogWriter;
using Xunit;

namespace Qualerex.RulesEngine.Tests
{
    public class StorageTests : RulesTestBase
    {
        private readonly IRuleSetSerializer _serializer = new RuleSetSerializer();

        [Fact]
        public void SavingANameTwiceKeepsOneRowWithTheNewText()
        {
            // The apostrophe in the name must survive saving and loading. The second save under
            // the same name should replace the description but keep a single row, whose
            // RULESET_TYPE is still OrderEntry from the first save.
            _serializer.SaveRuleSet(new RuleSet("O'Brien") { Description = "first" }, "O'Brien", "OrderEntry");
            _serializer.SaveRuleSet(new RuleSet("O'Brien") { Description = "second" }, "O'Brien", "Other");

            RuleSet loaded = _serializer.LoadRuleSet("O'Brien");
            var stored = new RuleSetEventContainers();
            // Reads the stored rule set table straight from the datastore so that its rows can be
            // counted.
            RISDataStore.getInstance().loadLookupTable(stored);

            Assert.Equal("O'Brien", loaded.Name);
            Assert.Equal("second", loaded.Description);
            Assert.Equal(1, stored.RULESET_DATA.Count);
            Assert.Equal("OrderEntry", stored.RULESET_DATA[0]["RULESET_TYPE"]);
        }

        [Fact]
        public void LoadingAnUnknownNameThrows()
        {
            _serializer.SaveRuleSet(new RuleSet("Age"), "Age", "OrderEntry");

            var error = Assert.Throws<RuleSetException>(() => _serializer.LoadRuleSet("Missing"));
            Assert.Equal("Can not find RuleSet 'Missing'", error.Message);
        }

        [Fact]
        public void SavingLogsTheRuleSetText()
        {
            // LogManager's level is static, so finally resets it to Off to keep the Debug level
            // out of other tests.
            LogManager.Level = "Debug";
            try
            {
                // StandardError captures the log output. It should hold the rule set's name and
                // its serialized Description attribute.
                string log = StandardError(() => _serializer.SaveRuleSet(new RuleSet("Age") { Description = "checks age" }, "Age", "OrderEntry"));

                Assert.Contains("RIS.RulesEngine.RuleSets: Age", log);
                Assert.Contains("Description=\"checks age\"", log);
            }
            finally
            {
                LogManager.Level = "Off";
            }
        }
    }
}
