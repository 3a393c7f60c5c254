/*
 * Gives each test its own file-backed datastore, and builds the Full rules container over XML
 * order rows. It also has helpers that answer a dialog and capture standard error. The datastore
 * folder is a process-wide singleton setting, which is why the assembly attribute below turns off
 * parallel test runs. xUnit creates a new instance for each test, so the constructor and Dispose
 * wrap each test.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Qualerex.RulesEngine.Client;
using Velneto.RISr2.Datastore;
using Velneto.RISr2.Datastore.WebReference;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Qualerex.RulesEngine.Tests
{
    /// <summary>
    /// Each test gets its own datastore folder, and its containers as the registry creates them.
    /// </summary>
    public abstract class RulesTestBase : IDisposable
    {
        /// <summary>
        /// A new GUID gives each instance a folder name of its own under the temp path.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        protected RulesTestBase()
        {
            Directory.CreateDirectory(_folder);
            // Every later load and save through the datastore singleton goes to this folder.
            RISDataStore.getInstance().Folder = _folder;
        }

        public void Dispose()
        {
            // The recursive delete also removes the files written by Store and by the tests.
            Directory.Delete(_folder, true);
        }

        protected void Store(string setName, string rows)
        {
            // Store("A", "<R/>") writes <A><R/></A> to A.xml, with the root element named after
            // the set.
            File.WriteAllText(Path.Combine(_folder, setName + ".xml"), "<" + setName + ">" + rows + "</" + setName + ">");
        }

        protected static T Create<T>(string containerName)
        {
            // Finds the registered type by name and creates it with its parameterless constructor.
            // The cast throws InvalidCastException if that type does not implement T.
            return (T)Activator.CreateInstance(_RuleSetMain.RuleSetRepositoryDefinitions[containerName]);
        }

        /// <summary>
        /// The Full container over an order read from rows of any order table, as loaded rows.
        /// </summary>
        protected static IRuleSetFullDataSetContainer Full(string orderRows)
        {
            var order = new DataSetContainer();
            foreach (DataSet set in new DataSet[] { order.orderDetail, order.spsDetail, order.ppsDetail, order.patientDetail, order.visitDetail, order.messageDetail, order.reportDetail })
            {
                // IgnoreSchema keeps each dataset's own schema and drops elements it has no table
                // for. One XML string can therefore feed all seven datasets, and each takes only
                // its own tables.
                set.ReadXml(new StringReader("<Order>" + orderRows + "</Order>"), XmlReadMode.IgnoreSchema);
                // Marks the rows Unchanged, so a later Delete keeps them in the table as Deleted
                // instead of removing them.
                set.AcceptChanges();
            }
            var container = Create<IRuleSetFullDataSetContainer>("FullDataSetContainer");
            container.DataContainer = order;
            return container;
        }

        /// <summary>
        /// Answers the next dialog: a timer finds the open form, hands it to check, and clicks the
        /// button with that text.
        /// </summary>
        protected static void Answer(string button, Action<Form> check = null)
        {
            // A Windows Forms timer ticks on the UI thread, so it fires while the dialog's modal
            // loop pumps messages.
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    // Only the form's direct controls are searched. Ampersands are removed so that
                    // a mnemonic such as &Yes matches Yes.
                    Button target = form.Controls.OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == button);
                    if (target != null)
                    {
                        // Stopping the timer first means the dialog is answered only once, even if
                        // the check or the click takes longer than one tick.
                        timer.Stop();
                        check?.Invoke(form);
                        target.PerformClick();
                        return;
                    }
                }
            };
            timer.Start();
        }

        protected static string StandardError(Action action)
        {
            TextWriter original = Console.Error;
            var error = new StringWriter();
            Console.SetError(error);
            try
            {
                action();
            }
            finally
            {
                // This runs in finally so that a throwing action does not leave Console.Error
                // redirected. The exception then propagates and nothing is returned.
                Console.SetError(original);
            }
            return error.ToString();
        }
    }
}
