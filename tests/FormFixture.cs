/*
 * Builds the main window, finds its controls by name and answers the modal boxes its buttons
 * raise, for the test classes to share. Tests write the program's XML data file beside the
 * executable, call Open, then act through Select and Click. Answer wraps a click so that a timer
 * can press a button on the box it opens. Teardown disposes the form and deletes the data file, so
 * each test loads only its own XML.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace ScheduleMaker.Tests
{
	// Drives the real main window as Main creates it; modal boxes are answered by a timer.
	public abstract class FormFixture
	{
		protected ScheduleMaker form;

		protected static string ProgramFolder
		{
			get { return Path.GetDirectoryName(Application.ExecutablePath); }
		}

		protected static string XmlPath
		{
			get { return Path.Combine(ProgramFolder, "ScheduleMaker.xml"); }
		}

		// As on a machine where the program never ran: the data folder is the program folder.
		protected static void ForgetDataFolder()
		{
			// Passing false lets the delete pass quietly when the key is already gone.
			Registry.LocalMachine.DeleteSubKeyTree(@"Software\Garlavia", false);
		}

		[TearDown]
		public void CloseForm()
		{
			if (form != null && !form.IsDisposed)
				form.Dispose();
			form = null;
			// The data file is removed after every test so that a later test does not load stale
			// schedules.
			File.Delete(XmlPath);
		}

		protected void Open()
		{
			form = new ScheduleMaker();
			form.Show();
			// Lets the form finish loading before its controls are read.
			Application.DoEvents();
		}

		protected T Get<T>(string szName) where T : Control
		{
			// Searches nested containers too. A missing name throws on the index rather than
			// returning null.
			return (T)form.Controls.Find(szName, true)[0];
		}

		protected void Click(string szName)
		{
			Get<Button>(szName).PerformClick();
		}

		protected CheckBox Day(DaysOfTheWeek day)
		{
			// Depends on the day boxes sitting in the group box's controls in enum order, with
			// Sunday at index 0.
			return (CheckBox)Get<GroupBox>("grpDay").Controls[(int)day];
		}

		protected ListBox List
		{
			get { return Get<ListBox>("lstSchedules"); }
		}

		protected void Select(params string[] aszNames)
		{
			List.ClearSelected();
			foreach (string szName in aszNames)
				List.SetSelected(List.Items.IndexOf(szName), true);
		}

		protected ScheduleColl Collection
		{
			// The collection is a private field, so it is read by reflection on each access.
			get { return (ScheduleColl)typeof(ScheduleMaker).GetField("objScheduleColl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form); }
		}

		// Presses the named button on the next modal box and returns that box's title.
		protected string Answer(string szButton, Action click)
		{
			return Answer(delegate(Form dialog) { Press(dialog, szButton); }, click);
		}

		protected string Answer(Action<Form> answer, Action click)
		{
			string szTitle = null;
			// click blocks while the modal box runs its own message loop. This Windows Forms timer
			// still ticks inside that loop every 200 ms and answers the box from there.
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				// Copied first because answering closes the dialog, which would change OpenForms
				// during the loop.
				ArrayList aOpen = new ArrayList(Application.OpenForms);
				foreach (Form dialog in aOpen)
				{
					if (!(dialog is ScheduleMaker) && dialog.Visible)
					{
						// Stopped before answering so that a box opened by the answer is not
						// pressed by the same timer.
						timer.Stop();
						szTitle = dialog.Text;
						answer(dialog);
						return;
					}
				}
			};
			timer.Start();
			try
			{
				click();
			}
			finally
			{
				// Also stops the timer when no box appeared or the click threw, so that a later
				// tick cannot press a box in another test. In that case the title is null.
				timer.Stop();
			}
			return szTitle;
		}

		// Types a full path into a save dialog's file name box and presses Save.
		protected static void SaveAs(Form dialog, string szPath)
		{
			// The editable combo box is the file name box, and every such box on the dialog gets
			// the path.
			foreach (Control c in dialog.Controls)
				if (c is ComboBox && ((ComboBox)c).DropDownStyle == ComboBoxStyle.DropDown)
					c.Text = szPath;
			Press(dialog, "Save");
		}

		static void Press(Form dialog, string szButton)
		{
			foreach (Control c in dialog.Controls)
				if (c is Button && c.Text == szButton)
				{
					((Button)c).PerformClick();
					return;
				}
			Assert.Fail("no button " + szButton + " on " + dialog.Text);
		}

		// One schedule element as SaveXmlIni writes it; days holds seven 0 or 1 digits from Sunday.
		protected static string ScheduleXml(string szName, int iRepType, int iRepValue, int iRepUnits, string szPhone, int iHour, int iMinute, string szDays, string szNotes)
		{
			string szXml = "<schedule><name>" + szName + "</name><reptype>" + iRepType + "</reptype><repvalue>" + iRepValue
				+ "</repvalue><repunits>" + iRepUnits + "</repunits><password>00000000</password><phone>" + szPhone
				+ "</phone><starttm>" + Convert.ToString(DateTime.Today.AddHours(iHour).AddMinutes(iMinute)) + "</starttm>";
			for (int i = 0; i < 7; i++)
				szXml += "<" + ((DaysOfTheWeek)i).ToString().ToLower() + ">" + szDays[i] + "</" + ((DaysOfTheWeek)i).ToString().ToLower() + ">";
			return szXml + "<notes>" + szNotes + "</notes></schedule>";
		}

		protected static void WriteXml(params string[] aszSchedules)
		{
			// numberschedules is set to the number of elements passed.
			File.WriteAllText(XmlPath, "<?xml version=\"1.0\"?><ScheduleMaker release=\"2003\" version=\"1.0\"><numberschedules>"
				+ aszSchedules.Length + "</numberschedules>" + string.Join("", aszSchedules) + "</ScheduleMaker>");
		}
	}
}
