/*
 * Loads Zeta before Alpha, then checks that the day boxes are labelled in enum order and that the
 * list shows the schedules sorted by name rather than in file order.
 */
using NUnit.Framework;

namespace ScheduleMaker.Tests
{
	[TestFixture]
	public class StartTests : FormFixture
	{
		[Test]
		public void OpensWithDayBoxesAndSortedSchedules()
		{
			WriteXml(ScheduleXml("Zeta", 1, 1, 1, "777", 8, 15, "1010000", "NULL"),
				ScheduleXml("Alpha", 0, 30, 0, "5551234", 10, 0, "0101000", "first"));
			Open();

			string[] aszDays = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
			for (int i = 0; i < 7; i++)
				Assert.AreEqual(aszDays[i], Day((DaysOfTheWeek)i).Text);
			CollectionAssert.AreEqual(new[] { "Alpha", "Zeta" }, List.Items);
		}
	}
}
