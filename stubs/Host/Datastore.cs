// Stand-in for the host's data server and its client cache: each lookup set is an XML file named
// after its DataSetName, in the folder that the DatastoreFolder setting names.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Velneto.RISr2.Datastore.WebReference;

namespace Velneto.RISr2.Datastore.WebReference
{
    public class ServiceWse
    {
        public ServiceWse()
        {
            Folder = HostSettings.Text("DatastoreFolder", "datastore");
        }

        public string Folder { get; set; }

        protected string PathOf(string dataSetName)
        {
            return Path.Combine(Folder, dataSetName + ".xml");
        }

        /// <summary>
        /// Fills the set from its stored file, if there is one; a set with no tables takes the
        /// file's tables as they are inferred.
        /// </summary>
        protected void Read(DataSet set)
        {
            string path = PathOf(set.DataSetName);
            if (File.Exists(path))
            {
                set.ReadXml(path, set.Tables.Count > 0 ? XmlReadMode.IgnoreSchema : XmlReadMode.InferSchema);
            }
        }

        protected void Write(DataSet set)
        {
            Directory.CreateDirectory(Folder);
            set.WriteXml(PathOf(set.DataSetName));
        }

        public PatientHistory getPatientHistory(decimal personKey)
        {
            var stored = new PatientHistory();
            Read(stored);
            var history = new PatientHistory();
            foreach (DataRow row in stored.SITE_WORKLIST)
            {
                if (personKey.Equals(row["PERSON_KEY"]))
                {
                    history.SITE_WORKLIST.ImportRow(row);
                }
            }
            return history;
        }
    }
}

namespace Velneto.RISr2.Datastore
{
    public class RISDataStore : ServiceWse
    {
        private static readonly RISDataStore _instance = new RISDataStore();
        private readonly Dictionary<string, DataSet> _lookupTables = new Dictionary<string, DataSet>();

        public static RISDataStore getInstance()
        {
            return _instance;
        }

        /// <summary>
        /// The cached set of that name, as its typed class where there is one; a name with no data
        /// gives an empty set.
        /// </summary>
        public DataSet getLookupTable(string lookupName)
        {
            DataSet lookup;
            if (!_lookupTables.TryGetValue(PathOf(lookupName), out lookup))
            {
                Type type = typeof(TypedSet).Assembly.GetTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(TypedSet)) && t.Name.ToUpperInvariant() == lookupName);
                lookup = type == null ? new DataSet(lookupName) : (DataSet)Activator.CreateInstance(type);
                Read(lookup);
                _lookupTables[PathOf(lookupName)] = lookup;
            }
            return lookup;
        }

        public void loadLookupTable(DataSet lookup)
        {
            Read(lookup);
        }

        public void updateLookupTable(DataSet lookup)
        {
            Write(lookup);
            _lookupTables.Remove(PathOf(lookup.DataSetName));
        }
    }
}
