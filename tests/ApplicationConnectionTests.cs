using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using SqlServerStub;
using Xunit;

namespace BrireNor.Tests
{
    /// <summary>The SQL Server stand-in on a free loopback port, with the schema that ships in src/.</summary>
    public class StandIn
    {
        public readonly string DataSource;

        public StandIn()
        {
            // The schema is read from the test output directory. The login and password come from
            // the same settings the first test expects in the window's fields, so the window's
            // defaults log in.
            var server = new TdsServer(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql"), Setting("DefaultLogin"), Setting("DefaultPassword"));
            // Port 0 takes a free port, so the tests never meet a real server on 1433.
            DataSource = "127.0.0.1," + server.Start(0);
        }

        public static string Setting(string key)
        {
            // Reads the test assembly's configuration and gives null for a missing key.
            return ConfigurationManager.AppSettings[key];
        }
    }

    /// <summary>
    /// xUnit builds one StandIn for the whole class, so databases and row counts carry over between
    /// tests. That is why row counts are only ever compared with an earlier pass, never with fixed
    /// numbers.
    /// </summary>
    public class ApplicationConnectionTests : IClassFixture<StandIn>
    {
        readonly StandIn server;

        public ApplicationConnectionTests(StandIn server)
        {
            this.server = server;
        }

        [Fact]
        public void Start_FillsTheFieldsFromTheSettings()
        {
            InWindow(form =>
            {
                Assert.Equal(StandIn.Setting("DefaultServerName"), Get<TextBox>(form, "txt_DataSource").Text);
                Assert.Equal(StandIn.Setting("DefaultLogin"), Get<TextBox>(form, "txt_User").Text);
                Assert.Equal(StandIn.Setting("DefaultPassword"), Get<TextBox>(form, "txt_Pass").Text);
                Assert.Equal(StandIn.Setting("DefaultDatabase"), Get<ComboBox>(form, "cmbx_Databases").Text);
                // NumericUpDown.Value is a decimal, so the setting is parsed as one before
                // comparing.
                Assert.Equal(decimal.Parse(StandIn.Setting("DefaultTimeout")), Get<NumericUpDown>(form, "nud_Timeout").Value);
                Assert.Equal("Read/Write", Get<ComboBox>(form, "cmbx_Workload").Text);
            });
        }

        [Fact]
        public void WindowsAuthentication_DisablesTheLogin_AndAsksForSspi()
        {
            InWindow(form =>
            {
                // Setting Checked raises CheckedChanged synchronously, so the enabled state can be
                // asserted at once.
                Get<CheckBox>(form, "chkbx_WindowsAuth").Checked = true;
                Assert.False(Get<TextBox>(form, "txt_User").Enabled);
                Assert.False(Get<TextBox>(form, "txt_Pass").Enabled);

                Pass(form);
                Assert.Contains("Integrated Security=SSPI;", Get<TextBox>(form, "txt_ConnectionString").Text);
                Assert.DoesNotContain("User ID=", Get<TextBox>(form, "txt_ConnectionString").Text);
                Assert.Equal(Color.Red, Get<TextBox>(form, "lbl_Status").ForeColor);
                Stop(form);

                Get<CheckBox>(form, "chkbx_WindowsAuth").Checked = false;
                Assert.True(Get<TextBox>(form, "txt_User").Enabled);
                Assert.True(Get<TextBox>(form, "txt_Pass").Enabled);
            });
        }

        [Fact]
        public void ReadOnlyAndReadWrite_UntickEachOther()
        {
            InWindow(form =>
            {
                // The two boxes must be exclusive: ticking either one must untick the other, in
                // both orders.
                Get<CheckBox>(form, "chkbx_ReadOnly").Checked = true;
                Get<CheckBox>(form, "chkbx_ReadWrite").Checked = true;
                Assert.False(Get<CheckBox>(form, "chkbx_ReadOnly").Checked);
                Get<CheckBox>(form, "chkbx_ReadOnly").Checked = true;
                Assert.False(Get<CheckBox>(form, "chkbx_ReadWrite").Checked);
            });
        }

        [Theory]
        [InlineData("Read/Write", "ReadWrite", 1)]
        [InlineData("ReadOnly", "ReadOnly", 0)]
        public void Loop_RunsTheWorkloadEachPass_UntilStopped(string workload, string intent, int added)
        {
            InWindow(form =>
            {
                Get<CheckBox>(form, "chkbx_" + intent).Checked = true;
                Get<CheckBox>(form, "chkbx_DisablePooling").Checked = true;
                Get<CheckBox>(form, "chkbx_MultiSubnet").Checked = true;
                Get<ComboBox>(form, "cmbx_Workload").SelectedItem = workload;

                int first = Rows(Pass(form));
                // The expected string is compared whole, so it fixes both the key order and the
                // trailing semicolon.
                Assert.Equal(string.Format("Data Source={0};User ID={1};Password={2};Initial Catalog={3};Connect Timeout={4};ApplicationIntent={5};Pooling=False;MultiSubnetFailover=True;",
                    server.DataSource, StandIn.Setting("DefaultLogin"), StandIn.Setting("DefaultPassword"), StandIn.Setting("DefaultDatabase"), StandIn.Setting("DefaultTimeout"), intent),
                    Get<TextBox>(form, "txt_ConnectionString").Text);
                Assert.Equal(Color.DarkGreen, Get<TextBox>(form, "lbl_Status").ForeColor);
                // NextPass clears the status and waits for the loop's next pass to write it. For
                // Read/Write, a first pass showing 4 rows must be followed by one showing 5.
                Assert.Equal(first + added, Rows(NextPass(form)));

                // The pass in flight when Stop is clicked finishes; then no other starts.
                Stop(form);
                // Stop has waited for the worker, so the status now holds the count from the final
                // pass.
                int last = Rows(Get<TextBox>(form, "lbl_Status").Text);
                // Clearing the status and pumping for half a second shows that no later pass
                // writes to it.
                Get<TextBox>(form, "lbl_Status").Text = "";
                Pump(TimeSpan.FromMilliseconds(500));
                Assert.Equal("", Get<TextBox>(form, "lbl_Status").Text);

                // The first pass of a new run takes its workload from the Start handler.
                Assert.Equal(last + added, Rows(Pass(form)));
                Stop(form);
            });
        }

        [Fact]
        public void EnteringTheDatabaseBox_ListsTheServersDatabases()
        {
            InWindow(form =>
            {
                // The server is set before the combo box gets focus, because entering the box is
                // what starts the listing.
                Get<TextBox>(form, "txt_DataSource").Text = server.DataSource;
                ComboBox databases = Get<ComboBox>(form, "cmbx_Databases");
                form.ActiveControl = databases;
                Until(() => databases.Items.Count > 0);
                Assert.Equal(new[] { "master", StandIn.Setting("DefaultDatabase") }, databases.Items.Cast<string>());

                // A string the client rejects shows its text in red.
                Get<TextBox>(form, "txt_Pass").Text = "Brire;2026";
                // Focus leaves the box and comes back so that its Enter event fires again with the
                // new password.
                form.ActiveControl = Get<TextBox>(form, "txt_Pass");
                form.ActiveControl = databases;
                Assert.StartsWith("Keyword not supported", NextPass(form));
            });
        }

        [Theory]
        [InlineData("wrong", null, "Login failed for user '{0}'.")]
        [InlineData(null, "master", "Invalid object name 'InsertCount'.")]
        // A semicolon in the password breaks the string the client parses; each pass also shows a dialog.
        [InlineData("Brire;2026", null, "Keyword not supported")]
        public void FailedConnections_ShowInRed(string password, string database, string message)
        {
            InWindow(form =>
            {
                if (password != null)
                    Get<TextBox>(form, "txt_Pass").Text = password;
                if (database != null)
                    Get<ComboBox>(form, "cmbx_Databases").Text = database;

                // Mono's SqlClient repeats the server's message on a second line.
                Assert.StartsWith(string.Format(message, StandIn.Setting("DefaultLogin")), Pass(form));
                Assert.Equal(Color.Red, Get<TextBox>(form, "lbl_Status").ForeColor);
                Stop(form);
            });
        }

        /// <summary>Points the window at the stand-in, clicks Start and returns the first status shown.</summary>
        string Pass(ApplicationConnection form)
        {
            Get<TextBox>(form, "txt_DataSource").Text = server.DataSource;
            Get<Button>(form, "btn_Start").PerformClick();
            return NextPass(form);
        }

        static string NextPass(ApplicationConnection form)
        {
            TextBox status = Get<TextBox>(form, "lbl_Status");
            // Clearing first ensures that a status already on screen is never taken for the next
            // pass's result.
            status.Text = "";
            Until(() => status.Text != "");
            return status.Text;
        }

        static int Rows(string status)
        {
            Match m = Regex.Match(status, "^Connected to " + Regex.Escape(Environment.MachineName) + @" with (\d+) rows\.$");
            // The status is passed as the assert message, so a failed pass shows its error text.
            Assert.True(m.Success, status);
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>Clicks Stop and waits for the pass in flight to finish.</summary>
        static void Stop(ApplicationConnection form)
        {
            // btn_Start doubles as Stop while a loop runs. InWindow relies on its text reading
            // "Stop" then.
            Get<Button>(form, "btn_Start").PerformClick();
            // Found by reflection on a private field, so renaming backgroundWorker1 in the form
            // breaks every test that stops a loop.
            var worker = (BackgroundWorker)typeof(ApplicationConnection).GetField("backgroundWorker1", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Until(() => !worker.IsBusy);
        }

        static T Get<T>(Form form, string name) where T : Control
        {
            // Controls[name] searches only the form's direct children and gives null when no
            // control has that name. A control moved into a container would then make the test
            // fail with a null reference.
            return (T)form.Controls[name];
        }

        /// <summary>Dialogs that a worker showed and Until closed.</summary>
        static readonly HashSet<Form> dismissed = new HashSet<Form>();

        static void Until(Func<bool> condition)
        {
            // A 30-second deadline, checked on each round. The failing assert throws inside the
            // test action, and InWindow captures it.
            DateTime end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                // Any open form other than the window under test is closed through a posted Close,
                // so a dialog raised by a pass never waits for a user. ToList runs the Where, with
                // its side effect on dismissed, once per round.
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => !(f is ApplicationConnection) && dismissed.Add(f)).ToList())
                    dialog.BeginInvoke(new Action(dialog.Close));
                // Pumping lets the worker's posted completion and the queued Close calls run on
                // this thread between checks.
                Pump(TimeSpan.FromMilliseconds(10));
            }
        }

        static void Pump(TimeSpan time)
        {
            DateTime end = DateTime.Now + time;
            do
            {
                // DoEvents runs whatever messages are queued. The 5 ms sleep keeps the loop from
                // spinning, and do-while pumps at least once, even for a zero span.
                Application.DoEvents();
                Thread.Sleep(5);
            } while (DateTime.Now < end);
        }

        /// <summary>
        /// One thread shows every window, as the program's Main does: Mono's WinForms posts the
        /// workers' completions to the first thread that set up its synchronization context.
        /// </summary>
        static readonly BlockingCollection<Action> windows = new BlockingCollection<Action>();

        static ApplicationConnectionTests()
        {
            var thread = new Thread(() =>
            {
                // The context is set before any window exists, so the workers' completions are
                // posted back to this thread.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (Action run in windows.GetConsumingEnumerable())
                    run();
            }) { IsBackground = true };
            // WinForms needs an STA thread for its windows and dialogs.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        static void InWindow(Action<ApplicationConnection> test)
        {
            // Captured so that the failure is rethrown on the xUnit thread with its original stack
            // trace.
            ExceptionDispatchInfo failure = null;
            var done = new ManualResetEventSlim();
            windows.Add(() =>
            {
                try
                {
                    // Disposing the window after each test leaves the next test a fresh form with
                    // default fields.
                    using (var form = new ApplicationConnection())
                    {
                        form.Show();
                        try
                        {
                            test(form);
                        }
                        finally
                        {
                            // A failed test leaves no loop running into the next one.
                            if (Get<Button>(form, "btn_Start").Text == "Stop")
                                Stop(form);
                        }
                    }
                }
                catch (Exception e)
                {
                    failure = ExceptionDispatchInfo.Capture(e);
                }
                // Set after the catch so the waiting thread is always released, whether the test
                // passed or failed.
                done.Set();
            });
            // Blocks the xUnit thread until the window thread finishes, so tests in this class run
            // one at a time through the queue.
            done.Wait();
            if (failure != null)
                failure.Throw();
        }
    }
}
