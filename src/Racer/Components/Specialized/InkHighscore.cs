/*
 * One row of the time-attack highscore list. It reads the saved entry at its list position and
 * writes rank, points, time and turn count into two copies of each text, one in the idle layout
 * and one in the selected layout, so the row reads the same in either state. An entry whose
 * m_lastSegment is -1 counts as empty and shows dash placeholders. Selecting the row sends a
 * show-track event with the entry's id to the time-attack map, and unselecting sends a hide-track
 * event.
 */
using GameEngine.Engine.math;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
	internal class InkHighscore : InkTouchableListComponent
	{
		/// <summary>
		/// Zero-based highscore index parsed from the descriptor's default value; int.TryParse
		/// leaves it at 0 when parsing fails.
		/// </summary>
		private int m_position;
		/// <summary>
		/// Index 0 holds the idle layout's text and index 1 the selected layout's text; the other
		/// three arrays pair the same way.
		/// </summary>
		private InkText[] m_playerPosition;
		private InkText[] m_playerScore;
		private InkText[] m_playerTime;
		private InkText[] m_playerTurns;

		/// <summary>
		/// Idle elements 0 to 3 pair with selected elements 3 to 6, in the order position, score,
		/// time, turns.
		/// </summary>
		public InkHighscore(InkObject parent, InkDecriptor decriptor) : base(parent, ScreenEnum.SE_TIMEATTACK_SCORE, ScreenEnum.SE_TIMEATTACK_SCORE_SELECTED, EInkType.EIK_HIGHSCORE, -1)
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
		/// Copies the rect and position from the source row. The text references are then looked up
		/// in this instance's own m_componentIdle and m_componentSelected after the base
		/// constructor has run.
		/// </summary>
		public InkHighscore(InkObject parent, InkHighscore highscore) : base(parent, highscore)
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

		/// <summary>
		/// A release inside the row selects it and consumes the event; a release elsewhere returns
		/// false so other receivers can take it.
		/// </summary>
		public override bool OnRelease(Engine.input.TouchEvent touchEvent)
		{
			if (!Visible || !Enable) return false;
			if (IsTouched(touchEvent))
			{
				Select();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Call again whenever the saved highscores change, because the texts are only written
		/// here.
		/// </summary>
		public void UpdateHighscore()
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
		}

		private void SetPlayerPosition()
		{
			// Shown one-based, so m_position 0 displays as entry 1.
			m_playerPosition[0].SetText(m_position + 1, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2_DOT);
			m_playerPosition[1].SetText(m_position + 1, ValueUpdateEvent.ValueUpdateType.VUT_INT_FIXED_LEN_2_DOT);
		}

		private void SetPlayerScore(int score)
		{
			// -1 is the no-score value passed for an empty entry.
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
			// Any negative time shows the placeholder, not only -1.
			if (time < 0)
			{
				m_playerTime[0].SetText("--:--:--.---");
				m_playerTime[1].SetText("--:--:--.---");
			} else
			{
				m_playerTime[0].SetText(time, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME);
				m_playerTime[1].SetText(time, ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_TIME);
			}
		}

		private void SetPlayerTurns(int turns)
		{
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

		public override void Select()
		{
			RoadStruct data = Globals.s_saveGame.GetTimeAtackHighscore(m_position);
			// Dispatched before base.Select, so the map shows the track whose id is stored in this
			// entry.
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TIMEATTACK_MAP, new ValueUpdateEvent(data.m_id, ValueUpdateEvent.ValueUpdateType.VUT_INT_SHOW_TRACK));
			base.Select();
		}

		public override void Unselect()
		{
			base.Unselect();
			// Sent after the base unselect so the map hides the track that selection showed.
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_TIMEATTACK_MAP, new ValueUpdateEvent(ValueUpdateEvent.ValueUpdateType.VUT_INT_HIDE_TRACK));
		}
	}
}
