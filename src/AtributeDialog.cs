/*
 * A modal form for editing one fixed attribute. SetAttributeData fills the name box, the type list
 * and the value box, and GetAttributeData builds a new AttributeProperties from them once the form
 * closes. The type is stored as a list position and cast to and from AttributeType, so the list
 * order String, Double, Integer must match the enum values.
 */
using System.Windows.Forms;

namespace CS_GARVEFEN_Export_GALSANEX
{
    // asks name, type and value of a fixed attribute
    public class AtributeDialog : Form
    {
        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblType;
        private System.Windows.Forms.Label lblValue;
        private System.Windows.Forms.TextBox txtName;
        private System.Windows.Forms.ComboBox comboType;
        private System.Windows.Forms.TextBox txtValue;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;

        public AtributeDialog(Form parentForm, pelnovel.CSLocalization localization)
        {
            InitializeComponent();
            localization.Localize(this);
        }

        public void SetAttributeData(Constants.AttributeProperties properties)
        {
            txtName.Text = properties.name;
            // A type whose value lies beyond the three list items makes this assignment throw
            // ArgumentOutOfRangeException.
            comboType.SelectedIndex = (int)properties.type;
            txtValue.Text = properties.value;
        }

        public Constants.AttributeProperties GetAttributeData()
        {
            Constants.AttributeProperties properties = new Constants.AttributeProperties();
            properties.name = txtName.Text;
            properties.type = (Constants.AttributeType)comboType.SelectedIndex;
            properties.value = txtValue.Text;
            return properties;
        }

        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.lblValue = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.comboType = new System.Windows.Forms.ComboBox();
            this.txtValue = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.AutoSize = true;
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Text = "Name:";
            // 
            // lblType
            // 
            this.lblType.AutoSize = true;
            this.lblType.Location = new System.Drawing.Point(12, 42);
            this.lblType.Name = "lblType";
            this.lblType.Text = "Type:";
            // 
            // lblValue
            // 
            this.lblValue.AutoSize = true;
            this.lblValue.Location = new System.Drawing.Point(12, 69);
            this.lblValue.Name = "lblValue";
            this.lblValue.Text = "Value:";
            // 
            // txtName
            // 
            this.txtName.Location = new System.Drawing.Point(72, 12);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(200, 20);
            this.txtName.TabIndex = 0;
            // 
            // comboType
            // 
            this.comboType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboType.Items.AddRange(new object[] { "String", "Double", "Integer" });
            this.comboType.Location = new System.Drawing.Point(72, 39);
            this.comboType.Name = "comboType";
            this.comboType.Size = new System.Drawing.Size(200, 21);
            this.comboType.SelectedIndex = 0;
            this.comboType.TabIndex = 1;
            // 
            // txtValue
            // 
            this.txtValue.Location = new System.Drawing.Point(72, 66);
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(200, 20);
            this.txtValue.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(12, 100);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(80, 25);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = StringResources.GetString(12759);
            this.btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(192, 100);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(80, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = StringResources.GetString(12743);
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // AtributeDialog
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(284, 137);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblType);
            this.Controls.Add(this.lblValue);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.comboType);
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AtributeDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Attribute";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
