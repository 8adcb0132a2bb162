namespace BrireNor
{
    partial class ApplicationConnection
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationConnection));
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.label1 = new System.Windows.Forms.Label();
            this.txt_DataSource = new System.Windows.Forms.TextBox();
            this.chkbx_WindowsAuth = new System.Windows.Forms.CheckBox();
            this.txt_Pass = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txt_User = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.chkbx_ReadOnly = new System.Windows.Forms.CheckBox();
            this.btn_Start = new System.Windows.Forms.Button();
            this.txt_ConnectionString = new System.Windows.Forms.TextBox();
            this.cmbx_Databases = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lbl_Status = new System.Windows.Forms.TextBox();
            this.backgroundWorker2 = new System.ComponentModel.BackgroundWorker();
            this.label5 = new System.Windows.Forms.Label();
            this.cmbx_Workload = new System.Windows.Forms.ComboBox();
            this.chkbx_MultiSubnet = new System.Windows.Forms.CheckBox();
            this.nud_Timeout = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.chkbx_ReadWrite = new System.Windows.Forms.CheckBox();
            this.chkbx_DisablePooling = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.nud_Timeout)).BeginInit();
            this.SuspendLayout();
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 11);
            this.label1.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Data Source:";
            // 
            // txt_DataSource
            // 
            this.txt_DataSource.Location = new System.Drawing.Point(83, 11);
            this.txt_DataSource.Margin = new System.Windows.Forms.Padding(2);
            this.txt_DataSource.Name = "txt_DataSource";
            this.txt_DataSource.Size = new System.Drawing.Size(146, 20);
            this.txt_DataSource.TabIndex = 1;
            // 
            // chkbx_WindowsAuth
            // 
            this.chkbx_WindowsAuth.AutoSize = true;
            this.chkbx_WindowsAuth.Location = new System.Drawing.Point(83, 33);
            this.chkbx_WindowsAuth.Margin = new System.Windows.Forms.Padding(2);
            this.chkbx_WindowsAuth.Name = "chkbx_WindowsAuth";
            this.chkbx_WindowsAuth.Size = new System.Drawing.Size(141, 17);
            this.chkbx_WindowsAuth.TabIndex = 2;
            this.chkbx_WindowsAuth.Text = "Windows Authentication";
            this.chkbx_WindowsAuth.UseVisualStyleBackColor = true;
            this.chkbx_WindowsAuth.CheckedChanged += new System.EventHandler(this.chkbx_WindowsAuth_CheckedChanged);
            // 
            // txt_Pass
            // 
            this.txt_Pass.Location = new System.Drawing.Point(83, 78);
            this.txt_Pass.Margin = new System.Windows.Forms.Padding(2);
            this.txt_Pass.Name = "txt_Pass";
            this.txt_Pass.Size = new System.Drawing.Size(146, 20);
            this.txt_Pass.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 78);
            this.label2.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Password:";
            // 
            // txt_User
            // 
            this.txt_User.Location = new System.Drawing.Point(83, 55);
            this.txt_User.Margin = new System.Windows.Forms.Padding(2);
            this.txt_User.Name = "txt_User";
            this.txt_User.Size = new System.Drawing.Size(146, 20);
            this.txt_User.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 55);
            this.label3.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(58, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Username:";
            // 
            // chkbx_ReadOnly
            // 
            this.chkbx_ReadOnly.AutoSize = true;
            this.chkbx_ReadOnly.Location = new System.Drawing.Point(83, 102);
            this.chkbx_ReadOnly.Margin = new System.Windows.Forms.Padding(2);
            this.chkbx_ReadOnly.Name = "chkbx_ReadOnly";
            this.chkbx_ReadOnly.Size = new System.Drawing.Size(130, 17);
            this.chkbx_ReadOnly.TabIndex = 5;
            this.chkbx_ReadOnly.Text = "ReadOnly Connection";
            this.chkbx_ReadOnly.UseVisualStyleBackColor = true;
            this.chkbx_ReadOnly.CheckedChanged += new System.EventHandler(this.chkbx_ReadOnly_CheckedChanged);
            // 
            // btn_Start
            // 
            this.btn_Start.Location = new System.Drawing.Point(242, 20);
            this.btn_Start.Margin = new System.Windows.Forms.Padding(2);
            this.btn_Start.Name = "btn_Start";
            this.btn_Start.Size = new System.Drawing.Size(90, 72);
            this.btn_Start.TabIndex = 7;
            this.btn_Start.Text = "Start";
            this.btn_Start.UseVisualStyleBackColor = true;
            this.btn_Start.Click += new System.EventHandler(this.btn_Start_Click);
            // 
            // txt_ConnectionString
            // 
            this.txt_ConnectionString.Enabled = false;
            this.txt_ConnectionString.Location = new System.Drawing.Point(9, 276);
            this.txt_ConnectionString.Margin = new System.Windows.Forms.Padding(2);
            this.txt_ConnectionString.Multiline = true;
            this.txt_ConnectionString.Name = "txt_ConnectionString";
            this.txt_ConnectionString.Size = new System.Drawing.Size(324, 76);
            this.txt_ConnectionString.TabIndex = 9;
            // 
            // cmbx_Databases
            // 
            this.cmbx_Databases.FormattingEnabled = true;
            this.cmbx_Databases.Location = new System.Drawing.Point(83, 227);
            this.cmbx_Databases.Margin = new System.Windows.Forms.Padding(2);
            this.cmbx_Databases.Name = "cmbx_Databases";
            this.cmbx_Databases.Size = new System.Drawing.Size(146, 21);
            this.cmbx_Databases.TabIndex = 6;
            this.cmbx_Databases.Enter += new System.EventHandler(this.cmbx_Databases_Enter);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(10, 230);
            this.label4.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(56, 13);
            this.label4.TabIndex = 12;
            this.label4.Text = "Database:";
            // 
            // lbl_Status
            // 
            this.lbl_Status.BackColor = System.Drawing.SystemColors.MenuBar;
            this.lbl_Status.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.lbl_Status.Location = new System.Drawing.Point(9, 361);
            this.lbl_Status.Margin = new System.Windows.Forms.Padding(2);
            this.lbl_Status.Multiline = true;
            this.lbl_Status.Name = "lbl_Status";
            this.lbl_Status.Size = new System.Drawing.Size(323, 75);
            this.lbl_Status.TabIndex = 13;
            // 
            // backgroundWorker2
            // 
            this.backgroundWorker2.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker2_DoWork);
            this.backgroundWorker2.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker2_RunWorkerCompleted);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(10, 254);
            this.label5.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(56, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "Workload:";
            // 
            // cmbx_Workload
            // 
            this.cmbx_Workload.FormattingEnabled = true;
            this.cmbx_Workload.Items.AddRange(new object[] {
            "Read/Write",
            "ReadOnly"});
            this.cmbx_Workload.Location = new System.Drawing.Point(83, 252);
            this.cmbx_Workload.Margin = new System.Windows.Forms.Padding(2);
            this.cmbx_Workload.Name = "cmbx_Workload";
            this.cmbx_Workload.Size = new System.Drawing.Size(146, 21);
            this.cmbx_Workload.TabIndex = 14;
            // 
            // chkbx_MultiSubnet
            // 
            this.chkbx_MultiSubnet.AutoSize = true;
            this.chkbx_MultiSubnet.Location = new System.Drawing.Point(83, 144);
            this.chkbx_MultiSubnet.Margin = new System.Windows.Forms.Padding(2);
            this.chkbx_MultiSubnet.Name = "chkbx_MultiSubnet";
            this.chkbx_MultiSubnet.Size = new System.Drawing.Size(125, 17);
            this.chkbx_MultiSubnet.TabIndex = 16;
            this.chkbx_MultiSubnet.Text = "Multi-Subnet Failover";
            this.chkbx_MultiSubnet.UseVisualStyleBackColor = true;
            // 
            // nud_Timeout
            // 
            this.nud_Timeout.Location = new System.Drawing.Point(83, 204);
            this.nud_Timeout.Margin = new System.Windows.Forms.Padding(2);
            this.nud_Timeout.Name = "nud_Timeout";
            this.nud_Timeout.Size = new System.Drawing.Size(36, 20);
            this.nud_Timeout.TabIndex = 17;
            this.nud_Timeout.Value = new decimal(new int[] {
            15,
            0,
            0,
            0});
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(10, 206);
            this.label6.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(48, 13);
            this.label6.TabIndex = 18;
            this.label6.Text = "Timeout:";
            // 
            // chkbx_ReadWrite
            // 
            this.chkbx_ReadWrite.AutoSize = true;
            this.chkbx_ReadWrite.Location = new System.Drawing.Point(83, 123);
            this.chkbx_ReadWrite.Margin = new System.Windows.Forms.Padding(2);
            this.chkbx_ReadWrite.Name = "chkbx_ReadWrite";
            this.chkbx_ReadWrite.Size = new System.Drawing.Size(134, 17);
            this.chkbx_ReadWrite.TabIndex = 19;
            this.chkbx_ReadWrite.Text = "ReadWrite Connection";
            this.chkbx_ReadWrite.UseVisualStyleBackColor = true;
            this.chkbx_ReadWrite.CheckedChanged += new System.EventHandler(this.chkbx_ReadWrite_CheckedChanged);
            // 
            // chkbx_DisablePooling
            // 
            this.chkbx_DisablePooling.AutoSize = true;
            this.chkbx_DisablePooling.Location = new System.Drawing.Point(83, 165);
            this.chkbx_DisablePooling.Margin = new System.Windows.Forms.Padding(2);
            this.chkbx_DisablePooling.Name = "chkbx_DisablePooling";
            this.chkbx_DisablePooling.Size = new System.Drawing.Size(156, 17);
            this.chkbx_DisablePooling.TabIndex = 20;
            this.chkbx_DisablePooling.Text = "Disable Connection Pooling";
            this.chkbx_DisablePooling.UseVisualStyleBackColor = true;
            // 
            // ApplicationConnection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(341, 448);
            this.Controls.Add(this.chkbx_DisablePooling);
            this.Controls.Add(this.chkbx_ReadWrite);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.nud_Timeout);
            this.Controls.Add(this.chkbx_MultiSubnet);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.cmbx_Workload);
            this.Controls.Add(this.lbl_Status);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.cmbx_Databases);
            this.Controls.Add(this.txt_ConnectionString);
            this.Controls.Add(this.btn_Start);
            this.Controls.Add(this.chkbx_ReadOnly);
            this.Controls.Add(this.txt_User);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.txt_Pass);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.chkbx_WindowsAuth);
            this.Controls.Add(this.txt_DataSource);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ApplicationConnection";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "ApplicationConnection";
            ((System.ComponentModel.ISupportInitialize)(this.nud_Timeout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txt_DataSource;
        private System.Windows.Forms.CheckBox chkbx_WindowsAuth;
        private System.Windows.Forms.TextBox txt_Pass;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txt_User;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkbx_ReadOnly;
        private System.Windows.Forms.Button btn_Start;
        private System.Windows.Forms.TextBox txt_ConnectionString;
        private System.Windows.Forms.ComboBox cmbx_Databases;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox lbl_Status;
        private System.ComponentModel.BackgroundWorker backgroundWorker2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cmbx_Workload;
        private System.Windows.Forms.CheckBox chkbx_MultiSubnet;
        private System.Windows.Forms.NumericUpDown nud_Timeout;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox chkbx_ReadWrite;
        private System.Windows.Forms.CheckBox chkbx_DisablePooling;
    }
}
