namespace CS_GARVEFEN_Export_GALSANEX
{
    public partial class MainDialog
    {
        private System.ComponentModel.IContainer components = null;
        private Tekla.Structures.Dialog.UIControls.SaveLoad saveLoad;
        private System.Windows.Forms.HelpProvider helpProvider;
        private System.Windows.Forms.Button btnClose;
        private System.Windows.Forms.TabPage tabPageAbout;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.Button btnStart;
        private System.Windows.Forms.Label lblVersion;
        private System.Windows.Forms.Label lblVersionTitle;
        private System.Windows.Forms.Label lblProgram;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.FolderBrowserDialog SelectDirDialog;
        private System.ComponentModel.BackgroundWorker worker;
        private System.Windows.Forms.Timer timer;
        private System.Windows.Forms.TabPage tabPageExport;
        private System.Windows.Forms.TextBox textBox0;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ListBox listbDefined;
        private System.Windows.Forms.ListBox listb_avail;
        private System.Windows.Forms.Label lblDefined;
        private System.Windows.Forms.Label lblAvailable;
        private System.Windows.Forms.Label lblErrorMessage;
        private System.Windows.Forms.ProgressBar progressBarExport;
        private System.Windows.Forms.TextBox txtFileNamePart0;
        private System.Windows.Forms.TextBox txtFileNamePart1;
        private System.Windows.Forms.TextBox txtFileNamePart2;
        private System.Windows.Forms.TextBox txtFileNamePart3;
        private System.Windows.Forms.TextBox txtFileNamePart4;
        private System.Windows.Forms.TextBox txtFileNamePart5;
        private System.Windows.Forms.TextBox txtFileNamePart6;
        private System.Windows.Forms.TextBox txtFileNamePart7;
        private System.Windows.Forms.TextBox txtFileNamePart8;
        private System.Windows.Forms.TextBox txtFileNamePart9;
        private System.Windows.Forms.TextBox txtFileNamePart10;
        private System.Windows.Forms.TextBox txtFileNamePart11;
        private System.Windows.Forms.TextBox txtFileNamePart12;
        private System.Windows.Forms.TextBox txtFileNamePart13;
        private System.Windows.Forms.TextBox txtFileNamePart14;
        private System.Windows.Forms.Button btnFileName;
        private System.Windows.Forms.Label lblFilename;
        private System.Windows.Forms.TextBox textBox10;
        private System.Windows.Forms.Button btnSelect;
        private System.Windows.Forms.Label labelF;
        private System.Windows.Forms.Label labelP;
        private System.Windows.Forms.TextBox textBox6;
        private System.Windows.Forms.TextBox textBox5;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TextBox textBox2;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label lblSeamName;
        private System.Windows.Forms.TabPage tabPageSettings;
        private System.Windows.Forms.Button btnSelectPath;
        private System.Windows.Forms.TextBox txtNCExtProf;
        private System.Windows.Forms.Label lblProfileExt;
        private System.Windows.Forms.TextBox txtProfilePath;
        private System.Windows.Forms.Label lblProfilePath;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserProfilePath;
        private System.Windows.Forms.Label lblPlateNC;
        private System.Windows.Forms.Button btnSelectPlatePath;
        private System.Windows.Forms.TextBox txtNCExtPlate;
        private System.Windows.Forms.Label lblPlateExt;
        private System.Windows.Forms.TextBox txtPlatePath;
        private System.Windows.Forms.Label lblPlatePath;
        private System.Windows.Forms.Label lblProfileNC;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserPlatePath;
        private System.Windows.Forms.ComboBox comboBox1;
        private System.Windows.Forms.Label lblOutput;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void SetupAttributeTextBox(System.Windows.Forms.TextBox textBox, int attributeNameId, int nameId, int x, int y, int tabIndex, bool enabled)
        {
            this.structuresExtender.SetAttributeName(textBox, StringResources.GetString(attributeNameId));
            this.structuresExtender.SetAttributeTypeName(textBox, StringResources.GetString(3043));
            this.structuresExtender.SetBindPropertyName(textBox, StringResources.GetString(16310));
            if (!enabled)
                textBox.Enabled = false;
            textBox.Location = new System.Drawing.Point(x, y);
            textBox.Name = StringResources.GetString(nameId);
            textBox.Size = new System.Drawing.Size(19, 20);
            textBox.TabIndex = tabIndex;
            textBox.Visible = false;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainDialog));
            this.saveLoad = new Tekla.Structures.Dialog.UIControls.SaveLoad();
            this.helpProvider = new System.Windows.Forms.HelpProvider();
            this.btnClose = new System.Windows.Forms.Button();
            this.tabPageAbout = new System.Windows.Forms.TabPage();
            this.lblVersion = new System.Windows.Forms.Label();
            this.lblVersionTitle = new System.Windows.Forms.Label();
            this.lblProgram = new System.Windows.Forms.Label();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageExport = new System.Windows.Forms.TabPage();
            this.lblSeamName = new System.Windows.Forms.Label();
            this.textBox6 = new System.Windows.Forms.TextBox();
            this.textBox5 = new System.Windows.Forms.TextBox();
            this.textBox4 = new System.Windows.Forms.TextBox();
            this.textBox3 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox0 = new System.Windows.Forms.TextBox();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.btnDel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.listbDefined = new System.Windows.Forms.ListBox();
            this.listb_avail = new System.Windows.Forms.ListBox();
            this.lblDefined = new System.Windows.Forms.Label();
            this.lblAvailable = new System.Windows.Forms.Label();
            this.txtFileNamePart0 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart1 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart2 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart3 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart4 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart5 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart6 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart7 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart8 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart9 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart10 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart11 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart12 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart13 = new System.Windows.Forms.TextBox();
            this.txtFileNamePart14 = new System.Windows.Forms.TextBox();
            this.btnFileName = new System.Windows.Forms.Button();
            this.lblFilename = new System.Windows.Forms.Label();
            this.textBox10 = new System.Windows.Forms.TextBox();
            this.btnSelect = new System.Windows.Forms.Button();
            this.labelF = new System.Windows.Forms.Label();
            this.labelP = new System.Windows.Forms.Label();
            this.tabPageSettings = new System.Windows.Forms.TabPage();
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.lblOutput = new System.Windows.Forms.Label();
            this.lblPlateNC = new System.Windows.Forms.Label();
            this.btnSelectPlatePath = new System.Windows.Forms.Button();
            this.txtNCExtPlate = new System.Windows.Forms.TextBox();
            this.lblPlateExt = new System.Windows.Forms.Label();
            this.txtPlatePath = new System.Windows.Forms.TextBox();
            this.lblPlatePath = new System.Windows.Forms.Label();
            this.lblProfileNC = new System.Windows.Forms.Label();
            this.btnSelectPath = new System.Windows.Forms.Button();
            this.txtNCExtProf = new System.Windows.Forms.TextBox();
            this.lblProfileExt = new System.Windows.Forms.Label();
            this.txtProfilePath = new System.Windows.Forms.TextBox();
            this.lblProfilePath = new System.Windows.Forms.Label();
            this.lblErrorMessage = new System.Windows.Forms.Label();
            this.progressBarExport = new System.Windows.Forms.ProgressBar();
            this.btnStart = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.SelectDirDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.timer = new System.Windows.Forms.Timer(this.components);
            this.folderBrowserProfilePath = new System.Windows.Forms.FolderBrowserDialog();
            this.folderBrowserPlatePath = new System.Windows.Forms.FolderBrowserDialog();
            this.tabPageAbout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPageExport.SuspendLayout();
            this.tabPageSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // saveLoad
            // 
            this.saveLoad.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.saveLoad.Dock = System.Windows.Forms.DockStyle.Top;
            this.saveLoad.HelpFileType = Tekla.Structures.Dialog.UIControls.SaveLoad.HelpFileTypeEnum.General;
            this.saveLoad.HelpKeyword = "";
            this.saveLoad.HelpUrl = "";
            this.saveLoad.Location = new System.Drawing.Point(0, 0);
            this.saveLoad.Name = StringResources.GetString(2628);
            this.saveLoad.SaveAsText = "";
            this.saveLoad.Size = new System.Drawing.Size(572, 47);
            this.saveLoad.TabIndex = 21;
            this.saveLoad.UserDefinedHelpFilePath = null;
            this.saveLoad.AttributesLoaded += new System.EventHandler(this.saveLoad_AttributesLoaded);
            this.saveLoad.AttributesSavedAs += new System.EventHandler(this.saveLoad_AttributesSavedAs);
            this.saveLoad.AttributesSaveClicked += new System.EventHandler(this.saveLoad_AttributesSaveClicked);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(480, 373);
            this.btnClose.Name = StringResources.GetString(2686);
            this.btnClose.Size = new System.Drawing.Size(80, 25);
            this.btnClose.TabIndex = 26;
            this.btnClose.Text = StringResources.GetString(12743);
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // tabPageAbout
            // 
            this.tabPageAbout.Controls.Add(this.lblVersion);
            this.tabPageAbout.Controls.Add(this.lblVersionTitle);
            this.tabPageAbout.Controls.Add(this.lblProgram);
            this.tabPageAbout.Controls.Add(this.pictureBoxLogo);
            this.tabPageAbout.Location = new System.Drawing.Point(4, 22);
            this.tabPageAbout.Name = StringResources.GetString(2668);
            this.tabPageAbout.Size = new System.Drawing.Size(564, 259);
            this.tabPageAbout.TabIndex = 5;
            this.tabPageAbout.Text = StringResources.GetString(2658);
            this.tabPageAbout.UseVisualStyleBackColor = true;
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(183, 14);
            this.lblVersion.Name = StringResources.GetString(2967);
            this.lblVersion.Size = new System.Drawing.Size(0, 13);
            this.lblVersion.TabIndex = 11;
            // 
            // lblVersionTitle
            // 
            this.lblVersionTitle.AutoSize = true;
            this.lblVersionTitle.Location = new System.Drawing.Point(93, 14);
            this.lblVersionTitle.Name = StringResources.GetString(2948);
            this.lblVersionTitle.Size = new System.Drawing.Size(61, 13);
            this.lblVersionTitle.TabIndex = 10;
            this.lblVersionTitle.Text = StringResources.GetString(3004);
            // 
            // lblProgram
            // 
            this.lblProgram.AutoSize = true;
            this.lblProgram.Location = new System.Drawing.Point(35, 14);
            this.lblProgram.Name = StringResources.GetString(13263);
            this.lblProgram.Size = new System.Drawing.Size(52, 13);
            this.lblProgram.TabIndex = 9;
            this.lblProgram.Text = StringResources.GetString(3695);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Image = ((System.Drawing.Image)(resources.GetObject(StringResources.GetString(13309))));
            this.pictureBoxLogo.Location = new System.Drawing.Point(15, 30);
            this.pictureBoxLogo.Name = StringResources.GetString(13288);
            this.pictureBoxLogo.Size = new System.Drawing.Size(155, 155);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxLogo.TabIndex = 6;
            this.pictureBoxLogo.TabStop = false;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageExport);
            this.tabControl.Controls.Add(this.tabPageSettings);
            this.tabControl.Controls.Add(this.tabPageAbout);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControl.Location = new System.Drawing.Point(0, 47);
            this.tabControl.Name = StringResources.GetString(2993);
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(572, 285);
            this.tabControl.TabIndex = 24;
            // 
            // tabPageExport
            // 
            this.tabPageExport.Controls.Add(this.lblSeamName);
            this.tabPageExport.Controls.Add(this.textBox6);
            this.tabPageExport.Controls.Add(this.textBox5);
            this.tabPageExport.Controls.Add(this.textBox4);
            this.tabPageExport.Controls.Add(this.textBox3);
            this.tabPageExport.Controls.Add(this.textBox2);
            this.tabPageExport.Controls.Add(this.textBox1);
            this.tabPageExport.Controls.Add(this.textBox0);
            this.tabPageExport.Controls.Add(this.btnDown);
            this.tabPageExport.Controls.Add(this.btnUp);
            this.tabPageExport.Controls.Add(this.btnDel);
            this.tabPageExport.Controls.Add(this.btnAdd);
            this.tabPageExport.Controls.Add(this.listbDefined);
            this.tabPageExport.Controls.Add(this.listb_avail);
            this.tabPageExport.Controls.Add(this.lblDefined);
            this.tabPageExport.Controls.Add(this.lblAvailable);
            this.tabPageExport.Controls.Add(this.txtFileNamePart0);
            this.tabPageExport.Controls.Add(this.txtFileNamePart1);
            this.tabPageExport.Controls.Add(this.txtFileNamePart2);
            this.tabPageExport.Controls.Add(this.txtFileNamePart3);
            this.tabPageExport.Controls.Add(this.txtFileNamePart4);
            this.tabPageExport.Controls.Add(this.txtFileNamePart5);
            this.tabPageExport.Controls.Add(this.txtFileNamePart6);
            this.tabPageExport.Controls.Add(this.txtFileNamePart7);
            this.tabPageExport.Controls.Add(this.txtFileNamePart8);
            this.tabPageExport.Controls.Add(this.txtFileNamePart9);
            this.tabPageExport.Controls.Add(this.txtFileNamePart10);
            this.tabPageExport.Controls.Add(this.txtFileNamePart11);
            this.tabPageExport.Controls.Add(this.txtFileNamePart12);
            this.tabPageExport.Controls.Add(this.txtFileNamePart13);
            this.tabPageExport.Controls.Add(this.txtFileNamePart14);
            this.tabPageExport.Controls.Add(this.btnFileName);
            this.tabPageExport.Controls.Add(this.lblFilename);
            this.tabPageExport.Controls.Add(this.textBox10);
            this.tabPageExport.Controls.Add(this.btnSelect);
            this.tabPageExport.Controls.Add(this.labelF);
            this.tabPageExport.Controls.Add(this.labelP);
            this.tabPageExport.Location = new System.Drawing.Point(4, 22);
            this.tabPageExport.Name = StringResources.GetString(2981);
            this.tabPageExport.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageExport.Size = new System.Drawing.Size(564, 259);
            this.tabPageExport.TabIndex = 0;
            this.tabPageExport.Text = StringResources.GetString(3030);
            this.tabPageExport.UseVisualStyleBackColor = true;
            // 
            // lblSeamName
            // 
            this.lblSeamName.AutoSize = true;
            this.lblSeamName.Location = new System.Drawing.Point(8, 16);
            this.lblSeamName.Name = StringResources.GetString(13252);
            this.lblSeamName.Size = new System.Drawing.Size(104, 13);
            this.lblSeamName.TabIndex = 116;
            this.lblSeamName.Text = StringResources.GetString(3071);
            // 
            // textBox6 .. textBox0
            // 
            SetupAttributeTextBox(this.textBox6, 3050, 2840, 529, 9, 115, true);
            SetupAttributeTextBox(this.textBox5, 2829, 2826, 504, 9, 114, true);
            SetupAttributeTextBox(this.textBox4, 2879, 2868, 479, 9, 113, true);
            SetupAttributeTextBox(this.textBox3, 2857, 2854, 454, 9, 112, true);
            SetupAttributeTextBox(this.textBox2, 2907, 2896, 429, 9, 111, true);
            SetupAttributeTextBox(this.textBox1, 2885, 2882, 404, 9, 110, true);
            SetupAttributeTextBox(this.textBox0, 2935, 2924, 379, 9, 109, true);
            // 
            // btnDown
            // 
            this.btnDown.Location = new System.Drawing.Point(485, 94);
            this.btnDown.Name = StringResources.GetString(2205);
            this.btnDown.Size = new System.Drawing.Size(57, 23);
            this.btnDown.TabIndex = 108;
            this.btnDown.Text = StringResources.GetString(2192);
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.Location = new System.Drawing.Point(485, 65);
            this.btnUp.Name = StringResources.GetString(2186);
            this.btnUp.Size = new System.Drawing.Size(57, 23);
            this.btnUp.TabIndex = 107;
            this.btnUp.Text = StringResources.GetString(2239);
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // btnDel
            // 
            this.btnDel.Location = new System.Drawing.Point(262, 94);
            this.btnDel.Name = StringResources.GetString(2231);
            this.btnDel.Size = new System.Drawing.Size(71, 23);
            this.btnDel.TabIndex = 106;
            this.btnDel.Text = StringResources.GetString(2212);
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(262, 65);
            this.btnAdd.Name = StringResources.GetString(2264);
            this.btnAdd.Size = new System.Drawing.Size(71, 23);
            this.btnAdd.TabIndex = 105;
            this.btnAdd.Text = StringResources.GetString(2252);
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // listbDefined
            // 
            this.listbDefined.FormattingEnabled = true;
            this.listbDefined.Location = new System.Drawing.Point(339, 36);
            this.listbDefined.Name = StringResources.GetString(2247);
            this.listbDefined.Size = new System.Drawing.Size(140, 108);
            this.listbDefined.TabIndex = 104;
            this.listbDefined.DoubleClick += new System.EventHandler(this.listBoxListTo_DoubleClick);
            // 
            // listb_avail
            // 
            this.listb_avail.FormattingEnabled = true;
            this.listb_avail.Location = new System.Drawing.Point(117, 36);
            this.listb_avail.Name = StringResources.GetString(2289);
            this.listb_avail.Size = new System.Drawing.Size(140, 108);
            this.listb_avail.TabIndex = 103;
            // 
            // lblDefined
            // 
            this.lblDefined.AutoSize = true;
            this.lblDefined.Location = new System.Drawing.Point(336, 16);
            this.lblDefined.Name = StringResources.GetString(2272);
            this.lblDefined.Size = new System.Drawing.Size(103, 13);
            this.lblDefined.TabIndex = 102;
            this.lblDefined.Text = StringResources.GetString(2072);
            // 
            // lblAvailable
            // 
            this.lblAvailable.AutoSize = true;
            this.lblAvailable.Location = new System.Drawing.Point(114, 16);
            this.lblAvailable.Name = StringResources.GetString(2055);
            this.lblAvailable.Size = new System.Drawing.Size(121, 13);
            this.lblAvailable.TabIndex = 101;
            this.lblAvailable.Text = StringResources.GetString(2111);
            // 
            // txtFileNamePart0 .. txtFileNamePart14
            // 
            SetupAttributeTextBox(this.txtFileNamePart0, 2081, 2132, 149, 145, 54, false);
            SetupAttributeTextBox(this.txtFileNamePart1, 2123, 2169, 499, 145, 53, false);
            SetupAttributeTextBox(this.txtFileNamePart2, 2159, 2461, 474, 145, 52, false);
            SetupAttributeTextBox(this.txtFileNamePart3, 2451, 2433, 449, 145, 51, false);
            SetupAttributeTextBox(this.txtFileNamePart4, 2487, 2469, 424, 145, 50, false);
            SetupAttributeTextBox(this.txtFileNamePart5, 2523, 2505, 399, 145, 49, false);
            SetupAttributeTextBox(this.txtFileNamePart6, 2559, 2546, 374, 145, 48, false);
            SetupAttributeTextBox(this.txtFileNamePart7, 2529, 2324, 349, 145, 47, false);
            SetupAttributeTextBox(this.txtFileNamePart8, 2315, 2366, 324, 145, 46, false);
            SetupAttributeTextBox(this.txtFileNamePart9, 2349, 2336, 299, 145, 45, false);
            SetupAttributeTextBox(this.txtFileNamePart10, 2391, 2378, 275, 145, 44, false);
            SetupAttributeTextBox(this.txtFileNamePart11, 2425, 2412, 250, 145, 43, false);
            SetupAttributeTextBox(this.txtFileNamePart12, 2403, 1686, 225, 145, 42, false);
            SetupAttributeTextBox(this.txtFileNamePart13, 1669, 1720, 200, 145, 41, false);
            SetupAttributeTextBox(this.txtFileNamePart14, 1711, 1698, 173, 145, 40, false);
            // 
            // btnFileName
            // 
            this.btnFileName.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnFileName.Location = new System.Drawing.Point(479, 170);
            this.btnFileName.Name = StringResources.GetString(1745);
            this.btnFileName.Size = new System.Drawing.Size(65, 20);
            this.btnFileName.TabIndex = 37;
            this.btnFileName.Text = StringResources.GetString(1734);
            this.btnFileName.UseVisualStyleBackColor = true;
            this.btnFileName.Click += new System.EventHandler(this.btnFileName_Click);
            // 
            // lblFilename
            // 
            this.lblFilename.AutoSize = true;
            this.lblFilename.Location = new System.Drawing.Point(8, 174);
            this.lblFilename.Name = StringResources.GetString(1780);
            this.lblFilename.Size = new System.Drawing.Size(78, 13);
            this.lblFilename.TabIndex = 34;
            this.lblFilename.Text = StringResources.GetString(3578);
            // 
            // textBox10
            // 
            this.structuresExtender.SetAttributeName(this.textBox10, StringResources.GetString(1770));
            this.structuresExtender.SetAttributeTypeName(this.textBox10, StringResources.GetString(3043));
            this.structuresExtender.SetBindPropertyName(this.textBox10, StringResources.GetString(16310));
            this.textBox10.Location = new System.Drawing.Point(117, 171);
            this.textBox10.Name = StringResources.GetString(1567);
            this.textBox10.Size = new System.Drawing.Size(323, 20);
            this.textBox10.TabIndex = 35;
            this.textBox10.Leave += new System.EventHandler(this.textBox10_Leave);
            // 
            // btnSelect
            // 
            this.btnSelect.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnSelect.Location = new System.Drawing.Point(446, 170);
            this.btnSelect.Name = StringResources.GetString(1555);
            this.btnSelect.Size = new System.Drawing.Size(27, 20);
            this.btnSelect.TabIndex = 36;
            this.btnSelect.Text = StringResources.GetString(12308);
            this.btnSelect.UseVisualStyleBackColor = true;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // labelF
            // 
            this.labelF.AutoSize = true;
            this.labelF.Location = new System.Drawing.Point(8, 201);
            this.labelF.Name = StringResources.GetString(1540);
            this.labelF.Size = new System.Drawing.Size(108, 13);
            this.labelF.TabIndex = 39;
            this.labelF.Text = StringResources.GetString(3712);
            // 
            // labelP
            // 
            this.structuresExtender.SetAttributeName(this.labelP, StringResources.GetString(3529));
            this.structuresExtender.SetAttributeTypeName(this.labelP, StringResources.GetString(3043));
            this.labelP.AutoEllipsis = true;
            this.structuresExtender.SetBindPropertyName(this.labelP, StringResources.GetString(16310));
            this.labelP.Location = new System.Drawing.Point(117, 201);
            this.labelP.Name = StringResources.GetString(1588);
            this.labelP.Size = new System.Drawing.Size(335, 41);
            this.labelP.TabIndex = 38;
            this.labelP.Text = StringResources.GetString(1570);
            // 
            // tabPageSettings
            // 
            this.tabPageSettings.Controls.Add(this.comboBox1);
            this.tabPageSettings.Controls.Add(this.lblOutput);
            this.tabPageSettings.Controls.Add(this.lblPlateNC);
            this.tabPageSettings.Controls.Add(this.btnSelectPlatePath);
            this.tabPageSettings.Controls.Add(this.txtNCExtPlate);
            this.tabPageSettings.Controls.Add(this.lblPlateExt);
            this.tabPageSettings.Controls.Add(this.txtPlatePath);
            this.tabPageSettings.Controls.Add(this.lblPlatePath);
            this.tabPageSettings.Controls.Add(this.lblProfileNC);
            this.tabPageSettings.Controls.Add(this.btnSelectPath);
            this.tabPageSettings.Controls.Add(this.txtNCExtProf);
            this.tabPageSettings.Controls.Add(this.lblProfileExt);
            this.tabPageSettings.Controls.Add(this.txtProfilePath);
            this.tabPageSettings.Controls.Add(this.lblProfilePath);
            this.tabPageSettings.Location = new System.Drawing.Point(4, 22);
            this.tabPageSettings.Name = StringResources.GetString(1608);
            this.tabPageSettings.Size = new System.Drawing.Size(564, 259);
            this.tabPageSettings.TabIndex = 6;
            this.tabPageSettings.Text = StringResources.GetString(1656);
            this.tabPageSettings.UseVisualStyleBackColor = true;
            // 
            // comboBox1
            // 
            this.structuresExtender.SetAttributeName(this.comboBox1, StringResources.GetString(1638));
            this.structuresExtender.SetAttributeTypeName(this.comboBox1, StringResources.GetString(1940));
            this.structuresExtender.SetBindPropertyName(this.comboBox1, StringResources.GetString(1932));
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            StringResources.GetString(1922),
            StringResources.GetString(1978)});
            this.comboBox1.Location = new System.Drawing.Point(121, 13);
            this.comboBox1.Name = StringResources.GetString(1965);
            this.comboBox1.Size = new System.Drawing.Size(100, 21);
            this.comboBox1.TabIndex = 13;
            this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // lblOutput
            // 
            this.lblOutput.AutoSize = true;
            this.lblOutput.Location = new System.Drawing.Point(17, 16);
            this.lblOutput.Name = StringResources.GetString(2015);
            this.lblOutput.Size = new System.Drawing.Size(105, 13);
            this.lblOutput.TabIndex = 12;
            this.lblOutput.Text = StringResources.GetString(1998);
            // 
            // lblPlateNC
            // 
            this.lblPlateNC.AutoSize = true;
            this.lblPlateNC.Location = new System.Drawing.Point(17, 149);
            this.lblPlateNC.Name = StringResources.GetString(2037);
            this.lblPlateNC.Size = new System.Drawing.Size(93, 13);
            this.lblPlateNC.TabIndex = 11;
            this.lblPlateNC.Text = StringResources.GetString(2034);
            // 
            // btnSelectPlatePath
            // 
            this.btnSelectPlatePath.Location = new System.Drawing.Point(482, 176);
            this.btnSelectPlatePath.Name = StringResources.GetString(1821);
            this.btnSelectPlatePath.Size = new System.Drawing.Size(27, 20);
            this.btnSelectPlatePath.TabIndex = 10;
            this.btnSelectPlatePath.Text = StringResources.GetString(12308);
            this.btnSelectPlatePath.UseVisualStyleBackColor = true;
            this.btnSelectPlatePath.Click += new System.EventHandler(this.btnSelectPlatePath_Click);
            // 
            // txtNCExtPlate
            // 
            this.structuresExtender.SetAttributeName(this.txtNCExtPlate, StringResources.GetString(1802));
            this.structuresExtender.SetAttributeTypeName(this.txtNCExtPlate, StringResources.GetString(3043));
            this.structuresExtender.SetBindPropertyName(this.txtNCExtPlate, StringResources.GetString(16310));
            this.txtNCExtPlate.Location = new System.Drawing.Point(121, 202);
            this.txtNCExtPlate.Name = StringResources.GetString(1851);
            this.txtNCExtPlate.Size = new System.Drawing.Size(100, 20);
            this.txtNCExtPlate.TabIndex = 9;
            // 
            // lblPlateExt
            // 
            this.lblPlateExt.AutoSize = true;
            this.lblPlateExt.Location = new System.Drawing.Point(17, 205);
            this.lblPlateExt.Name = StringResources.GetString(1826);
            this.lblPlateExt.Size = new System.Drawing.Size(96, 13);
            this.lblPlateExt.TabIndex = 8;
            this.lblPlateExt.Text = StringResources.GetString(1883);
            // 
            // txtPlatePath
            // 
            this.structuresExtender.SetAttributeName(this.txtPlatePath, StringResources.GetString(1863));
            this.structuresExtender.SetAttributeTypeName(this.txtPlatePath, StringResources.GetString(3043));
            this.structuresExtender.SetBindPropertyName(this.txtPlatePath, StringResources.GetString(16310));
            this.txtPlatePath.Location = new System.Drawing.Point(121, 176);
            this.txtPlatePath.Name = StringResources.GetString(1914);
            this.txtPlatePath.Size = new System.Drawing.Size(355, 20);
            this.txtPlatePath.TabIndex = 7;
            // 
            // lblPlatePath
            // 
            this.lblPlatePath.AutoSize = true;
            this.lblPlatePath.Location = new System.Drawing.Point(17, 179);
            this.lblPlatePath.Name = StringResources.GetString(1890);
            this.lblPlatePath.Size = new System.Drawing.Size(88, 13);
            this.lblPlatePath.TabIndex = 6;
            this.lblPlatePath.Text = StringResources.GetString(1179);
            // 
            // lblProfileNC
            // 
            this.lblProfileNC.AutoSize = true;
            this.lblProfileNC.Location = new System.Drawing.Point(17, 48);
            this.lblProfileNC.Name = StringResources.GetString(1156);
            this.lblProfileNC.Size = new System.Drawing.Size(98, 13);
            this.lblProfileNC.TabIndex = 5;
            this.lblProfileNC.Text = StringResources.GetString(1213);
            // 
            // btnSelectPath
            // 
            this.btnSelectPath.Location = new System.Drawing.Point(482, 75);
            this.btnSelectPath.Name = StringResources.GetString(1198);
            this.btnSelectPath.Size = new System.Drawing.Size(27, 20);
            this.btnSelectPath.TabIndex = 4;
            this.btnSelectPath.Text = StringResources.GetString(12308);
            this.btnSelectPath.UseVisualStyleBackColor = true;
            this.btnSelectPath.Click += new System.EventHandler(this.btnSelectPath_Click);
            // 
            // txtNCExtProf
            // 
            this.structuresExtender.SetAttributeName(this.txtNCExtProf, StringResources.GetString(1233));
            this.structuresExtender.SetAttributeTypeName(this.txtNCExtProf, StringResources.GetString(3043));
            this.structuresExtender.SetBindPropertyName(this.txtNCExtProf, StringResources.GetString(16310));
            this.txtNCExtProf.Location = new System.Drawing.Point(121, 101);
            this.txtNCExtProf.Name = StringResources.GetString(1216);
            this.txtNCExtProf.Size = new System.Drawing.Size(100, 20);
            this.txtNCExtProf.TabIndex = 3;
            // 
            // lblProfileExt
            // 
            this.lblProfileExt.AutoSize = true;
            this.lblProfileExt.Location = new System.Drawing.Point(17, 104);
            this.lblProfileExt.Name = StringResources.GetString(1253);
            this.lblProfileExt.Size = new System.Drawing.Size(96, 13);
            this.lblProfileExt.TabIndex = 2;
            this.lblProfileExt.Text = StringResources.GetString(1883);
            // 
            // txtProfilePath
            // 
            this.structuresExtender.SetAttributeName(this.txtProfilePath, StringResources.GetString(1250));
            this.structuresExtender.SetAttributeTypeName(this.txtProfilePath, StringResources.GetString(3043));
            this.structuresExtender.SetBindPropertyName(this.txtProfilePath, StringResources.GetString(16310));
            this.txtProfilePath.Location = new System.Drawing.Point(121, 75);
            this.txtProfilePath.Name = StringResources.GetString(1043);
            this.txtProfilePath.Size = new System.Drawing.Size(355, 20);
            this.txtProfilePath.TabIndex = 1;
            // 
            // lblProfilePath
            // 
            this.lblProfilePath.AutoSize = true;
            this.lblProfilePath.Location = new System.Drawing.Point(17, 78);
            this.lblProfilePath.Name = StringResources.GetString(1077);
            this.lblProfilePath.Size = new System.Drawing.Size(88, 13);
            this.lblProfilePath.TabIndex = 0;
            this.lblProfilePath.Text = StringResources.GetString(1179);
            // 
            // lblErrorMessage
            // 
            this.lblErrorMessage.AutoSize = true;
            this.lblErrorMessage.ForeColor = System.Drawing.Color.Black;
            this.lblErrorMessage.Location = new System.Drawing.Point(257, 359);
            this.lblErrorMessage.Name = StringResources.GetString(1074);
            this.lblErrorMessage.Size = new System.Drawing.Size(46, 13);
            this.lblErrorMessage.TabIndex = 56;
            this.lblErrorMessage.Text = StringResources.GetString(2797);
            // 
            // progressBarExport
            // 
            this.progressBarExport.Location = new System.Drawing.Point(12, 336);
            this.progressBarExport.Maximum = 1000;
            this.progressBarExport.Name = StringResources.GetString(1060);
            this.progressBarExport.Size = new System.Drawing.Size(548, 20);
            this.progressBarExport.TabIndex = 55;
            // 
            // btnStart
            // 
            this.btnStart.Location = new System.Drawing.Point(10, 373);
            this.btnStart.Name = StringResources.GetString(1115);
            this.btnStart.Size = new System.Drawing.Size(80, 25);
            this.btnStart.TabIndex = 27;
            this.btnStart.Text = StringResources.GetString(1097);
            this.btnStart.UseVisualStyleBackColor = true;
            this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
            // 
            // worker
            // 
            this.worker.WorkerReportsProgress = true;
            this.worker.WorkerSupportsCancellation = true;
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.WorkerDoWork);
            this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.WorkerProgressChanged);
            this.worker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.WorkerRunWorkerCompleted);
            // 
            // timer
            // 
            this.timer.Tick += new System.EventHandler(this.timer_Tick);
            // 
            // MainDialog
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(572, 402);
            this.Controls.Add(this.btnStart);
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.saveLoad);
            this.Controls.Add(this.progressBarExport);
            this.Controls.Add(this.lblErrorMessage);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringResources.GetString(13172))));
            this.MaximumSize = new System.Drawing.Size(588, 441);
            this.MinimumSize = new System.Drawing.Size(588, 441);
            this.Name = StringResources.GetString(1149);
            this.Text = StringResources.GetString(1142);
            this.tabPageAbout.ResumeLayout(false);
            this.tabPageAbout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPageExport.ResumeLayout(false);
            this.tabPageExport.PerformLayout();
            this.tabPageSettings.ResumeLayout(false);
            this.tabPageSettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
