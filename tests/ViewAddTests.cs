using System;
using System.Windows.Forms;
using NUnit.Framework;

namespace ScheduleMaker.Tests
{
	[TestFixture]
	public class ViewAddTests : FormFixture
	{
		[SetUp]
		public void OpenWithTwo()
		{
			WriteXml(ScheduleXml("Alpha", 0, 30, 0, "5551234", 10, 0, "0101000", "first"),
				ScheduleXml("Gamma", 0, 2, 1, "999", 19, 45, "0000011", "NULL"));
			Open();
		}

		[Test]
		public void SelectingOneShowsItsValuesAndTwoClearsThem()
		{
			Select("Alpha");
			Assert.AreEqual("Alpha", Get<TextBox>("txtName").Text);
			Assert.AreEqual(30, Get<NumericUpDown>("updEvery").Value);
			Assert.AreEqual("mins", Get<ComboBox>("cboEvery").Text);
			Assert.AreEqual("5551234", Get<TextBox>("txtPhone").Text);
			Assert.AreEqual("first", Get<TextBox>("txtNotes").Text);
			Assert.AreEqual(new TimeSpan(10, 0, 0), Get<DateTimePicker>("dtpStart").Value.TimeOfDay);
			Assert.IsTrue(Day(DaysOfTheWeek.Monday).Checked && Day(DaysOfTheWeek.Wednesday).Checked);
			Assert.IsFalse(Day(DaysOfTheWeek.Sunday).Checked);

			Select("Alpha", "Gamma");
			// With two schedules selected, the detail controls are cleared and only Create stays
			// usable.
			Assert.AreEqual("", Get<TextBox>("txtName").Text);
			Assert.AreEqual("", Get<TextBox>("txtPhone").Text);
			Assert.IsFalse(Day(DaysOfTheWeek.Monday).Checked);
			Assert.IsTrue(Get<Button>("btnCreate").Enabled);
			Assert.IsFalse(Get<Button>("btnEdit").Enabled);
		}

		[Test]
		public void AddWhileAnotherIsSelectedKeepsItsOwnValues()
		{
			Select("Alpha");
			Click("btnAdd");
			Get<TextBox>("txtName").Text = "Beta";
			Get<RadioButton>("rdbDay").Checked = true;
			Get<TextBox>("txtPhone").Text = "777";
			Day(DaysOfTheWeek.Sunday).Checked = true;
			Day(DaysOfTheWeek.Tuesday).Checked = true;
			Get<DateTimePicker>("dtpStart").Value = DateTime.Today.AddHours(8).AddMinutes(15);
			// Alpha is still selected, so Accept must store the new schedule without touching
			// Alpha.
			Click("btnAccept");

			Schedule objSched = Collection.Get("Beta");
			Assert.AreEqual("Beta", objSched.ScheduleName);
			// The Once per day button gives repeat type 1.
			Assert.AreEqual(1, objSched.RepeatType);
			Assert.AreEqual("777", objSched.PhoneNumber);
			// A notes box left untouched is stored as an empty string.
			Assert.AreEqual("", objSched.Notes);
			Assert.AreEqual(new TimeSpan(8, 15, 0), objSched.StartTime.TimeOfDay);
			for (int i = 0; i < 7; i++)
				Assert.AreEqual(i == 0 || i == 2 ? 1 : 0, objSched.GetDay(i));
			// The new name is inserted in sorted order.
			CollectionAssert.AreEqual(new[] { "Alpha", "Beta", "Gamma" }, List.Items);
			Assert.AreEqual("5551234", Collection.Get("Alpha").PhoneNumber);
		}

		[Test]
		public void AcceptRefusesATakenOrEmptyNameNoPhoneAndNoDay()
		{
			Click("btnAdd");
			Get<TextBox>("txtName").Text = "Alpha";
			Get<TextBox>("txtPhone").Text = "1";
			Day(DaysOfTheWeek.Friday).Checked = true;
			// Each attempt breaks only one rule, so the title of the box names the rule that
			// refused it.
			Assert.AreEqual("Schedule Name", Answer("OK", () => Click("btnAccept")));

			Get<TextBox>("txtName").Text = "";
			// An empty name is refused in the same way as a name already in use.
			Assert.AreEqual("Schedule Name", Answer("OK", () => Click("btnAccept")));

			Get<TextBox>("txtName").Text = "Beta";
			Get<TextBox>("txtPhone").Text = "";
			Assert.AreEqual("Phone Number", Answer("OK", () => Click("btnAccept")));

			Get<TextBox>("txtPhone").Text = "1";
			Day(DaysOfTheWeek.Friday).Checked = false;
			Assert.AreEqual("Day of Week", Answer("OK", () => Click("btnAccept")));

			// No refused attempt adds anything to the collection or the list.
			Assert.AreEqual(2, Collection.Count);
			Assert.IsNull(Collection.Get("Beta"));
			Assert.AreEqual(2, List.Items.Count);
		}
	}
}
