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
            Store("MODALITY", "<MODALITY><MODALITY_KEY>7</MODALITY_KEY><MODALITY_TYPE_KEY>1</MODALITY_TYPE_KEY></MODALITY>");
            Store("MODALITYTYPE", "<MODALITY_TYPE><MODALITY_TYPE_KEY>1</MODALITY_TYPE_KEY><CODE>CT</CODE></MODALITY_TYPE>");
            var full = Create<IRuleSetRepositoryDefinition<DataSetContainer>>("FullDataSetContainer");
            var limited = Create<IRuleSetRepositoryDefinition<RISContext>>("LimitedContextContainer");

            full.DataContainer = Full("<PPS><MODALITY_KEY>7</MODALITY_KEY></PPS>").DataContainer;
            full.CustomContainer = new Dictionary<string, object>();
            limited.DataContainer = new RISContext();

            Assert.True(full.SearchInLookupTables.ModalityType("MR, CT"));
            Assert.False(full.SearchInLookupTables.ModalityType("MR"));
            Assert.False(full.AbortAction);
        }
    }
}
