// Stand-in for the host's label and form dialog: shows the defaults that it is given. Printing
// itself is a device and is not rebuilt.
using System;
using System.Windows.Forms;

namespace Velneto.RISr2.UI.Main_Components.MgmtRpts
{
    public class LabelAndFormDialog : Form
    {
        private readonly TextBox _labelsOrForm = new TextBox { Name = "labelsOrForm", Dock = DockStyle.Top };
        private readonly NumericUpDown _copies = new NumericUpDown { Name = "copies", Minimum = 1, Dock = DockStyle.Top };
        private readonly TextBox _printer = new TextBox { Name = "printer", Dock = DockStyle.Top };

        public LabelAndFormDialog()
        {
            Text = "Labels and Forms";
            var close = new Button { Name = "close", Text = "Close", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.AddRange(new Control[] { _printer, _copies, _labelsOrForm, close });
            CancelButton = close;
        }

        /// <summary>
        /// A null selection or printer leaves the field empty; fewer than one copy gives one.
        /// </summary>
        public void DefaultValuesForLabelAndFormDialog(string selectedLabelsOrForm, int copies, string printer)
        {
            _labelsOrForm.Text = selectedLabelsOrForm ?? "";
            _copies.Value = Math.Max(copies, 1);
            _printer.Text = printer ?? "";
        }
    }
}
