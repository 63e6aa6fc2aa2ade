/*
 * Keeps a list of named schedules in a Windows Forms window and stores them in ScheduleMaker.xml
 * beside the executable. It also writes a chosen subset as a pipe-separated record file with one
 * line per firing time. The constructor reads the data folder from the local machine registry;
 * Schedule_Load then builds the seven day check boxes and fills the list from the XML file, and
 * Dispose writes both back. The form moves between modes: New and Edit unlock the fields and set
 * m_cAddEditDelStatus, Accept validates and stores into the ScheduleColl keyed by name, and Cancel
 * restores the snapshot Edit took. Selecting a list entry copies its schedule into the fields, and
 * Create expands every selected schedule into records for each selected day.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using Microsoft.Win32;


namespace ScheduleMaker
{
	public class ScheduleMaker: Form
	{
		/// <summary>
		/// Written as the release and version attributes of the XML root by SaveXmlIni; ReadXmlIni
		/// does not check them.
		/// </summary>
		private const string ReleaseYear = "2003";

		private const string Version = "1.0";

		private const int MinutesPerHour = 60;
		private const int HoursPerDay = 24;
		/// <summary>
		/// Equals HoursPerDay times MinutesPerHour (24 × 60); btnCreate_Click uses it to find the
		/// last minute of a day.
		/// </summary>
		private const int MinutesPerDay = 1440;
		/// <summary>
		/// Interval of the clock timer started in Schedule_Load, giving one tick per second.
		/// </summary>
		private const int MillisecondsPerSecond = 1000;

		private System.Windows.Forms.ListBox lstSchedules;
		private System.Windows.Forms.Label lblScedules;
		private System.Windows.Forms.GroupBox grpInterval;
		private System.Windows.Forms.GroupBox grpDay;
		private System.Windows.Forms.RadioButton rdbDay;
		private System.Windows.Forms.RadioButton rdbEvery;
		private System.Windows.Forms.GroupBox grpTime;
		private System.Windows.Forms.DateTimePicker dtpStart;
		private System.Windows.Forms.ComboBox cboEvery;
		private System.Windows.Forms.NumericUpDown updEvery;
		private System.Windows.Forms.SaveFileDialog dlgSaveFile;
		private System.Windows.Forms.Label lblDateTime;
		private System.Windows.Forms.GroupBox grpPassword;
		private System.Windows.Forms.TextBox txtPassWord;
		private System.Windows.Forms.GroupBox grpPhone;
		private System.Windows.Forms.TextBox txtPhone;
		private System.Windows.Forms.GroupBox grpNotes;
		private System.Windows.Forms.TextBox txtNotes;
		private System.Windows.Forms.GroupBox grpScheduleOptions;
		private System.Windows.Forms.TextBox txtName;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.Button btnDelete;
		private System.Windows.Forms.Button btnAccept;
		private System.Windows.Forms.Button btnCreate;
		private System.Windows.Forms.Button btnExit;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnEdit;
		private System.Windows.Forms.Button btnBrowse;
		/// <summary>
		/// Seven day boxes, indexed 0 to 6 in the same order as Schedule.GetDay and SetDay; the
		/// array is created in Schedule_Load, so it is null until the form loads.
		/// </summary>
		private System.Windows.Forms.CheckBox[] chkDays;
		private System.Windows.Forms.Label lblSchedName;
		private System.Windows.Forms.Label lblDateTimeLab;
		private System.Windows.Forms.Label label1;

		/// <summary>
		/// All schedules keyed by their name; the list box holds the same names, and add, rename
		/// and delete update both together.
		/// </summary>
		private ScheduleColl objScheduleColl;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Folder of the executable, where ScheduleMaker.xml is read and written.
		/// </summary>
		string m_szProgPath = null;
		/// <summary>
		/// Folder offered by the save dialogs; it comes from the registry or falls back to
		/// m_szProgPath, follows the folder of each chosen file, and is written back by
		/// SaveRegSettings.
		/// </summary>
		string m_szDataPath = null;
		/// <summary>
		/// Full path of the last record file chosen in btnCreate_Click.
		/// </summary>
		string m_szFileName = null;

		/// <summary>
		/// Editing mode: 'a' while a new schedule is entered, 'e' while one is edited, 'd' after a
		/// delete; it starts as the zero char. The radio button handlers act only in 'a' or 'e',
		/// and Accept adds in 'a' and updates otherwise.
		/// </summary>
		char m_cAddEditDelStatus;

		//Variables to Save the Current Fields (for Cancel Button)---------------------
		string m_szScheduleNameSaved = null;
		string m_szPassWordSaved = null;
		string m_szPhoneNoSaved = null;
		string m_szNotesSaved = null;
		int m_iRadioSaved = 0;
		int m_iValueEverySaved = 0;
		int m_iUnitEverySaved = 0;
		DateTime m_dtStartTimeSaved;
		bool[] m_abCheckedDaysSaved = null;
		//-----------------------------------------------------------------------------
		
		int iTotMin = 0;

		/// <summary>
		/// Set when ScheduleMaker.xml exists but reading it threw; Dispose then leaves the file
		/// untouched so a partly loaded list does not replace it.
		/// </summary>
		bool m_bXmlReadFailed = false;


		public ScheduleMaker()
		{
			// Controls must exist before anything else touches them; the day check boxes are not
			// built here but in Schedule_Load.
			InitializeComponent();

			m_abCheckedDaysSaved = new bool[7];	//for the cancel button

			objScheduleColl = new ScheduleColl();

			m_szProgPath = Path.GetDirectoryName(Application.ExecutablePath);

			// Only the data folder is read here; the schedules themselves are loaded later in
			// Schedule_Load.
			ReadRegSettings();
		}


		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}

			// Settings and the schedule list are written whenever the form is disposed, including
			// when disposing is false. SaveXmlIni overwrites ScheduleMaker.xml in the program
			// folder, unless that file could not be read whole at start.
			SaveRegSettings();
			if (!m_bXmlReadFailed)
				SaveXmlIni();
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ScheduleMaker));
			this.lstSchedules = new System.Windows.Forms.ListBox();
			this.lblScedules = new System.Windows.Forms.Label();
			this.grpScheduleOptions = new System.Windows.Forms.GroupBox();
			this.txtName = new System.Windows.Forms.TextBox();
			this.lblSchedName = new System.Windows.Forms.Label();
			this.grpNotes = new System.Windows.Forms.GroupBox();
			this.txtNotes = new System.Windows.Forms.TextBox();
			this.grpPhone = new System.Windows.Forms.GroupBox();
			this.txtPhone = new System.Windows.Forms.TextBox();
			this.grpPassword = new System.Windows.Forms.GroupBox();
			this.txtPassWord = new System.Windows.Forms.TextBox();
			this.grpTime = new System.Windows.Forms.GroupBox();
			this.dtpStart = new System.Windows.Forms.DateTimePicker();
			this.grpDay = new System.Windows.Forms.GroupBox();
			this.grpInterval = new System.Windows.Forms.GroupBox();
			this.cboEvery = new System.Windows.Forms.ComboBox();
			this.updEvery = new System.Windows.Forms.NumericUpDown();
			this.rdbEvery = new System.Windows.Forms.RadioButton();
			this.rdbDay = new System.Windows.Forms.RadioButton();
			this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
			this.lblDateTimeLab = new System.Windows.Forms.Label();
			this.lblDateTime = new System.Windows.Forms.Label();
			this.btnAdd = new System.Windows.Forms.Button();
			this.btnDelete = new System.Windows.Forms.Button();
			this.btnAccept = new System.Windows.Forms.Button();
			this.btnCreate = new System.Windows.Forms.Button();
			this.btnExit = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnEdit = new System.Windows.Forms.Button();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.grpScheduleOptions.SuspendLayout();
			this.grpNotes.SuspendLayout();
			this.grpPhone.SuspendLayout();
			this.grpPassword.SuspendLayout();
			this.grpTime.SuspendLayout();
			this.grpInterval.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.updEvery)).BeginInit();
			this.SuspendLayout();
			// 
			// lstSchedules
			// 
			this.lstSchedules.Location = new System.Drawing.Point(4, 32);
			this.lstSchedules.Name = "lstSchedules";
			this.lstSchedules.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.lstSchedules.Size = new System.Drawing.Size(172, 329);
			this.lstSchedules.TabIndex = 0;
			this.lstSchedules.MouseUp += new System.Windows.Forms.MouseEventHandler(this.lstSchedules_MouseUp);
			this.lstSchedules.SelectedIndexChanged += new System.EventHandler(this.lstSchedules_SelectedIndexChanged);
			// 
			// lblScedules
			// 
			this.lblScedules.Location = new System.Drawing.Point(8, 15);
			this.lblScedules.Name = "lblScedules";
			this.lblScedules.Size = new System.Drawing.Size(100, 16);
			this.lblScedules.TabIndex = 1;
			this.lblScedules.Text = "Schedules:";
			// 
			// grpScheduleOptions
			// 
			this.grpScheduleOptions.Controls.AddRange(new System.Windows.Forms.Control[] {
																							 this.txtName,
																							 this.lblSchedName,
																							 this.grpNotes,
																							 this.grpPhone,
																							 this.grpPassword,
																							 this.grpTime,
																							 this.grpDay,
																							 this.grpInterval});
			this.grpScheduleOptions.Location = new System.Drawing.Point(181, 30);
			this.grpScheduleOptions.Name = "grpScheduleOptions";
			this.grpScheduleOptions.Size = new System.Drawing.Size(425, 330);
			this.grpScheduleOptions.TabIndex = 2;
			this.grpScheduleOptions.TabStop = false;
			this.grpScheduleOptions.Text = "Schedule Options";
			// 
			// txtName
			// 
			this.txtName.Enabled = false;
			this.txtName.Location = new System.Drawing.Point(100, 25);
			this.txtName.MaxLength = 25;
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(125, 20);
			this.txtName.TabIndex = 1;
			this.txtName.Text = "";
			// 
			// lblSchedName
			// 
			this.lblSchedName.Location = new System.Drawing.Point(15, 27);
			this.lblSchedName.Name = "lblSchedName";
			this.lblSchedName.Size = new System.Drawing.Size(89, 16);
			this.lblSchedName.TabIndex = 10;
			this.lblSchedName.Text = "Schedule Name:";
			// 
			// grpNotes
			// 
			this.grpNotes.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.txtNotes});
			this.grpNotes.Location = new System.Drawing.Point(215, 252);
			this.grpNotes.Name = "grpNotes";
			this.grpNotes.Size = new System.Drawing.Size(195, 60);
			this.grpNotes.TabIndex = 24;
			this.grpNotes.TabStop = false;
			this.grpNotes.Text = "Description";
			// 
			// txtNotes
			// 
			this.txtNotes.Enabled = false;
			this.txtNotes.Location = new System.Drawing.Point(15, 15);
			this.txtNotes.MaxLength = 100;
			this.txtNotes.Multiline = true;
			this.txtNotes.Name = "txtNotes";
			this.txtNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtNotes.Size = new System.Drawing.Size(160, 32);
			this.txtNotes.TabIndex = 25;
			this.txtNotes.Text = "";
			// 
			// grpPhone
			// 
			this.grpPhone.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.txtPhone});
			this.grpPhone.Location = new System.Drawing.Point(15, 240);
			this.grpPhone.Name = "grpPhone";
			this.grpPhone.Size = new System.Drawing.Size(185, 55);
			this.grpPhone.TabIndex = 12;
			this.grpPhone.TabStop = false;
			this.grpPhone.Text = "Phone Number";
			// 
			// txtPhone
			// 
			this.txtPhone.Enabled = false;
			this.txtPhone.Location = new System.Drawing.Point(25, 23);
			this.txtPhone.MaxLength = 40;
			this.txtPhone.Name = "txtPhone";
			this.txtPhone.Size = new System.Drawing.Size(135, 20);
			this.txtPhone.TabIndex = 13;
			this.txtPhone.Text = "";
			// 
			// grpPassword
			// 
			this.grpPassword.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.txtPassWord});
			this.grpPassword.Location = new System.Drawing.Point(15, 166);
			this.grpPassword.Name = "grpPassword";
			this.grpPassword.Size = new System.Drawing.Size(185, 56);
			this.grpPassword.TabIndex = 10;
			this.grpPassword.TabStop = false;
			this.grpPassword.Text = "PassWord";
			// 
			// txtPassWord
			// 
			this.txtPassWord.Enabled = false;
			this.txtPassWord.Location = new System.Drawing.Point(25, 23);
			this.txtPassWord.MaxLength = 8;
			this.txtPassWord.Name = "txtPassWord";
			this.txtPassWord.Size = new System.Drawing.Size(63, 20);
			this.txtPassWord.TabIndex = 11;
			this.txtPassWord.Text = "00000000";
			this.txtPassWord.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.txtPassWord_KeyPress);
			// 
			// grpTime
			// 
			this.grpTime.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.dtpStart});
			this.grpTime.Location = new System.Drawing.Point(215, 63);
			this.grpTime.Name = "grpTime";
			this.grpTime.Size = new System.Drawing.Size(195, 55);
			this.grpTime.TabIndex = 14;
			this.grpTime.TabStop = false;
			this.grpTime.Text = "Start Time";
			// 
			// dtpStart
			// 
			this.dtpStart.CustomFormat = "HH:mm tt";
			this.dtpStart.Enabled = false;
			this.dtpStart.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.dtpStart.Location = new System.Drawing.Point(25, 23);
			this.dtpStart.Name = "dtpStart";
			this.dtpStart.ShowUpDown = true;
			this.dtpStart.Size = new System.Drawing.Size(80, 20);
			this.dtpStart.TabIndex = 15;
			// 
			// grpDay
			// 
			this.grpDay.Enabled = false;
			this.grpDay.Location = new System.Drawing.Point(215, 134);
			this.grpDay.Name = "grpDay";
			this.grpDay.Size = new System.Drawing.Size(195, 103);
			this.grpDay.TabIndex = 16;
			this.grpDay.TabStop = false;
			this.grpDay.Text = "Day of Week";
			// 
			// grpInterval
			// 
			this.grpInterval.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.cboEvery,
																					  this.updEvery,
																					  this.rdbEvery,
																					  this.rdbDay});
			this.grpInterval.Location = new System.Drawing.Point(15, 62);
			this.grpInterval.Name = "grpInterval";
			this.grpInterval.Size = new System.Drawing.Size(185, 87);
			this.grpInterval.TabIndex = 4;
			this.grpInterval.TabStop = false;
			this.grpInterval.Text = "Repeat Interval";
			// 
			// cboEvery
			// 
			this.cboEvery.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboEvery.Enabled = false;
			this.cboEvery.Items.AddRange(new object[] {
														  "mins",
														  "hrs"});
			this.cboEvery.Location = new System.Drawing.Point(111, 29);
			this.cboEvery.Name = "cboEvery";
			this.cboEvery.Size = new System.Drawing.Size(50, 21);
			this.cboEvery.TabIndex = 8;
			this.cboEvery.SelectedIndexChanged += new System.EventHandler(this.cboEvery_SelectedIndexChanged);
			// 
			// updEvery
			// 
			this.updEvery.Enabled = false;
			this.updEvery.Location = new System.Drawing.Point(67, 29);
			this.updEvery.Name = "updEvery";
			this.updEvery.Size = new System.Drawing.Size(35, 20);
			this.updEvery.TabIndex = 7;
			this.updEvery.TextChanged += new System.EventHandler(this.updEvery_TextChanged);
			// 
			// rdbEvery
			// 
			this.rdbEvery.Checked = true;
			this.rdbEvery.Enabled = false;
			this.rdbEvery.Location = new System.Drawing.Point(15, 29);
			this.rdbEvery.Name = "rdbEvery";
			this.rdbEvery.Size = new System.Drawing.Size(56, 16);
			this.rdbEvery.TabIndex = 6;
			this.rdbEvery.TabStop = true;
			this.rdbEvery.Text = "Every";
			this.rdbEvery.CheckedChanged += new System.EventHandler(this.rdbEvery_CheckedChanged);
			// 
			// rdbDay
			// 
			this.rdbDay.Enabled = false;
			this.rdbDay.Location = new System.Drawing.Point(15, 57);
			this.rdbDay.Name = "rdbDay";
			this.rdbDay.Size = new System.Drawing.Size(104, 16);
			this.rdbDay.TabIndex = 9;
			this.rdbDay.Text = "Once per Day";
			this.rdbDay.CheckedChanged += new System.EventHandler(this.rdbDay_CheckedChanged);
			// 
			// dlgSaveFile
			// 
			this.dlgSaveFile.FileName = "Untitled";
			this.dlgSaveFile.Filter = "Schedule File (*.dat)|*.dat";
			this.dlgSaveFile.FilterIndex = 2;
			// 
			// lblDateTimeLab
			// 
			this.lblDateTimeLab.Location = new System.Drawing.Point(293, 7);
			this.lblDateTimeLab.Name = "lblDateTimeLab";
			this.lblDateTimeLab.Size = new System.Drawing.Size(64, 16);
			this.lblDateTimeLab.TabIndex = 3;
			this.lblDateTimeLab.Text = "Date/Time:";
			// 
			// lblDateTime
			// 
			this.lblDateTime.Location = new System.Drawing.Point(361, 7);
			this.lblDateTime.Name = "lblDateTime";
			this.lblDateTime.Size = new System.Drawing.Size(128, 16);
			this.lblDateTime.TabIndex = 4;
			// 
			// btnAdd
			// 
			this.btnAdd.Location = new System.Drawing.Point(7, 371);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.TabIndex = 26;
			this.btnAdd.Text = "New";
			this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
			// 
			// btnDelete
			// 
			this.btnDelete.Enabled = false;
			this.btnDelete.Location = new System.Drawing.Point(167, 371);
			this.btnDelete.Name = "btnDelete";
			this.btnDelete.TabIndex = 28;
			this.btnDelete.Text = "Delete";
			this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
			// 
			// btnAccept
			// 
			this.btnAccept.Enabled = false;
			this.btnAccept.Location = new System.Drawing.Point(271, 371);
			this.btnAccept.Name = "btnAccept";
			this.btnAccept.TabIndex = 29;
			this.btnAccept.Text = "Accept";
			this.btnAccept.Click += new System.EventHandler(this.btnAccept_Click);
			// 
			// btnCreate
			// 
			this.btnCreate.Enabled = false;
			this.btnCreate.Location = new System.Drawing.Point(457, 371);
			this.btnCreate.Name = "btnCreate";
			this.btnCreate.TabIndex = 31;
			this.btnCreate.Text = "Create";
			this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
			// 
			// btnExit
			// 
			this.btnExit.Location = new System.Drawing.Point(537, 371);
			this.btnExit.Name = "btnExit";
			this.btnExit.TabIndex = 32;
			this.btnExit.Text = "Exit";
			this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Enabled = false;
			this.btnCancel.Location = new System.Drawing.Point(351, 371);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.TabIndex = 30;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnEdit
			// 
			this.btnEdit.Enabled = false;
			this.btnEdit.Location = new System.Drawing.Point(87, 371);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.TabIndex = 27;
			this.btnEdit.Text = "Edit";
			this.btnEdit.Click += new System.EventHandler(this.btnEdit_Click);
			// 
			// btnBrowse
			// 
			this.btnBrowse.Location = new System.Drawing.Point(181, 4);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.TabIndex = 33;
			this.btnBrowse.Text = "Browse";
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Location = new System.Drawing.Point(531, 7);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 25;
			this.label1.Text = "V1.0  5.19.3";
			// 
			// ScheduleMaker
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(618, 399);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnEdit,
																		  this.btnBrowse,
																		  this.btnCancel,
																		  this.btnExit,
																		  this.btnCreate,
																		  this.btnAccept,
																		  this.btnDelete,
																		  this.btnAdd,
																		  this.lblDateTime,
																		  this.lblDateTimeLab,
																		  this.grpScheduleOptions,
																		  this.lblScedules,
																		  this.lstSchedules,
																		  this.label1});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ScheduleMaker";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ScheduleMaker";
			this.Load += new System.EventHandler(this.Schedule_Load);
			this.grpScheduleOptions.ResumeLayout(false);
			this.grpNotes.ResumeLayout(false);
			this.grpPhone.ResumeLayout(false);
			this.grpPassword.ResumeLayout(false);
			this.grpTime.ResumeLayout(false);
			this.grpInterval.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.updEvery)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Windows Forms and its common dialogs need a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.Run(new ScheduleMaker());
		}



		/// <summary>
		/// Walks Software and then three nested subkeys under HKEY_LOCAL_MACHINE, ending at
		/// Directory, and takes its PathData value as the data folder. A missing key, or a security
		/// exception when opening Software, leaves the program folder as the data folder and
		/// returns false. An empty PathData also selects the program folder but returns true.
		/// </summary>
		private bool ReadRegSettings()
		{
			RegistryKey LocMach; 
			RegistryKey KeyGarlavia;
			RegistryKey KeySchedule;
			RegistryKey KeyDirectory;

			//Look in the Software Key
			try
			{
				LocMach=Registry.LocalMachine.OpenSubKey("Software");
			}
			catch (System.Security.SecurityException)
			{
				m_szDataPath = m_szProgPath;
				return false;
			}

			//Look in the Garlavia Key
			KeyGarlavia = LocMach.OpenSubKey("Garlavia");
			if (KeyGarlavia == null) 
			{
				m_szDataPath = m_szProgPath;
				return false;
			}

			//Look in the ScheduleMaker key
			KeySchedule = KeyGarlavia.OpenSubKey("ScheduleMaker");
			if (KeySchedule == null)
			{
				m_szDataPath = m_szProgPath;		
				return false;
			}

			//Look in the Directory key
			KeyDirectory = KeySchedule.OpenSubKey("Directory");
			if (KeyDirectory == null) 
			{
				m_szDataPath = m_szProgPath;
				return false;
			}

			//If the value is empty
			if (((string) KeyDirectory.GetValue("PathData"))=="")
			{
				m_szDataPath = m_szProgPath;
			}		
			else
			{
				m_szDataPath = ((string) KeyDirectory.GetValue("PathData"));
			}
	
			return true;
		}


		/// <summary>
		/// Mirrors ReadRegSettings, but opens Software writable and creates any missing subkey
		/// before storing m_szDataPath as PathData. It returns false without writing when Software
		/// cannot be opened or a key cannot be created.
		/// </summary>
		private bool SaveRegSettings()
		{
			RegistryKey LocMach; 
			RegistryKey KeyGarlavia;
			RegistryKey KeySchedule;
			RegistryKey KeyDirectory;

			//Read in the software to edit
			try
			{
				LocMach=Registry.LocalMachine.OpenSubKey("Software", true);
			}
			catch (System.Security.SecurityException)
			{
				// A user without the rights to the machine key keeps the data folder unsaved.
				return false;
			}
			if (LocMach == null) 
			{
				return false;
			}
	
			//Create the Garlavia Key
			KeyGarlavia = LocMach.CreateSubKey("Garlavia");
			if (KeyGarlavia == null) 
			{
				return false;
			}

			//Create the ScheduleMaker Key
			KeySchedule = KeyGarlavia.CreateSubKey("ScheduleMaker");
			if (KeySchedule == null) 
			{
				return false;
			}
	
			//Create the Directory Key
			KeyDirectory = KeySchedule.CreateSubKey("Directory");
			if (KeyDirectory == null) 
			{
				return false;
			}
	
			//Save in the path
			if (m_szDataPath == null)
			{
				// Stores the program folder rather than no value when no folder was ever set.
				m_szDataPath = m_szProgPath;
			}	
			KeyDirectory.SetValue("PathData", m_szDataPath);

			return true;
		}


		/// <summary>
		/// Rewrites ScheduleMaker.xml from scratch in indented UTF-8. The root holds release and
		/// version, a count, then one schedule element per entry with name, repeat fields,
		/// password, phone, start time, one element per weekday and notes. The name is written
		/// first in each element because ReadXmlIni creates the schedule when it meets the name and
		/// applies the following fields to it.
		/// </summary>
		private void SaveXmlIni()
		{
			Schedule objSched;

			int iNumSchedules;

			string szIniDatPath = m_szProgPath + @"\ScheduleMaker.xml";
			XmlTextWriter objXMLWriter = new XmlTextWriter(szIniDatPath, null);

			objXMLWriter.Formatting = Formatting.Indented;

			objXMLWriter.WriteStartDocument();
			objXMLWriter.WriteStartElement("ScheduleMaker");		// ini root node
			objXMLWriter.WriteAttributeString("release", ReleaseYear);
			objXMLWriter.WriteAttributeString("version", Version);

			objXMLWriter.WriteElementString("numberschedules", objScheduleColl.Count.ToString());

			iNumSchedules = 0;
			// Names are gathered first and each schedule is then fetched by name, so the output
			// order is that of the collection's enumeration.
			string[] aszSchedNames = new string[objScheduleColl.Count];
			foreach (DictionaryEntry objDictEntry in objScheduleColl)
			{
				objSched = (Schedule) objDictEntry.Value;
				aszSchedNames[iNumSchedules] = objSched.ScheduleName;
				iNumSchedules = iNumSchedules + 1;
			}

			for (iNumSchedules = 0; iNumSchedules < objScheduleColl.Count; iNumSchedules++)
			{
				objSched = objScheduleColl.Get(aszSchedNames[iNumSchedules]);

				objXMLWriter.WriteStartElement("schedule");
				objXMLWriter.WriteElementString("name", objSched.ScheduleName);
				objXMLWriter.WriteElementString("reptype", objSched.RepeatType.ToString());
				objXMLWriter.WriteElementString("repvalue", objSched.UpDownRepeat.ToString());
				objXMLWriter.WriteElementString("repunits", objSched.ComboUnits.ToString());
				objXMLWriter.WriteElementString("password", objSched.PassWord);
				objXMLWriter.WriteElementString("phone", objSched.PhoneNumber);
				// The start time is written in the current culture's date format and read back
				// with Convert.ToDateTime, so both sides expect the same culture.
				objXMLWriter.WriteElementString("starttm", Convert.ToString(objSched.StartTime));
				// Element names are the lower-cased day names for 0 to 6, which must match the
				// sunday to saturday cases in ReadXmlIni.
				for (int i = 0; i < 7; i++)
					objXMLWriter.WriteElementString(Convert.ToString((DaysOfTheWeek)i).ToLower(), objSched.GetDay(i).ToString());
				// An empty element yields no text node for the reader, so empty notes are written
				// as NULL and turned back into an empty string on load.
				if (objSched.Notes.Length == 0)
					objXMLWriter.WriteElementString("notes", "NULL");
				else
					objXMLWriter.WriteElementString("notes", objSched.Notes);
				
				objXMLWriter.WriteEndElement();  // end of schedule
			}

			objXMLWriter.WriteEndDocument();
			
			objXMLWriter.Flush();

			objXMLWriter.Close();
		}


		/// <summary>
		/// Streams the file node by node. Each element start records its name, and each text node
		/// is applied according to that last name, so values go to the schedule created by the most
		/// recent name element. Text under other tags is ignored. A missing file leaves the list
		/// empty; any other failure closes the reader, sets m_bXmlReadFailed and rethrows to
		/// Schedule_Load, keeping the schedules read before the error.
		/// </summary>
		private void ReadXmlIni()
		{
			XmlTextReader objXMLReader = new XmlTextReader(m_szProgPath + @"\ScheduleMaker.xml");
			// With no resolver, external DTDs and entities named in the file are not fetched.
			objXMLReader.XmlResolver = null;
	
			
			string szCurrentTag = "";
			Schedule objSched = null;
			DateTime datStart;
			string szNotes;

			try
			{
				while (objXMLReader.Read())
				{

					XmlNodeType nType = objXMLReader.NodeType;
					switch (nType)
					{
						case XmlNodeType.Element:
							szCurrentTag = objXMLReader.Name;
							break;

						case XmlNodeType.Text:
                            switch(szCurrentTag)
                            {
								case "numberschedules":
									Convert.ToInt32(objXMLReader.Value);
									break;

								case "name":
									String szName = objXMLReader.Value;
									// Each name starts a new schedule that is added to the
									// collection and the list at once, before its other fields
									// arrive.
									objSched = new Schedule(szName);
									objSched.ScheduleName = szName;
									objScheduleColl.Add(szName, objSched);
									lstSchedules.Items.Add(szName);	
									break;

								case "reptype":
									// Convert.ToInt32 throws on text that is not a number, which
									// ends the whole read through the general catch below.
									objSched.RepeatType = Convert.ToInt32(objXMLReader.Value);
									break;

								case "repvalue":
									objSched.UpDownRepeat = Convert.ToInt32(objXMLReader.Value);
									break;

								case "repunits":
									objSched.ComboUnits = Convert.ToInt32(objXMLReader.Value);
									break;

								case "password":
									objSched.PassWord = objXMLReader.Value;
									break;

								case "phone":
									objSched.PhoneNumber = objXMLReader.Value;
									break;

								case "starttm":
									// Only the hour and minute survive: the stored date is
									// replaced by today's and seconds are zeroed, so a stored
									// 17:45 becomes today at 17:45:00.
									datStart = Convert.ToDateTime(objXMLReader.Value);
									DateTime datToday = System.DateTime.Now;
									objSched.StartTime = new DateTime(datToday.Year, datToday.Month, datToday.Day, datStart.Hour, datStart.Minute, 0);
									break;

								case "sunday":
									objSched.SetDay(0, Convert.ToInt32(objXMLReader.Value));
									break;

								case "monday":
									objSched.SetDay(1, Convert.ToInt32(objXMLReader.Value));
									break;

								case "tuesday":
									objSched.SetDay(2, Convert.ToInt32(objXMLReader.Value));
									break;

								case "wednesday":
									objSched.SetDay(3, Convert.ToInt32(objXMLReader.Value));
									break;

								case "thursday":
									objSched.SetDay(4, Convert.ToInt32(objXMLReader.Value));
									break;

								case "friday":
									objSched.SetDay(5, Convert.ToInt32(objXMLReader.Value));
									break;

								case "saturday":
									objSched.SetDay(6, Convert.ToInt32(objXMLReader.Value));
									break;

								case "notes": 
									szNotes = objXMLReader.Value;
									if (szNotes == "NULL")
										objSched.Notes = "";
									else
										objSched.Notes = szNotes;
									break;
							}
							break;
					}
				}

				objXMLReader.Close();
			}
			catch (FileNotFoundException)
			{
				// No schedule file yet: the list starts empty.
				return;
			}
			catch
			{
				// A file that cannot be read whole is reported by Schedule_Load and kept as it is.
				objXMLReader.Close();
				m_bXmlReadFailed = true;
				throw;
			}
		    
			// Sorting is turned on only after a successful read; the early return for a missing
			// file skips it.
			lstSchedules.Sorted = true;
		}
	

		/// <summary>
		/// Refreshes the clock label each second; the date and long time are joined and parsed
		/// back, so the label shows the current culture's general date and time format.
		/// </summary>
		private void TimerOnTick(object sender, System.EventArgs ea)
		{
			String szDate;
			String szTime;
			DateTime objDateTime;

			szDate = System.DateTime.Now.ToShortDateString();
			szTime = System.DateTime.Now.ToLongTimeString();

			objDateTime = Convert.ToDateTime(szDate + " " + szTime);
			lblDateTime.Text = objDateTime.ToString();
		}



       
		//-------------------------------------
		//GUI Events
		//-------------------------------------

		private void btnBrowse_Click(object sender, System.EventArgs e)
		{
			// Only the folder of the chosen name is kept and no file is written here. That folder
			// becomes the starting folder for Create and is saved to the registry when the form is
			// disposed.
			if (dlgSaveFile.ShowDialog() == DialogResult.OK)
			{
				string szFileName = dlgSaveFile.FileName;
				System.IO.FileInfo objFileInfo = new FileInfo(szFileName);
				m_szDataPath = objFileInfo.Directory.FullName;
			}
		}


		/// <summary>
		/// Limits the interval to 1 to 59 for minutes (index 0) and 1 to 23 for hours (index 1).
		/// </summary>
		private void cboEvery_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			updEvery.Minimum = 1;
			switch (cboEvery.SelectedIndex)
			{
				case 0:
					updEvery.Maximum = 59;

					break;

				case 1:
					updEvery.Maximum = 23;
					break;
			}
		}



		/// <summary>
		/// Digits 0 to 9 and Backspace pass and every other typed character is swallowed; Keys.D0
		/// to D9 share their codes with the characters '0' to '9'.
		/// </summary>
		private void txtPassWord_KeyPress(object sender, KeyPressEventArgs e)
		{
			//Determines if the key is a number or a Backspace character
			if (e.KeyChar < Convert.ToChar(Keys.D0) || e.KeyChar > Convert.ToChar(Keys.D9))
			{
				if(e.KeyChar != Convert.ToChar(Keys.Back))
					e.Handled = true;
			}
		}



		/// <summary>
		/// Runs both on checking and on unchecking. In add or edit mode it unlocks the day boxes
		/// and parks the interval at 1 with its controls locked, since a once-per-day schedule uses
		/// no interval.
		/// </summary>
		private void rdbDay_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_cAddEditDelStatus == 'a' || m_cAddEditDelStatus == 'e')
			{
			    if (rdbDay.Enabled)
				{
					grpDay.Enabled = true;  //Enables the group of chkboxes

					updEvery.Value = 1;			
					updEvery.Enabled = false;
					cboEvery.Enabled = false;
				}
			}
		}



		/// <summary>
		/// Unlocks the interval controls again in add or edit mode; outside those modes the fields
		/// stay read-only.
		/// </summary>
		private void rdbEvery_CheckedChanged(object sender, System.EventArgs e)
		{
			if (m_cAddEditDelStatus == 'a' || m_cAddEditDelStatus == 'e')
			{
				updEvery.Enabled = true;
				cboEvery.Enabled = true;
			}
		}



		/// <summary>
		/// Starts add mode: locks the buttons that could leave the mode, resets every field to its
		/// default (password 00000000, interval 1 minute, start time now, no days), unlocks the
		/// inputs and sets the mode to 'a'. Nothing enters the collection until Accept.
		/// </summary>
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			btnAdd.Enabled = false;
			btnEdit.Enabled = false;
			btnDelete.Enabled = false;
			btnCreate.Enabled = false;

			btnAccept.Enabled = true;
			btnCancel.Enabled = true;
			btnExit.Enabled = false;

			// A. set the fileds to default
			txtName.Text = "";

			txtPhone.Text = "";
			txtPassWord.Text = "00000000";

			// Time
			String szDate;
			String szTime;
			DateTime objDateTime;

			szDate = System.DateTime.Now.ToShortDateString();
			szTime = System.DateTime.Now.ToLongTimeString();

			objDateTime = Convert.ToDateTime(szDate + " " + szTime);
			lblDateTime.Text = objDateTime.ToString();

			// The picker takes the current date and time from the label just refreshed.
			dtpStart.Value = Convert.ToDateTime(lblDateTime.Text);
			grpDay.Enabled = false;

			txtNotes.Text = "";

			// B. enable
			txtName.Enabled = true;

			rdbEvery.Enabled = true;
			updEvery.Value = 1;
			// Choosing minutes sets the 1 to 59 range through cboEvery_SelectedIndexChanged.
			cboEvery.SelectedIndex = 0;

			rdbDay.Enabled = true;

			updEvery.Enabled = true;
			cboEvery.Enabled = true;

			txtPassWord.Enabled = true;
			txtPhone.Enabled = true;

			dtpStart.Enabled = true;
			grpDay.Enabled = true;

			txtNotes.Enabled = true;

			// C. Check Rdb
			rdbEvery.Checked = true;


			for (int i = 0; i < 7; i++)
				chkDays[i].Checked = false;

			m_cAddEditDelStatus = 'a';
		}


		/// <summary>
		/// After confirmation, removes the schedule named in txtName from both the collection and
		/// the list. If exactly one schedule remains it is shown; otherwise the fields are cleared.
		/// A No answer still leaves the mode set to 'd'.
		/// </summary>
		private void btnDelete_Click(object sender, System.EventArgs e)
		{
			m_cAddEditDelStatus = 'd';

			Schedule objSched;

			string szMessage = "You are about to Delete this Schedule\n";
			szMessage += "and all associated data.\n\n";
			szMessage += "Do you wish to continue?";
			if (MessageBox.Show(szMessage, "Delete Schedule?", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
			{
				objScheduleColl.Remove(txtName.Text);
				lstSchedules.Items.Remove(txtName.Text);
		
				if (lstSchedules.Items.Count != 1)
				{
					ClearFields();
				}
				else
				{
					string szSchedule = lstSchedules.Items[0].ToString();
					objSched = objScheduleColl.Get(szSchedule);
					FillFields(objSched);
				}
			}
		}


		/// <summary>
		/// Checks the entry, stores it and returns the form to browsing. The checks run in order:
		/// the name must be unused (tested when adding or when the name changed), then the name and
		/// phone must be non-empty, then at least one day must be ticked. In edit mode a renamed
		/// schedule is replaced by a new object under the new name rather than renamed in place.
		/// </summary>
		private void btnAccept_Click(object sender, System.EventArgs e)
		{
			Schedule objSched;
			string szMessage;
			int iDayCount = 0;

			if (m_cAddEditDelStatus == 'a' || txtName.Text != m_szScheduleNameSaved)
			{			
				// The name must be unique when adding, and when an edit renames the schedule.
				foreach (DictionaryEntry objDictEntry in objScheduleColl)
				{
					objSched = (Schedule) objDictEntry.Value;

					if (objSched.ScheduleName == txtName.Text)
					{
						szMessage = "The Schedule Name Already Exists\n";
						szMessage += "Please Enter a Unique Schedule Name";
						MessageBox.Show(szMessage, "Schedule Name", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}
			}
			
			if (txtName.Text.Length < 1)
			{
				szMessage = "The Schedule Name must be at least 1 character in Length\n";
				szMessage += "Please Enter a Schedule Name with at least 1 character.";
				MessageBox.Show(szMessage, "Schedule Name", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			if (txtPhone.Text.Length < 1)
			{
				szMessage = "The Phone Number must be at least 1 character in Length\n";
				szMessage += "Please Enter a Phone Number with at least 1 character.";
				MessageBox.Show(szMessage, "Phone Number", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}

			for (int i = 0; i < 7; i++)
				if (chkDays[i].Checked)
					iDayCount++;

			if (iDayCount == 0)
			{
				szMessage = "At lease one Day of the Week must be Selected\n";
				szMessage += "Please One or More Day(s) of the Week";
				MessageBox.Show(szMessage, "Day of Week", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;

			}

			if (m_cAddEditDelStatus == 'a')
			{
				objSched = new Schedule(txtName.Text);
				objScheduleColl.Add(txtName.Text, objSched);
			}
			else
			{
				if (m_szScheduleNameSaved == txtName.Text)
				{
					objSched = objScheduleColl.Get(txtName.Text);
				}
				else
				{
					// The old entry leaves both collection and list; all fields are then copied
					// into the fresh object below.
					objScheduleColl.Remove(m_szScheduleNameSaved);
					objSched = new Schedule(txtName.Text);
					objScheduleColl.Add(txtName.Text, objSched);

					lstSchedules.Items.Remove(m_szScheduleNameSaved);
					lstSchedules.Items.Add(txtName.Text);
				}
			}

			objSched.ScheduleName = txtName.Text;
			
			if (rdbEvery.Checked)
			{
				objSched.RepeatType = 0;
				objSched.UpDownRepeat = Convert.ToInt32(updEvery.Value);
				objSched.ComboUnits = cboEvery.SelectedIndex;
			}
			
			// For once per day only RepeatType is set; UpDownRepeat and ComboUnits stay as they
			// are on the object.
			if (rdbDay.Checked)
			{
				objSched.RepeatType = 1;
			}

			objSched.PassWord = txtPassWord.Text;
			objSched.PhoneNumber = txtPhone.Text;
			objSched.StartTime = dtpStart.Value;
			// Seconds are dropped so the time lines up with the whole-minute scan in
			// btnCreate_Click; 08:15:42 becomes 08:15:00.
			objSched.StartTime = objSched.StartTime.AddSeconds(-objSched.StartTime.Second);

			for (int iIndex = 0; iIndex < 7; iIndex++)
			{
				if (chkDays[iIndex].Checked)
					objSched.SetDay(iIndex, 1);
				else
					objSched.SetDay(iIndex, 0);
			}
				
			objSched.Notes = txtNotes.Text;
			// Listed only once stored: adding to the sorted list can raise SelectedIndexChanged,
			// which fills the fields with the selected schedule.
			if (m_cAddEditDelStatus == 'a')
				lstSchedules.Items.Add(txtName.Text);

			// The fields then follow the list selection: one selected entry is shown again, and
			// none or several clear the fields.
			if (lstSchedules.SelectedItems.Count == 0)
				ClearFields();
			else 
			{
				if (lstSchedules.SelectedItems.Count > 0)
				{
					if (lstSchedules.SelectedItems.Count == 1)
					{
						string szSchedule = lstSchedules.SelectedItem.ToString();
						objSched = objScheduleColl.Get(szSchedule);
						FillFields(objSched);
					}
					else
					{
						ClearFields();
					}
				}
			}

			btnAdd.Enabled = true;
			btnAccept.Enabled = false;			
			btnCancel.Enabled = false;
			btnExit.Enabled = true;
			lstSchedules.Enabled = true;
			lstSchedules.Sorted = true;

			txtName.Enabled = false;
			rdbEvery.Enabled = false;
			updEvery.Enabled = false;
			cboEvery.Enabled = false;
			rdbDay.Enabled = false;
			txtPassWord.Enabled = false;
			txtPhone.Enabled = false;
			dtpStart.Enabled = false;
			grpDay.Enabled = false;
			txtNotes.Enabled = false;

			if (lstSchedules.SelectedItems.Count != 0)
				btnCreate.Enabled = true;

			btnEdit.Enabled = true;

			if (lstSchedules.SelectedItems.Count == 1)
			{
				btnDelete.Enabled = true;
			}
		}


		/// <summary>
		/// Writes the record file for the selected schedules. Once a file is chosen, each schedule
		/// is flagged by whether its name is selected and the total record count is computed. The
		/// code then steps minute by minute from the earliest selected start to 23:59 of that date,
		/// once for each of the seven days. A record is written whenever a schedule's next firing
		/// time, TotalTime, matches the scan minute.
		/// </summary>
		private void btnCreate_Click(object sender, System.EventArgs e)
		{
			dlgSaveFile.FileName = "Sched.dat";
			dlgSaveFile.InitialDirectory = m_szDataPath;

			Schedule objSchedSelected;
			System.DateTime datScanTime;
			System.DateTime datEarliestStart;
			int iTotalRecords = 0;
			int iFilterId;

			if (dlgSaveFile.ShowDialog() == DialogResult.OK)
			{
				m_szFileName = dlgSaveFile.FileName;
				System.IO.FileInfo objFileInfo = new FileInfo(m_szFileName);
				m_szDataPath = objFileInfo.Directory.FullName;
			}
			else
			{
				return;
			}

			// The SelectedIndex flag on every schedule is reset first, so only names selected now
			// are written.
			foreach (DictionaryEntry objDictEntry in objScheduleColl)
			{
				objSchedSelected = (Schedule) objDictEntry.Value;
				objSchedSelected.SelectedIndex = false;

			}

			for (int i = 0; i < lstSchedules.SelectedItems.Count; i++)
			{
				objScheduleColl.Get(lstSchedules.SelectedItems[i].ToString()).SelectedIndex = true;
			}


			// Starts far in the future so the first selected start time replaces it.
			datEarliestStart = new DateTime(2999, 12, 31);
			iTotalRecords = 0;

			foreach (DictionaryEntry objDictEntry2 in objScheduleColl)
			{
				objSchedSelected = (Schedule) objDictEntry2.Value;
				// TotalTime holds the next firing time and is reset to the start for every
				// schedule, selected or not.
				objSchedSelected.TotalTime = objSchedSelected.StartTime;

				if (objSchedSelected.SelectedIndex)
				{
					switch (objSchedSelected.RepeatType)
					{
						//Every
						case 0:
							switch (objSchedSelected.ComboUnits)
							{
								//minutes
								case 0:
									objSchedSelected.RepeatMinutes = objSchedSelected.UpDownRepeat;
									break;

								//hours
								case 1:
									objSchedSelected.RepeatMinutes = objSchedSelected.UpDownRepeat*MinutesPerHour;
									break;
							}

							for (int iIndex = 0; iIndex < 7; iIndex++)
							{
								if (objSchedSelected.GetDay(iIndex) == 1) 
								{
									// Counts firings from the start minute through 23:59: a start
									// of 22:30 every 30 minutes gives iTotMin = 1440 − 1350 − 1 =
									// 89, 89 / 30 = 2, plus 1 for the start itself, so 3 records
									// (22:30, 23:00, 23:30) per selected day.
									iTotMin = MinutesPerDay - (objSchedSelected.StartTime.Hour * MinutesPerHour + objSchedSelected.StartTime.Minute) - 1;
									iTotalRecords += iTotMin / objSchedSelected.RepeatMinutes + 1;
								}
							}
							break;

						//Once per Day
						case 1:
							// Once per day yields one record per selected day.
							objSchedSelected.RepeatMinutes = 0;
							for (int iIndex = 0; iIndex < 7; iIndex++)
							{
								if (objSchedSelected.GetDay(iIndex) == 1) 
								{
									iTotalRecords += 1;
								}
							}
							break;
					}
				}

				if (objSchedSelected.SelectedIndex && objSchedSelected.StartTime < datEarliestStart)
				{
					datEarliestStart = objSchedSelected.StartTime;
				}
			}

			datEarliestStart = datEarliestStart.AddSeconds(-datEarliestStart.Second);
			// 23:59 on the earliest start's date; a start of 06:10 adds 1440 − 370 − 1 = 1069
			// minutes.
			datScanTime = datEarliestStart.AddMinutes(MinutesPerDay - (MinutesPerHour*datEarliestStart.Hour + datEarliestStart.Minute) - 1);

			FileStream objDBStream = new FileStream(m_szFileName, FileMode.Create);
			StreamWriter objDBWriter = new StreamWriter(objDBStream);

			// Header lines: a version tag, then the record count computed above, each ending in a
			// pipe.
			objDBWriter.WriteLine("VERSION:B|");

			objDBWriter.WriteLine(iTotalRecords.ToString() + "|");

			iFilterId = 1;

			for (int iIndex = 0; iIndex < 7; iIndex++)
			{
				// The bound is the same 23:59 as datScanTime above, recomputed on each pass.
				for (datScanTime = datEarliestStart; datScanTime <= datEarliestStart.AddMinutes(MinutesPerDay - (MinutesPerHour*datEarliestStart.Hour + datEarliestStart.Minute) - 1); datScanTime = datScanTime.AddMinutes(1))
				{
					foreach (DictionaryEntry objDictEntry in objScheduleColl)
					{
						objSchedSelected = (Schedule) objDictEntry.Value;

						if (objSchedSelected.SelectedIndex && (objSchedSelected.GetDay(iIndex) == 1))
						{
							// Times are compared as full date-and-time strings, so a schedule
							// fires only when its start date equals the scan date as well as the
							// hour and minute.
							if (datScanTime.ToString() == objSchedSelected.TotalTime.ToString())
							{
								String szRecord;
								// A record reads id, then the day index followed by HHmm, phone,
								// password, day name, HH:mm and notes, pipe-separated; id 3 on day
								// 2 at 09:05 starts 3|20905|. Empty notes become a single NUL
								// char.
								szRecord = Convert.ToString(iFilterId) + "|";
								szRecord += iIndex.ToString();
								szRecord += datScanTime.Hour.ToString().PadLeft(2, '0');
								szRecord += datScanTime.Minute.ToString().PadLeft(2, '0') + "|";
								szRecord += objSchedSelected.PhoneNumber + "|";
								szRecord += objSchedSelected.PassWord + "|";
								szRecord += (DaysOfTheWeek)iIndex + "|";
								szRecord += datScanTime.Hour.ToString().PadLeft(2, '0') + ":";
								szRecord += datScanTime.Minute.ToString().PadLeft(2, '0') + "|";
								if (objSchedSelected.Notes.Length == 0)
									szRecord += '\x00';
								else
									szRecord += objSchedSelected.Notes;

								objDBWriter.WriteLine(szRecord);
								// Ids run on across all days and schedules, starting at 1.
								iFilterId++;

								// Every-N schedules move their next time on by the interval;
								// once-per-day schedules move 14 days ahead, past the end of the
								// scan, so they match once.
								if (objSchedSelected.RepeatType == 0)
									objSchedSelected.TotalTime = objSchedSelected.TotalTime.AddMinutes(objSchedSelected.RepeatMinutes);
								else
									objSchedSelected.TotalTime = objSchedSelected.StartTime.AddDays(14);
							}
						}
					}
				}

				// Next times are reset after each day, so every selected day starts again at the
				// schedule's start minute.
				foreach (DictionaryEntry objDictEntry in objScheduleColl)
				{
					objSchedSelected = (Schedule) objDictEntry.Value;
					objSchedSelected.TotalTime = objSchedSelected.StartTime;
				}
			}

			objDBWriter.Close();
		}



		private void btnExit_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}



		/// <summary>
		/// Leaves add or edit mode with the inputs locked. After an add, the single selected
		/// schedule is shown again or the fields are cleared; after an edit, the fields are
		/// refilled from the snapshot btnEdit_Click took. Create stays on only while something is
		/// selected.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			btnAdd.Enabled = true;
			btnAccept.Enabled = false;			
			btnCancel.Enabled = false;
			btnCreate.Enabled = true;
			btnExit.Enabled = true;

			txtName.Enabled = false;
			rdbEvery.Enabled = false;
			updEvery.Enabled = false;
			cboEvery.Enabled = false;
			rdbDay.Enabled = false;
			txtPassWord.Enabled = false;
			txtPhone.Enabled = false;
			dtpStart.Enabled = false;
			grpDay.Enabled = false;
			txtNotes.Enabled = false;

			if (m_cAddEditDelStatus == 'a')
			{
				txtName.Enabled = false;

				if (lstSchedules.SelectedItems.Count == 1)
				{
					string szSchedule = lstSchedules.SelectedItem.ToString();
					Schedule objSched = objScheduleColl.Get(szSchedule);
					FillFields(objSched);
				}
				else
				{
					ClearFields();
				}
			}

			if (m_cAddEditDelStatus == 'e')
			{
				txtName.Text = m_szScheduleNameSaved;

				// The unit is set before the value so that the range allows the saved value.
				switch (m_iRadioSaved)
				{
					case 0:
						rdbEvery.Checked = true;
						cboEvery.SelectedIndex = m_iUnitEverySaved;
						updEvery.Value = m_iValueEverySaved;
						break;

					case 1:
						rdbDay.Checked = true;
						updEvery.Value = 1;
						cboEvery.SelectedIndex = 1;
						break;
				}
				updEvery.Enabled = false;
				cboEvery.Enabled = false;

				txtPassWord.Text = m_szPassWordSaved;
				txtPhone.Text = m_szPhoneNoSaved;
				dtpStart.Value = m_dtStartTimeSaved;

				for (int i = 0; i < 7; i++)
					chkDays[i].Checked = m_abCheckedDaysSaved[i];
				
				txtNotes.Text = m_szNotesSaved;
			}

			lstSchedules.Enabled = true;
			if (lstSchedules.SelectedItems.Count == 0)
			{
				btnCreate.Enabled = false;
			}
			else
			{
				if (lstSchedules.SelectedItems.Count == 1)
					btnDelete.Enabled = true;
			}

			btnEdit.Enabled = true;
		}



		/// <summary>
		/// Shows the selected schedule and sets the buttons for browsing. ListBox.Text is the text
		/// of the first selected item and is empty when nothing is selected, which exits early.
		/// With several names selected the fields are cleared and Edit and Delete are turned off,
		/// since both work on one schedule.
		/// </summary>
		private void lstSchedules_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string szText = ((ListBox)sender).Text;

			if (szText == "")
				return;

			Schedule objSched = objScheduleColl.Get(szText);

			// The maximum is set before the value because NumericUpDown throws on a value above
			// its current maximum.
			if (objSched.RepeatType == 0)
			{
				if (objSched.ComboUnits == 0)
				{
					updEvery.Maximum = 59;
				}
				else
				{
					updEvery.Maximum = 23;
				}
			}

			txtName.Text = szText;

			switch (objSched.RepeatType)
			{
				case 0:
					rdbEvery.Checked = true;
					updEvery.Value = objSched.UpDownRepeat;
					cboEvery.SelectedIndex = objSched.ComboUnits;
					break;

				case 1:
					rdbDay.Checked = true;
					updEvery.Value = 1;
					cboEvery.SelectedIndex = 1;
					break;
			}

			txtPassWord.Text = objSched.PassWord;
			txtPhone.Text = objSched.PhoneNumber;
			// Sets the picker from the stored date and time itself.
			dtpStart.Value = objSched.StartTime;

			for (int i = 0; i < 7; i++)
			{
				if (objSched.GetDay(i) == 1)
					chkDays[i].Checked = true;
				else
					chkDays[i].Checked = false;
			}
			
			txtNotes.Text = objSched.Notes;

			btnAdd.Enabled = true;
			btnEdit.Enabled = true;
			btnDelete.Enabled = true;
			btnCreate.Enabled = true;
			btnAccept.Enabled = false;
			btnCancel.Enabled = false;
			btnCreate.Enabled = true;

			if (lstSchedules.SelectedItems.Count == 1)
			{
				btnEdit.Enabled = true;
				btnDelete.Enabled = true;
			}
			else
			{
				btnEdit.Enabled = false;
				btnDelete.Enabled = false;
				btnAccept.Enabled = false;
				btnCancel.Enabled = false;
				ClearFields();
			}
			
			grpDay.Enabled = false;
			updEvery.Enabled = false;
			cboEvery.Enabled = false;

			if (lstSchedules.SelectedItems.Count == 0)
			{
				btnCreate.Enabled = false;
			}
		}



		/// <summary>
		/// Enters edit mode. It snapshots every field into the saved variables that btnCancel_Click
		/// restores and that btnAccept_Click compares the name against. It then locks the list so
		/// the selection cannot change during the edit, unlocks the inputs and sets the mode to
		/// 'e'.
		/// </summary>
		private void btnEdit_Click(object sender, System.EventArgs e)
		{
			m_szScheduleNameSaved = txtName.Text;
			if (rdbEvery.Checked)
			{
				m_iRadioSaved = 0;
				m_iValueEverySaved = Convert.ToInt32(updEvery.Value);
				m_iUnitEverySaved = cboEvery.SelectedIndex;
                updEvery.Enabled = true;
                cboEvery.Enabled = true;
			}
			else
			{
				m_iRadioSaved = 1;
				updEvery.Enabled = false;
				cboEvery.Enabled = false;
			}

			m_szPassWordSaved = txtPassWord.Text;
			m_szPhoneNoSaved = txtPhone.Text;
			m_dtStartTimeSaved = dtpStart.Value;

			for (int i = 0; i < 7; i++)
				m_abCheckedDaysSaved[i] = chkDays[i].Checked;

			m_szNotesSaved = txtNotes.Text;

			lstSchedules.Enabled = false;

			btnAdd.Enabled = false;
			btnDelete.Enabled = false;
			btnCreate.Enabled = false;

			btnAccept.Enabled = true;
			btnCancel.Enabled = true;
			btnExit.Enabled = false;

			txtName.Enabled = true;
			rdbEvery.Enabled = true;
			rdbDay.Enabled = true;
			txtPassWord.Enabled = true;
			txtPhone.Enabled = true;
			dtpStart.Enabled = true;
			grpDay.Enabled = true;
			txtNotes.Enabled = true;

			m_cAddEditDelStatus = 'e';

			btnEdit.Enabled = false;
		}


		/// <summary>
		/// Fills chkDays, which must already be allocated, and lays the boxes out in two columns.
		/// Boxes 0 to 2 run down the left column at y 20, 40 and 60, boxes 4 to 6 sit beside them
		/// at x 105, and box 3 is alone at (15, 80); the i == 3 pass only places box 3.
		/// </summary>
		private void CreateCheckDays()
		{
			for (int i = 0; i < 7; i++) chkDays[i] = new CheckBox();

			for (int i = 0; i < 7; i++)
				chkDays[i].Text = Convert.ToString((DaysOfTheWeek) i);

			int y = 0;

			for (int i = 0;  i < 4;  i++)
			{
				if (i == 3)
					chkDays[3].Location = new Point(15, 80);
				else
				{
					chkDays[i].Location = new Point (15, y += 20);
					chkDays[i+4].Location = new Point (105, y);
				}
			}
			
			for (int i = 0; i < 7; i++)
				chkDays[i].Size = new Size (85, 16);

			grpDay.Controls.AddRange(chkDays); 
		}



		/// <summary>
		/// Resets the fields to empty values without changing the mode or enabled states; the unit
		/// is hours here, while btnAdd_Click picks minutes.
		/// </summary>
		private void ClearFields()
		{
			txtName.Text = "";

			rdbEvery.Checked = true;

			updEvery.Value = 1;
			cboEvery.SelectedIndex = 1;

			txtPassWord.Text = ("00000000");

			txtPhone.Text = "";

			String szDate;
			String szTime;
			DateTime objDateTime;

			szDate = System.DateTime.Now.ToShortDateString();
			szTime = System.DateTime.Now.ToLongTimeString();

			objDateTime = Convert.ToDateTime(szDate + " " + szTime);
		
			dtpStart.Value = objDateTime;

			for (int i = 0; i < 7; i++)
			{
				chkDays[i].Checked = false;
			}

			txtNotes.Text = "";
		}



		/// <summary>
		/// Copies one schedule into the fields; for once per day only the radio is set, and the
		/// interval controls keep their current values.
		/// </summary>
		private void FillFields(Schedule objSched)
		{
			txtName.Text = objSched.ScheduleName;

			if (objSched.RepeatType == 0)
			{
				rdbEvery.Checked = true;
				cboEvery.SelectedIndex = objSched.ComboUnits;
				updEvery.Value = objSched.UpDownRepeat;
			}
			else
				rdbDay.Checked = true;

			txtPassWord.Text = objSched.PassWord;
			txtPhone.Text = objSched.PhoneNumber;
			dtpStart.Value = objSched.StartTime;

			// Shows the schedule's own days: each box is set or cleared.
			for (int i = 0; i < 7; i++)
			{
				if (objSched.GetDay(i) == 1)
					chkDays[i].Checked = true;
				else
					chkDays[i].Checked = false;
			}

			txtNotes.Text = objSched.Notes;
		}



		/// <summary>
		/// The day boxes are created before the file is read so that any handler indexing chkDays
		/// finds them. A read failure is only reported, and the form still opens with whatever was
		/// loaded.
		/// </summary>
		private void Schedule_Load(object sender, System.EventArgs e)
		{
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			String szDate;
			String szTime;
			DateTime objDateTime;

			chkDays = new CheckBox[7];
			CreateCheckDays();

			try
			{
				ReadXmlIni();
			}
			catch (Exception ea)
			{
				MessageBox.Show("Error: " + ea.Message);	
			}

			timer.Interval = MillisecondsPerSecond;
			timer.Tick += new EventHandler(TimerOnTick);
			timer.Enabled = true;

			szDate = System.DateTime.Now.ToShortDateString();
			szTime = System.DateTime.Now.ToLongTimeString();

			objDateTime = Convert.ToDateTime(szDate + " " + szTime);
			lblDateTime.Text = objDateTime.ToString();

			txtName.Text = "";

			// Create starts enabled only when something is already selected.
			if (lstSchedules.SelectedItems.Count > 0)
				btnCreate.Enabled = true;
			else
				btnCreate.Enabled = false;
		}



		/// <summary>
		/// Clicking in the list so that nothing stays selected clears the fields and turns off the
		/// buttons that need a selection.
		/// </summary>
		private void lstSchedules_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (lstSchedules.SelectedItems.Count == 0)
			{
				btnCreate.Enabled = false;
				btnDelete.Enabled = false;
				btnEdit.Enabled = false;
				ClearFields();
			}
		}


		/// <summary>
		/// Clamps a typed value that exceeds the current maximum back down to it.
		/// </summary>
		private void updEvery_TextChanged(object sender, System.EventArgs e)
		{
			if (updEvery.Value > updEvery.Maximum)
			{
				updEvery.Value = updEvery.Maximum;
			}
		}




	}
}
