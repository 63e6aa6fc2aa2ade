using System.Windows.Forms;
using System.Xml.Serialization;
using System.Collections;

namespace ScheduleMaker
{
		public class ScheduleColl : System.Collections.DictionaryBase
		{
		
			//add a new schedule to the dictionary
			public void Add(string szScheduleName, Schedule objSchedule)
			{
				// Throws ArgumentException if the name is already present, and
				// ArgumentNullException on a null name; the key is kept apart from ScheduleName.
				Dictionary.Add(szScheduleName, objSchedule);
			}

			//remove a schedule from the dictionary
			public void Remove(string szScheduleName)
			{
				Dictionary.Remove(szScheduleName);
			}

			//method to get a schedule in the collection
			public Schedule Get(string szScheduleName)
			{
				// A missing name gives null here rather than throwing, so callers must check the
				// result.
				return (Schedule)Dictionary[szScheduleName];
			}
			}

}
