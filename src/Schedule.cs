using System;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace ScheduleMaker
{
	public class Schedule
	{
		private string m_szScheduleName;
		private int m_iRepeatType;
		private int m_iUpDownRepeat;
		private int m_iComboUnits;
		private string m_szPassWord;
		private string m_szPhoneNumber;
		private DateTime m_dtStartTime;
		private DateTime m_dtTotalTime;
		/// <summary>
		/// Seven slots, one per weekday, created by the constructor with every entry starting at 0
		/// until SetDay changes it.
		/// </summary>
		private int[] m_aiDays;
		private bool m_bSelectedIndex;
		private string m_szNotes;
		private int m_iRepeatMinutes;

		public string ScheduleName
		{					
			get{ return m_szScheduleName; }
			set{ m_szScheduleName = value; }
		}

		public string PhoneNumber
		{					
			get{ return m_szPhoneNumber; }
			set{ m_szPhoneNumber = value; }
		}

		public string PassWord
		{					
			get{ return m_szPassWord; }
			set{ m_szPassWord = value; }
		}
			
		public DateTime StartTime
		{					
			get{ return m_dtStartTime; }
			set{ m_dtStartTime = value; }
		}

		/// <summary>
		/// The schedule's next due time while Create scans a day; it starts at StartTime and is set
		/// back to it before each weekday.
		/// </summary>
		public DateTime TotalTime
		{					
			get{ return m_dtTotalTime; }
			set{ m_dtTotalTime = value;  }
		}
		
		public int UpDownRepeat
		{					
			get{ return m_iUpDownRepeat; }
			set{ m_iUpDownRepeat = value; }
		}
		public int ComboUnits
		{					
			get{ return m_iComboUnits; }
			set{ m_iComboUnits = value; }
		}

		public int RepeatType
		{					
			get{ return m_iRepeatType; }
			set{ m_iRepeatType = value; }
		}
		
		public bool SelectedIndex
		{					
			get{ return m_bSelectedIndex; }
			set{ m_bSelectedIndex = value; }
		}

		public string Notes
		{					
			get{ return m_szNotes; }
			set{ m_szNotes = value; }
		}
				
		public int RepeatMinutes
		{					
			get{ return m_iRepeatMinutes; }
			set{ m_iRepeatMinutes = value; }
		}

		public Schedule(string strSchedName)
		{
			
			//give name to schedule
			m_szScheduleName = strSchedName;
			
			//create days array
			//used to hold check graph clicks for
			//determining the weekdays for the schedule
			m_aiDays = new int[7];
			
			//used to hold a value for a selected index
			//used with context menus
			m_bSelectedIndex = false;
				
		}//end Constructor(string)

		/// <summary>
		/// Index must be 0 to 6; the days array is fixed at seven entries, so any other index
		/// throws IndexOutOfRangeException.
		/// </summary>
		public int GetDay(int iIndex)
		{
			return m_aiDays[iIndex];		
		}
		/// <summary>
		/// Same 0 to 6 range as GetDay. The stored value is not checked, so any integer the caller
		/// passes is kept as is.
		/// </summary>
		public void SetDay(int index,int iCheckGraph)
		{
			m_aiDays[index] = iCheckGraph;
		}

	}//end schedule class

}
