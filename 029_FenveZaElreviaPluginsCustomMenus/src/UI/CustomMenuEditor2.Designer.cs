namespace FenveZa.Elrevia.Plugins.CustomMenus.UI
{
    public partial class CustomMenuEditor2
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView lvwParams;
        private System.Windows.Forms.ColumnHeader colNumber;
        private System.Windows.Forms.ColumnHeader colParameterName;
        private System.Windows.Forms.ColumnHeader colStorageType;
        private System.Windows.Forms.GroupBox groupParameterDefinition;
        private System.Windows.Forms.ComboBox cboStorageType;
        private System.Windows.Forms.TextBox txtParamName;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lab_paramName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboDataType;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown upDownDecPlaces;
        private System.Windows.Forms.TextBox txtTooltip;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtCaption;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.ComboBox cboMenuNumbers;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label lblModes;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.ComboBox cboUnit;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox chkRegen;
        private System.Windows.Forms.CheckBox chkRFC_S;
        private System.Windows.Forms.CheckBox chkRFC_A;
        private System.Windows.Forms.CheckBox chkOpenLoop;
        private System.Windows.Forms.NumericUpDown upDownParameterNumber;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown upDownMin;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.NumericUpDown upDownMax;
        private System.Windows.Forms.NumericUpDown upDownDefault;
        private System.Windows.Forms.Label label_default;
        private System.Windows.Forms.GroupBox groupRemainingDataTypes;
        private System.Windows.Forms.ColumnHeader colDataType;
        private DataTypeRemainingUI _datatypeRemainingDisplay;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TextBox txtMenuName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox ckBoxReadOnly;
        private System.Windows.Forms.Label lblRemainingSpace;
        private System.Windows.Forms.Label lblRS;
        private System.Windows.Forms.Button btnAddPlus;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Button buttonSaveMenuName;
        private System.Windows.Forms.Button btnExportCustomMenu;
        private System.Windows.Forms.ComboBox cbKeypadDisplayType;
        private System.Windows.Forms.Label labelKeypadDisplayType;
        private System.Windows.Forms.ColumnHeader colDisplayType;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CustomMenuEditor2));
            this.lvwParams = new System.Windows.Forms.ListView();
            this.colNumber = new System.Windows.Forms.ColumnHeader();
            this.colParameterName = new System.Windows.Forms.ColumnHeader();
            this.colStorageType = new System.Windows.Forms.ColumnHeader();
            this.colDataType = new System.Windows.Forms.ColumnHeader();
            this.colDisplayType = new System.Windows.Forms.ColumnHeader();
            this.groupParameterDefinition = new System.Windows.Forms.GroupBox();
            this.cbKeypadDisplayType = new System.Windows.Forms.ComboBox();
            this.labelKeypadDisplayType = new System.Windows.Forms.Label();
            this.btnExportCustomMenu = new System.Windows.Forms.Button();
            this.ckBoxReadOnly = new System.Windows.Forms.CheckBox();
            this.upDownDefault = new System.Windows.Forms.NumericUpDown();
            this.label_default = new System.Windows.Forms.Label();
            this.upDownMin = new System.Windows.Forms.NumericUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.upDownMax = new System.Windows.Forms.NumericUpDown();
            this.label13 = new System.Windows.Forms.Label();
            this.upDownParameterNumber = new System.Windows.Forms.NumericUpDown();
            this.cboUnit = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.txtTooltip = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtCaption = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.upDownDecPlaces = new System.Windows.Forms.NumericUpDown();
            this.cboDataType = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.cboStorageType = new System.Windows.Forms.ComboBox();
            this.txtParamName = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lab_paramName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.chkRegen = new System.Windows.Forms.CheckBox();
            this.chkRFC_S = new System.Windows.Forms.CheckBox();
            this.chkRFC_A = new System.Windows.Forms.CheckBox();
            this.chkOpenLoop = new System.Windows.Forms.CheckBox();
            this.lblModes = new System.Windows.Forms.Label();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.cboMenuNumbers = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonSaveMenuName = new System.Windows.Forms.Button();
            this.txtMenuName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupRemainingDataTypes = new System.Windows.Forms.GroupBox();
            this._datatypeRemainingDisplay = new DataTypeRemainingUI();
            this.lblRemainingSpace = new System.Windows.Forms.Label();
            this.lblRS = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.btnAddPlus = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.groupParameterDefinition.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upDownDefault)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownMin)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownParameterNumber)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownDecPlaces)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupRemainingDataTypes.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvwParams
            // 
            this.lvwParams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lvwParams.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colNumber,
            this.colParameterName,
            this.colStorageType,
            this.colDataType,
            this.colDisplayType});
            this.lvwParams.FullRowSelect = true;
            this.lvwParams.GridLines = true;
            this.lvwParams.HideSelection = false;
            this.lvwParams.Location = new System.Drawing.Point(473, 174);
            this.lvwParams.Name = "lvwParams";
            this.lvwParams.Size = new System.Drawing.Size(484, 287);
            this.lvwParams.Sorting = System.Windows.Forms.SortOrder.Ascending;
            this.lvwParams.TabIndex = 26;
            this.lvwParams.UseCompatibleStateImageBehavior = false;
            this.lvwParams.View = System.Windows.Forms.View.Details;
            this.lvwParams.SelectedIndexChanged += new System.EventHandler(this.OnParameterListSelectedIndexChanged);
            // 
            // colNumber
            // 
            this.colNumber.Tag = "Numeric";
            this.colNumber.Text = "#";
            this.colNumber.Width = 28;
            // 
            // colParameterName
            // 
            this.colParameterName.Text = "Parameter Name";
            this.colParameterName.Width = 210;
            // 
            // colStorageType
            // 
            this.colStorageType.Text = "Storage Type";
            this.colStorageType.Width = 84;
            // 
            // colDataType
            // 
            this.colDataType.Text = "Data Type";
            this.colDataType.Width = 77;
            // 
            // colDisplayType
            // 
            this.colDisplayType.Text = "Display Type";
            this.colDisplayType.Width = 81;
            // 
            // groupParameterDefinition
            // 
            this.groupParameterDefinition.Controls.Add(this.cbKeypadDisplayType);
            this.groupParameterDefinition.Controls.Add(this.labelKeypadDisplayType);
            this.groupParameterDefinition.Controls.Add(this.btnExportCustomMenu);
            this.groupParameterDefinition.Controls.Add(this.ckBoxReadOnly);
            this.groupParameterDefinition.Controls.Add(this.upDownDefault);
            this.groupParameterDefinition.Controls.Add(this.label_default);
            this.groupParameterDefinition.Controls.Add(this.upDownMin);
            this.groupParameterDefinition.Controls.Add(this.label14);
            this.groupParameterDefinition.Controls.Add(this.upDownMax);
            this.groupParameterDefinition.Controls.Add(this.label13);
            this.groupParameterDefinition.Controls.Add(this.upDownParameterNumber);
            this.groupParameterDefinition.Controls.Add(this.cboUnit);
            this.groupParameterDefinition.Controls.Add(this.label12);
            this.groupParameterDefinition.Controls.Add(this.btnApply);
            this.groupParameterDefinition.Controls.Add(this.txtTooltip);
            this.groupParameterDefinition.Controls.Add(this.label7);
            this.groupParameterDefinition.Controls.Add(this.txtCaption);
            this.groupParameterDefinition.Controls.Add(this.label5);
            this.groupParameterDefinition.Controls.Add(this.upDownDecPlaces);
            this.groupParameterDefinition.Controls.Add(this.cboDataType);
            this.groupParameterDefinition.Controls.Add(this.label6);
            this.groupParameterDefinition.Controls.Add(this.cboStorageType);
            this.groupParameterDefinition.Controls.Add(this.txtParamName);
            this.groupParameterDefinition.Controls.Add(this.label4);
            this.groupParameterDefinition.Controls.Add(this.label3);
            this.groupParameterDefinition.Controls.Add(this.lab_paramName);
            this.groupParameterDefinition.Controls.Add(this.label1);
            this.groupParameterDefinition.Enabled = false;
            this.groupParameterDefinition.Location = new System.Drawing.Point(8, 123);
            this.groupParameterDefinition.Name = "groupParameterDefinition";
            this.groupParameterDefinition.Size = new System.Drawing.Size(454, 338);
            this.groupParameterDefinition.TabIndex = 1;
            this.groupParameterDefinition.TabStop = false;
            this.groupParameterDefinition.Text = "Parameter Definition";
            // 
            // cbKeypadDisplayType
            // 
            this.cbKeypadDisplayType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbKeypadDisplayType.FormattingEnabled = true;
            this.cbKeypadDisplayType.Location = new System.Drawing.Point(324, 81);
            this.cbKeypadDisplayType.Name = "cbKeypadDisplayType";
            this.cbKeypadDisplayType.Size = new System.Drawing.Size(114, 21);
            this.cbKeypadDisplayType.TabIndex = 29;
            this.cbKeypadDisplayType.SelectedIndexChanged += new System.EventHandler(this.OnCbKeypadDisplayTypeChanged);
            // 
            // labelKeypadDisplayType
            // 
            this.labelKeypadDisplayType.AutoSize = true;
            this.labelKeypadDisplayType.Location = new System.Drawing.Point(235, 83);
            this.labelKeypadDisplayType.Name = "labelKeypadDisplayType";
            this.labelKeypadDisplayType.Size = new System.Drawing.Size(71, 13);
            this.labelKeypadDisplayType.TabIndex = 28;
            this.labelKeypadDisplayType.Text = "Display Type:";
            // 
            // btnExportCustomMenu
            // 
            this.btnExportCustomMenu.Location = new System.Drawing.Point(6, 298);
            this.btnExportCustomMenu.Name = "btnExportCustomMenu";
            this.btnExportCustomMenu.Size = new System.Drawing.Size(156, 23);
            this.btnExportCustomMenu.TabIndex = 27;
            this.btnExportCustomMenu.Text = "Export Custom Menu";
            this._toolTip.SetToolTip(this.btnExportCustomMenu, "Export the menu definition to import into Connect");
            this.btnExportCustomMenu.UseVisualStyleBackColor = true;
            this.btnExportCustomMenu.Visible = false;
            this.btnExportCustomMenu.Click += new System.EventHandler(this.OnBtnExportCustomMenu_Click);
            // 
            // ckBoxReadOnly
            // 
            this.ckBoxReadOnly.Location = new System.Drawing.Point(238, 31);
            this.ckBoxReadOnly.Name = "ckBoxReadOnly";
            this.ckBoxReadOnly.Size = new System.Drawing.Size(170, 17);
            this.ckBoxReadOnly.TabIndex = 19;
            this.ckBoxReadOnly.Text = "Keypad Read Only";
            this._toolTip.SetToolTip(this.ckBoxReadOnly, "Make the value read only from the keypad");
            this.ckBoxReadOnly.UseVisualStyleBackColor = true;
            // 
            // upDownDefault
            // 
            this.upDownDefault.Location = new System.Drawing.Point(324, 191);
            this.upDownDefault.Name = "upDownDefault";
            this.upDownDefault.Size = new System.Drawing.Size(114, 20);
            this.upDownDefault.TabIndex = 18;
            // 
            // label_default
            // 
            this.label_default.AutoSize = true;
            this.label_default.Location = new System.Drawing.Point(235, 193);
            this.label_default.Name = "label_default";
            this.label_default.Size = new System.Drawing.Size(74, 13);
            this.label_default.TabIndex = 26;
            this.label_default.Text = "Default Value:";
            // 
            // upDownMin
            // 
            this.upDownMin.Location = new System.Drawing.Point(109, 165);
            this.upDownMin.Name = "upDownMin";
            this.upDownMin.Size = new System.Drawing.Size(114, 20);
            this.upDownMin.TabIndex = 13;
            this.upDownMin.ValueChanged += new System.EventHandler(this.OnUpDownMinValueChanged);
            this.upDownMin.Enter += new System.EventHandler(this.upDownMin_Enter);
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(17, 167);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(81, 13);
            this.label14.TabIndex = 24;
            this.label14.Text = "Minimum Value:";
            // 
            // upDownMax
            // 
            this.upDownMax.Location = new System.Drawing.Point(109, 191);
            this.upDownMax.Name = "upDownMax";
            this.upDownMax.Size = new System.Drawing.Size(114, 20);
            this.upDownMax.TabIndex = 14;
            this.upDownMax.ValueChanged += new System.EventHandler(this.OnUpDownMaxValueChanged);
            this.upDownMax.Enter += new System.EventHandler(this.upDownMax_Enter);
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(17, 193);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(84, 13);
            this.label13.TabIndex = 22;
            this.label13.Text = "Maximum Value:";
            // 
            // upDownParameterNumber
            // 
            this.upDownParameterNumber.Location = new System.Drawing.Point(109, 30);
            this.upDownParameterNumber.Maximum = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.upDownParameterNumber.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.upDownParameterNumber.Name = "upDownParameterNumber";
            this.upDownParameterNumber.Size = new System.Drawing.Size(114, 20);
            this.upDownParameterNumber.TabIndex = 8;
            this.upDownParameterNumber.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cboUnit
            // 
            this.cboUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboUnit.FormattingEnabled = true;
            this.cboUnit.Location = new System.Drawing.Point(109, 137);
            this.cboUnit.Name = "cboUnit";
            this.cboUnit.Size = new System.Drawing.Size(114, 21);
            this.cboUnit.TabIndex = 12;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(17, 140);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(29, 13);
            this.label12.TabIndex = 19;
            this.label12.Text = "Unit:";
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(363, 298);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 20;
            this.btnApply.Text = "Save";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.OnButtonSaveClick);
            // 
            // txtTooltip
            // 
            this.txtTooltip.Location = new System.Drawing.Point(109, 249);
            this.txtTooltip.Name = "txtTooltip";
            this.txtTooltip.Size = new System.Drawing.Size(329, 20);
            this.txtTooltip.TabIndex = 16;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(17, 252);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(42, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "Tooltip:";
            // 
            // txtCaption
            // 
            this.txtCaption.Location = new System.Drawing.Point(109, 221);
            this.txtCaption.Name = "txtCaption";
            this.txtCaption.Size = new System.Drawing.Size(329, 20);
            this.txtCaption.TabIndex = 15;
            this.txtCaption.TextChanged += new System.EventHandler(this.OnTxtCaptionTextChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(17, 224);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(46, 13);
            this.label5.TabIndex = 12;
            this.label5.Text = "Caption:";
            // 
            // upDownDecPlaces
            // 
            this.upDownDecPlaces.Location = new System.Drawing.Point(324, 165);
            this.upDownDecPlaces.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.upDownDecPlaces.Name = "upDownDecPlaces";
            this.upDownDecPlaces.Size = new System.Drawing.Size(114, 20);
            this.upDownDecPlaces.TabIndex = 17;
            this.upDownDecPlaces.ValueChanged += new System.EventHandler(this.OnUpDownDecPlacesValueChanged);
            // 
            // cboDataType
            // 
            this.cboDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDataType.FormattingEnabled = true;
            this.cboDataType.Location = new System.Drawing.Point(109, 109);
            this.cboDataType.Name = "cboDataType";
            this.cboDataType.Size = new System.Drawing.Size(114, 21);
            this.cboDataType.TabIndex = 11;
            this.cboDataType.SelectedIndexChanged += new System.EventHandler(this.OnCboDataTypeSelectedIndexChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(17, 110);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(60, 13);
            this.label6.TabIndex = 9;
            this.label6.Text = "Data Type:";
            // 
            // cboStorageType
            // 
            this.cboStorageType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboStorageType.FormattingEnabled = true;
            this.cboStorageType.Location = new System.Drawing.Point(109, 81);
            this.cboStorageType.Name = "cboStorageType";
            this.cboStorageType.Size = new System.Drawing.Size(114, 21);
            this.cboStorageType.TabIndex = 10;
            this.cboStorageType.SelectedIndexChanged += new System.EventHandler(this.OnCboStorageTypeSelectedIndexChanged);
            // 
            // txtParamName
            // 
            this.txtParamName.Location = new System.Drawing.Point(109, 54);
            this.txtParamName.Name = "txtParamName";
            this.txtParamName.Size = new System.Drawing.Size(329, 20);
            this.txtParamName.TabIndex = 9;
            this.txtParamName.TextChanged += new System.EventHandler(this.OnTxtParamNameTextChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(235, 167);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(83, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Decimal Places:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(17, 83);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(74, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "Storage Type:";
            // 
            // lab_paramName
            // 
            this.lab_paramName.AutoSize = true;
            this.lab_paramName.Location = new System.Drawing.Point(17, 56);
            this.lab_paramName.Name = "lab_paramName";
            this.lab_paramName.Size = new System.Drawing.Size(38, 13);
            this.lab_paramName.TabIndex = 2;
            this.lab_paramName.Text = "Name:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(17, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Number:";
            // 
            // chkRegen
            // 
            this.chkRegen.AutoSize = true;
            this.chkRegen.Checked = true;
            this.chkRegen.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRegen.Location = new System.Drawing.Point(297, 89);
            this.chkRegen.Name = "chkRegen";
            this.chkRegen.Size = new System.Drawing.Size(58, 17);
            this.chkRegen.TabIndex = 7;
            this.chkRegen.Text = "Regen";
            this.chkRegen.UseVisualStyleBackColor = true;
            this.chkRegen.Visible = false;
            this.chkRegen.CheckedChanged += new System.EventHandler(this.OnChkRegenCheckedChanged);
            // 
            // chkRFC_S
            // 
            this.chkRFC_S.AutoSize = true;
            this.chkRFC_S.Checked = true;
            this.chkRFC_S.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRFC_S.Location = new System.Drawing.Point(131, 89);
            this.chkRFC_S.Name = "chkRFC_S";
            this.chkRFC_S.Size = new System.Drawing.Size(57, 17);
            this.chkRFC_S.TabIndex = 5;
            this.chkRFC_S.Text = "RFC-S";
            this.chkRFC_S.UseVisualStyleBackColor = true;
            this.chkRFC_S.Visible = false;
            this.chkRFC_S.CheckedChanged += new System.EventHandler(this.OnChkRfcsCheckedChanged);
            // 
            // chkRFC_A
            // 
            this.chkRFC_A.AutoSize = true;
            this.chkRFC_A.Checked = true;
            this.chkRFC_A.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkRFC_A.Location = new System.Drawing.Point(214, 89);
            this.chkRFC_A.Name = "chkRFC_A";
            this.chkRFC_A.Size = new System.Drawing.Size(57, 17);
            this.chkRFC_A.TabIndex = 6;
            this.chkRFC_A.Text = "RFC-A";
            this.chkRFC_A.UseVisualStyleBackColor = true;
            this.chkRFC_A.Visible = false;
            this.chkRFC_A.CheckedChanged += new System.EventHandler(this.OnChkRfcaCheckedChanged);
            // 
            // chkOpenLoop
            // 
            this.chkOpenLoop.AutoSize = true;
            this.chkOpenLoop.Checked = true;
            this.chkOpenLoop.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkOpenLoop.Location = new System.Drawing.Point(30, 89);
            this.chkOpenLoop.Name = "chkOpenLoop";
            this.chkOpenLoop.Size = new System.Drawing.Size(75, 17);
            this.chkOpenLoop.TabIndex = 4;
            this.chkOpenLoop.Text = "Open loop";
            this.chkOpenLoop.UseVisualStyleBackColor = true;
            this.chkOpenLoop.Visible = false;
            this.chkOpenLoop.CheckedChanged += new System.EventHandler(this.OnChkOpenLoopCheckedChanged);
            // 
            // lblModes
            // 
            this.lblModes.AutoSize = true;
            this.lblModes.Location = new System.Drawing.Point(26, 66);
            this.lblModes.Name = "lblModes";
            this.lblModes.Size = new System.Drawing.Size(48, 13);
            this.lblModes.TabIndex = 12;
            this.lblModes.Text = "Mode(s):";
            this.lblModes.Visible = false;
            // 
            // btnAdd
            // 
            this.btnAdd.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnAdd.Location = new System.Drawing.Point(723, 145);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(75, 23);
            this.btnAdd.TabIndex = 23;
            this.btnAdd.Text = "New";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.OnButtonnAddClick);
            // 
            // btnRemove
            // 
            this.btnRemove.Enabled = false;
            this.btnRemove.Location = new System.Drawing.Point(825, 145);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 25;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.OnbtnRemoveClick);
            // 
            // cboMenuNumbers
            // 
            this.cboMenuNumbers.DisplayMember = "MenuNumber";
            this.cboMenuNumbers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMenuNumbers.FormattingEnabled = true;
            this.cboMenuNumbers.Location = new System.Drawing.Point(26, 36);
            this.cboMenuNumbers.Name = "cboMenuNumbers";
            this.cboMenuNumbers.Size = new System.Drawing.Size(72, 21);
            this.cboMenuNumbers.TabIndex = 1;
            this.cboMenuNumbers.SelectedIndexChanged += new System.EventHandler(this.OnCboMenuNumbersSelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(23, 17);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(47, 13);
            this.label9.TabIndex = 9;
            this.label9.Text = "Number:";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonSaveMenuName);
            this.groupBox2.Controls.Add(this.txtMenuName);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.chkRegen);
            this.groupBox2.Controls.Add(this.cboMenuNumbers);
            this.groupBox2.Controls.Add(this.chkRFC_S);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.chkRFC_A);
            this.groupBox2.Controls.Add(this.lblModes);
            this.groupBox2.Controls.Add(this.chkOpenLoop);
            this.groupBox2.Location = new System.Drawing.Point(8, 4);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(454, 113);
            this.groupBox2.TabIndex = 16;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Menu:";
            // 
            // buttonSaveMenuName
            // 
            this.buttonSaveMenuName.Location = new System.Drawing.Point(351, 34);
            this.buttonSaveMenuName.Name = "buttonSaveMenuName";
            this.buttonSaveMenuName.Size = new System.Drawing.Size(60, 23);
            this.buttonSaveMenuName.TabIndex = 3;
            this.buttonSaveMenuName.Text = "Save";
            this.buttonSaveMenuName.UseVisualStyleBackColor = true;
            this.buttonSaveMenuName.Click += new System.EventHandler(this.buttonSaveMenuName_Click);
            // 
            // txtMenuName
            // 
            this.txtMenuName.Location = new System.Drawing.Point(180, 36);
            this.txtMenuName.Name = "txtMenuName";
            this.txtMenuName.Size = new System.Drawing.Size(158, 20);
            this.txtMenuName.TabIndex = 2;
            this.txtMenuName.TextChanged += new System.EventHandler(this.OnTextMenuTextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(179, 19);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(68, 13);
            this.label2.TabIndex = 26;
            this.label2.Text = "Menu Name:";
            // 
            // groupRemainingDataTypes
            // 
            this.groupRemainingDataTypes.Controls.Add(this._datatypeRemainingDisplay);
            this.groupRemainingDataTypes.Location = new System.Drawing.Point(474, 4);
            this.groupRemainingDataTypes.Name = "groupRemainingDataTypes";
            this.groupRemainingDataTypes.Size = new System.Drawing.Size(487, 113);
            this.groupRemainingDataTypes.TabIndex = 26;
            this.groupRemainingDataTypes.TabStop = false;
            this.groupRemainingDataTypes.Text = "Remaining Parameter Types:";
            // 
            // _datatypeRemainingDisplay
            // 
            this._datatypeRemainingDisplay.Location = new System.Drawing.Point(7, 19);
            this._datatypeRemainingDisplay.Name = "_datatypeRemainingDisplay";
            this._datatypeRemainingDisplay.Size = new System.Drawing.Size(476, 87);
            this._datatypeRemainingDisplay.TabIndex = 21;
            // 
            // lblRemainingSpace
            // 
            this.lblRemainingSpace.AutoSize = true;
            this.lblRemainingSpace.Location = new System.Drawing.Point(575, 123);
            this.lblRemainingSpace.Name = "lblRemainingSpace";
            this.lblRemainingSpace.Size = new System.Drawing.Size(0, 13);
            this.lblRemainingSpace.TabIndex = 3;
            // 
            // lblRS
            // 
            this.lblRS.AutoSize = true;
            this.lblRS.Location = new System.Drawing.Point(481, 123);
            this.lblRS.Name = "lblRS";
            this.lblRS.Size = new System.Drawing.Size(94, 13);
            this.lblRS.TabIndex = 2;
            this.lblRS.Text = "Remaining Space:";
            // 
            // btnAddPlus
            // 
            this.btnAddPlus.Image = ((System.Drawing.Image)(resources.GetObject("btnAddPlus.Image")));
            this.btnAddPlus.Location = new System.Drawing.Point(797, 145);
            this.btnAddPlus.Name = "btnAddPlus";
            this.btnAddPlus.Size = new System.Drawing.Size(18, 23);
            this.btnAddPlus.TabIndex = 24;
            this.btnAddPlus.UseVisualStyleBackColor = true;
            this.btnAddPlus.Click += new System.EventHandler(this.OnBtnAddPlusClick);
            // 
            // btnReset
            // 
            this.btnReset.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnReset.Location = new System.Drawing.Point(638, 145);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 22;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.OnBtnResetClick);
            // 
            // CustomMenuEditor2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnAddPlus);
            this.Controls.Add(this.lblRemainingSpace);
            this.Controls.Add(this.groupRemainingDataTypes);
            this.Controls.Add(this.lblRS);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnRemove);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.groupParameterDefinition);
            this.Controls.Add(this.lvwParams);
            this.Name = "CustomMenuEditor2";
            this.Size = new System.Drawing.Size(971, 474);
            this.groupParameterDefinition.ResumeLayout(false);
            this.groupParameterDefinition.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.upDownDefault)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownMin)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownParameterNumber)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upDownDecPlaces)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupRemainingDataTypes.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
