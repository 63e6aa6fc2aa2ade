/*
 * Checks Delete and Edit on a window opened with two stored schedules, Alpha and Beta. Each test
 * changes the list through the buttons. It then compares what the form shows with the collection
 * read from the form's private field. AssertShowsAlpha is the shared check of Alpha's stored
 * values.
 */
using System;
using System.Windows.Forms;
using NUnit.Framework;

namespace ScheduleMaker.Tests
{
	[TestFixture]
	public class DeleteEditTests : FormFixture
	{
		[SetUp]
		public void OpenWithTwo()
		{
			WriteXml(ScheduleXml("Alpha", 0, 30, 0, "5551234", 10, 0, "0101000", "first"),
				ScheduleXml("Beta", 1, 1, 1, "777", 8, 15, "1010000", "NULL"));
			Open();
		}

		/// <summary>
		/// Alpha's days string 0101000 starts at Sunday, so only Monday (1) and Wednesday (3) must
		/// be checked.
		/// </summary>
		void AssertShowsAlpha()
		{
			Assert.AreEqual("Alpha", Get<TextBox>("txtName").Text);
			Assert.AreEqual(30, Get<NumericUpDown>("updEvery").Value);
			Assert.AreEqual("mins", Get<ComboBox>("cboEvery").Text);
			Assert.AreEqual("5551234", Get<TextBox>("txtPhone").Text);
			Assert.AreEqual(new TimeSpan(10, 0, 0), Get<DateTimePicker>("dtpStart").Value.TimeOfDay);
			for (int i = 0; i < 7; i++)
				Assert.AreEqual(i == 1 || i == 3, Day((DaysOfTheWeek)i).Checked, ((DaysOfTheWeek)i).ToString());
		}

		[Test]
		public void DeleteAsksThenShowsTheScheduleThatRemains()
		{
			Select("Beta");
			// Answering No returns the confirmation box's title and keeps both schedules.
			Assert.AreEqual("Delete Schedule?", Answer("No", () => Click("btnDelete")));
			Assert.IsNotNull(Collection.Get("Beta"));
			Assert.AreEqual(2, List.Items.Count);

			Answer("Yes", () => Click("btnDelete"));
			Assert.IsNull(Collection.Get("Beta"));
			CollectionAssert.AreEqual(new[] { "Alpha" }, List.Items);
			// After the delete, the form moves to the one remaining schedule and shows its fields.
			AssertShowsAlpha();
		}

		[Test]
		public void CancelAfterEditRestoresTheSavedValues()
		{
			Select("Alpha");
			Click("btnEdit");
			// The changes touch a combo box, a text box and a day box, so Cancel must reset each
			// kind of control, and the stored phone must stay unchanged.
			Get<ComboBox>("cboEvery").SelectedIndex = 1;
			Get<TextBox>("txtPhone").Text = "1";
			Day(DaysOfTheWeek.Sunday).Checked = true;
			Click("btnCancel");
			AssertShowsAlpha();
			Assert.AreEqual("5551234", Collection.Get("Alpha").PhoneNumber);
		}

		[Test]
		public void RenameStoresUnderTheNewNameButNotOntoAnother()
		{
			Select("Alpha");
			Click("btnEdit");
			Get<TextBox>("txtName").Text = "Delta";
			Click("btnAccept");
			// A rename moves the entry to the new key rather than adding a second one, and the
			// list stays sorted by name.
			Assert.IsNull(Collection.Get("Alpha"));
			Assert.AreEqual("5551234", Collection.Get("Delta").PhoneNumber);
			CollectionAssert.AreEqual(new[] { "Beta", "Delta" }, List.Items);

			Select("Delta");
			Click("btnEdit");
			Get<TextBox>("txtName").Text = "Beta";
			// Renaming onto a name already in use is refused with a box titled Schedule Name,
			// leaving both entries untouched and the count at two.
			Assert.AreEqual("Schedule Name", Answer("OK", () => Click("btnAccept")));
			Assert.AreEqual("5551234", Collection.Get("Delta").PhoneNumber);
			Assert.AreEqual("777", Collection.Get("Beta").PhoneNumber);
			Assert.AreEqual(2, Collection.Count);
			CollectionAssert.AreEqual(new[] { "Beta", "Delta" }, List.Items);
		}
	}
}
