using GameEngine.Engine.input;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// Car radio of the music popup: shows the chosen track's row and cross-fades to the previous
	/// or next one on left/right keys (a tap steps forward). Every step is reported on
	/// TCI_MUSIC_SELECTION: START with the new track, SPEED_UP for a step asked during a fade,
	/// FINISHED with the track once the fade ends, and LEFT (the choice is back on the profile's
	/// track, which also drops the lock) when the popup opens and when it closes.
	/// </summary>
	internal class InkMusicSelector : InkTouchable
	{
		public enum InkMusicSelectorState
		{
			IMSS_NOT_STARTED,
			IMSS_START,
			IMSS_SPEED_UP,
			IMSS_FINISHED,
			IMSS_LEFT
		}

		private const float FADE_TIME = 0.5f;

		private InkTrack[] m_tracks;
		private int m_currentTrack;
		private int m_previousTrack = -1;
		private InkMusicSelectorState m_state = InkMusicSelectorState.IMSS_NOT_STARTED;

		public InkMusicSelector(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_tracks = new InkTrack[Globals.s_musicDataLoader.GetNumberOfTracks()];
			for (int i = 0; i < m_tracks.Length; i++)
			{
				m_tracks[i] = new InkTrack(this, i);
				m_tracks[i].SetFadeTime(FADE_TIME);
			}
		}

		/// <summary>
		/// The album takes its fade time from NOT_STARTED when it first enters, so the selector
		/// should come before the album in the layout.
		/// </summary>
		public override void OnEnter()
		{
			m_currentTrack = Globals.s_saveGame.GetProfileCurrentTrack();
			m_previousTrack = -1;
			m_state = InkMusicSelectorState.IMSS_NOT_STARTED;
			for (int i = 0; i < m_tracks.Length; i++)
			{
				m_tracks[i].GetEffect(Effects.InkEffect.InkEffectType.IET_FADE).Stop();
				m_tracks[i].SetAlpha(i == m_currentTrack ? 1f : 0f);
			}
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_SELECTION, new ValueUpdateEvent(m_state, FADE_TIME));
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_SELECTION, new ValueUpdateEvent(InkMusicSelectorState.IMSS_LEFT, m_currentTrack));
		}

		public override void OnLeave()
		{
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_SELECTION, new ValueUpdateEvent(InkMusicSelectorState.IMSS_LEFT, m_currentTrack));
		}

		public override void OnUpdate(float dt)
		{
			if (!Visible || !Enable)
				return;

			base.OnUpdate(dt);
			for (int i = 0; i < m_tracks.Length; i++)
			{
				m_tracks[i].OnUpdate(dt);
			}

			if (m_state == InkMusicSelectorState.IMSS_START && !m_tracks[m_currentTrack].GetEffect(Effects.InkEffect.InkEffectType.IET_FADE).IsInProgress())
			{
				m_state = InkMusicSelectorState.IMSS_FINISHED;
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_SELECTION, new ValueUpdateEvent(m_state, m_currentTrack));
			}
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible)
				return;

			if (m_previousTrack >= 0)
			{
				m_tracks[m_previousTrack].OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
			}
			m_tracks[m_currentTrack].OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}

		public override void OnKeyReleased(Keys key)
		{
			if (!Visible || !Enable)
				return;

			if (InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key))
			{
				ChangeTrack(-1);
			}
			else if (InputManager.KEYBOARD_NAVIGATION.IsRightKey(key))
			{
				ChangeTrack(1);
			}
		}

		public override bool OnTouch(TouchEvent touchEvent)
		{
			return Visible && Enable && IsTouched(touchEvent);
		}

		public override bool OnRelease(TouchEvent touchEvent)
		{
			if (!Visible || !Enable || !IsTouched(touchEvent))
				return false;

			ChangeTrack(1);
			return true;
		}

		/// <summary>
		/// A step asked while a fade runs only speeds that fade up; the list wraps at both ends.
		/// </summary>
		private void ChangeTrack(int dir)
		{
			if (m_state == InkMusicSelectorState.IMSS_START)
			{
				m_tracks[m_previousTrack].SpeedUpFade();
				m_tracks[m_currentTrack].SpeedUpFade();
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_SELECTION, new ValueUpdateEvent(InkMusicSelectorState.IMSS_SPEED_UP, m_currentTrack));
				return;
			}

			m_previousTrack = m_currentTrack;
			m_currentTrack = (m_currentTrack + dir + m_tracks.Length) % m_tracks.Length;
			m_tracks[m_previousTrack].SetTargetAlpha(0f);
			m_tracks[m_currentTrack].SetTargetAlpha(1f);

			m_state = InkMusicSelectorState.IMSS_START;
			Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MUSIC_SELECTION, new ValueUpdateEvent(m_state, m_currentTrack));
		}

		public override void SetAlpha(float alpha)
		{
			m_tracks[m_currentTrack].SetAlpha(alpha);
		}
	}
}
