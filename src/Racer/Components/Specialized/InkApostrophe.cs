/*
 * Draws one image that flickers on and off according to the player's points or, when built for the
 * final animation, plays a one-shot animation instead; the constructor flag fixes the mode. In
 * image mode the points arrive through a TCI_PLAYER_POINTS update handler, registered in the
 * constructor and unregistered in the finalizer, and OnUpdate rerolls visibility on a timer. In
 * animation mode OnEnter rewinds and dispatches TCI_GROUP_FINAL_ANIM_FINISHED with false, and
 * OnUpdate dispatches it with true once the animation ends.
 */
using System;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Engine;

namespace GameEngine.Racer.Components.Specialized
{
	internal class InkApostrophe : InkObject
	{
		private InkImage m_apostrophe                       = null;

		private int m_playerPoints                          = 0;

		/// <summary>
		/// Seconds until the next visibility reroll in OnUpdate; HandleEvent restarts it at 1 on
		/// every points update.
		/// </summary>
		private float m_apostropheTimer                     = 1.0f;
		private Random m_rng                                = null;

		private const int HALF_MARK                         = 54;
		private const int FULL_MARK                         = 108;

		bool m_isForFinalAnim;
		AnimObject m_finalAnim;
		bool m_animFinished;

		public InkApostrophe(InkObject parent, InkDecriptor decriptor, bool isForFinalAnim = false)
			: base(parent, decriptor)
		{
			m_rng                                           = new Random();

			m_isForFinalAnim                                = isForFinalAnim;

			if(m_isForFinalAnim)
			{
				BinaryAnimLoader anims                      = new BinaryAnimLoader();

				m_finalAnim = anims.LoadAnime("anims/final_anim", "", 1f);
			}
			else
			{
				m_apostrophe                                = new InkImage(parent, decriptor.m_label, true);

				Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_PLAYER_POINTS, HandleEvent, true);
			}
		}

		~InkApostrophe()
		{
			if(!m_isForFinalAnim)
			{
				Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_PLAYER_POINTS, HandleEvent, true);
			}
		}

		public override void OnEnter()
		{
			if(m_isForFinalAnim)
			{
				m_animFinished = false;
				m_finalAnim.SetCurrentFrame(0);

				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_GROUP_FINAL_ANIM_FINISHED, new ValueUpdateEvent(false, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));
			}
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if(valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
			{
				m_playerPoints                              = valueUpdate.m_intValue;

				// Reaching AFTER_FINAL_RACE_POINTS hides the image at once, but the next reroll in
				// OnUpdate, one second later, decides visibility again from the points.
				if(m_playerPoints == SaveGame.AFTER_FINAL_RACE_POINTS)
				{
					Visible                                 = false;

					m_apostropheTimer                       = 1.0f;
				}
				else
				{
					Visible                                 = true;

					m_apostropheTimer                       = 1.0f;
				}
			}

			return true;
		}

		public override void OnUpdate(float dt) {
			if (!m_isForFinalAnim)
			{
				m_apostropheTimer -= dt;

				if (m_apostropheTimer < 0.0f)
				{
					m_apostropheTimer = 1.0f;

					// Above 54 points the flicker runs every 0.5 s; otherwise each interval is 1.0
					// plus 0.25 × (0..99) × 0.01, so between 1.0 and 1.2475 s.
					if (m_playerPoints > HALF_MARK)
					{
						m_apostropheTimer = 0.5f;
					}
					else
					{
						m_apostropheTimer += 0.25f * m_rng.Next(0, 100) * 0.01f;
					}

					// Visible when points minus 54 is below a roll in 0..107 and points are at
					// most 108; e.g. at 80 points it shows for rolls 27..107, below 54 it always
					// shows, above 108 never.
					if (m_playerPoints - HALF_MARK < m_rng.Next(0, FULL_MARK))
					{
						if (m_playerPoints > FULL_MARK)
						{
							Visible = false;
						}
						else
						{
							Visible = true;
						}
					}
					else
					{
						Visible = false;
					}
				}
			}
			else if(!m_animFinished)
			{
				if (m_finalAnim.OnUpdate(dt))
				{
					m_animFinished = true;

					Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_GROUP_FINAL_ANIM_FINISHED, new ValueUpdateEvent(true, ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE));

					// Pins the last frame so the finished animation keeps being drawn;
					// m_animFinished stops further updates until OnEnter rewinds.
					m_finalAnim.SetCurrentFrame(m_finalAnim.GetNumberOfFrames() - 1);
				}
			}
		}

		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if(!Visible)
			{
				return;
			}

			if(!m_isForFinalAnim)
			{
				m_apostrophe.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
			}
			else
			{
				m_finalAnim.OnRender(960, 1080, 1);
			}
		}
	}
}
