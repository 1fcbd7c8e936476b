/*
 * Collects the settings for a block of objective questions: the question type (single choice,
 * multiple choice or true/false), vertical or horizontal layout, the option grid size, the
 * sealed-box flag, and the question numbers, either counted up from a start value or typed as a
 * custom list. The constructor seeds the start number from the numbers already in use.
 * chkH_CheckedChanged resets the grid size whenever the type or layout changes. btnOk_Click checks
 * the input against the numbers in use before it returns OK. Callers read the public properties
 * after an OK result. The layout decides whether rows or columns count the questions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace WelvaTia.OtherSys
{
    public partial class DlgObjective : Form
    {
        public bool IsSeal {
            get { return chkSeal.Checked; }
        }

        public bool IsJudge
        {
            get { return radJudge.Checked; }
        }

        public bool IsMult
        {
            get { return radMult.Checked;}
        }

        /// <summary>
        /// Returns 1 for vertical layout and 0 otherwise.
        /// </summary>
        public int VH
        {
            get
            {
                if (chkV.Checked)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool IsAutoNo
        {
            get { return radAuto.Checked; }
        }

        /// <summary>
        /// int.Parse throws on text that is not an integer. In auto mode, btnOk_Click only sets OK
        /// after this text parses to a positive value.
        /// </summary>
        public int AutoStartNo
        {
            get { return int.Parse(txtAutoStartNo.Text); }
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

        /// <summary>
        /// Only the whole text is trimmed, not each entry, so "3* 4" gives "3" and " 4". Empty text
        /// gives one empty entry.
        /// </summary>
        public string[] CustomerNos
        {
            get
            {
                return txtCustomerNos.Text.Trim().Split('*');
            }
        }
        //保存已经设置的题号
        private List<string> _questionNumbers = new List<string>();

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="nos">已经设置的题号</param>
        public DlgObjective(List<string> nos,bool isSeal)
        {
            // These defaults match what chkH_CheckedChanged sets for horizontal single choice: 5
            // rows by 4 columns.
            InitializeComponent();
            nudRowCount.Value = 5;
            nudColumnCount.Value = 4;

            groupBoxAuto.Enabled = true;
            groupBoxCustomer.Enabled = false;
            // Holds the caller's list itself, not a copy, and uses it for every duplicate check.
            _questionNumbers = nos;
            chkSeal.Checked = isSeal;

            int no=0;
            //从已有的题号计算得到起始题号值
            if (nos.Count > 0)
            {
                // Only the last entry is used. For example, ["1","2","3"] gives a start of "4". If
                // the last entry is not numeric, no stays 0 and the box stays empty, which shades
                // it.
                int.TryParse(nos[nos.Count - 1], out no);
                if (no > 0)
                {
                    txtAutoStartNo.Text = (no + 1).ToString();
                }
            }
        }

        private void radAuto_CheckedChanged(object sender, EventArgs e)
        {
            if (radAuto.Checked)
            {
                groupBoxAuto.Enabled = true;
                groupBoxCustomer.Enabled = false;
            }
            else
            {
                groupBoxAuto.Enabled = false;
                groupBoxCustomer.Enabled = true;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (radAuto.Checked)
            {
                int no=0;
                int.TryParse(txtAutoStartNo.Text, out no);

                if (no <= 0)
                {
                    MessageBox.Show("请输入大于0的整数！", "提示", MessageBoxButtons.OK);
                    txtAutoStartNo.Focus();
                    return;
                }

                // The comparison is on strings, so "04" does not match an existing "4".
                if (_questionNumbers.Contains(txtAutoStartNo.Text))
                {
                    MessageBox.Show("设置的题号'" + txtAutoStartNo.Text + "'已经存在！", "提示", MessageBoxButtons.OK);
                    txtAutoStartNo.Focus();
                    return;
                }
                else 
                {
                    // In horizontal layout each row is one question, so the checked range covers
                    // RowCount numbers. For example, a start of 4 with 5 rows checks "4" through
                    // "8". Vertical layout uses ColumnCount instead.
                    if (chkH.Checked)//横排
                    {
                        for (int i = 0; i < RowCount; i++)
                        {
                            if (_questionNumbers.Contains((no + i).ToString()))
                            {
                                MessageBox.Show("设置的题号'" + (no + i).ToString() + "'已经存在！", "提示", MessageBoxButtons.OK);
                                txtAutoStartNo.Focus();
                                return;
                            }
                        }
                    }
                    else 
                    {
                        for (int i = 0; i < ColumnCount; i++)
                        {
                            if (_questionNumbers.Contains((no + i).ToString()))
                            {
                                MessageBox.Show("设置的题号'" + (no + i).ToString() + "'已经存在！", "提示", MessageBoxButtons.OK);
                                txtAutoStartNo.Focus();
                                return;
                            }
                        }
                    }
                }
            }
            else
            {
                if (chkH.Checked)//横排
                {
                    // The number of entries must equal the number of questions: rows when
                    // horizontal, columns when vertical. For example, "11*12*13*14*15" with 5 rows
                    // passes.
                    if (this.CustomerNos.Length != RowCount)
                    {
                        MessageBox.Show("自定义题号数量跟题目数量不匹配！", "提示", MessageBoxButtons.OK);
                        txtCustomerNos.Focus();
                        return;
                    }
                }
                else//竖排
                {
                    if (this.CustomerNos.Length != ColumnCount)
                    {
                        MessageBox.Show("自定义题号数量跟题目数量不匹配！", "提示", MessageBoxButtons.OK);
                        txtCustomerNos.Focus();
                        return;
                    }
                }
                // Only compares against numbers already in use, so repeats inside the typed list
                // are not caught here.
                foreach (string no in CustomerNos)
                {
                    if (_questionNumbers.Contains(no))
                    {
                        MessageBox.Show("设置的题号'" + no + "'已经存在！", "提示", MessageBoxButtons.OK);
                        txtCustomerNos.Focus();
                        return;
                    }
                }
            }
            // Reached only after every check passes. Setting DialogResult closes a dialog shown
            // modally.
            this.DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Ends the dialog without setting OK, so the caller should ignore the properties.
            this.Close ();
        }

        private void txtAutoStartNo_TextChanged(object sender, EventArgs e)
        {
            int no = 0;
            int.TryParse(txtAutoStartNo.Text, out no);

            // Only zero or text that does not parse gets shaded.
            if (no == 0)
            {
                txtAutoStartNo.BackColor = Color.MistyRose;
                return;
            }
            txtAutoStartNo.BackColor = SystemColors.Window;
        }

        /// <summary>
        /// Wired to the layout buttons and to the single and true/false buttons. Choosing multiple
        /// still runs it, because the type button it unchecks raises CheckedChanged. True/false
        /// gets 2 options and the other types get 4. The question count is set to 5.
        /// </summary>
        private void chkH_CheckedChanged(object sender, EventArgs e)
        {
            if (chkV.Checked)
            {
                if (radJudge.Checked)
                {
                    this.nudRowCount.Value = 2;
                }
                else
                {
                    this.nudRowCount.Value = 4;
                }
                this.nudColumnCount.Value = 5;
            }
            else
            {
                this.nudRowCount.Value = 5;
                if (radJudge.Checked)
                {
                    this.nudColumnCount.Value = 2;
                }
                else
                {
                    this.nudColumnCount.Value = 4;
                }
            }
        }
    }
}
