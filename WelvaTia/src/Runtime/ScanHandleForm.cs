/*
 * Defines a window with no controls, no control box and no taskbar button. It opens minimized with
 * a zero-height client area and a "scanning..." title. The form only builds itself in
 * InitializeComponent and releases its component container when disposed.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelvaTia.Runtime
{
    public class ScanHandleForm : Form
    {
        private System.ComponentModel.IContainer components = null;

        public ScanHandleForm()
        {
            InitializeComponent();
        }



        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it stays null here and only the
            // base disposal runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ScanHandleForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(267, 0);
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.Name = "ScanHandleForm";
            this.ShowInTaskbar = false;
            this.Text = "扫描中...";
            this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
            this.ResumeLayout(false);

        }

        #endregion

    }
}
