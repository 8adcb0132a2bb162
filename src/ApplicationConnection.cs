/*
 * Runs a repeated SQL Server connection test from a form. Start builds a connection string from
 * the inputs, and backgroundWorker1 then opens it, runs a small batch and reports the server name
 * and a row count. The worker's completion handler queues the next pass straight away, until Stop
 * clears isrunning. A second worker fills the database drop-down when it gains focus, by listing
 * names from sys.databases. Both workers return a ConnectionResults, and the isrunning flag and
 * the connectionString field are shared between the Start handler and the loop's completion
 * handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

namespace BrireNor
{
    public partial class ApplicationConnection : Form
    {
        /// <summary>
        /// Set by Start and cleared by Stop. The completion handler of backgroundWorker1 reads it
        /// to decide whether to queue another pass, and that check is what actually ends the loop.
        /// </summary>
        bool isrunning = false;
        /// <summary>
        /// Built by the Start button and used by every pass of its loop.
        /// </summary>
        string connectionString;

        /// <summary>
        /// Defaults the workload to Read/Write and preloads the connection fields from optional
        /// appSettings keys. A key that is absent leaves the designer value in place.
        /// </summary>
        public ApplicationConnection()
        {
            InitializeComponent();

            lbl_Status.Text = "";
            cmbx_Workload.SelectedItem = "Read/Write";

            backgroundWorker1.WorkerSupportsCancellation = true;
            backgroundWorker2.WorkerSupportsCancellation = true;

            // Read Connection settings from App.config
            if (ConfigurationManager.AppSettings.AllKeys.Contains("DefaultServerName"))
                txt_DataSource.Text = ConfigurationManager.AppSettings["DefaultServerName"];
            if (ConfigurationManager.AppSettings.AllKeys.Contains("DefaultPassword"))
                txt_Pass.Text = ConfigurationManager.AppSettings["DefaultPassword"];
            if (ConfigurationManager.AppSettings.AllKeys.Contains("DefaultLogin"))
                txt_User.Text = ConfigurationManager.AppSettings["DefaultLogin"];
            if (ConfigurationManager.AppSettings.AllKeys.Contains("DefaultDatabase"))
                cmbx_Databases.Text = ConfigurationManager.AppSettings["DefaultDatabase"];
            // A value that does not parse as a decimal is ignored and the designer default of 15
            // stays. The control keeps its default 0 to 100 range, so a parsed value has to fall
            // inside it.
            if (ConfigurationManager.AppSettings.AllKeys.Contains("DefaultTimeout"))
            {
                decimal timeout;
                if(decimal.TryParse(ConfigurationManager.AppSettings["DefaultTimeout"], out timeout))
                    nud_Timeout.Value = timeout;
            }
        }

        /// <summary>
        /// With integrated security the user and password are not used, so both boxes are disabled
        /// while this is checked. Their text is kept.
        /// </summary>
        private void chkbx_WindowsAuth_CheckedChanged(object sender, EventArgs e)
        {
            if (chkbx_WindowsAuth.Checked)
            {
                txt_Pass.Enabled = false;
                txt_User.Enabled = false;
            }
            else
            {
                txt_Pass.Enabled = true;
                txt_User.Enabled = true;
            }
        }

        /// <summary>
        /// Toggles between starting and stopping the loop, using the button caption as the state.
        /// Example: source srv1, Windows auth, no database, timeout 15 and ReadOnly checked give
        /// Data Source=srv1;Integrated Security=SSPI;Connect
        /// Timeout=15;ApplicationIntent=ReadOnly;.
        /// </summary>
        private void btn_Start_Click(object sender, EventArgs e)
        {
            if (btn_Start.Text == "Start")
            {
                btn_Start.Text = "Stop";
                isrunning = true;

                // Create Connection string
                connectionString = "Provider=SQLNCLI11.1;";
                connectionString = string.Format("Data Source={0};", txt_DataSource.Text);
                if (chkbx_WindowsAuth.Checked)
                    connectionString += "Integrated Security=SSPI;";
                else
                    connectionString += string.Format("User ID={0};Password={1};", txt_User.Text, txt_Pass.Text);
                if (cmbx_Databases.Text != string.Empty)
                    connectionString += string.Format("Initial Catalog={0};", cmbx_Databases.Text);
                connectionString += string.Format("Connect Timeout={0};", nud_Timeout.Value);
                // Once either intent box has been toggled, their handlers keep them opposite, so
                // at most one ApplicationIntent key is added. Before any toggle neither box is
                // checked and no intent key is sent.
                if(chkbx_ReadOnly.Checked)
                    connectionString += "ApplicationIntent=ReadOnly;";
                if (chkbx_ReadWrite.Checked)
                    connectionString += "ApplicationIntent=ReadWrite;";
                if (chkbx_DisablePooling.Checked)
                    connectionString += "Pooling=False;";
                if (chkbx_MultiSubnet.Checked)
                    connectionString += "MultiSubnetFailover=True;";

                txt_ConnectionString.Text = connectionString;

                // The workload choice travels apart from the string. It decides which batch the
                // worker runs, not how it connects.
                WorkerVariables workVar = new WorkerVariables();
                workVar.IsReadWrite = cmbx_Workload.SelectedItem == "Read/Write";
                workVar.connectionString = connectionString;

                // If a pass from an earlier run is still in flight, no new pass starts here. That
                // pass's completion handler sees isrunning set and carries on the loop with the
                // newly built connectionString field.
                if (!backgroundWorker1.IsBusy)
                    backgroundWorker1.RunWorkerAsync(workVar);
            }
            else
            {
                btn_Start.Text = "Start";
                isrunning = false;

                // DoWork does not check for cancellation, so the pass in progress runs to its end.
                // The loop stops because the completion handler then finds isrunning false.
                backgroundWorker1.CancelAsync();
            }
        }

        /// <summary>
        /// Runs on each focus of the drop-down to list the server's databases. It unbinds the
        /// previous list before the new lookup. The string matches the one Start builds, but adds
        /// no ReadWrite intent and no pooling key.
        /// </summary>
        private void cmbx_Databases_Enter(object sender, EventArgs e)
        {
            cmbx_Databases.DataSource = null;

            // Create Connection string
            string connectionString = "Provider=SQLNCLI11.1;";
            connectionString = string.Format("Data Source={0};", txt_DataSource.Text);
            if (chkbx_WindowsAuth.Checked)
                connectionString += "Integrated Security=SSPI;";
            else
                connectionString += string.Format("User ID={0};Password={1};", txt_User.Text, txt_Pass.Text);
            if (cmbx_Databases.Text != string.Empty)
                connectionString += string.Format("Initial Catalog={0};", cmbx_Databases.Text);
            connectionString += string.Format("Connect Timeout={0};", nud_Timeout.Value);
            if (chkbx_ReadOnly.Checked)
                connectionString += "ApplicationIntent=ReadOnly;";
            if (chkbx_MultiSubnet.Checked)
                connectionString += "MultiSubnetFailover=True;";

            txt_ConnectionString.Text = connectionString;

            // A focus event that arrives while a lookup is running is dropped, not queued.
            if (!backgroundWorker2.IsBusy)
                backgroundWorker2.RunWorkerAsync(connectionString);
        }

        /// <summary>
        /// Runs one pass on the worker thread. The completion handler restarts the worker at once,
        /// so the 100 ms sleep sets a floor on the gap between passes.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            WorkerVariables workVar = e.Argument as WorkerVariables;

            Thread.Sleep(100);

            ConnectionResults results = new ConnectionResults();
            results.Successful = true;
            try
            {
                using (SqlConnection conn = new SqlConnection(workVar.connectionString))
                {
                    string sql;

                    // Each batch yields two result sets, the server name and then the count,
                    // because the INSERT returns none. The read-write batch adds one row to
                    // InsertCount per pass, so the count grows by one on each successful pass.
                    if (workVar.IsReadWrite)
                        sql = "SELECT @@SERVERNAME; INSERT INTO InsertCount DEFAULT VALUES; SELECT COUNT(*) FROM InsertCount;";
                    else
                        sql = "SELECT @@SERVERNAME; SELECT COUNT(*) FROM InsertCount;";                    

                    try
                    {
                        conn.Open();

                        using (SqlCommand cmd = new SqlCommand(sql, conn))
                        {
                            using (SqlDataReader dr = cmd.ExecuteReader())
                            {
                                // Reads the single row of the server-name set, and NextResult then
                                // moves on to the count set.
                                dr.Read();
                                results.Message = dr.GetString(0);
                                dr.NextResult();
                                dr.Read();
                                results.RowCount = dr.GetInt32(0);
                            }
                        }
                    }
                    catch (SqlException ex)
                    {
                        // Failures while opening or querying, such as an unreachable server or a
                        // missing InsertCount table, become an unsuccessful result instead of an
                        // exception.
                        results.Successful = false;
                        results.Message = ex.Message;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                // An ArgumentException comes from the connection string itself, for example an
                // unknown keyword. Besides the returned result, a message box is shown, with a
                // specific hint when the unsupported keyword is applicationintent.
                results.Successful = false;
                results.Message = ex.Message;
                if (ex.Message == "Keyword not supported: 'applicationintent'.")
                    MessageBox.Show(@"This application requires the SQL Server 2012 Client to use Readonly connections.", "Missing Feature", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    MessageBox.Show(ex.Message, "An error has occurred!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            e.Result = results;
        }

        /// <summary>
        /// Shows the outcome, then starts the next pass straight away while isrunning is set. This
        /// restart is what makes Start a continuous loop.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ConnectionResults results = e.Result as ConnectionResults;
            if (results.Successful)
            {
                lbl_Status.Text = String.Format("Connected to {0} with {1} rows.", results.Message, results.RowCount);
                lbl_Status.Font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold, GraphicsUnit.Point, 0);
                lbl_Status.ForeColor = Color.DarkGreen;
            }
            else
            {
                lbl_Status.Text = results.Message as string;
                // Error text uses a smaller font than the 12-point success line.
                lbl_Status.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Bold, GraphicsUnit.Point, 0);
                lbl_Status.ForeColor = Color.Red;
            }

            if (isrunning)
            {
                WorkerVariables workVar = new WorkerVariables();
                // The workload is read again on every pass, so changing it mid-run affects the
                // next pass. The connection string stays the one that Start built.
                workVar.IsReadWrite = (cmbx_Workload.SelectedItem == "Read/Write");
                workVar.connectionString = connectionString;

                backgroundWorker1.RunWorkerAsync(workVar);
            }
        }

        /// <summary>
        /// A successful lookup binds the List&lt;string&gt; held in Message directly as the
        /// drop-down's items. A failure only updates the status box.
        /// </summary>
        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ConnectionResults results = e.Result as ConnectionResults;
            if (results.Successful)
            {
                cmbx_Databases.DataSource = results.Message;
            }
            else
            {
                lbl_Status.Text = results.Message as string;
                lbl_Status.Font = new Font("Microsoft Sans Serif", 7.8f, FontStyle.Bold, GraphicsUnit.Point, 0);
                lbl_Status.ForeColor = Color.Red;
            }
        }

        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            ConnectionResults results = new ConnectionResults();
            results.Successful = true;
            try
            {
                using (SqlConnection conn = new SqlConnection(e.Argument as string))
                {
                    try
                    {
                        conn.Open();

                        using (SqlCommand cmd = new SqlCommand("SELECT name FROM sys.databases;", conn))
                        {
                            List<string> dbNames = new List<string>();

                            SqlDataReader dr = cmd.ExecuteReader();

                            // Each row's first column is a database name, added in the order the
                            // rows arrive.
                            while (dr.Read())
                            {
                                dbNames.Add(dr.GetString(0));
                            }

                            results.Message = dbNames;
                        }
                    }
                    catch (SqlException ex)
                    {
                        results.Successful = false;
                        results.Message = ex.Message;
                    }
                }
            }
            catch (ArgumentException ex)
            {
                results.Successful = false;
                results.Message = ex.Message;
                if(ex.Message == "Keyword not supported: 'applicationintent'.")
                    MessageBox.Show(@"This application requires the SQL Server 2012 Client to use Readonly connections.", "Missing Feature", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    MessageBox.Show(ex.Message, "An error has occurred!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            e.Result = results;
        }

        /// <summary>
        /// Each handler sets the other box to the opposite state. The second set makes no change,
        /// so the pair does not flip back and forth, and exactly one box stays checked after any
        /// click.
        /// </summary>
        private void chkbx_ReadWrite_CheckedChanged(object sender, EventArgs e)
        {
            chkbx_ReadOnly.Checked = !chkbx_ReadWrite.Checked;
        }

        private void chkbx_ReadOnly_CheckedChanged(object sender, EventArgs e)
        {
            chkbx_ReadWrite.Checked = !chkbx_ReadOnly.Checked;
        }
    }

    /// <summary>
    /// Carries a worker's outcome. Message holds an error string, the server name or the database
    /// list, depending on the worker and on success. Only backgroundWorker1 sets RowCount.
    /// </summary>
    public class ConnectionResults
    {
        public bool Successful;
        public object Message;
        public int RowCount;
    }

    /// <summary>
    /// Input for one pass of backgroundWorker1, built fresh for each pass.
    /// </summary>
    public class WorkerVariables
    {
        public string connectionString;
        public bool IsReadWrite;
    }
}
