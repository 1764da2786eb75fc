namespace Scada.Comm.Drivers.DrvS2000PP.View.Forms
{
    partial class FrmDeviceConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle6 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle7 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle8 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle9 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle10 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle11 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle12 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle13 = new DataGridViewCellStyle();
            tabControl = new TabControl();
            pageZones = new TabPage();
            dgvZone = new DataGridView();
            colZoneOrdNum = new DataGridViewTextBoxColumn();
            colZoneName = new DataGridViewTextBoxColumn();
            colZoneTagCode = new DataGridViewTextBoxColumn();
            colZoneControl = new DataGridViewCheckBoxColumn();
            bsZone = new BindingSource(components);
            btnSelectAllZones = new Button();
            btnDeselectAllZones = new Button();
            btnClearZoneNames = new Button();
            lblZones = new Label();
            pageSections = new TabPage();
            dgvSection = new DataGridView();
            colSectionOrdNum = new DataGridViewTextBoxColumn();
            colSectionName = new DataGridViewTextBoxColumn();
            colSectionTagCode = new DataGridViewTextBoxColumn();
            colSectionControl = new DataGridViewCheckBoxColumn();
            bsSection = new BindingSource(components);
            btnSelectAllSections = new Button();
            btnDeselectAllSections = new Button();
            btnClearSectionNames = new Button();
            lblSections = new Label();
            pageRelays = new TabPage();
            dgvRelay = new DataGridView();
            colRelayOrdNum = new DataGridViewTextBoxColumn();
            colRelayName = new DataGridViewTextBoxColumn();
            colRelayTagCode = new DataGridViewTextBoxColumn();
            colRelayControl = new DataGridViewCheckBoxColumn();
            bsRelay = new BindingSource(components);
            btnSelectAllRelays = new Button();
            btnDeselectAllRelays = new Button();
            btnClearRelayNames = new Button();
            lblRelays = new Label();
            pageNumElems = new TabPage();
            dgvNumElem = new DataGridView();
            bsNumElem = new BindingSource(components);
            btnSelectAllNumElems = new Button();
            btnDeselectAllNumElems = new Button();
            btnClearNumElemNames = new Button();
            lblNumElems = new Label();
            btnSave = new Button();
            btnClose = new Button();
            pnlBottom = new Panel();
            colNumElemOrdNum = new DataGridViewTextBoxColumn();
            colNumElemName = new DataGridViewTextBoxColumn();
            colNumElemType = new DataGridViewComboBoxColumn();
            colNumElemTagCode = new DataGridViewTextBoxColumn();
            colNumElemControl = new DataGridViewCheckBoxColumn();
            tabControl.SuspendLayout();
            pageZones.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvZone).BeginInit();
            ((System.ComponentModel.ISupportInitialize)bsZone).BeginInit();
            pageSections.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvSection).BeginInit();
            ((System.ComponentModel.ISupportInitialize)bsSection).BeginInit();
            pageRelays.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvRelay).BeginInit();
            ((System.ComponentModel.ISupportInitialize)bsRelay).BeginInit();
            pageNumElems.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dgvNumElem).BeginInit();
            ((System.ComponentModel.ISupportInitialize)bsNumElem).BeginInit();
            pnlBottom.SuspendLayout();
            SuspendLayout();
            // 
            // tabControl
            // 
            tabControl.Controls.Add(pageZones);
            tabControl.Controls.Add(pageSections);
            tabControl.Controls.Add(pageRelays);
            tabControl.Controls.Add(pageNumElems);
            tabControl.Dock = DockStyle.Fill;
            tabControl.Location = new Point(0, 0);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(684, 471);
            tabControl.TabIndex = 0;
            tabControl.Click += btnClearNames_Click;
            // 
            // pageZones
            // 
            pageZones.Controls.Add(dgvZone);
            pageZones.Controls.Add(btnSelectAllZones);
            pageZones.Controls.Add(btnDeselectAllZones);
            pageZones.Controls.Add(btnClearZoneNames);
            pageZones.Controls.Add(lblZones);
            pageZones.Location = new Point(4, 24);
            pageZones.Name = "pageZones";
            pageZones.Padding = new Padding(3);
            pageZones.Size = new Size(676, 443);
            pageZones.TabIndex = 0;
            pageZones.Text = "Зоны";
            pageZones.UseVisualStyleBackColor = true;
            // 
            // dgvZone
            // 
            dgvZone.AllowUserToResizeRows = false;
            dgvZone.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvZone.AutoGenerateColumns = false;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.True;
            dgvZone.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            dgvZone.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvZone.Columns.AddRange(new DataGridViewColumn[] { colZoneOrdNum, colZoneName, colZoneTagCode, colZoneControl });
            dgvZone.DataSource = bsZone;
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;
            dgvZone.DefaultCellStyle = dataGridViewCellStyle2;
            dgvZone.Location = new Point(6, 35);
            dgvZone.Name = "dgvZone";
            dgvZone.RowHeadersVisible = false;
            dgvZone.RowTemplate.Height = 25;
            dgvZone.Size = new Size(664, 402);
            dgvZone.TabIndex = 4;
            dgvZone.CellValueChanged += dgv_CellValueChanged;
            // 
            // colZoneOrdNum
            // 
            colZoneOrdNum.DataPropertyName = "OrdNum";
            colZoneOrdNum.HeaderText = "№ зоны С2000-ПП";
            colZoneOrdNum.Name = "colZoneOrdNum";
            colZoneOrdNum.ReadOnly = true;
            colZoneOrdNum.SortMode = DataGridViewColumnSortMode.NotSortable;
            colZoneOrdNum.Width = 140;
            // 
            // colZoneName
            // 
            colZoneName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colZoneName.DataPropertyName = "Name";
            dataGridViewCellStyle3.Alignment = DataGridViewContentAlignment.MiddleLeft;
            colZoneName.DefaultCellStyle = dataGridViewCellStyle3;
            colZoneName.HeaderText = "Наименование тега";
            colZoneName.Name = "colZoneName";
            colZoneName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colZoneTagCode
            // 
            colZoneTagCode.DataPropertyName = "TagCode";
            colZoneTagCode.HeaderText = "Код тега / команды";
            colZoneTagCode.Name = "colZoneTagCode";
            colZoneTagCode.ReadOnly = true;
            colZoneTagCode.SortMode = DataGridViewColumnSortMode.NotSortable;
            colZoneTagCode.Width = 120;
            // 
            // colZoneControl
            // 
            colZoneControl.DataPropertyName = "Control";
            colZoneControl.HeaderText = "Контроль";
            colZoneControl.Name = "colZoneControl";
            colZoneControl.Width = 70;
            // 
            // bsZone
            // 
            bsZone.AllowNew = false;
            // 
            // btnSelectAllZones
            // 
            btnSelectAllZones.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelectAllZones.Location = new Point(464, 6);
            btnSelectAllZones.Name = "btnSelectAllZones";
            btnSelectAllZones.Size = new Size(100, 23);
            btnSelectAllZones.TabIndex = 2;
            btnSelectAllZones.Text = "Выбрать все";
            btnSelectAllZones.UseVisualStyleBackColor = true;
            btnSelectAllZones.Click += btnSelectAll_Click;
            // 
            // btnDeselectAllZones
            // 
            btnDeselectAllZones.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDeselectAllZones.Location = new Point(570, 6);
            btnDeselectAllZones.Name = "btnDeselectAllZones";
            btnDeselectAllZones.Size = new Size(100, 23);
            btnDeselectAllZones.TabIndex = 3;
            btnDeselectAllZones.Text = "Отменить все";
            btnDeselectAllZones.UseVisualStyleBackColor = true;
            btnDeselectAllZones.Click += btnDeselectAll_Click;
            // 
            // btnClearZoneNames
            // 
            btnClearZoneNames.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClearZoneNames.Location = new Point(308, 6);
            btnClearZoneNames.Name = "btnClearZoneNames";
            btnClearZoneNames.Size = new Size(150, 23);
            btnClearZoneNames.TabIndex = 1;
            btnClearZoneNames.Text = "Очистить наименования";
            btnClearZoneNames.UseVisualStyleBackColor = true;
            btnClearZoneNames.Click += btnClearNames_Click;
            // 
            // lblZones
            // 
            lblZones.AutoSize = true;
            lblZones.Location = new Point(3, 10);
            lblZones.Name = "lblZones";
            lblZones.Size = new Size(223, 15);
            lblZones.TabIndex = 0;
            lblZones.Text = "Выбор контролируемых зон С2000-ПП";
            // 
            // pageSections
            // 
            pageSections.Controls.Add(dgvSection);
            pageSections.Controls.Add(btnSelectAllSections);
            pageSections.Controls.Add(btnDeselectAllSections);
            pageSections.Controls.Add(btnClearSectionNames);
            pageSections.Controls.Add(lblSections);
            pageSections.Location = new Point(4, 24);
            pageSections.Name = "pageSections";
            pageSections.Padding = new Padding(3);
            pageSections.Size = new Size(676, 443);
            pageSections.TabIndex = 1;
            pageSections.Text = "Разделы";
            pageSections.UseVisualStyleBackColor = true;
            // 
            // dgvSection
            // 
            dgvSection.AllowUserToResizeRows = false;
            dgvSection.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvSection.AutoGenerateColumns = false;
            dataGridViewCellStyle4.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle4.BackColor = SystemColors.Control;
            dataGridViewCellStyle4.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle4.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = DataGridViewTriState.True;
            dgvSection.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            dgvSection.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvSection.Columns.AddRange(new DataGridViewColumn[] { colSectionOrdNum, colSectionName, colSectionTagCode, colSectionControl });
            dgvSection.DataSource = bsSection;
            dataGridViewCellStyle5.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle5.BackColor = SystemColors.Window;
            dataGridViewCellStyle5.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle5.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle5.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle5.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle5.WrapMode = DataGridViewTriState.False;
            dgvSection.DefaultCellStyle = dataGridViewCellStyle5;
            dgvSection.Location = new Point(6, 35);
            dgvSection.Name = "dgvSection";
            dgvSection.RowHeadersVisible = false;
            dgvSection.RowTemplate.Height = 25;
            dgvSection.Size = new Size(664, 402);
            dgvSection.TabIndex = 5;
            dgvSection.CellValueChanged += dgv_CellValueChanged;
            // 
            // colSectionOrdNum
            // 
            colSectionOrdNum.DataPropertyName = "OrdNum";
            colSectionOrdNum.HeaderText = "№ раздела С2000-ПП";
            colSectionOrdNum.Name = "colSectionOrdNum";
            colSectionOrdNum.ReadOnly = true;
            colSectionOrdNum.SortMode = DataGridViewColumnSortMode.NotSortable;
            colSectionOrdNum.Width = 140;
            // 
            // colSectionName
            // 
            colSectionName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colSectionName.DataPropertyName = "Name";
            dataGridViewCellStyle6.Alignment = DataGridViewContentAlignment.MiddleLeft;
            colSectionName.DefaultCellStyle = dataGridViewCellStyle6;
            colSectionName.HeaderText = "Наименование тега";
            colSectionName.Name = "colSectionName";
            colSectionName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colSectionTagCode
            // 
            colSectionTagCode.DataPropertyName = "TagCode";
            colSectionTagCode.HeaderText = "Код тега / команды";
            colSectionTagCode.Name = "colSectionTagCode";
            colSectionTagCode.ReadOnly = true;
            colSectionTagCode.SortMode = DataGridViewColumnSortMode.NotSortable;
            colSectionTagCode.Width = 120;
            // 
            // colSectionControl
            // 
            colSectionControl.DataPropertyName = "Control";
            colSectionControl.HeaderText = "Контроль";
            colSectionControl.Name = "colSectionControl";
            colSectionControl.Width = 70;
            // 
            // bsSection
            // 
            bsSection.AllowNew = false;
            // 
            // btnSelectAllSections
            // 
            btnSelectAllSections.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelectAllSections.Location = new Point(464, 6);
            btnSelectAllSections.Name = "btnSelectAllSections";
            btnSelectAllSections.Size = new Size(100, 23);
            btnSelectAllSections.TabIndex = 2;
            btnSelectAllSections.Text = "Выбрать все";
            btnSelectAllSections.UseVisualStyleBackColor = true;
            btnSelectAllSections.Click += btnSelectAll_Click;
            // 
            // btnDeselectAllSections
            // 
            btnDeselectAllSections.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDeselectAllSections.Location = new Point(570, 6);
            btnDeselectAllSections.Name = "btnDeselectAllSections";
            btnDeselectAllSections.Size = new Size(100, 23);
            btnDeselectAllSections.TabIndex = 3;
            btnDeselectAllSections.Text = "Отменить все";
            btnDeselectAllSections.UseVisualStyleBackColor = true;
            btnDeselectAllSections.Click += btnDeselectAll_Click;
            // 
            // btnClearSectionNames
            // 
            btnClearSectionNames.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClearSectionNames.Location = new Point(308, 6);
            btnClearSectionNames.Name = "btnClearSectionNames";
            btnClearSectionNames.Size = new Size(150, 23);
            btnClearSectionNames.TabIndex = 1;
            btnClearSectionNames.Text = "Очистить наименования";
            btnClearSectionNames.UseVisualStyleBackColor = true;
            btnClearSectionNames.Click += btnClearNames_Click;
            // 
            // lblSections
            // 
            lblSections.AutoSize = true;
            lblSections.Location = new Point(3, 10);
            lblSections.Name = "lblSections";
            lblSections.Size = new Size(254, 15);
            lblSections.TabIndex = 0;
            lblSections.Text = "Выбор контролируемых разделов С2000-ПП";
            // 
            // pageRelays
            // 
            pageRelays.Controls.Add(dgvRelay);
            pageRelays.Controls.Add(btnSelectAllRelays);
            pageRelays.Controls.Add(btnDeselectAllRelays);
            pageRelays.Controls.Add(btnClearRelayNames);
            pageRelays.Controls.Add(lblRelays);
            pageRelays.Location = new Point(4, 24);
            pageRelays.Name = "pageRelays";
            pageRelays.Padding = new Padding(3);
            pageRelays.Size = new Size(676, 443);
            pageRelays.TabIndex = 2;
            pageRelays.Text = "Реле";
            pageRelays.UseVisualStyleBackColor = true;
            // 
            // dgvRelay
            // 
            dgvRelay.AllowUserToResizeRows = false;
            dgvRelay.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvRelay.AutoGenerateColumns = false;
            dataGridViewCellStyle7.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle7.BackColor = SystemColors.Control;
            dataGridViewCellStyle7.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle7.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle7.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle7.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle7.WrapMode = DataGridViewTriState.True;
            dgvRelay.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle7;
            dgvRelay.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvRelay.Columns.AddRange(new DataGridViewColumn[] { colRelayOrdNum, colRelayName, colRelayTagCode, colRelayControl });
            dgvRelay.DataSource = bsRelay;
            dataGridViewCellStyle8.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle8.BackColor = SystemColors.Window;
            dataGridViewCellStyle8.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle8.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle8.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = DataGridViewTriState.False;
            dgvRelay.DefaultCellStyle = dataGridViewCellStyle8;
            dgvRelay.Location = new Point(6, 35);
            dgvRelay.Name = "dgvRelay";
            dgvRelay.RowHeadersVisible = false;
            dgvRelay.RowTemplate.Height = 25;
            dgvRelay.Size = new Size(664, 402);
            dgvRelay.TabIndex = 6;
            dgvRelay.CellValueChanged += dgv_CellValueChanged;
            // 
            // colRelayOrdNum
            // 
            colRelayOrdNum.DataPropertyName = "OrdNum";
            colRelayOrdNum.HeaderText = "№ реле С2000-ПП";
            colRelayOrdNum.Name = "colRelayOrdNum";
            colRelayOrdNum.ReadOnly = true;
            colRelayOrdNum.SortMode = DataGridViewColumnSortMode.NotSortable;
            colRelayOrdNum.Width = 140;
            // 
            // colRelayName
            // 
            colRelayName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colRelayName.DataPropertyName = "Name";
            dataGridViewCellStyle9.Alignment = DataGridViewContentAlignment.MiddleLeft;
            colRelayName.DefaultCellStyle = dataGridViewCellStyle9;
            colRelayName.HeaderText = "Наименование тега";
            colRelayName.Name = "colRelayName";
            colRelayName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colRelayTagCode
            // 
            colRelayTagCode.DataPropertyName = "TagCode";
            colRelayTagCode.HeaderText = "Код тега / команды";
            colRelayTagCode.Name = "colRelayTagCode";
            colRelayTagCode.ReadOnly = true;
            colRelayTagCode.SortMode = DataGridViewColumnSortMode.NotSortable;
            colRelayTagCode.Width = 120;
            // 
            // colRelayControl
            // 
            colRelayControl.DataPropertyName = "Control";
            colRelayControl.HeaderText = "Контроль";
            colRelayControl.Name = "colRelayControl";
            colRelayControl.Width = 70;
            // 
            // bsRelay
            // 
            bsRelay.AllowNew = false;
            // 
            // btnSelectAllRelays
            // 
            btnSelectAllRelays.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelectAllRelays.Location = new Point(464, 6);
            btnSelectAllRelays.Name = "btnSelectAllRelays";
            btnSelectAllRelays.Size = new Size(100, 23);
            btnSelectAllRelays.TabIndex = 2;
            btnSelectAllRelays.Text = "Выбрать все";
            btnSelectAllRelays.UseVisualStyleBackColor = true;
            btnSelectAllRelays.Click += btnSelectAll_Click;
            // 
            // btnDeselectAllRelays
            // 
            btnDeselectAllRelays.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDeselectAllRelays.Location = new Point(570, 6);
            btnDeselectAllRelays.Name = "btnDeselectAllRelays";
            btnDeselectAllRelays.Size = new Size(100, 23);
            btnDeselectAllRelays.TabIndex = 3;
            btnDeselectAllRelays.Text = "Отменить все";
            btnDeselectAllRelays.UseVisualStyleBackColor = true;
            btnDeselectAllRelays.Click += btnDeselectAll_Click;
            // 
            // btnClearRelayNames
            // 
            btnClearRelayNames.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClearRelayNames.Location = new Point(308, 6);
            btnClearRelayNames.Name = "btnClearRelayNames";
            btnClearRelayNames.Size = new Size(150, 23);
            btnClearRelayNames.TabIndex = 1;
            btnClearRelayNames.Text = "Очистить наименования";
            btnClearRelayNames.UseVisualStyleBackColor = true;
            btnClearRelayNames.Click += btnClearNames_Click;
            // 
            // lblRelays
            // 
            lblRelays.AutoSize = true;
            lblRelays.Location = new Point(3, 10);
            lblRelays.Name = "lblRelays";
            lblRelays.Size = new Size(230, 15);
            lblRelays.TabIndex = 0;
            lblRelays.Text = "Выбор контролируемых реле С2000-ПП";
            // 
            // pageNumElems
            // 
            pageNumElems.Controls.Add(dgvNumElem);
            pageNumElems.Controls.Add(btnSelectAllNumElems);
            pageNumElems.Controls.Add(btnDeselectAllNumElems);
            pageNumElems.Controls.Add(btnClearNumElemNames);
            pageNumElems.Controls.Add(lblNumElems);
            pageNumElems.Location = new Point(4, 24);
            pageNumElems.Name = "pageNumElems";
            pageNumElems.Padding = new Padding(3);
            pageNumElems.Size = new Size(676, 443);
            pageNumElems.TabIndex = 4;
            pageNumElems.Text = "Числовые параметры";
            pageNumElems.UseVisualStyleBackColor = true;
            // 
            // dgvNumElem
            // 
            dgvNumElem.AllowUserToResizeRows = false;
            dgvNumElem.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvNumElem.AutoGenerateColumns = false;
            dataGridViewCellStyle10.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle10.BackColor = SystemColors.Control;
            dataGridViewCellStyle10.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle10.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle10.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle10.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle10.WrapMode = DataGridViewTriState.True;
            dgvNumElem.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle10;
            dgvNumElem.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvNumElem.Columns.AddRange(new DataGridViewColumn[] { colNumElemOrdNum, colNumElemName, colNumElemType, colNumElemTagCode, colNumElemControl });
            dgvNumElem.DataSource = bsNumElem;
            dataGridViewCellStyle11.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle11.BackColor = SystemColors.Window;
            dataGridViewCellStyle11.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point);
            dataGridViewCellStyle11.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle11.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle11.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = DataGridViewTriState.False;
            dgvNumElem.DefaultCellStyle = dataGridViewCellStyle11;
            dgvNumElem.Location = new Point(6, 35);
            dgvNumElem.Name = "dgvNumElem";
            dgvNumElem.RowHeadersVisible = false;
            dgvNumElem.RowTemplate.Height = 25;
            dgvNumElem.Size = new Size(664, 402);
            dgvNumElem.TabIndex = 9;
            dgvNumElem.CellValueChanged += dgv_CellValueChanged;
            // 
            // btnSelectAllNumElems
            // 
            btnSelectAllNumElems.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSelectAllNumElems.Location = new Point(464, 6);
            btnSelectAllNumElems.Name = "btnSelectAllNumElems";
            btnSelectAllNumElems.Size = new Size(100, 23);
            btnSelectAllNumElems.TabIndex = 7;
            btnSelectAllNumElems.Text = "Выбрать все";
            btnSelectAllNumElems.UseVisualStyleBackColor = true;
            btnSelectAllNumElems.Click += btnSelectAll_Click;
            // 
            // btnDeselectAllNumElems
            // 
            btnDeselectAllNumElems.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnDeselectAllNumElems.Location = new Point(570, 6);
            btnDeselectAllNumElems.Name = "btnDeselectAllNumElems";
            btnDeselectAllNumElems.Size = new Size(100, 23);
            btnDeselectAllNumElems.TabIndex = 8;
            btnDeselectAllNumElems.Text = "Отменить все";
            btnDeselectAllNumElems.UseVisualStyleBackColor = true;
            btnDeselectAllNumElems.Click += btnDeselectAll_Click;
            // 
            // btnClearNumElemNames
            // 
            btnClearNumElemNames.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnClearNumElemNames.Location = new Point(308, 6);
            btnClearNumElemNames.Name = "btnClearNumElemNames";
            btnClearNumElemNames.Size = new Size(150, 23);
            btnClearNumElemNames.TabIndex = 6;
            btnClearNumElemNames.Text = "Очистить наименования";
            btnClearNumElemNames.UseVisualStyleBackColor = true;
            btnClearNumElemNames.Click += btnClearNames_Click;
            // 
            // lblNumElems
            // 
            lblNumElems.AutoSize = true;
            lblNumElems.Location = new Point(3, 10);
            lblNumElems.Name = "lblNumElems";
            lblNumElems.Size = new Size(261, 15);
            lblNumElems.TabIndex = 5;
            lblNumElems.Text = "Выбор опрашиваемых числовых параметров";
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.Location = new Point(516, 6);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(75, 23);
            btnSave.TabIndex = 1;
            btnSave.Text = "Сохранить";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // btnClose
            // 
            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(597, 6);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(75, 23);
            btnClose.TabIndex = 2;
            btnClose.Text = "Закрыть";
            btnClose.UseVisualStyleBackColor = true;
            // 
            // pnlBottom
            // 
            pnlBottom.Controls.Add(btnSave);
            pnlBottom.Controls.Add(btnClose);
            pnlBottom.Dock = DockStyle.Bottom;
            pnlBottom.Location = new Point(0, 471);
            pnlBottom.Name = "pnlBottom";
            pnlBottom.Size = new Size(684, 41);
            pnlBottom.TabIndex = 3;
            // 
            // colNumElemOrdNum
            // 
            colNumElemOrdNum.DataPropertyName = "OrdNum";
            colNumElemOrdNum.HeaderText = "№ параметра";
            colNumElemOrdNum.Name = "colNumElemOrdNum";
            colNumElemOrdNum.ReadOnly = true;
            colNumElemOrdNum.SortMode = DataGridViewColumnSortMode.NotSortable;
            colNumElemOrdNum.Width = 140;
            // 
            // colNumElemName
            // 
            colNumElemName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colNumElemName.DataPropertyName = "Name";
            dataGridViewCellStyle12.Alignment = DataGridViewContentAlignment.MiddleLeft;
            colNumElemName.DefaultCellStyle = dataGridViewCellStyle12;
            colNumElemName.HeaderText = "Наименование тега";
            colNumElemName.Name = "colNumElemName";
            colNumElemName.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // colNumElemType
            // 
            colNumElemType.DataPropertyName = "NumElemType";
            dataGridViewCellStyle13.Alignment = DataGridViewContentAlignment.MiddleLeft;
            colNumElemType.DefaultCellStyle = dataGridViewCellStyle13;
            colNumElemType.DisplayStyleForCurrentCellOnly = true;
            colNumElemType.HeaderText = "Тип";
            colNumElemType.Name = "colNumElemType";
            // 
            // colNumElemTagCode
            // 
            colNumElemTagCode.DataPropertyName = "TagCode";
            colNumElemTagCode.HeaderText = "Код тега";
            colNumElemTagCode.Name = "colNumElemTagCode";
            colNumElemTagCode.ReadOnly = true;
            colNumElemTagCode.SortMode = DataGridViewColumnSortMode.NotSortable;
            colNumElemTagCode.Width = 120;
            // 
            // colNumElemControl
            // 
            colNumElemControl.DataPropertyName = "Control";
            colNumElemControl.HeaderText = "Опрос";
            colNumElemControl.Name = "colNumElemControl";
            colNumElemControl.Width = 70;
            // 
            // FrmDeviceConfig
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnClose;
            ClientSize = new Size(684, 512);
            Controls.Add(tabControl);
            Controls.Add(pnlBottom);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(600, 400);
            Name = "FrmDeviceConfig";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Свойства устройства {0} - Болид С2000-ПП";
            FormClosing += FrmDevice_FormClosing;
            Load += FrmDeviceConfig_Load;
            tabControl.ResumeLayout(false);
            pageZones.ResumeLayout(false);
            pageZones.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvZone).EndInit();
            ((System.ComponentModel.ISupportInitialize)bsZone).EndInit();
            pageSections.ResumeLayout(false);
            pageSections.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvSection).EndInit();
            ((System.ComponentModel.ISupportInitialize)bsSection).EndInit();
            pageRelays.ResumeLayout(false);
            pageRelays.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvRelay).EndInit();
            ((System.ComponentModel.ISupportInitialize)bsRelay).EndInit();
            pageNumElems.ResumeLayout(false);
            pageNumElems.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dgvNumElem).EndInit();
            ((System.ComponentModel.ISupportInitialize)bsNumElem).EndInit();
            pnlBottom.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        private TabControl tabControl;
        private TabPage pageZones;
        private TabPage pageSections;
        private Button btnSave;
        private Button btnClose;
        private TabPage pageRelays;
        private Button btnSelectAllZones;
        private Button btnDeselectAllZones;
        private Label lblZones;
        private Label lblSections;
        private Button btnSelectAllSections;
        private Button btnDeselectAllSections;
        private Label lblRelays;
        private Button btnSelectAllRelays;
        private Button btnDeselectAllRelays;
        private Panel pnlBottom;
        private BindingSource bsZone;
        private BindingSource bsSection;
        private BindingSource bsRelay;
        private Button btnClearZoneNames;
        private Button btnClearSectionNames;
        private Button btnClearRelayNames;
        private TabPage pageNumElems;
        private Button btnClearNumElemNames;
        private Label lblNumElems;
        private Button btnSelectAllNumElems;
        private Button btnDeselectAllNumElems;
        private BindingSource bsNumElem;
        private DataGridView dgvZone;
        private DataGridView dgvSection;
        private DataGridViewTextBoxColumn colZoneOrdNum;
        private DataGridViewTextBoxColumn colZoneName;
        private DataGridViewTextBoxColumn colZoneTagCode;
        private DataGridViewCheckBoxColumn colZoneControl;
        private DataGridView dgvRelay;
        private DataGridViewTextBoxColumn colSectionOrdNum;
        private DataGridViewTextBoxColumn colSectionName;
        private DataGridViewTextBoxColumn colSectionTagCode;
        private DataGridViewCheckBoxColumn colSectionControl;
        private DataGridViewTextBoxColumn colRelayOrdNum;
        private DataGridViewTextBoxColumn colRelayName;
        private DataGridViewTextBoxColumn colRelayTagCode;
        private DataGridViewCheckBoxColumn colRelayControl;
        private DataGridView dgvNumElem;
        private DataGridViewTextBoxColumn colNumElemOrdNum;
        private DataGridViewTextBoxColumn colNumElemName;
        private DataGridViewComboBoxColumn colNumElemType;
        private DataGridViewTextBoxColumn colNumElemTagCode;
        private DataGridViewCheckBoxColumn colNumElemControl;
    }
}
