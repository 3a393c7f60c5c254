// Part of the host stand-in (the host's datastore classes): the lookup sets that the rules read,
// each served by RISDataStore under its DataSetName.
using System.Data;

namespace Velneto.RISr2.Datastore.WebReference
{
    public class RPCodes : TypedSet
    {
        public RPCodes() : base(new RP_CODEDataTable())
        {
        }

        public RP_CODEDataTable RP_CODE
        {
            get { return (RP_CODEDataTable)Tables["RP_CODE"]; }
        }

        public class RP_CODEDataTable : TypedTable<CodeRow>
        {
            public RP_CODEDataTable() : base("RP_CODE", "RP_CODE_KEY", "CODE")
            {
                KeyedOnFirstColumn();
            }

            public CodeRow FindByRP_CODE_KEY(decimal key)
            {
                return Find(key);
            }
        }
    }

    public class SPSCodes : TypedSet
    {
        public SPSCodes() : base(new SPS_CODEDataTable())
        {
        }

        public SPS_CODEDataTable SPS_CODE
        {
            get { return (SPS_CODEDataTable)Tables["SPS_CODE"]; }
        }

        public class SPS_CODEDataTable : TypedTable<CodeRow>
        {
            public SPS_CODEDataTable() : base("SPS_CODE", "SPS_CODE_KEY", "CODE", "DESCRIPTION")
            {
                KeyedOnFirstColumn();
            }

            public CodeRow FindBySPS_CODE_KEY(decimal key)
            {
                return Find(key);
            }
        }
    }

    public class ProcedureCodes : TypedSet
    {
        public ProcedureCodes() : base(new PROCEDURE_CODEDataTable())
        {
        }

        public PROCEDURE_CODEDataTable PROCEDURE_CODE
        {
            get { return (PROCEDURE_CODEDataTable)Tables["PROCEDURE_CODE"]; }
        }

        public class PROCEDURE_CODEDataTable : TypedTable<CodeRow>
        {
            public PROCEDURE_CODEDataTable() : base("PROCEDURE_CODE", "PROCEDURE_CODE_KEY", "CODE")
            {
                KeyedOnFirstColumn();
            }

            public CodeRow FindByPROCEDURE_CODE_KEY(decimal key)
            {
                return Find(key);
            }
        }
    }

    /// <summary>
    /// The studies (SPS code keys) that the resources may perform.
    /// </summary>
    public class RoleXStudy : TypedSet
    {
        public RoleXStudy() : base(new ROLE_X_STUDYDataTable())
        {
        }

        public ROLE_X_STUDYDataTable ROLE_X_STUDY
        {
            get { return (ROLE_X_STUDYDataTable)Tables["ROLE_X_STUDY"]; }
        }

        public class ROLE_X_STUDYDataTable : TypedTable<DataRow>
        {
            public ROLE_X_STUDYDataTable() : base("ROLE_X_STUDY", "STUDY")
            {
                STUDYColumn.DataType = typeof(decimal);
            }

            public DataColumn STUDYColumn
            {
                get { return Columns["STUDY"]; }
            }
        }
    }

    public class Modality : TypedSet
    {
        public Modality() : base(new TypedTable<MODALITYRow>("MODALITY", "MODALITY_KEY", "ORG_STRUCTURE_KEY", "MODALITY_TYPE_KEY").KeyedOnFirstColumn())
        {
        }

        public TypedTable<MODALITYRow> MODALITY
        {
            get { return (TypedTable<MODALITYRow>)Tables["MODALITY"]; }
        }

        public class MODALITYRow : DataRow
        {
            internal MODALITYRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal ORG_STRUCTURE_KEY
            {
                get { return (decimal)this["ORG_STRUCTURE_KEY"]; }
            }
        }
    }

    public class OrganizationStructure : TypedSet
    {
        public OrganizationStructure() : base(new TypedTable<ORG_STRUCTURERow>("ORG_STRUCTURE", "ORG_STRUCTURE_KEY", "PARENT_ORG_STRUCTURE_KEY", "CODE").KeyedOnFirstColumn())
        {
        }

        public TypedTable<ORG_STRUCTURERow> ORG_STRUCTURE
        {
            get { return (TypedTable<ORG_STRUCTURERow>)Tables["ORG_STRUCTURE"]; }
        }

        public class ORG_STRUCTURERow : DataRow
        {
            internal ORG_STRUCTURERow(DataRowBuilder builder) : base(builder)
            {
            }

            public string CODE
            {
                get { return (string)this["CODE"]; }
            }
        }
    }

    public class PersonResource : TypedSet
    {
        public PersonResource() : base(new RESOURCE_IDDataTable())
        {
        }

        public RESOURCE_IDDataTable RESOURCE_ID
        {
            get { return (RESOURCE_IDDataTable)Tables["RESOURCE_ID"]; }
        }

        public class RESOURCE_IDDataTable : TypedTable<RESOURCE_IDRow>
        {
            public RESOURCE_IDDataTable() : base("RESOURCE_ID", "RESOURCE_ID_KEY", "PERSON_KEY")
            {
                KeyedOnFirstColumn();
            }

            public RESOURCE_IDRow FindByRESOURCE_ID_KEY(decimal key)
            {
                return Find(key);
            }
        }

        public class RESOURCE_IDRow : DataRow
        {
            internal RESOURCE_IDRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal PERSON_KEY
            {
                get { return (decimal)this["PERSON_KEY"]; }
            }
        }
    }

    public class UserGroup : TypedSet
    {
        public UserGroup()
            : base(new TypedTable<USER_X_USER_GROUPRow>("USER_X_USER_GROUP", "PERSON_KEY", "USER_GROUP_KEY"),
                   new TypedTable<USER_GROUPRow>("USER_GROUP", "USER_GROUP_KEY", "NAME").KeyedOnFirstColumn())
        {
        }

        public TypedTable<USER_X_USER_GROUPRow> USER_X_USER_GROUP
        {
            get { return (TypedTable<USER_X_USER_GROUPRow>)Tables["USER_X_USER_GROUP"]; }
        }

        public TypedTable<USER_GROUPRow> USER_GROUP
        {
            get { return (TypedTable<USER_GROUPRow>)Tables["USER_GROUP"]; }
        }

        public class USER_X_USER_GROUPRow : DataRow
        {
            internal USER_X_USER_GROUPRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal PERSON_KEY
            {
                get { return (decimal)this["PERSON_KEY"]; }
            }

            public decimal USER_GROUP_KEY
            {
                get { return (decimal)this["USER_GROUP_KEY"]; }
            }
        }

        public class USER_GROUPRow : DataRow
        {
            internal USER_GROUPRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal USER_GROUP_KEY
            {
                get { return (decimal)this["USER_GROUP_KEY"]; }
            }

            public string NAME
            {
                get { return (string)this["NAME"]; }
            }
        }
    }

    /// <summary>
    /// The stored rule sets, one RULESET_DATA row per rule set.
    /// </summary>
    public class RuleSetEventContainers : TypedSet
    {
        public RuleSetEventContainers() : base(new RULESET_DATADataTable())
        {
        }

        public RULESET_DATADataTable RULESET_DATA
        {
            get { return (RULESET_DATADataTable)Tables["RULESET_DATA"]; }
        }

        public class RULESET_DATADataTable : TypedTable<RULESET_DATARow>
        {
            public RULESET_DATADataTable() : base("RULESET_DATA", "RULESET_NAME", "RULESET_TYPE", "RULESET_TEXT", "ACTIVE", "SYSTEM")
            {
            }

            public RULESET_DATARow NewRULESET_DATARow()
            {
                return (RULESET_DATARow)NewRow();
            }

            public void AddRULESET_DATARow(RULESET_DATARow row)
            {
                Rows.Add(row);
            }
        }

        public class RULESET_DATARow : DataRow
        {
            internal RULESET_DATARow(DataRowBuilder builder) : base(builder)
            {
            }

            public string RULESET_NAME
            {
                set { this["RULESET_NAME"] = value; }
            }

            public string RULESET_TYPE
            {
                set { this["RULESET_TYPE"] = value; }
            }

            public string RULESET_TEXT
            {
                get { return (string)this["RULESET_TEXT"]; }
                set { this["RULESET_TEXT"] = value; }
            }

            public string ACTIVE
            {
                set { this["ACTIVE"] = value; }
            }

            public string SYSTEM
            {
                set { this["SYSTEM"] = value; }
            }

            public bool IsRULESET_TEXTNull()
            {
                return IsNull("RULESET_TEXT");
            }
        }
    }

    /// <summary>
    /// The patients' orders, as the data server keeps them for the patient history.
    /// </summary>
    public class PatientHistory : TypedSet
    {
        public PatientHistory() : base(new TypedTable<DataRow>("SITE_WORKLIST", "PERSON_KEY", "DESCRIPTION"))
        {
        }

        public TypedTable<DataRow> SITE_WORKLIST
        {
            get { return (TypedTable<DataRow>)Tables["SITE_WORKLIST"]; }
        }
    }

    // Sets that the rules name by string only.

    public class ModalityType : TypedSet
    {
        public ModalityType() : base(new TypedTable<DataRow>("MODALITY_TYPE", "MODALITY_TYPE_KEY", "CODE").KeyedOnFirstColumn())
        {
        }
    }

    public class OrderingOrganization : TypedSet
    {
        public OrderingOrganization() : base(new TypedTable<DataRow>("ORDERING_ORGANIZATION", "ORDERING_ORGANIZATION_KEY", "CODE").KeyedOnFirstColumn())
        {
        }
    }

    public class PatientClass : TypedSet
    {
        public PatientClass() : base(new TypedTable<DataRow>("PATIENT_CLASS", "PATIENT_CLASS_KEY", "CODE").KeyedOnFirstColumn())
        {
        }
    }

    public class MessagePriority : TypedSet
    {
        public MessagePriority() : base(new TypedTable<DataRow>("MESSAGE_PRIORITY", "MESSAGE_PRIORITY_KEY", "NAME").KeyedOnFirstColumn())
        {
        }
    }

    public class ApplicationUser : TypedSet
    {
        public ApplicationUser() : base(new TypedTable<DataRow>("APPLICATION_USER", "PERSON_KEY", "USERID").KeyedOnFirstColumn())
        {
        }
    }
}
