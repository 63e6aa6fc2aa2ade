namespace ScheduleMaker
{
	// The weekdays in the order of the days array, the day boxes and the day digit of an exported key.
	public enum DaysOfTheWeek
	{
		Sunday = 0,
		Monday = 1,
		Tuesday = 2,
		Wednesday = 3,
		Thursday = 4,
		Friday = 5,
		Saturday = 6
	}
}
