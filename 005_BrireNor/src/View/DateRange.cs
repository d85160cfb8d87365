/*
 * A fixed-size dialog that collects a start and an end day and passes them to subscribers of
 * EventAddDateRange when Add is clicked or Enter is pressed. Cancel or Escape closes it with
 * DialogResult.Cancel and never raises the event.
 */
using System;
using System.Windows.Forms;

namespace BrireNor.View
{
    /// <summary>
    /// Asks for one date range (start and end day) and hands it on through EventAddDateRange.
    /// </summary>
    public class DateRange : Form
    {
        public delegate void AddDateRange(DateTime p_StartDate, DateTime p_EndDate);
        public event AddDateRange EventAddDateRange;

        internal DateTimePicker dtpStartDate;
        internal DateTimePicker dtpEndDate;
        private Label lblStartDate;
        private Label lblEndDate;
        private Button btnAdd;
        private Button btnCancel;

        public DateRange()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.lblStartDate = new Label();
            this.lblEndDate = new Label();
            this.dtpStartDate = new DateTimePicker();
            this.dtpEndDate = new DateTimePicker();
            this.btnAdd = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            this.lblStartDate.Text = "Start date:";
            this.lblStartDate.Location = new System.Drawing.Point(12, 16);
            this.lblStartDate.Size = new System.Drawing.Size(80, 20);
            this.dtpStartDate.Format = DateTimePickerFormat.Short;
            this.dtpStartDate.Location = new System.Drawing.Point(96, 12);
            this.dtpStartDate.Size = new System.Drawing.Size(160, 20);
            this.lblEndDate.Text = "End date:";
            this.lblEndDate.Location = new System.Drawing.Point(12, 46);
            this.lblEndDate.Size = new System.Drawing.Size(80, 20);
            this.dtpEndDate.Format = DateTimePickerFormat.Short;
            this.dtpEndDate.Location = new System.Drawing.Point(96, 42);
            this.dtpEndDate.Size = new System.Drawing.Size(160, 20);
            this.btnAdd.Text = "&Add";
            this.btnAdd.Location = new System.Drawing.Point(96, 78);
            this.btnAdd.Size = new System.Drawing.Size(75, 25);
            this.btnAdd.Click += new EventHandler(this.btnAdd_Click);
            this.btnCancel.Text = "&Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(181, 78);
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.ClientSize = new System.Drawing.Size(272, 116);
            this.Controls.Add(this.lblStartDate);
            this.Controls.Add(this.dtpStartDate);
            this.Controls.Add(this.lblEndDate);
            this.Controls.Add(this.dtpEndDate);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnCancel);
            this.AcceptButton = this.btnAdd;
            this.CancelButton = this.btnCancel;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Add Date Range";
            this.ResumeLayout(false);
        }

        internal void btnAdd_Click(object sender, EventArgs e)
        {
            // Items are compared by day, so both ends are whole days.
            if (EventAddDateRange != null)
                EventAddDateRange(dtpStartDate.Value.Date, dtpEndDate.Value.Date);
            // The result is set after subscribers have run, so a ShowDialog caller sees OK only
            // once the range was handed on.
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
