/*
 * Exercises the Create and Browse buttons, writing into a temporary folder that setup creates and
 * teardown empties. The first test exports two of three stored schedules and checks every line
 * written, then shows that cancelling the save dialog leaves no file. The second shows that a
 * folder picked with Browse is where Create's dialog opens.
 */
using System;
using System.IO;
using System.Windows.Forms;
using NUnit.Framework;

namespace ScheduleMaker.Tests
{
	[TestFixture]
	public class CreateTests : FormFixture
	{
		// Kept between runs and only emptied: Mono's file dialog reopens in the last folder used,
		// and a folder that is gone makes it stop on a notice.
		static readonly string szFolder = Path.Combine(Path.GetTempPath(), "ScheduleMakerTests");

		[SetUp]
		public void MakeFolder()
		{
			Directory.CreateDirectory(szFolder);
		}

		[TearDown]
		public void EmptyFolder()
		{
			foreach (string szFile in Directory.GetFiles(szFolder, "*", SearchOption.AllDirectories))
				File.Delete(szFile);
		}

		[Test]
		public void CreateExportsTheSelectedSchedulesAndCancelWritesNothing()
		{
			// Alpha repeats every 2 of unit 1 from 19:00 on Monday, so it is expected at 19:00,
			// 21:00 and 23:00. Beta adds Monday and Tuesday at 20:30. Gamma is stored but not
			// selected, so it must not appear.
			WriteXml(ScheduleXml("Alpha", 0, 2, 1, "555", 19, 0, "0100000", "first"),
				ScheduleXml("Beta", 1, 1, 1, "777", 20, 30, "0110000", "NULL"),
				ScheduleXml("Gamma", 0, 30, 0, "999", 18, 0, "0100000", "third"));
			Open();
			Select("Alpha", "Beta");
			string szFile = Path.Combine(szFolder, "out.dat");
			Answer(dialog => SaveAs(dialog, szFile), () => Click("btnCreate"));

			// Lines come sorted by day and then time, keyed by the day digit plus hour and minute:
			// Monday 20:30 gives 12030. A NULL note is written as a single \0 character.
			CollectionAssert.AreEqual(new[] {
				"VERSION:B|",
				"5|",
				"1|11900|555|00000000|Monday|19:00|first",
				"2|12030|777|00000000|Monday|20:30|\0",
				"3|12100|555|00000000|Monday|21:00|first",
				"4|12300|555|00000000|Monday|23:00|first",
				"5|22030|777|00000000|Tuesday|20:30|\0" }, File.ReadAllLines(szFile));

			File.Delete(szFile);
			Answer("Cancel", () => Click("btnCreate"));
			Assert.IsFalse(File.Exists(szFile));
		}

		[Test]
		public void CreateOpensInTheFolderChosenWithBrowse()
		{
			string szBrowsed = Path.Combine(szFolder, "browsed");
			Directory.CreateDirectory(szBrowsed);
			// Without the stored data folder the dialog starts in the program folder, so only
			// Browse can move it.
			ForgetDataFolder();
			WriteXml(ScheduleXml("Alpha", 0, 2, 1, "555", 19, 0, "0100000", "first"));
			Open();
			Answer(dialog => SaveAs(dialog, Path.Combine(szBrowsed, "data.dat")), () => Click("btnBrowse"));
			// Answering Browse with a file name picks that file's folder but writes no file.
			Assert.IsFalse(File.Exists(Path.Combine(szBrowsed, "data.dat")));

			Select("Alpha");
			Answer("Save", () => Click("btnCreate"));
			// Create's dialog opens in the browsed folder and offers the name Sched.dat.
			Assert.IsTrue(File.Exists(Path.Combine(szBrowsed, "Sched.dat")));
		}
	}
}
