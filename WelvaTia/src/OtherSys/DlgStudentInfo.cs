/*
 * Collects settings for a student-information region and exposes them as read-only properties. The
 * constructor seeds 10 rows by 9 columns and the seal flag; switching orientation swaps those
 * counts, and ticking the code option disables the property group. Only the recognise button sets
 * DialogResult.OK, so callers should read the properties after ShowDialog returns OK.
 */
using System;
using System.Windows.Forms;

namespace WelvaTia.OtherSys
{
    public partial class DlgStudentInfo : Form
    {
        public bool IsSeal
        {
            get { return this.chkSeal.Checked; }
        }

        public bool IsCode
        {
            get { return this.chkCode.Checked; }
        }

        /// <summary>
        /// Returns 1 when the vertical radio is checked and 0 for horizontal.
        /// </summary>
        public int VH
        {
            get
            {
                if (this.chkV.Checked)
                    return 1;
                else
                    return 0;
            }
        }

        public int RowCount
        {
            get
            {
                return int.Parse(nudRowCount.Value.ToString());
            }
        }

        public int ColumnCount
        {
            get
            {
                return int.Parse(nudColumnCount.Value.ToString());
            }
        }

        public DlgStudentInfo(bool isSeal)
        {
            InitializeComponent();

            nudRowCount.Value = new decimal(10);
            nudColumnCount.Value = new decimal(9);
            chkSeal.Checked = isSeal;
        }

        private void chkCode_CheckedChanged(object sender, EventArgs e)
        {
            if (chkCode.Checked)
            {
                gbStudent.Enabled = false;
                btnOk.Text = "确定关联";
            }
            else
            {
                gbStudent.Enabled = true;
                btnOk.Text = "识别";
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Both radios use this handler, so one switch runs it twice; each run reads chkV, giving
        /// 10 rows by 9 columns for vertical and 9 by 10 for horizontal.
        /// </summary>
        private void chkH_CheckedChanged(object sender, EventArgs e)
        {
            if (chkV.Checked)
            {
                nudRowCount.Value = new decimal(10);
                nudColumnCount.Value = new decimal(9);
            }
            else
            {
                nudRowCount.Value = new decimal(9);
                nudColumnCount.Value = new decimal(10);
            }
        }
    }
}
