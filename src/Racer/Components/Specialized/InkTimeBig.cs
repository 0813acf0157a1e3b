/*
 * One row of the best-times list for the currently selected saved track. It reads the time record
 * at its position and shows the rank, the race time, and the date and clock time the record was
 * set, each in both the idle and the selected layouts. When no saved track is selected or the
 * record is inactive, all four fields show dash placeholders. UpdateTime also selects the row
 * whose position equals the given last race position and unselects it otherwise.
 */
using GameEngine.Engine.math;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
	internal class InkTimeBig : InkTouchableListComponent
	{
		/// <summary>
		/// Zero-based record index from the descriptor's default value; it stays 0 when parsing
		/// fails.
		/// </summary>
		private int m_position;
		/// <summary>
		/// Index 0 holds the idle layout's text and index 1 the selected layout's text.
		/// </summary>
		private InkText[] m_timePosition;
		private InkText[] m_raceTime;
		private InkText[] m_date;
		private InkText[] m_time;

		/// <summary>
		/// Idle elements 0 to 3 pair with selected elements 3 to 6, in the order rank, race time,
		/// date, clock time.
		/// </summary>
		public InkTimeBig(InkObject parent, InkDecriptor decriptor) : base(parent, ScreenEnum.SE_LEVEL_SCORE_BIG, ScreenEnum.SE_LEVEL_SCORE_BIG_SELECTED, EInkType.EIK_TIME_BIG, -1)
		{
			Rect = new Rect(decriptor.m_rect);
			m_timePosition = new InkText[2];
			m_raceTime = new InkText[2];
			m_date = new InkText[2];
			m_time = new InkText[2];
			m_position = 0;

			int.TryParse(decriptor.m_defaultValue, out m_position);
			m_timePosition[0] = (InkText)m_componentIdle.m_elements[0].Value;
			m_timePosition[1] = (InkText)m_componentSelected.m_elements[3].Value;
			m_raceTime[0] = (InkText)m_componentIdle.m_elements[1].Value;
			m_raceTime[1] = (InkText)m_componentSelected.m_elements[4].Value;
			m_date[0] = (InkText)m_componentIdle.m_elements[2].Value;
			m_date[1] = (InkText)m_componentSelected.m_elements[5].Value;
			m_time[0] = (InkText)m_componentIdle.m_elements[3].Value;
			m_time[1] = (InkText)m_componentSelected.m_elements[6].Value;
		}

		public InkTimeBig(InkObject parent, InkTimeBig time) : base(parent, time)
		{
			Rect = new Rect(time.Rect);
			m_timePosition = new InkText[2];
			m_raceTime = new InkText[2];
			m_date = new InkText[2];
			m_time = new InkText[2];
			m_position = 0;
			m_position = time.m_position;
			m_timePosition[0] = (InkText)m_componentIdle.m_elements[0].Value;
			m_timePosition[1] = (InkText)m_componentSelected.m_elements[3].Value;
			m_raceTime[0] = (InkText)m_componentIdle.m_elements[1].Value;
			m_raceTime[1] = (InkText)m_componentSelected.m_elements[4].Value;
			m_date[0] = (InkText)m_componentIdle.m_elements[2].Value;
			m_date[1] = (InkText)m_componentSelected.m_elements[5].Value;
			m_time[0] = (InkText)m_componentIdle.m_elements[3].Value;
			m_time[1] = (InkText)m_componentSelected.m_elements[6].Value;
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible) return;

			base.OnRenderTest(x,y);
		}

		/// <summary>
		/// A saved track id of -1 means no track is selected; trackData then stays null and the
		/// placeholders are shown.
		/// </summary>
		public void UpdateTime(int lastRacePosiiton)
		{
			SaveGame saveGame = Globals.s_saveGame;
			int savedTrackId = saveGame.GetSelectedSavedTrackId();
			TrackStruct trackData = null;
			BestTimeRecord timeData = null;
			if (savedTrackId != -1)
			{
				// Reads the selected track's data, and m_position picks one of its time records.
				trackData = saveGame.GetTrackStruct();
				timeData	= trackData.GetTime(m_position);
			}

			SetTimePosition();
			if (trackData != null && timeData.m_active)
			{
				SetRaceTime(timeData.m_bestTime);
				SetDate(true, timeData.m_day, timeData.m_month, timeData.m_year);
				SetTime(true, timeData.m_hour, timeData.m_minutes);
			} else
			{
				SetRaceTime(-1);
				SetDate(false, -1, -1, -1);
				SetTime(false, -1, -1);
			}

			//Select position
			if (lastRacePosiiton == m_position) Select();
			else Unselect();
		}

		private void SetTimePosition()
		{
			// One-based display: position 0 shows as 1.
			m_timePosition[0].SetText(m_position + 1, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2_DOT);
			m_timePosition[1].SetText(m_position + 1, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2_DOT);
		}

		private void SetRaceTime(float time)
		{
			// A negative time shows "---".
			if (time < 0)
			{
				m_raceTime[0].SetText("---");
				m_raceTime[1].SetText("---");
			} else
			{
				m_raceTime[0].SetText(time, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME);
				m_raceTime[1].SetText(time, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME);
			}
		}

		private void SetDate(bool isSet, int day, int month, int year)
		{
			if (!isSet)
			{
				m_date[0].SetText("--/--/----");
				m_date[1].SetText("--/--/----");
			}
			else
			{
				// Zero-padded: day 5 and month 3 show as 05/03, followed by the year as four
				// digits.
				m_date[0].SetText($"{day:D2}/{month:D2}/{year:D4}");
				m_date[1].SetText($"{day:D2}/{month:D2}/{year:D4}");
			}
		}

		private void SetTime(bool isSet, int hour, int minutes)
		{
			if (!isSet)
			{
				m_time[0].SetText("--:--");
				m_time[1].SetText("--:--");
			}
			else
			{
				// Zero-padded: hour 9 and minutes 7 show as 09:07.
				m_time[0].SetText($"{hour:D2}:{minutes:D2}");
				m_time[1].SetText($"{hour:D2}:{minutes:D2}");
			}
		}
	}
}
