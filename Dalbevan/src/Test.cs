/*
 * A Windows Forms test form that drives one EmbeddedDalbevan instance through its buttons. Most
 * handlers read hestiaconfig.xml from the working directory, or use an empty string when the file
 * is missing. They pass that text to the instance and then call a single operation, such as login,
 * restart, sending or deleting records and users, or pushing food-kind settings. button3 builds
 * the in-memory Records and Users lists from three rows of input controls, and the send handler
 * refuses to run while CountRecords is zero. Two handlers skip the instance and open a Comm.EECP
 * session directly, using the address and port that ConvertXmlToConfig reads from the same file.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Comm;
using Dalbevan.Classes;
using Day = Dalbevan.Classes.Day;
using User = Dalbevan.Classes.User;

namespace Dalbevan
{
    public class Test : System.Windows.Forms.Form
    {
        /// <summary>
        /// The single instance that every handler works on. Records and Users filled by one click
        /// stay on it for later clicks until the Dalbevan property replaces it.
        /// </summary>
        private Dalbevan.Classes.EmbeddedDalbevan dalbevan;

        /// <summary>
        /// Disposed in Dispose only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        /// <summary>
        /// Controls ending in 1, 2 or 3 form three input rows. button3_Click turns each row into
        /// one Record and one User that share the row's user id.
        /// </summary>
        private System.Windows.Forms.TextBox txtCode1;
        private System.Windows.Forms.Button button3;
        private System.Windows.Forms.NumericUpDown nudDinner1;
        /// <summary>
        /// dttDate1–5 give the five days of row 1, dttDate6–10 those of row 2, and dttDate11–15
        /// those of row 3.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dttDate1;
        private System.Windows.Forms.DateTimePicker dttDate2;
        private System.Windows.Forms.DateTimePicker dttDate3;
        private System.Windows.Forms.DateTimePicker dttDate4;
        private System.Windows.Forms.DateTimePicker dttDate5;
        private System.Windows.Forms.TextBox txtCode2;
        private System.Windows.Forms.NumericUpDown nudDinner2;
        private System.Windows.Forms.DateTimePicker dttDate6;
        private System.Windows.Forms.DateTimePicker dttDate7;
        private System.Windows.Forms.DateTimePicker dttDate8;
        private System.Windows.Forms.DateTimePicker dttDate9;
        private System.Windows.Forms.DateTimePicker dttDate10;
        private System.Windows.Forms.TextBox txtCode3;
        private System.Windows.Forms.NumericUpDown nudDinner3;
        private System.Windows.Forms.DateTimePicker dttDate11;
        private System.Windows.Forms.DateTimePicker dttDate12;
        private System.Windows.Forms.DateTimePicker dttDate13;
        private System.Windows.Forms.DateTimePicker dttDate14;
        private System.Windows.Forms.DateTimePicker dttDate15;
        /// <summary>
        /// nudPassed values become Day.Quantity and nudDinner values become Day.DinnerNo. The
        /// designer caps both at 9, so the int casts cannot overflow.
        /// </summary>
        private System.Windows.Forms.NumericUpDown nudPassed1;
        private System.Windows.Forms.NumericUpDown nudPassed2;
        private System.Windows.Forms.NumericUpDown nudPassed3;
        private System.Windows.Forms.Button btnDeleteAll;
        private System.Windows.Forms.TextBox txtInfo;
        private System.Windows.Forms.Button btnCalculate;
        private System.Windows.Forms.Button btnGetRecords1;
        private System.Windows.Forms.Button button4;
        private System.Windows.Forms.Button btnStnTest;
        private System.Windows.Forms.NumericUpDown nudMore;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnGetPassedUsers;
        private System.Windows.Forms.Button btnDeletePassedRecords;
        private System.Windows.Forms.NumericUpDown nudDeletePassedRecords;
        private System.Windows.Forms.Button btnDeleteAllPassedRecords;
        private System.Windows.Forms.Button btnSendRecordsAll;
        private System.Windows.Forms.Button btnDeleteAllRecords;
        private System.Windows.Forms.Button btnDeleteRecords;
        private System.Windows.Forms.NumericUpDown nudDeleteRecords;
        private System.Windows.Forms.Button btnLogout;
        private System.Windows.Forms.Button btnRestart;
        private System.Windows.Forms.TextBox txtUserId1;
        private System.Windows.Forms.TextBox txtUserId2;
        private System.Windows.Forms.TextBox txtUserId3;
        private System.Windows.Forms.TextBox txtUserName1;
        private System.Windows.Forms.TextBox txtUserName2;
        private System.Windows.Forms.TextBox txtUserName3;
        private System.Windows.Forms.Button button5;
        /// <summary>
        /// dtpDate, nudHours and nudMinutes together give the clock value that button5_Click sends.
        /// </summary>
        private System.Windows.Forms.DateTimePicker dtpDate;
        private System.Windows.Forms.NumericUpDown nudMinutes;
        private System.Windows.Forms.NumericUpDown nudHours;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button7;

        /// <summary>
        /// The instance is created without configuration. Handlers that do not call Initialize
        /// themselves (delete, calculate, get records, delete records, logout) run on whatever
        /// state earlier clicks left.
        /// </summary>
        public Test()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            dalbevan = new EmbeddedDalbevan();
        }

        /// <summary>
        /// Setting this swaps the object that all handlers use, and the records and users built on
        /// the old one go with it.
        /// </summary>
        public Dalbevan.Classes.EmbeddedDalbevan Dalbevan
        {
            get
            {
                return dalbevan;
            }

            set
            {
                dalbevan = value;
            }
        }

        /// <summary>
        /// Initializes from the file, then writes ShowConfig's output back to the same path. After
        /// a click the file holds whatever ShowConfig returned, and a missing file is created.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            string file = "hestiaconfig.xml";
            string xml = "";

            // When the file is absent, xml stays empty and Initialize receives the empty string.
            if (File.Exists(file))
            {
                StreamReader reader = new StreamReader(file);
                xml = reader.ReadToEnd();
                reader.Close();
            }

            dalbevan.Initialize(xml);
            xml = dalbevan.ShowConfig();
            // StreamWriter with a path creates the file or truncates an existing one before
            // writing.
            StreamWriter sw = new StreamWriter(file);
            sw.Write(xml);
            sw.Close();
        }

        /// <summary>
        /// Same file read as button1, followed by Login instead of writing the configuration back.
        /// </summary>
        private void button2_Click(object sender, System.EventArgs e)
        {
            string file = "hestiaconfig.xml";
            string xml = "";

            if (File.Exists(file))
            {
                StreamReader reader = new StreamReader(file);
                xml = reader.ReadToEnd();
                reader.Close();
            }

            dalbevan.Initialize(xml);
            dalbevan.Login();

        }

        /// <summary>
        /// Both lists are cleared first, so repeated clicks replace the test data instead of
        /// appending to it. Each of the three rows yields one Record with five Days, all sharing
        /// the row's dinner number and quantity. KindID is fixed per day: row 1 uses 1,1,1,2,1, row
        /// 2 uses 1,2,2,2,2 and row 3 uses 2,2,1,1,2.
        /// </summary>
        private void button3_Click(object sender, System.EventArgs e)
        {
            dalbevan.Records.Clear();
            dalbevan.Users.Clear();

            Record R = new Record();
            // int.Parse throws on empty or non-numeric text. Because the lists are already
            // cleared, a bad id in row 2 leaves only row 1's Record and User in place when the
            // exception escapes.
            R.UserId = int.Parse(txtUserId1.Text);
            Day D = new Day();
            D.Date = dttDate1.Value;
            D.DinnerNo = (int) nudDinner1.Value;
            D.Quantity = (int) nudPassed1.Value;
            D.KindID = 1;
            R.Days.Add(D);
            D = new Day();
            D.Date = dttDate2.Value;
            D.DinnerNo = (int) nudDinner1.Value;
            D.Quantity = (int)nudPassed1.Value;
            D.KindID = 1;
            R.Days.Add(D);
            D = new Day();
            D.Date = dttDate3.Value;
            D.DinnerNo = (int) nudDinner1.Value;
            D.Quantity = (int)nudPassed1.Value;
            D.KindID = 1;
            R.Days.Add(D);
            D = new Day();
            D.Date = dttDate4.Value;
            D.DinnerNo = (int) nudDinner1.Value;
            D.Quantity = (int)nudPassed1.Value;
            D.KindID = 2;
            R.Days.Add(D);
            D = new Day();
            D.Date = dttDate5.Value;
            D.DinnerNo = (int) nudDinner1.Value;
            D.Quantity = (int)nudPassed1.Value;
            D.KindID = 1;
            R.Days.Add(D);

            dalbevan.Records.Add(R);

            // The User takes its id from the same text box as the Record, which links the two by
            // UserId.
            User U = new User();
            U.Code = txtCode1.Text;
            U.UserId = int.Parse(txtUserId1.Text);
            U.Name = txtUserName1.Text;
            dalbevan.Users.Add(U);

            R = new Record();
            R.UserId = int.Parse(txtUserId2.Text);
            D = new Day();
            D.Date = dttDate6.Value;
            D.DinnerNo = (int) nudDinner2.Value;
            D.Quantity = (int) nudPassed2.Value;
            D.KindID = 1;
            R.Days.Add(D);

            D = new Day();
            D.Date = dttDate7.Value;
            D.DinnerNo = (int) nudDinner2.Value;
            D.Quantity = (int) nudPassed2.Value;
            D.KindID = 2;
            R.Days.Add(D);

            D = new Day();
            D.Date = dttDate8.Value;
            D.DinnerNo = (int) nudDinner2.Value;
            D.Quantity = (int)nudPassed2.Value;
            D.KindID = 2;
            R.Days.Add(D);

            D = new Day();
            D.Date = dttDate9.Value;
            D.DinnerNo = (int) nudDinner2.Value;
            D.Quantity = (int)nudPassed2.Value;
            D.KindID = 2;
            R.Days.Add(D);

            D = new Day();
            D.Date = dttDate10.Value;
            D.DinnerNo = (int) nudDinner2.Value;
            D.Quantity = (int)nudPassed2.Value;
            D.KindID = 2;
            R.Days.Add(D);
            dalbevan.Records.Add(R);

            U = new User();
            U.Code = txtCode2.Text;
            U.UserId = int.Parse(txtUserId2.Text);
            U.Name = txtUserName2.Text;
            dalbevan.Users.Add(U);

            // Row 3's default id is 3333, which fits the four-character limit on the id boxes.
            R = new Record();
            R.UserId = int.Parse(txtUserId3.Text);
            D = new Day();
            D.Date = dttDate11.Value;
            D.DinnerNo = (int) nudDinner3.Value;
            D.Quantity = (int) nudPassed3.Value;
            D.KindID = 2;
            R.Days.Add(D);

            D = new Day();
            D.Date = dttDate12.Value;
            D.DinnerNo = (int) nudDinner3.Value;
            D.Quantity = (int) nudPassed3.Value;
            D.KindID = 2;
            R.Days.Add(D);

            D = new Day();
            D.Date = dttDate13.Value;
            D.DinnerNo = (int) nudDinner3.Value;
            D.Quantity = (int) nudPassed3.Value;
            D.KindID = 1;
            R.Days.Add(D);

            D = new Day();
            D.Date = dttDate14.Value;
            D.DinnerNo = (int) nudDinner3.Value;
            D.Quantity = (int) nudPassed3.Value;
            D.KindID = 1;
            R.Days.Add(D);

            D = new Day();
            D.Date = dttDate15.Value;
            D.DinnerNo = (int) nudDinner3.Value;
            D.Quantity = (int) nudPassed3.Value;
            D.KindID = 2;
            R.Days.Add(D);
            dalbevan.Records.Add(R);

            U = new User();
            U.Code = txtCode3.Text;
            U.UserId = int.Parse(txtUserId3.Text);
            U.Name = txtUserName3.Text;
            dalbevan.Users.Add(U);
        }

        /// <summary>
        /// Works on the current instance without re-reading the configuration file.
        /// </summary>
        private void btnDeleteAll_Click(object sender, System.EventArgs e)
        {
            dalbevan.DeleteAllRecords();
        }

        /// <summary>
        /// txtInfo accumulates: each result is appended after a space and never cleared.
        /// </summary>
        private void btnCalculate_Click(object sender, System.EventArgs e)
        {
            txtInfo.Text = txtInfo.Text + " " + dalbevan.Calculate(true);
        }

        /// <summary>
        /// Fetches records first, so the count appended is the one after GetRecords has finished.
        /// </summary>
        private void btnGetRecords(object sender, System.EventArgs e)
        {
            dalbevan.GetRecords(true);
            txtInfo.Text = txtInfo.Text + " " + dalbevan.CountRecords;
        }

        private void button4_Click(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Sets two food-kind entries, indices 1 and 2, with button numbers 1 and 3, activation
        /// times one minute apart, and a text for each.
        /// </summary>
        private void btnStnTest_Click(object sender, System.EventArgs e)
        {
            string file = "hestiaconfig.xml";
            string xml = "";

            if (File.Exists(file))
            {
                StreamReader reader = new StreamReader(file);
                xml = reader.ReadToEnd();
                reader.Close();
            }

            dalbevan.Initialize(xml);
            // Initialize runs first, so these entries are added on top of the file's settings.
            // Nothing reaches the terminal until SendChangedSettings. Button numbers are passed
            // boxed as int, while times and texts are passed as strings.
            dalbevan.AddConfig("FoodKinds[1].ButtonNo", 1);
            dalbevan.AddConfig("FoodKinds[1].ActivatingTime", "8:00");
            dalbevan.AddConfig("FoodKinds[1].Text", "Ranajky");
            dalbevan.AddConfig("FoodKinds[2].ButtonNo", 3);
            dalbevan.AddConfig("FoodKinds[2].ActivatingTime", "8:01");
            dalbevan.AddConfig("FoodKinds[2].Text", "Obed");
            dalbevan.SendChangedSettings();
        }

        /// <summary>
        /// Appends the number of entries in PassedRecords after FillPassedRecords has filled it.
        /// </summary>
        private void btnGetPassedUsers_Click(object sender, System.EventArgs e)
        {
            dalbevan.FillPassedRecords(true);
            txtInfo.Text = txtInfo.Text + " " + dalbevan.PassedRecords.Count;
        }

        /// <summary>
        /// Passes the spinner value (0–10000) as the first argument. The fixed text is appended
        /// only when the call returns without throwing.
        /// </summary>
        private void btnDeletePassedRecords_Click(object sender, System.EventArgs e)
        {
            dalbevan.DeletePassedRecords((int) nudDeletePassedRecords.Value, true);
            txtInfo.Text = txtInfo.Text + " vymazane";
        }

        private void btnDeleteAllPassedRecords_Click(object sender, System.EventArgs e)
        {
            dalbevan.DeleteAllPassedRecords();
            txtInfo.Text = txtInfo.Text + " vymazane";
        }

        /// <summary>
        /// The guard stops the send when nothing has been filled. Records are sent before users,
        /// and both calls get the raw file text rather than going through Initialize.
        /// </summary>
        private void btnSendRecordsAll_Click(object sender, System.EventArgs e)
        {
            if (dalbevan.CountRecords == 0)
            {
                MessageBox.Show("Zaznamy treba najprv naplnit");
                return;
            }

            string file = "hestiaconfig.xml";
            string xml = "";

            if (File.Exists(file))
            {
                StreamReader reader = new StreamReader(file);
                xml = reader.ReadToEnd();
                reader.Close();
            }

            dalbevan.CompleteSendRecords(xml);
            dalbevan.CompleteSendUsers(xml, false);
        }

        /// <summary>
        /// Mirrors the send handler: records are deleted first, then users, both from the raw file
        /// text.
        /// </summary>
        private void btnDeleteAllRecords_Click(object sender, System.EventArgs e)
        {
            string file = "hestiaconfig.xml";
            string xml = "";

            if (File.Exists(file))
            {
                StreamReader reader = new StreamReader(file);
                xml = reader.ReadToEnd();
                reader.Close();
            }

            dalbevan.CompleteDeleteRecords(xml);
            dalbevan.CompleteDeleteUsers(xml);
        }

        /// <summary>
        /// Passes the spinner value (0–10000) with no configuration reload.
        /// </summary>
        private void btnDeleteRecords_Click(object sender, System.EventArgs e)
        {
            dalbevan.DeleteRecords((int) nudDeleteRecords.Value, true);
        }

        private void btnLogout_Click(object sender, System.EventArgs e)
        {
            dalbevan.Logout();
        }

        /// <summary>
        /// Re-initializes from the file before RestartWithWait, so the restart uses the file's
        /// current settings.
        /// </summary>
        private void btnRestart_Click(object sender, System.EventArgs e)
        {
            string file = "hestiaconfig.xml";
            string xml = "";

            if (File.Exists(file))
            {
                StreamReader reader = new StreamReader(file);
                xml = reader.ReadToEnd();
                reader.Close();
            }
            dalbevan.Initialize(xml);
            dalbevan.RestartWithWait(true);
        }

        /// <summary>
        /// Opens its own EECP session from the parsed settings, sets the device clock, then logs
        /// out and restarts.
        /// </summary>
        private void button5_Click(object sender, System.EventArgs e)
        {
            // Any exception is shown in a message box, as Service below does.
            try
            {
                Config config = dalbevan.ConvertXmlToConfig(File.Exists("hestiaconfig.xml") ? File.ReadAllText("hestiaconfig.xml") : "");
                EECP eecp = new Comm.EECP(config.EECPSettings.IpPort, config.EECPSettings.IpAddress);
                eecp.Login("admin", true);
                // The time is the picker value plus the spinner hours and minutes. For example, a
                // midnight picker value with hours 8 and minutes 30 gives 08:30 on that date.
                // Minutes above 59 roll into the next hour.
                eecp.SetDateTime(dtpDate.Value.AddHours((double) nudHours.Value).AddMinutes((double) nudMinutes.Value));
                eecp.Logout();
                eecp.Restart();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Shows the priority class before and after raising it to High, concatenated on the
        /// button, for example "NormalHigh".
        /// </summary>
        private void button6_Click(object sender, System.EventArgs e)
        {
            button6.Text = System.Diagnostics.Process.GetCurrentProcess().PriorityClass.ToString();
            System.Diagnostics.Process.GetCurrentProcess().PriorityClass = System.Diagnostics.ProcessPriorityClass.High;
            button6.Text += System.Diagnostics.Process.GetCurrentProcess().PriorityClass.ToString();
        }

        /// <summary>
        /// Logs in directly, requests the tables' content and discards the result. The finally
        /// block logs out even when the request throws, and any failure in the sequence ends in a
        /// message box.
        /// </summary>
        private void Service(object sender, System.EventArgs e)
        {
            try
            {
                Config config = dalbevan.ConvertXmlToConfig(File.Exists("hestiaconfig.xml") ? File.ReadAllText("hestiaconfig.xml") : "");
                EECP eecp = new Comm.EECP(config.EECPSettings.IpPort, config.EECPSettings.IpAddress);
                eecp.Login("admin", true);
                try
                {
                    eecp.GetTablesContent(true, "", false);
                }
                finally
                {
                    eecp.Logout();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Standard form disposal: the components container is released first, then base disposal
        /// runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer code that creates every control, sets the default test data (ids 1, 27 and
        /// 3333, dinner and passed values 1, 2 and 3 per row) and wires the Click handlers,
        /// including btnGetRecords1 to btnGetRecords and button7 to Service. The NumericUpDown
        /// setup sits between BeginInit and EndInit so that Maximum and Value are applied together,
        /// and layout is suspended until every control has been added.
        /// </summary>
        private void InitializeComponent()
        {
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.txtCode1 = new System.Windows.Forms.TextBox();
            this.button3 = new System.Windows.Forms.Button();
            this.nudDinner1 = new System.Windows.Forms.NumericUpDown();
            this.dttDate1 = new System.Windows.Forms.DateTimePicker();
            this.dttDate2 = new System.Windows.Forms.DateTimePicker();
            this.dttDate3 = new System.Windows.Forms.DateTimePicker();
            this.dttDate4 = new System.Windows.Forms.DateTimePicker();
            this.dttDate5 = new System.Windows.Forms.DateTimePicker();
            this.txtCode2 = new System.Windows.Forms.TextBox();
            this.nudDinner2 = new System.Windows.Forms.NumericUpDown();
            this.dttDate6 = new System.Windows.Forms.DateTimePicker();
            this.dttDate7 = new System.Windows.Forms.DateTimePicker();
            this.dttDate8 = new System.Windows.Forms.DateTimePicker();
            this.dttDate9 = new System.Windows.Forms.DateTimePicker();
            this.dttDate10 = new System.Windows.Forms.DateTimePicker();
            this.txtCode3 = new System.Windows.Forms.TextBox();
            this.nudDinner3 = new System.Windows.Forms.NumericUpDown();
            this.dttDate11 = new System.Windows.Forms.DateTimePicker();
            this.dttDate12 = new System.Windows.Forms.DateTimePicker();
            this.dttDate13 = new System.Windows.Forms.DateTimePicker();
            this.dttDate14 = new System.Windows.Forms.DateTimePicker();
            this.dttDate15 = new System.Windows.Forms.DateTimePicker();
            this.nudPassed1 = new System.Windows.Forms.NumericUpDown();
            this.nudPassed2 = new System.Windows.Forms.NumericUpDown();
            this.nudPassed3 = new System.Windows.Forms.NumericUpDown();
            this.btnDeleteAll = new System.Windows.Forms.Button();
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.btnCalculate = new System.Windows.Forms.Button();
            this.btnGetRecords1 = new System.Windows.Forms.Button();
            this.button4 = new System.Windows.Forms.Button();
            this.btnStnTest = new System.Windows.Forms.Button();
            this.nudMore = new System.Windows.Forms.NumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.btnGetPassedUsers = new System.Windows.Forms.Button();
            this.btnDeletePassedRecords = new System.Windows.Forms.Button();
            this.nudDeletePassedRecords = new System.Windows.Forms.NumericUpDown();
            this.btnDeleteAllPassedRecords = new System.Windows.Forms.Button();
            this.btnSendRecordsAll = new System.Windows.Forms.Button();
            this.btnDeleteAllRecords = new System.Windows.Forms.Button();
            this.btnDeleteRecords = new System.Windows.Forms.Button();
            this.nudDeleteRecords = new System.Windows.Forms.NumericUpDown();
            this.btnLogout = new System.Windows.Forms.Button();
            this.btnRestart = new System.Windows.Forms.Button();
            this.txtUserId1 = new System.Windows.Forms.TextBox();
            this.txtUserId2 = new System.Windows.Forms.TextBox();
            this.txtUserId3 = new System.Windows.Forms.TextBox();
            this.txtUserName1 = new System.Windows.Forms.TextBox();
            this.txtUserName2 = new System.Windows.Forms.TextBox();
            this.txtUserName3 = new System.Windows.Forms.TextBox();
            this.button5 = new System.Windows.Forms.Button();
            this.dtpDate = new System.Windows.Forms.DateTimePicker();
            this.nudMinutes = new System.Windows.Forms.NumericUpDown();
            this.nudHours = new System.Windows.Forms.NumericUpDown();
            this.button6 = new System.Windows.Forms.Button();
            this.button7 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudDinner1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDinner2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDinner3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPassed1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPassed2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPassed3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMore)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDeletePassedRecords)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDeleteRecords)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinutes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHours)).BeginInit();
            this.SuspendLayout();
            //
            // button1
            //
            this.button1.Location = new System.Drawing.Point(120, 12);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 0;
            this.button1.Text = "Config";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            //
            // button2
            //
            this.button2.Location = new System.Drawing.Point(12, 12);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(100, 23);
            this.button2.TabIndex = 1;
            this.button2.Text = "Login + Progres";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            //
            // txtCode1
            //
            this.txtCode1.Location = new System.Drawing.Point(12, 70);
            this.txtCode1.Name = "txtCode1";
            this.txtCode1.Size = new System.Drawing.Size(100, 20);
            this.txtCode1.TabIndex = 2;
            this.txtCode1.Text = "0F0266A16C";
            //
            // button3
            //
            this.button3.Location = new System.Drawing.Point(12, 177);
            this.button3.Name = "button3";
            this.button3.Size = new System.Drawing.Size(100, 23);
            this.button3.TabIndex = 1;
            this.button3.Text = "Napln zaznamy";
            this.button3.UseVisualStyleBackColor = true;
            this.button3.Click += new System.EventHandler(this.button3_Click);
            //
            // nudDinner1
            //
            this.nudDinner1.Location = new System.Drawing.Point(745, 69);
            this.nudDinner1.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            this.nudDinner1.Name = "nudDinner1";
            this.nudDinner1.Size = new System.Drawing.Size(41, 20);
            this.nudDinner1.TabIndex = 4;
            this.nudDinner1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            //
            // dttDate1
            //
            this.dttDate1.Location = new System.Drawing.Point(275, 70);
            this.dttDate1.Name = "dttDate1";
            this.dttDate1.Size = new System.Drawing.Size(88, 20);
            this.dttDate1.TabIndex = 5;
            this.dttDate1.Value = new System.DateTime(2008, 4, 8, 0, 0, 0, 0);
            //
            // dttDate2
            //
            this.dttDate2.Location = new System.Drawing.Point(369, 70);
            this.dttDate2.Name = "dttDate2";
            this.dttDate2.Size = new System.Drawing.Size(88, 20);
            this.dttDate2.TabIndex = 5;
            this.dttDate2.Value = new System.DateTime(2008, 4, 30, 0, 0, 0, 0);
            //
            // dttDate3
            //
            this.dttDate3.Location = new System.Drawing.Point(463, 70);
            this.dttDate3.Name = "dttDate3";
            this.dttDate3.Size = new System.Drawing.Size(88, 20);
            this.dttDate3.TabIndex = 5;
            this.dttDate3.Value = new System.DateTime(2008, 5, 1, 0, 0, 0, 0);
            //
            // dttDate4
            //
            this.dttDate4.Location = new System.Drawing.Point(557, 70);
            this.dttDate4.Name = "dttDate4";
            this.dttDate4.Size = new System.Drawing.Size(88, 20);
            this.dttDate4.TabIndex = 5;
            this.dttDate4.Value = new System.DateTime(2008, 6, 18, 0, 0, 0, 0);
            //
            // dttDate5
            //
            this.dttDate5.Location = new System.Drawing.Point(651, 70);
            this.dttDate5.Name = "dttDate5";
            this.dttDate5.Size = new System.Drawing.Size(88, 20);
            this.dttDate5.TabIndex = 5;
            this.dttDate5.Value = new System.DateTime(2008, 6, 18, 0, 0, 0, 0);
            //
            // txtCode2
            //
            this.txtCode2.Location = new System.Drawing.Point(12, 96);
            this.txtCode2.Name = "txtCode2";
            this.txtCode2.Size = new System.Drawing.Size(100, 20);
            this.txtCode2.TabIndex = 2;
            this.txtCode2.Text = "0F0266AA3D";
            //
            // nudDinner2
            //
            this.nudDinner2.Location = new System.Drawing.Point(745, 95);
            this.nudDinner2.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            this.nudDinner2.Name = "nudDinner2";
            this.nudDinner2.Size = new System.Drawing.Size(41, 20);
            this.nudDinner2.TabIndex = 4;
            this.nudDinner2.Value = new decimal(new int[] { 2, 0, 0, 0 });
            //
            // dttDate6
            //
            this.dttDate6.Location = new System.Drawing.Point(275, 96);
            this.dttDate6.Name = "dttDate6";
            this.dttDate6.Size = new System.Drawing.Size(88, 20);
            this.dttDate6.TabIndex = 5;
            this.dttDate6.Value = new System.DateTime(2008, 4, 28, 0, 0, 0, 0);
            //
            // dttDate7
            //
            this.dttDate7.Location = new System.Drawing.Point(369, 96);
            this.dttDate7.Name = "dttDate7";
            this.dttDate7.Size = new System.Drawing.Size(88, 20);
            this.dttDate7.TabIndex = 5;
            this.dttDate7.Value = new System.DateTime(2008, 4, 30, 0, 0, 0, 0);
            //
            // dttDate8
            //
            this.dttDate8.Location = new System.Drawing.Point(463, 96);
            this.dttDate8.Name = "dttDate8";
            this.dttDate8.Size = new System.Drawing.Size(88, 20);
            this.dttDate8.TabIndex = 5;
            this.dttDate8.Value = new System.DateTime(2008, 5, 1, 0, 0, 0, 0);
            //
            // dttDate9
            //
            this.dttDate9.Location = new System.Drawing.Point(557, 96);
            this.dttDate9.Name = "dttDate9";
            this.dttDate9.Size = new System.Drawing.Size(88, 20);
            this.dttDate9.TabIndex = 5;
            this.dttDate9.Value = new System.DateTime(2008, 5, 14, 0, 0, 0, 0);
            //
            // dttDate10
            //
            this.dttDate10.Location = new System.Drawing.Point(651, 96);
            this.dttDate10.Name = "dttDate10";
            this.dttDate10.Size = new System.Drawing.Size(88, 20);
            this.dttDate10.TabIndex = 5;
            this.dttDate10.Value = new System.DateTime(2008, 6, 18, 0, 0, 0, 0);
            //
            // txtCode3
            //
            this.txtCode3.Location = new System.Drawing.Point(12, 122);
            this.txtCode3.Name = "txtCode3";
            this.txtCode3.Size = new System.Drawing.Size(100, 20);
            this.txtCode3.TabIndex = 2;
            this.txtCode3.Text = "010666B449";
            //
            // nudDinner3
            //
            this.nudDinner3.Location = new System.Drawing.Point(745, 121);
            this.nudDinner3.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            this.nudDinner3.Name = "nudDinner3";
            this.nudDinner3.Size = new System.Drawing.Size(41, 20);
            this.nudDinner3.TabIndex = 4;
            this.nudDinner3.Value = new decimal(new int[] { 3, 0, 0, 0 });
            //
            // dttDate11
            //
            this.dttDate11.Location = new System.Drawing.Point(275, 122);
            this.dttDate11.Name = "dttDate11";
            this.dttDate11.Size = new System.Drawing.Size(88, 20);
            this.dttDate11.TabIndex = 5;
            this.dttDate11.Value = new System.DateTime(2008, 4, 8, 0, 0, 0, 0);
            //
            // dttDate12
            //
            this.dttDate12.Location = new System.Drawing.Point(369, 122);
            this.dttDate12.Name = "dttDate12";
            this.dttDate12.Size = new System.Drawing.Size(88, 20);
            this.dttDate12.TabIndex = 5;
            this.dttDate12.Value = new System.DateTime(2008, 4, 30, 0, 0, 0, 0);
            //
            // dttDate13
            //
            this.dttDate13.Location = new System.Drawing.Point(463, 122);
            this.dttDate13.Name = "dttDate13";
            this.dttDate13.Size = new System.Drawing.Size(88, 20);
            this.dttDate13.TabIndex = 5;
            this.dttDate13.Value = new System.DateTime(2008, 4, 28, 0, 0, 0, 0);
            //
            // dttDate14
            //
            this.dttDate14.Location = new System.Drawing.Point(557, 122);
            this.dttDate14.Name = "dttDate14";
            this.dttDate14.Size = new System.Drawing.Size(88, 20);
            this.dttDate14.TabIndex = 5;
            this.dttDate14.Value = new System.DateTime(2008, 5, 14, 0, 0, 0, 0);
            //
            // dttDate15
            //
            this.dttDate15.Location = new System.Drawing.Point(651, 122);
            this.dttDate15.Name = "dttDate15";
            this.dttDate15.Size = new System.Drawing.Size(88, 20);
            this.dttDate15.TabIndex = 5;
            this.dttDate15.Value = new System.DateTime(2008, 4, 5, 0, 0, 0, 0);
            //
            // nudPassed1
            //
            this.nudPassed1.Location = new System.Drawing.Point(792, 69);
            this.nudPassed1.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            this.nudPassed1.Name = "nudPassed1";
            this.nudPassed1.Size = new System.Drawing.Size(41, 20);
            this.nudPassed1.TabIndex = 4;
            this.nudPassed1.Value = new decimal(new int[] { 1, 0, 0, 0 });
            //
            // nudPassed2
            //
            this.nudPassed2.Location = new System.Drawing.Point(792, 96);
            this.nudPassed2.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            this.nudPassed2.Name = "nudPassed2";
            this.nudPassed2.Size = new System.Drawing.Size(41, 20);
            this.nudPassed2.TabIndex = 4;
            this.nudPassed2.Value = new decimal(new int[] { 2, 0, 0, 0 });
            //
            // nudPassed3
            //
            this.nudPassed3.Location = new System.Drawing.Point(792, 122);
            this.nudPassed3.Maximum = new decimal(new int[] { 9, 0, 0, 0 });
            this.nudPassed3.Name = "nudPassed3";
            this.nudPassed3.Size = new System.Drawing.Size(41, 20);
            this.nudPassed3.TabIndex = 4;
            this.nudPassed3.Value = new decimal(new int[] { 3, 0, 0, 0 });
            //
            // btnDeleteAll
            //
            this.btnDeleteAll.Location = new System.Drawing.Point(12, 41);
            this.btnDeleteAll.Name = "btnDeleteAll";
            this.btnDeleteAll.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteAll.TabIndex = 0;
            this.btnDeleteAll.Text = "DeleteAll";
            this.btnDeleteAll.UseVisualStyleBackColor = true;
            this.btnDeleteAll.Click += new System.EventHandler(this.btnDeleteAll_Click);
            //
            // txtInfo
            //
            this.txtInfo.Location = new System.Drawing.Point(134, 150);
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.Size = new System.Drawing.Size(586, 341);
            this.txtInfo.TabIndex = 6;
            //
            // btnCalculate
            //
            this.btnCalculate.Location = new System.Drawing.Point(12, 214);
            this.btnCalculate.Name = "btnCalculate";
            this.btnCalculate.Size = new System.Drawing.Size(75, 23);
            this.btnCalculate.TabIndex = 1;
            this.btnCalculate.Text = "Calculate";
            this.btnCalculate.UseVisualStyleBackColor = true;
            this.btnCalculate.Click += new System.EventHandler(this.btnCalculate_Click);
            //
            // btnGetRecords1
            //
            this.btnGetRecords1.Location = new System.Drawing.Point(12, 243);
            this.btnGetRecords1.Name = "btnGetRecords1";
            this.btnGetRecords1.Size = new System.Drawing.Size(100, 23);
            this.btnGetRecords1.TabIndex = 1;
            this.btnGetRecords1.Text = "GetRecords";
            this.btnGetRecords1.UseVisualStyleBackColor = true;
            this.btnGetRecords1.Click += new System.EventHandler(this.btnGetRecords);
            //
            // button4
            //
            this.button4.Location = new System.Drawing.Point(12, 468);
            this.button4.Name = "button4";
            this.button4.Size = new System.Drawing.Size(100, 23);
            this.button4.TabIndex = 7;
            this.button4.Text = "ShowPrg";
            this.button4.UseVisualStyleBackColor = true;
            this.button4.Click += new System.EventHandler(this.button4_Click);
            //
            // btnStnTest
            //
            this.btnStnTest.Location = new System.Drawing.Point(12, 272);
            this.btnStnTest.Name = "btnStnTest";
            this.btnStnTest.Size = new System.Drawing.Size(75, 23);
            this.btnStnTest.TabIndex = 8;
            this.btnStnTest.Text = "SetFoodKinds";
            this.btnStnTest.UseVisualStyleBackColor = true;
            this.btnStnTest.Click += new System.EventHandler(this.btnStnTest_Click);
            //
            // nudMore
            //
            this.nudMore.Location = new System.Drawing.Point(66, 151);
            this.nudMore.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            this.nudMore.Name = "nudMore";
            this.nudMore.Size = new System.Drawing.Size(48, 20);
            this.nudMore.TabIndex = 9;
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 153);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(43, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Navyse";
            //
            // btnGetPassedUsers
            //
            this.btnGetPassedUsers.Location = new System.Drawing.Point(12, 338);
            this.btnGetPassedUsers.Name = "btnGetPassedUsers";
            this.btnGetPassedUsers.Size = new System.Drawing.Size(100, 23);
            this.btnGetPassedUsers.TabIndex = 11;
            this.btnGetPassedUsers.Text = "GetPassedRec";
            this.btnGetPassedUsers.UseVisualStyleBackColor = true;
            this.btnGetPassedUsers.Click += new System.EventHandler(this.btnGetPassedUsers_Click);
            //
            // btnDeletePassedRecords
            //
            this.btnDeletePassedRecords.Location = new System.Drawing.Point(12, 367);
            this.btnDeletePassedRecords.Name = "btnDeletePassedRecords";
            this.btnDeletePassedRecords.Size = new System.Drawing.Size(75, 23);
            this.btnDeletePassedRecords.TabIndex = 12;
            this.btnDeletePassedRecords.Text = "DeletePass";
            this.btnDeletePassedRecords.UseVisualStyleBackColor = true;
            this.btnDeletePassedRecords.Click += new System.EventHandler(this.btnDeletePassedRecords_Click);
            //
            // nudDeletePassedRecords
            //
            this.nudDeletePassedRecords.Location = new System.Drawing.Point(93, 370);
            this.nudDeletePassedRecords.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudDeletePassedRecords.Name = "nudDeletePassedRecords";
            this.nudDeletePassedRecords.Size = new System.Drawing.Size(35, 20);
            this.nudDeletePassedRecords.TabIndex = 13;
            //
            // btnDeleteAllPassedRecords
            //
            this.btnDeleteAllPassedRecords.Location = new System.Drawing.Point(12, 396);
            this.btnDeleteAllPassedRecords.Name = "btnDeleteAllPassedRecords";
            this.btnDeleteAllPassedRecords.Size = new System.Drawing.Size(100, 23);
            this.btnDeleteAllPassedRecords.TabIndex = 14;
            this.btnDeleteAllPassedRecords.Text = "DeleteAllPass";
            this.btnDeleteAllPassedRecords.UseVisualStyleBackColor = true;
            this.btnDeleteAllPassedRecords.Click += new System.EventHandler(this.btnDeleteAllPassedRecords_Click);
            //
            // btnSendRecordsAll
            //
            this.btnSendRecordsAll.Location = new System.Drawing.Point(509, 12);
            this.btnSendRecordsAll.Name = "btnSendRecordsAll";
            this.btnSendRecordsAll.Size = new System.Drawing.Size(75, 23);
            this.btnSendRecordsAll.TabIndex = 15;
            this.btnSendRecordsAll.Text = "Send-ALL";
            this.btnSendRecordsAll.UseVisualStyleBackColor = true;
            this.btnSendRecordsAll.Click += new System.EventHandler(this.btnSendRecordsAll_Click);
            //
            // btnDeleteAllRecords
            //
            this.btnDeleteAllRecords.Location = new System.Drawing.Point(590, 12);
            this.btnDeleteAllRecords.Name = "btnDeleteAllRecords";
            this.btnDeleteAllRecords.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteAllRecords.TabIndex = 16;
            this.btnDeleteAllRecords.Text = "Delete-ALL";
            this.btnDeleteAllRecords.UseVisualStyleBackColor = true;
            this.btnDeleteAllRecords.Click += new System.EventHandler(this.btnDeleteAllRecords_Click);
            //
            // btnDeleteRecords
            //
            this.btnDeleteRecords.Location = new System.Drawing.Point(120, 41);
            this.btnDeleteRecords.Name = "btnDeleteRecords";
            this.btnDeleteRecords.Size = new System.Drawing.Size(75, 23);
            this.btnDeleteRecords.TabIndex = 17;
            this.btnDeleteRecords.Text = "DeleteRec";
            this.btnDeleteRecords.UseVisualStyleBackColor = true;
            this.btnDeleteRecords.Click += new System.EventHandler(this.btnDeleteRecords_Click);
            //
            // nudDeleteRecords
            //
            this.nudDeleteRecords.Location = new System.Drawing.Point(201, 44);
            this.nudDeleteRecords.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this.nudDeleteRecords.Name = "nudDeleteRecords";
            this.nudDeleteRecords.Size = new System.Drawing.Size(51, 20);
            this.nudDeleteRecords.TabIndex = 13;
            //
            // btnLogout
            //
            this.btnLogout.Location = new System.Drawing.Point(12, 511);
            this.btnLogout.Name = "btnLogout";
            this.btnLogout.Size = new System.Drawing.Size(75, 23);
            this.btnLogout.TabIndex = 18;
            this.btnLogout.Text = "Logout";
            this.btnLogout.UseVisualStyleBackColor = true;
            this.btnLogout.Click += new System.EventHandler(this.btnLogout_Click);
            //
            // btnRestart
            //
            this.btnRestart.Location = new System.Drawing.Point(671, 12);
            this.btnRestart.Name = "btnRestart";
            this.btnRestart.Size = new System.Drawing.Size(75, 23);
            this.btnRestart.TabIndex = 19;
            this.btnRestart.Text = "Restart-ALL";
            this.btnRestart.UseVisualStyleBackColor = true;
            this.btnRestart.Click += new System.EventHandler(this.btnRestart_Click);
            //
            // txtUserId1
            //
            this.txtUserId1.Location = new System.Drawing.Point(118, 69);
            this.txtUserId1.MaxLength = 4;
            this.txtUserId1.Name = "txtUserId1";
            this.txtUserId1.Size = new System.Drawing.Size(34, 20);
            this.txtUserId1.TabIndex = 20;
            this.txtUserId1.Text = "1";
            //
            // txtUserId2
            //
            this.txtUserId2.Location = new System.Drawing.Point(118, 96);
            this.txtUserId2.MaxLength = 4;
            this.txtUserId2.Name = "txtUserId2";
            this.txtUserId2.Size = new System.Drawing.Size(34, 20);
            this.txtUserId2.TabIndex = 20;
            this.txtUserId2.Text = "27";
            //
            // txtUserId3
            //
            this.txtUserId3.Location = new System.Drawing.Point(118, 122);
            this.txtUserId3.MaxLength = 4;
            this.txtUserId3.Name = "txtUserId3";
            this.txtUserId3.Size = new System.Drawing.Size(34, 20);
            this.txtUserId3.TabIndex = 20;
            this.txtUserId3.Text = "3333";
            //
            // txtUserName1
            //
            this.txtUserName1.Location = new System.Drawing.Point(158, 71);
            this.txtUserName1.MaxLength = 20;
            this.txtUserName1.Name = "txtUserName1";
            this.txtUserName1.Size = new System.Drawing.Size(111, 20);
            this.txtUserName1.TabIndex = 21;
            this.txtUserName1.Text = "Ivan Horak1234567890";
            //
            // txtUserName2
            //
            this.txtUserName2.Location = new System.Drawing.Point(158, 96);
            this.txtUserName2.MaxLength = 20;
            this.txtUserName2.Name = "txtUserName2";
            this.txtUserName2.Size = new System.Drawing.Size(111, 20);
            this.txtUserName2.TabIndex = 21;
            this.txtUserName2.Text = "Karol Benko123456789";
            //
            // txtUserName3
            //
            this.txtUserName3.Location = new System.Drawing.Point(158, 122);
            this.txtUserName3.MaxLength = 20;
            this.txtUserName3.Name = "txtUserName3";
            this.txtUserName3.Size = new System.Drawing.Size(111, 20);
            this.txtUserName3.TabIndex = 21;
            this.txtUserName3.Text = "Visacka Klucova";
            //
            // button5
            //
            this.button5.Location = new System.Drawing.Point(689, 515);
            this.button5.Name = "button5";
            this.button5.Size = new System.Drawing.Size(75, 23);
            this.button5.TabIndex = 22;
            this.button5.Text = "setTime";
            this.button5.UseVisualStyleBackColor = true;
            this.button5.Click += new System.EventHandler(this.button5_Click);
            //
            // dtpDate
            //
            this.dtpDate.Location = new System.Drawing.Point(505, 514);
            this.dtpDate.Name = "dtpDate";
            this.dtpDate.Size = new System.Drawing.Size(88, 20);
            this.dtpDate.TabIndex = 23;
            this.dtpDate.Value = new System.DateTime(2008, 8, 11, 0, 0, 0, 0);
            //
            // nudMinutes
            //
            this.nudMinutes.Location = new System.Drawing.Point(642, 514);
            this.nudMinutes.Name = "nudMinutes";
            this.nudMinutes.Size = new System.Drawing.Size(41, 20);
            this.nudMinutes.TabIndex = 25;
            //
            // nudHours
            //
            this.nudHours.Location = new System.Drawing.Point(595, 514);
            this.nudHours.Name = "nudHours";
            this.nudHours.Size = new System.Drawing.Size(41, 20);
            this.nudHours.TabIndex = 24;
            this.nudHours.Value = new decimal(new int[] { 8, 0, 0, 0 });
            //
            // button6
            //
            this.button6.Location = new System.Drawing.Point(708, 425);
            this.button6.Name = "button6";
            this.button6.Size = new System.Drawing.Size(129, 53);
            this.button6.TabIndex = 26;
            this.button6.Text = "xxx";
            this.button6.UseVisualStyleBackColor = true;
            this.button6.Click += new System.EventHandler(this.button6_Click);
            //
            // button7
            //
            this.button7.Location = new System.Drawing.Point(762, 396);
            this.button7.Name = "button7";
            this.button7.Size = new System.Drawing.Size(75, 23);
            this.button7.TabIndex = 26;
            this.button7.Text = "Service";
            this.button7.UseVisualStyleBackColor = true;
            this.button7.Click += new System.EventHandler(this.Service);
            //
            // Test
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(849, 546);
            this.Controls.Add(this.button7);
            this.Controls.Add(this.button6);
            this.Controls.Add(this.nudMinutes);
            this.Controls.Add(this.nudHours);
            this.Controls.Add(this.dtpDate);
            this.Controls.Add(this.button5);
            this.Controls.Add(this.txtUserName3);
            this.Controls.Add(this.txtUserName2);
            this.Controls.Add(this.txtUserName1);
            this.Controls.Add(this.txtUserId3);
            this.Controls.Add(this.txtUserId2);
            this.Controls.Add(this.txtUserId1);
            this.Controls.Add(this.btnRestart);
            this.Controls.Add(this.btnLogout);
            this.Controls.Add(this.btnDeleteRecords);
            this.Controls.Add(this.btnDeleteAllRecords);
            this.Controls.Add(this.btnSendRecordsAll);
            this.Controls.Add(this.btnDeleteAllPassedRecords);
            this.Controls.Add(this.nudDeleteRecords);
            this.Controls.Add(this.nudDeletePassedRecords);
            this.Controls.Add(this.btnDeletePassedRecords);
            this.Controls.Add(this.btnGetPassedUsers);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.nudMore);
            this.Controls.Add(this.btnStnTest);
            this.Controls.Add(this.button4);
            this.Controls.Add(this.txtInfo);
            this.Controls.Add(this.dttDate15);
            this.Controls.Add(this.dttDate10);
            this.Controls.Add(this.dttDate5);
            this.Controls.Add(this.dttDate14);
            this.Controls.Add(this.dttDate9);
            this.Controls.Add(this.dttDate4);
            this.Controls.Add(this.dttDate13);
            this.Controls.Add(this.dttDate8);
            this.Controls.Add(this.dttDate3);
            this.Controls.Add(this.dttDate12);
            this.Controls.Add(this.dttDate7);
            this.Controls.Add(this.dttDate11);
            this.Controls.Add(this.dttDate6);
            this.Controls.Add(this.dttDate2);
            this.Controls.Add(this.nudPassed3);
            this.Controls.Add(this.nudDinner3);
            this.Controls.Add(this.nudPassed2);
            this.Controls.Add(this.nudDinner2);
            this.Controls.Add(this.dttDate1);
            this.Controls.Add(this.nudPassed1);
            this.Controls.Add(this.nudDinner1);
            this.Controls.Add(this.txtCode3);
            this.Controls.Add(this.txtCode2);
            this.Controls.Add(this.txtCode1);
            this.Controls.Add(this.btnGetRecords1);
            this.Controls.Add(this.btnCalculate);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.btnDeleteAll);
            this.Controls.Add(this.button1);
            this.Name = "Test";
            this.Text = "Test";
            ((System.ComponentModel.ISupportInitialize)(this.nudDinner1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDinner2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDinner3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPassed1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPassed2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudPassed3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMore)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDeletePassedRecords)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudDeleteRecords)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudMinutes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudHours)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
