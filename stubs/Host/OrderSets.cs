// Part of the host stand-in (the host's datastore classes): the order that a rule runs on, as the
// host's DataSetContainer and its typed sets. One XML file holding rows of any of their tables can be
// read into each set with XmlReadMode.IgnoreSchema.
using System;
using System.Data;

namespace Velneto.RISr2.Datastore.WebReference
{
    public class DataSetContainer
    {
        public OrderDetail orderDetail = new OrderDetail();
        public SPSDetail spsDetail = new SPSDetail();
        public PPSDetail ppsDetail = new PPSDetail();
        public PatientDetail patientDetail = new PatientDetail();
        public VisitDetail visitDetail = new VisitDetail();
        public MessageDetail messageDetail = new MessageDetail();
        public ReportDetail reportDetail = new ReportDetail();
    }

    public class OrderDetail : TypedSet
    {
        public OrderDetail()
            : base(new ORDERSDataTable(),
                   new TypedTable<ORDERED_PROCEDURE_ITEMRow>("ORDERED_PROCEDURE_ITEM", "RP_CODE_KEY", "SPS_CODE_KEY", "PROCEDURE_CODE_KEY"),
                   new TypedTable<REVIEWED_STUDYRow>("REVIEWED_STUDY", "SPS_ID", "ASSOCIATED_SPS_ID"),
                   new TypedTable<DataRow>("IMPORTED_STUDY", "SPS_ID"))
        {
        }

        public ORDERSDataTable ORDERS
        {
            get { return (ORDERSDataTable)Tables["ORDERS"]; }
        }

        public TypedTable<ORDERED_PROCEDURE_ITEMRow> ORDERED_PROCEDURE_ITEM
        {
            get { return (TypedTable<ORDERED_PROCEDURE_ITEMRow>)Tables["ORDERED_PROCEDURE_ITEM"]; }
        }

        public TypedTable<REVIEWED_STUDYRow> REVIEWED_STUDY
        {
            get { return (TypedTable<REVIEWED_STUDYRow>)Tables["REVIEWED_STUDY"]; }
        }

        public TypedTable<DataRow> IMPORTED_STUDY
        {
            get { return (TypedTable<DataRow>)Tables["IMPORTED_STUDY"]; }
        }

        /// <summary>
        /// The host keeps JUSTIFICATION_STATUS_KEY read-only.
        /// </summary>
        public class ORDERSDataTable : TypedTable<ORDERSRow>
        {
            public ORDERSDataTable() : base("ORDERS", "JUSTIFICATION_STATUS_KEY", "PREGNANT", "ORDERING_ORGANIZATION_KEY")
            {
                JUSTIFICATION_STATUS_KEYColumn.ReadOnly = true;
            }

            public DataColumn JUSTIFICATION_STATUS_KEYColumn
            {
                get { return Columns["JUSTIFICATION_STATUS_KEY"]; }
            }
        }

        public class ORDERSRow : DataRow
        {
            internal ORDERSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal JUSTIFICATION_STATUS_KEY
            {
                get { return (decimal)this["JUSTIFICATION_STATUS_KEY"]; }
                set { this["JUSTIFICATION_STATUS_KEY"] = value; }
            }

            public bool IsJUSTIFICATION_STATUS_KEYNull()
            {
                return IsNull("JUSTIFICATION_STATUS_KEY");
            }

            public void SetJUSTIFICATION_STATUS_KEYNull()
            {
                this["JUSTIFICATION_STATUS_KEY"] = DBNull.Value;
            }
        }

        public class ORDERED_PROCEDURE_ITEMRow : DataRow
        {
            internal ORDERED_PROCEDURE_ITEMRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal RP_CODE_KEY
            {
                get { return (decimal)this["RP_CODE_KEY"]; }
            }

            public decimal SPS_CODE_KEY
            {
                get { return (decimal)this["SPS_CODE_KEY"]; }
            }

            public decimal PROCEDURE_CODE_KEY
            {
                get { return (decimal)this["PROCEDURE_CODE_KEY"]; }
            }

            public bool IsRP_CODE_KEYNull()
            {
                return IsNull("RP_CODE_KEY");
            }

            public bool IsSPS_CODE_KEYNull()
            {
                return IsNull("SPS_CODE_KEY");
            }

            public bool IsPROCEDURE_CODE_KEYNull()
            {
                return IsNull("PROCEDURE_CODE_KEY");
            }
        }

        public class REVIEWED_STUDYRow : DataRow
        {
            internal REVIEWED_STUDYRow(DataRowBuilder builder) : base(builder)
            {
            }

            public bool IsASSOCIATED_SPS_IDNull()
            {
                return IsNull("ASSOCIATED_SPS_ID");
            }
        }
    }

    public class SPSDetail : TypedSet
    {
        public SPSDetail()
            : base(new TypedTable<REQUESTED_PROCEDURERow>("REQUESTED_PROCEDURE", "RP_CODE_KEY"),
                   new TypedTable<SPSRow>("SPS", "SPS_CODE_KEY", "DESCRIPTION"),
                   new TypedTable<SPS_ITEMRow>("SPS_ITEM", "PROCEDURE_CODE_KEY"))
        {
        }

        public TypedTable<REQUESTED_PROCEDURERow> REQUESTED_PROCEDURE
        {
            get { return (TypedTable<REQUESTED_PROCEDURERow>)Tables["REQUESTED_PROCEDURE"]; }
        }

        public TypedTable<SPSRow> SPS
        {
            get { return (TypedTable<SPSRow>)Tables["SPS"]; }
        }

        public TypedTable<SPS_ITEMRow> SPS_ITEM
        {
            get { return (TypedTable<SPS_ITEMRow>)Tables["SPS_ITEM"]; }
        }

        public class REQUESTED_PROCEDURERow : DataRow
        {
            internal REQUESTED_PROCEDURERow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal RP_CODE_KEY
            {
                get { return (decimal)this["RP_CODE_KEY"]; }
            }
        }

        public class SPSRow : DataRow
        {
            internal SPSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal SPS_CODE_KEY
            {
                get { return (decimal)this["SPS_CODE_KEY"]; }
            }

            public string DESCRIPTION
            {
                get { return (string)this["DESCRIPTION"]; }
            }
        }

        public class SPS_ITEMRow : DataRow
        {
            internal SPS_ITEMRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal PROCEDURE_CODE_KEY
            {
                get { return (decimal)this["PROCEDURE_CODE_KEY"]; }
            }
        }
    }

    public class PPSDetail : TypedSet
    {
        public PPSDetail()
            : base(new TypedTable<PPSRow>("PPS", "PPS_CODE_KEY", "MODALITY_KEY"),
                   new TypedTable<PPS_ITEMRow>("PPS_ITEM", "PROCEDURE_CODE_KEY"),
                   new TypedTable<DataRow>("LINKED_REPORT", "REPORT_KEY"),
                   new TypedTable<PPS_PERSON_REFERENCERow>("PPS_PERSON_REFERENCE", "RESOURCE_ID_KEY", "PERSON_REFERENCE_TYPE_KEY"))
        {
        }

        public TypedTable<PPSRow> PPS
        {
            get { return (TypedTable<PPSRow>)Tables["PPS"]; }
        }

        public TypedTable<PPS_ITEMRow> PPS_ITEM
        {
            get { return (TypedTable<PPS_ITEMRow>)Tables["PPS_ITEM"]; }
        }

        public TypedTable<DataRow> LINKED_REPORT
        {
            get { return (TypedTable<DataRow>)Tables["LINKED_REPORT"]; }
        }

        public TypedTable<PPS_PERSON_REFERENCERow> PPS_PERSON_REFERENCE
        {
            get { return (TypedTable<PPS_PERSON_REFERENCERow>)Tables["PPS_PERSON_REFERENCE"]; }
        }

        public class PPSRow : DataRow
        {
            internal PPSRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal PPS_CODE_KEY
            {
                get { return (decimal)this["PPS_CODE_KEY"]; }
            }

            public decimal MODALITY_KEY
            {
                get { return (decimal)this["MODALITY_KEY"]; }
            }

            public bool IsPPS_CODE_KEYNull()
            {
                return IsNull("PPS_CODE_KEY");
            }
        }

        public class PPS_ITEMRow : DataRow
        {
            internal PPS_ITEMRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal PROCEDURE_CODE_KEY
            {
                get { return (decimal)this["PROCEDURE_CODE_KEY"]; }
            }
        }

        public class PPS_PERSON_REFERENCERow : DataRow
        {
            internal PPS_PERSON_REFERENCERow(DataRowBuilder builder) : base(builder)
            {
            }
        }
    }

    public class PatientDetail : TypedSet
    {
        public PatientDetail()
            : base(new TypedTable<PERSONRow>("PERSON", "BIRTH_DATE", "GENDER_KEY"),
                   new TypedTable<PATIENTRow>("PATIENT", "PATIENT_PERSON_KEY", "PACEMAKER_PATIENT"))
        {
        }

        public TypedTable<PERSONRow> PERSON
        {
            get { return (TypedTable<PERSONRow>)Tables["PERSON"]; }
        }

        public TypedTable<PATIENTRow> PATIENT
        {
            get { return (TypedTable<PATIENTRow>)Tables["PATIENT"]; }
        }

        public class PERSONRow : DataRow
        {
            internal PERSONRow(DataRowBuilder builder) : base(builder)
            {
            }

            public DateTime BIRTH_DATE
            {
                get { return (DateTime)this["BIRTH_DATE"]; }
            }

            public decimal GENDER_KEY
            {
                get { return (decimal)this["GENDER_KEY"]; }
            }

            public bool IsBIRTH_DATENull()
            {
                return IsNull("BIRTH_DATE");
            }

            public bool IsGENDER_KEYNull()
            {
                return IsNull("GENDER_KEY");
            }
        }

        public class PATIENTRow : DataRow
        {
            internal PATIENTRow(DataRowBuilder builder) : base(builder)
            {
            }

            public decimal PATIENT_PERSON_KEY
            {
                get { return (decimal)this["PATIENT_PERSON_KEY"]; }
            }
        }
    }

    public class VisitDetail : TypedSet
    {
        public VisitDetail() : base(new TypedTable<DataRow>("VISIT", "PATIENT_CLASS_KEY"))
        {
        }

        public TypedTable<DataRow> VISIT
        {
            get { return (TypedTable<DataRow>)Tables["VISIT"]; }
        }
    }

    public class MessageDetail : TypedSet
    {
        public MessageDetail() : base(new TypedTable<DataRow>("MESSAGE", "MESSAGE_PRIORITY_KEY"))
        {
        }

        public TypedTable<DataRow> MESSAGE
        {
            get { return (TypedTable<DataRow>)Tables["MESSAGE"]; }
        }
    }

    public class ReportDetail : TypedSet
    {
        public ReportDetail()
            : base(new TypedTable<REPORTRow>("REPORT", "APPROVED_DATE", "APPROVED_BY_RESOURCE_ID_KEY", "VERIFIED1_BY_RESOURCE_ID_KEY", "VERIFIED2_BY_RESOURCE_ID_KEY", "VERIFIED3_BY_RESOURCE_ID_KEY"))
        {
        }

        public TypedTable<REPORTRow> REPORT
        {
            get { return (TypedTable<REPORTRow>)Tables["REPORT"]; }
        }

        public class REPORTRow : DataRow
        {
            internal REPORTRow(DataRowBuilder builder) : base(builder)
            {
            }

            public DateTime APPROVED_DATE
            {
                get { return (DateTime)this["APPROVED_DATE"]; }
            }
        }
    }
}
