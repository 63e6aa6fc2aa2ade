using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using NUnit.Framework;

namespace ScheduleMaker.Tests
{
	[TestFixture]
	public class ExitAndRulesTests : FormFixture
	{
		[Test]
		public void ExitWritesTheScheduleFileAndDataFolderThatANewFormReadsBack()
		{
			ForgetDataFolder();
			WriteXml(ScheduleXml("Alpha", 0, 2, 1, "555", 19, 0, "0100000", "first"),
				ScheduleXml("Beta", 1, 1, 1, "777", 8, 15, "1010000", "NULL"));
			Open();
			// The file is deleted so the checks below read only what Exit writes.
			System.IO.File.Delete(XmlPath);
			Click("btnExit");

			Assert.IsTrue(form.IsDisposed);
			// Empty notes are written back as the literal NULL.
			StringAssert.Contains("<notes>NULL</notes>", System.IO.File.ReadAllText(XmlPath));
			// Exit records the data folder. With the key removed, that folder is the program
			// folder.
			Assert.AreEqual(ProgramFolder, Registry.LocalMachine.OpenSubKey(@"Software\Garlavia\ScheduleMaker\Directory").GetValue("PathData"));

			Open();
			Schedule objAlpha = Collection.Get("Alpha");
			Assert.AreEqual(new object[] { 0, 2, 1, "555", "first", new TimeSpan(19, 0, 0) },
				new object[] { objAlpha.RepeatType, objAlpha.UpDownRepeat, objAlpha.ComboUnits, objAlpha.PhoneNumber, objAlpha.Notes, objAlpha.StartTime.TimeOfDay });
			Schedule objBeta = Collection.Get("Beta");
			// NULL notes read back as an empty string.
			Assert.AreEqual(new object[] { 1, "777", "", new TimeSpan(8, 15, 0) },
				new object[] { objBeta.RepeatType, objBeta.PhoneNumber, objBeta.Notes, objBeta.StartTime.TimeOfDay });
			for (int i = 0; i < 7; i++)
			{
				Assert.AreEqual(i == 1 ? 1 : 0, objAlpha.GetDay(i));
				Assert.AreEqual(i == 0 || i == 2 ? 1 : 0, objBeta.GetDay(i));
			}
		}

		[Test]
		public void AFileThatCannotBeReadWholeIsReportedAndKeptOnExit()
		{
			// Loading stops at the second Alpha, so only the first Alpha is listed and Zeta is
			// never reached.
			WriteXml(ScheduleXml("Alpha", 0, 30, 0, "555", 10, 0, "0100000", "NULL"),
				ScheduleXml("Alpha", 1, 1, 1, "777", 8, 15, "1000000", "NULL"),
				ScheduleXml("Zeta", 1, 1, 1, "999", 9, 0, "1000000", "NULL"));
			string szXml = System.IO.File.ReadAllText(XmlPath);
			Assert.IsNotNull(Answer("OK", Open));
			CollectionAssert.AreEqual(new[] { "Alpha" }, List.Items);
			Click("btnExit");
			// Exit must leave a file it could not read in full exactly as it was, or Zeta would be
			// lost.
			Assert.AreEqual(szXml, System.IO.File.ReadAllText(XmlPath));
		}

		[Test]
		public void IntervalUnitsBoundTheValueAndOncePerDayTurnsOnTheDays()
		{
			Open();
			Click("btnAdd");
			NumericUpDown updEvery = Get<NumericUpDown>("updEvery");
			Assert.AreEqual(new decimal[] { 1, 59 }, new[] { updEvery.Minimum, updEvery.Maximum });
			updEvery.Value = 45;
			Get<ComboBox>("cboEvery").SelectedIndex = 1;
			// Unit index 1 limits the value to 1 through 23 and clamps 45 down to 23.
			Assert.AreEqual(new decimal[] { 1, 23, 23 }, new[] { updEvery.Minimum, updEvery.Maximum, updEvery.Value });

			Get<RadioButton>("rdbDay").Checked = true;
			Assert.IsTrue(Get<GroupBox>("grpDay").Enabled);
			Assert.IsFalse(updEvery.Enabled || Get<ComboBox>("cboEvery").Enabled);
			// Once per day disables the interval controls and resets the value to 1.
			Assert.AreEqual(1, updEvery.Value);
		}

		[Test]
		public void PasswordTakesDigitsAndBackspaceOnly()
		{
			Open();
			Click("btnAdd");
			MethodInfo onKeyPress = typeof(Control).GetMethod("OnKeyPress", BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (char cKey in "07\ba-. ")
			{
				KeyPressEventArgs e = new KeyPressEventArgs(cKey);
				onKeyPress.Invoke(Get<TextBox>("txtPassWord"), new object[] { e });
				// Digits and backspace pass through. Letters, minus, dot and space are marked
				// handled and dropped.
				Assert.AreEqual(!char.IsDigit(cKey) && cKey != '\b', e.Handled, "key " + (int)cKey);
			}
		}
	}
}
