/*
 * A form that names an export file that already exists and asks whether to replace it. Its buttons
 * close it with Yes or No, and Enter picks Yes while Escape picks No. GetUseForAll reports whether
 * the checkbox asks for the same answer on later files.
 */
using System.Windows.Forms;

namespace CS_GARVEFEN_Export_GALSANEX
{
    // the export file exists: Yes replaces it, No makes a new name
    public class ReplaceDialog : Form
    {
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.Label lblQuestion;
        private System.Windows.Forms.CheckBox checkUseForAll;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnNo;

        public ReplaceDialog(string fileName, pelnovel.CSLocalization localization)
        {
            InitializeComponent();
            localization.Localize(this);
            lblFileName.Text = fileName;
        }

        public bool GetUseForAll()
        {
            return checkUseForAll.Checked;
        }

        private void InitializeComponent()
        {
            this.lblFileName = new System.Windows.Forms.Label();
            this.lblQuestion = new System.Windows.Forms.Label();
            this.checkUseForAll = new System.Windows.Forms.CheckBox();
            this.btnYes = new System.Windows.Forms.Button();
            this.btnNo = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblFileName
            // 
            this.lblFileName.AutoEllipsis = true;
            this.lblFileName.Location = new System.Drawing.Point(12, 12);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(260, 20);
            // 
            // lblQuestion
            // 
            this.lblQuestion.AutoSize = true;
            this.lblQuestion.Location = new System.Drawing.Point(12, 35);
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.Text = "The file exists already. Replace it?";
            // 
            // checkUseForAll
            // 
            this.checkUseForAll.AutoSize = true;
            this.checkUseForAll.Location = new System.Drawing.Point(12, 60);
            this.checkUseForAll.Name = "checkUseForAll";
            this.checkUseForAll.TabIndex = 2;
            this.checkUseForAll.Text = "Use for all";
            this.checkUseForAll.UseVisualStyleBackColor = true;
            // 
            // btnYes
            // 
            this.btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            this.btnYes.Location = new System.Drawing.Point(12, 90);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new System.Drawing.Size(80, 25);
            this.btnYes.TabIndex = 0;
            this.btnYes.Text = "Yes";
            this.btnYes.UseVisualStyleBackColor = true;
            // 
            // btnNo
            // 
            this.btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            this.btnNo.Location = new System.Drawing.Point(192, 90);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new System.Drawing.Size(80, 25);
            this.btnNo.TabIndex = 1;
            this.btnNo.Text = "No";
            this.btnNo.UseVisualStyleBackColor = true;
            // 
            // ReplaceDialog
            // 
            this.AcceptButton = this.btnYes;
            this.CancelButton = this.btnNo;
            this.ClientSize = new System.Drawing.Size(284, 127);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.lblQuestion);
            this.Controls.Add(this.checkUseForAll);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnNo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplaceDialog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Replace";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
