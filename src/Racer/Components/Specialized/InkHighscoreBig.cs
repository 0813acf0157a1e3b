/*
 * Larger highscore row for the time-attack result screen. It fills the same four fields from the
 * saved entry at its position into both the idle and the selected layouts, and uses shorter dash
 * placeholders for an empty entry. UpdateHighscore also takes an id: the row selects itself when
 * its stored entry has that id and unselects itself otherwise, which highlights a single run
 * across the rows.
 */
using GameEngine.Engine.math;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
	internal class InkHighscoreBig : InkTouchableListComponent
	{
		/// <summary>
		/// Zero-based highscore index from the descriptor's default value; it stays 0 when parsing
		/// fails.
		/// </summary>
		private int m_position;
		/// <summary>
		/// Index 0 holds the idle layout's text and index 1 the selected layout's text, and the
		/// same holds for each array below.
		/// </summary>
		private InkText[] m_playerPosition;
		private InkText[] m_playerScore;
		private InkText[] m_playerTime;
		private InkText[] m_playerTurns;

		/// <summary>
		/// Idle elements 0 to 3 pair with selected elements 3 to 6.
		/// </summary>
		public InkHighscoreBig(InkObject parent, InkDecriptor decriptor) : base(parent, ScreenEnum.SE_TIMEATTACK_SCORE_BIG, ScreenEnum.SE_TIMEATTACK_SCORE_BIG_SELECTED, EInkType.EIK_HIGHSCORE_BIG, -1)
		{
			Rect = new Rect(decriptor.m_rect);
			m_playerPosition = new InkText[2];
			m_playerScore = new InkText[2];
			m_playerTime = new InkText[2];
			m_playerTurns = new InkText[2];
			m_position = 0;

			int.TryParse(decriptor.m_defaultValue, out m_position);
			m_playerPosition[0] = (InkText)m_componentIdle.m_elements[0].Value;
			m_playerPosition[1] = (InkText)m_componentSelected.m_elements[3].Value;
			m_playerScore[0] = (InkText)m_componentIdle.m_elements[1].Value;
			m_playerScore[1] = (InkText)m_componentSelected.m_elements[4].Value;
			m_playerTime[0] = (InkText)m_componentIdle.m_elements[2].Value;
			m_playerTime[1] = (InkText)m_componentSelected.m_elements[5].Value;
			m_playerTurns[0] = (InkText)m_componentIdle.m_elements[3].Value;
			m_playerTurns[1] = (InkText)m_componentSelected.m_elements[6].Value;
		}

		/// <summary>
		/// Takes the rect and position from the source row, then looks up its texts in its own
		/// layouts.
		/// </summary>
		public InkHighscoreBig(InkObject parent, InkHighscoreBig highscore) : base(parent, highscore)
		{
			Rect = new Rect(highscore.Rect);
			m_playerPosition = new InkText[2];
			m_playerScore = new InkText[2];
			m_playerTime = new InkText[2];
			m_playerTurns = new InkText[2];
			m_position = 0;

			m_position = highscore.m_position;
			m_playerPosition[0] = (InkText)m_componentIdle.m_elements[0].Value;
			m_playerPosition[1] = (InkText)m_componentSelected.m_elements[3].Value;
			m_playerScore[0] = (InkText)m_componentIdle.m_elements[1].Value;
			m_playerScore[1] = (InkText)m_componentSelected.m_elements[4].Value;
			m_playerTime[0] = (InkText)m_componentIdle.m_elements[2].Value;
			m_playerTime[1] = (InkText)m_componentSelected.m_elements[5].Value;
			m_playerTurns[0] = (InkText)m_componentIdle.m_elements[3].Value;
			m_playerTurns[1] = (InkText)m_componentSelected.m_elements[6].Value;
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			// A hidden row skips drawing entirely.
			if (!Visible) return;
			base.OnRenderTest(x,y);
		}

		/// <summary>
		/// m_lastSegment of -1 marks an empty entry. For example, if id is 7, only a row whose
		/// saved entry has m_id 7 ends up selected.
		/// </summary>
		public void UpdateHighscore(int id)
		{
			RoadStruct data = Globals.s_saveGame.GetTimeAtackHighscore(m_position);
			SetPlayerPosition();
			if (data.m_lastSegment == -1)
			{
				SetPlayerScore(-1);
				SetPlayerTime(-1);
				SetPlayerTurns(-1);
			} else
			{
				SetPlayerPosition();
				SetPlayerScore(data.m_points);
				SetPlayerTime(data.m_currentTime);
				SetPlayerTurns(data.m_lastSegment);
			}

			//Select position
			if (id == data.m_id) Select();
			else Unselect();
		}

		private void SetPlayerPosition()
		{
			// One-based display: position 0 shows as 1.
			m_playerPosition[0].SetText(m_position + 1, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2_DOT);
			m_playerPosition[1].SetText(m_position + 1, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2_DOT);
		}

		private void SetPlayerScore(int score)
		{
			if (score == -1)
			{
				m_playerScore[0].SetText("-----");
				m_playerScore[1].SetText("-----");
			}
			else
			{
				m_playerScore[0].SetText(score, ValueUpdateEvent.ValueUpdateType.VUT_INT_SCORE);
				m_playerScore[1].SetText(score, ValueUpdateEvent.ValueUpdateType.VUT_INT_SCORE);
			}
		}

		private void SetPlayerTime(float time)
		{
			// A negative time shows "---".
			if (time < 0)
			{
				m_playerTime[0].SetText("---");
				m_playerTime[1].SetText("---");
			} else
			{
				m_playerTime[0].SetText(time, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME);
				m_playerTime[1].SetText(time, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME);
			}
		}

		private void SetPlayerTurns(int turns)
		{
			// -1 is the empty-entry value and shows as "--".
			if (turns == -1)
			{
				m_playerTurns[0].SetText("--");
				m_playerTurns[1].SetText("--");
			} else
			{
				m_playerTurns[0].SetText(turns, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2);
				m_playerTurns[1].SetText(turns, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2);
			}
		}
	}
}
