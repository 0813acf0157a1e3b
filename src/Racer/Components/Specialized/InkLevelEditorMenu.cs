/*
 * Horizontally scrolling menu of saved level-editor tracks: a layer loaded from the screen named
 * by the descriptor label holds a button at index 0 and a button at the last index, and
 * FillLevelEditorMenu inserts one InkFDDDisk per non-empty saved track between them, which
 * ClearLevelEditorMenu removes again. Keys and touches move the selection one element at a time by
 * starting a timed scroll of m_motionOffsetX; OnUpdate animates it and then selects the new
 * element. Select dispatches TCI_LEVELEDITOR_CURRENT_TRACK with the disk's track id, or -1 for a
 * button. While a scroll runs, input is ignored and MainMenuState.S_HANDLE_EVENT_LOCK is held.
 */
using System;
using System.Collections.Generic;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Input;
using GameEngine.Engine.input;
using GameEngine.Engine;

namespace GameEngine.Racer.Components.Specialized
{
	internal class InkLevelEditorMenu : InkObject
	{
		protected const float MULTIPLIER                                        = 0.7f;
		protected const float SPEED                                             = 400.0f;

		/// <summary>
		/// Subtracted from the disk width, with DISK_SPACE_BETWEEN added, to give the pitch between
		/// disk left edges: m_diskWidth − 85 + 80, e.g. 295 for a 300-wide disk.
		/// </summary>
		protected const int DISK_BUTTONS_WIDTH                                     = 85;

		public InkLayer Menu
		{
			get
			{
				return m_menu;
			}
			private set
			{
			}
		}

		/// <summary>
		/// X of element 0 and element 1 taken before any disk is inserted; ClearLevelEditorMenu
		/// puts both back there.
		/// </summary>
		protected float[] m_defaultXPosition                                = new float[2];

		/// <summary>
		/// Set from OnEnter to OnLateEnter and from OnEarlyLeave to OnLeave; while either is set,
		/// OnRenderTest clips the menu to a border chosen by ScreenStack.S_STATE.
		/// </summary>
		private bool m_forceClipRenderingOnEnter;
		private bool m_forceClipRenderingOnLeave;

		protected SVGParser m_topParent                                     = null;
		protected InkLayer m_menu                                           = null;
		/// <summary>
		/// One disk per saved track slot, indexed by track id and built once; only the non-empty
		/// ones are placed in the menu.
		/// </summary>
		protected List<InkFDDDisk> m_disks                                  = null;

		protected float m_referenceXPosition                                = 0.0f;

		protected float m_diskWidth                                         = 0.0f;

		/// <summary>
		/// Full scroll range from element 0 to past the last disk; m_motionOffsetX stays between
		/// −m_disksWidth and 0.
		/// </summary>
		protected float m_disksWidth                                        = 0.0f;

		private const int DISK_SPACE_BETWEEN                                   = 80;
		private const int DISTANCE_BETWEEN_FIRST_BUTTON_AND_FIRST_DISK_FACTOR  = 165;

		/// <summary>
		/// Index into m_menu.m_elements: 0 and the last index are buttons, 1..m_activeDisks are
		/// disks.
		/// </summary>
		private int m_currentSelected                                       = 0;

		private int m_activeDisks                                           = 0;

		private float m_motionOffsetX                                       = 0.0f;

		/// <summary>
		/// While the A key or an end button is held, left and right navigation is suppressed.
		/// </summary>
		private bool m_isAKeyPressed                                        = false;
		private bool m_isButtonPressed                                      = false;

		/// <summary>
		/// Pending swipe direction, −1 or 1, set by a touch outside the selected element and
		/// consumed on release; 0 when none.
		/// </summary>
		private int m_motionTouch                                           = 0;
		/// <summary>
		/// Scroll direction, −1, 0 or 1; nonzero means a scroll is running and every input handler
		/// returns early.
		/// </summary>
		private int m_motionDir                                             = 0;
		private float m_motionDistance                                      = 0.0f;
		private float m_motionTime                                          = 0.4f;
		private float m_passedTime                                          = 0.0f;

		/// <summary>
		/// One-shot requests read and reset by OnEnter: a track id to preselect or, when that is
		/// -1, whether to start on the last button.
		/// </summary>
		public static int s_forceSetDiskId                                  = -1;
		public static bool s_forceSetOnLast                                 = false;

		public InkLevelEditorMenu(InkObject parent, InkDecriptor decriptor)
			: base(parent, decriptor)
		{
			if(decriptor.m_label.Length > 0)
			{
				m_menu                                      = Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value;
				m_menu.Parent                               = this;
			}

			m_disks                                         = new List<InkFDDDisk>();

			// One disk per saved track slot; m_disks[0] is read below, so at least one slot must
			// exist.
			for(int trackIdx = 0; trackIdx < Globals.s_saveGame.GetTotalNumberOfSavedTrack(); trackIdx++)
			{
				InkFDDDisk inkFDDDisk                       = new InkFDDDisk(this, trackIdx);

				m_disks.Add(inkFDDDisk);
			}

			m_diskWidth                                     = m_disks[0].Width;

			Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_LEVELEDITOR_CHANGE, new EventsManager.HandlerList<ValueUpdateEvent>.HandlerDelegate(HandleEvent), true);
		}

		~InkLevelEditorMenu()
		{
			Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_LEVELEDITOR_CHANGE, HandleEvent, true);
		}

		public override void OnEnter()
		{
			// Clears whatever the previous visit left selected: a disk in the middle, or one of
			// the end buttons.
			if(m_currentSelected != 0 && m_currentSelected != m_menu.m_elements.Count - 1)
			{
				(m_menu.m_elements[m_currentSelected].Value as InkFDDDisk).SetEnable(false);
			}
			else
			{
				(m_menu.m_elements[m_currentSelected].Value as InkButton).Unselect();
			}

			ClearLevelEditorMenu();

			if(m_topParent == null)
			{
				m_topParent                                 = Globals.s_compLoader.GetScreen(ScreenEnum.SE_LEVELEDITOR_LEVELS);
			}

			ResetMotionDir();

			m_motionDistance                                = 0.0f;
			m_passedTime                                    = 0.0f;

			m_forceClipRenderingOnEnter = true;

			base.OnEnter();

			// No disk requested: start on the first button, or on the last one when
			// s_forceSetOnLast is set, in which case FillLevelEditorMenu has already moved the
			// selection and the scroll there.
			if(s_forceSetDiskId == -1)
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, new ValueUpdateEvent(-1, ValueUpdateEvent.ValueUpdateType.VUT_INT));

				FillLevelEditorMenu(s_forceSetDiskId, s_forceSetOnLast);

				if(!s_forceSetOnLast)
				{
					m_currentSelected                       = 0;
					m_motionOffsetX                         = 0.0f;
				}
				else
				{
					s_forceSetOnLast                        = false;
				}

				s_forceSetDiskId                            = -1;

				(m_menu.m_elements[m_currentSelected].Value as InkButton).Select();

				return;
			}

			// A disk was requested: FillLevelEditorMenu sets m_currentSelected and the scroll to
			// it, which relies on the id naming a non-empty track.
			FillLevelEditorMenu(s_forceSetDiskId);

			s_forceSetDiskId                                = -1;
			s_forceSetOnLast                                = false;

			(m_menu.m_elements[m_currentSelected].Value as InkFDDDisk).SetEnable(true);
		}

		public override void OnLateEnter()
		{
			base.OnLateEnter();

			m_forceClipRenderingOnEnter = false;
		}

		public override void OnEarlyLeave()
		{
			m_forceClipRenderingOnLeave = true;

			base.OnEarlyLeave();
		}

		public override void OnLeave()
		{
			base.OnLeave();

			m_menu.OnLeave();

			m_forceClipRenderingOnLeave = false;
		}

		public override void OnUpdate(float dt)
		{
			if(!Visible || !Enable)
			{
				return;
			}

			if(IsInMotion())
			{
				bool                terminated              = false;
 
				float               deltaTime               = dt;
 
				// The last step uses only the remaining time, so the total travel is exactly
				// m_motionDistance; e.g. 295 over 0.4 s moves 73.75 per 0.1 s frame.
				if(m_passedTime + deltaTime > m_motionTime)
				{
					deltaTime                               = m_motionTime - m_passedTime;

					terminated                              = true; 
				}
 
				float               fraction                = deltaTime / m_motionTime;

				m_motionOffsetX                            -= m_motionDir * fraction * m_motionDistance;

				// Keeps the offset within −m_disksWidth..0.
				m_motionOffsetX                             = -Tools.Clamp(-m_motionOffsetX, 0, m_disksWidth);

				m_passedTime                               += deltaTime;

				// The selection moves only when the scroll ends, and ResetMotionDir releases the
				// event lock so input is accepted again.
				if(terminated)
				{
					m_currentSelected                      += m_motionDir;

					m_motionDistance                        = 0.0f;
					ResetMotionDir();

					m_passedTime                            = 0.0f;
 
					Select();
				}
			}
			
			m_menu.OnUpdate(dt);
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if(!Visible)
			{
				return;
			}

			float               leftBorder                  = (0);
			float               rightBorder                 = Globals.s_screenDefaultResolutionWidth;

			// While entering, the showing states clip on the left at S_RIGHT_BORDER and the hiding
			// or left-tab states clip on the right at S_LEFT_BORDER; while leaving, the sides
			// swap.
			if(m_forceClipRenderingOnEnter)
			{
				if(ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_MOTION ||
				   ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_RIGHT_TAB)
				{
					leftBorder                              = ScreenStack.S_RIGHT_BORDER;
				}
				else if(ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_HIDING_MOTION ||
				        ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_LEFT_TAB)
				{
					rightBorder                             = ScreenStack.S_LEFT_BORDER;
				}
			}
			else if(m_forceClipRenderingOnLeave)
			{
				if(ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_MOTION ||
				   ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_RIGHT_TAB)
				{
					rightBorder                             = ScreenStack.S_LEFT_BORDER;
				}
				else if(ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_HIDING_MOTION ||
				        ScreenStack.S_STATE == ScreenStack.ScreenStackState.SSS_SHOWING_LEFT_TAB)
				{
					leftBorder                              = ScreenStack.S_RIGHT_BORDER;
				}
			}

			if(m_forceClipRenderingOnEnter ||
			   m_forceClipRenderingOnLeave)
			{
				m_menu.OnReverseRenderTest(x + X + AlignOffsetX + m_motionOffsetX, y + Y + AlignOffsetY, leftBorder, rightBorder);

				return;
			}

			m_menu.OnReverseRenderTest(x + X + AlignOffsetX + m_motionOffsetX, y + Y + AlignOffsetY);
		}

		/// <summary>
		/// A TCI_LEVELEDITOR_CHANGE int rebuilds the menu with that track's disk selected and
		/// scrolled to, then rebroadcasts the id as the current track; the id must name a non-empty
		/// track, since the element at m_currentSelected is then treated as a disk.
		/// </summary>
		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if(valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INT)
			{
				if(m_currentSelected != 0 && m_currentSelected != m_menu.m_elements.Count - 1)
				{
					(m_menu.m_elements[m_currentSelected].Value as InkFDDDisk).SetEnable(false);
				}
				else
				{
					(m_menu.m_elements[m_currentSelected].Value as InkButton).Unselect();
				}

				m_motionOffsetX                             = 0.0f;

				m_currentSelected                           = 0;

				ClearLevelEditorMenu();

				FillLevelEditorMenu(valueUpdate.m_intValue);

				(m_menu.m_elements[m_currentSelected].Value as InkFDDDisk).SetEnable(true);

				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, new ValueUpdateEvent(valueUpdate.m_intValue, ValueUpdateEvent.ValueUpdateType.VUT_INT));
			}

			return true;
		}

		public override void OnKeyPressed(Keys key)
		{
			if(!Visible || !Enable || IsInMotion())
			{
				return;
			}
			
			// The A key goes to the selected element only; holding it blocks navigation until
			// OnKeyReleased sees it released.
			if(InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
			{
				m_isAKeyPressed                             = true;

				m_menu.m_elements[m_currentSelected].Value.OnKeyPressed(key);
			}
		}

		public override void OnKeyReleased(Keys key)
		{
			if(!Visible || !Enable || IsInMotion())
			{
				return;
			}

			// With disks, left and right start a scroll of one pitch between disks, or of element
			// 0's width plus 165 between the first button and the first disk; at either end no
			// scroll starts and the current element is reselected.
			if(m_activeDisks > 0)
			{
				if(!m_isAKeyPressed && !m_isButtonPressed && InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key))
				{
					Unselect();

					if(m_currentSelected > 1 && m_currentSelected < m_menu.m_elements.Count)
					{
						SetMotionDistance(m_diskWidth - DISK_BUTTONS_WIDTH + DISK_SPACE_BETWEEN);
						SetMotionDir(-1);
					}
					else if(m_currentSelected == 1)
					{
						SetMotionDistance(m_menu.m_elements[0].Value.Width + DISTANCE_BETWEEN_FIRST_BUTTON_AND_FIRST_DISK_FACTOR);
						SetMotionDir(-1);
					}

					if(!IsInMotion())
					{
						if(!IsSelected())
						{
							Select();
						}
					}
				}
				else if(!m_isAKeyPressed && !m_isButtonPressed && InputManager.KEYBOARD_NAVIGATION.IsRightKey(key))
				{
					Unselect();

					if(m_currentSelected == 0)
					{
						SetMotionDistance(m_menu.m_elements[0].Value.Width + DISTANCE_BETWEEN_FIRST_BUTTON_AND_FIRST_DISK_FACTOR);
						SetMotionDir(1);
					}
					else if(m_currentSelected >= 1 && m_currentSelected <= m_activeDisks)
					{
						SetMotionDistance(m_diskWidth - DISK_BUTTONS_WIDTH + DISK_SPACE_BETWEEN);
						SetMotionDir(1);
					}

					if(!IsInMotion())
					{
						if(!IsSelected())
						{
							Select();
						}
					}
				}
				else if(InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
				{
					m_menu.m_elements[m_currentSelected].Value.OnKeyReleased(key);

					m_isAKeyPressed                         = false;
				}
				else
				{
					m_menu.m_elements[m_currentSelected].Value.OnKeyReleased(key);
				}
			}
			else
			{
				// Without disks only the two buttons remain, at 0 and 1, and left or right toggles
				// between them with no scroll.
				if(!m_isAKeyPressed && !m_isButtonPressed)
				{
					if(InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key) ||
					   InputManager.KEYBOARD_NAVIGATION.IsRightKey(key))
					{
						Unselect();

						if(m_currentSelected == 0)
						{
							m_currentSelected               = 1;
						}
						else
						{
							m_currentSelected               = 0;
						}

						Select();

						return;
					}
				}

				if(InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
				{
					m_menu.m_elements[m_currentSelected].Value.OnKeyReleased(key);

					m_isAKeyPressed                         = false;
				}
				else
				{
					m_menu.m_elements[m_currentSelected].Value.OnKeyReleased(key);
				}
			}
		}

		public override bool OnTouch(TouchEvent touchEvent)
		{
			if(!Visible || !Enable || IsInMotion())
			{
				return false;
			}

			bool                b                           = false;

			// Converts the touch into menu coordinates, scroll offset included, and restores it
			// before returning so the caller's event is left as it came.
			if(X != 0 || Y != 0)
			{
				touchEvent.RemoveOffset(X + AlignOffsetX + m_motionOffsetX, Y, true);
			}

			// With disks, a touch left or right of the selected element only records a swipe
			// direction for OnRelease; otherwise it goes to the selected element, or to the whole
			// menu when there are no disks.
			if(m_activeDisks > 0 && touchEvent.Position.X < m_menu.m_elements[m_currentSelected].Value.X)
			{
				m_motionTouch                               = -1;
			}
			else if(m_activeDisks > 0 && touchEvent.Position.X > m_menu.m_elements[m_currentSelected].Value.X + m_menu.m_elements[m_currentSelected].Value.Width)
			{
				m_motionTouch                               = 1;
			}
			else
			{
				if(m_activeDisks > 0)
				{
					b                                       = m_menu.m_elements[m_currentSelected].Value.OnTouch(touchEvent);
				}
				else
				{
					b                                       = m_menu.OnTouch(touchEvent);
				}

				// Flags a held end button so key navigation stays blocked until OnRelease sees
				// both released.
				if((m_menu.m_elements[0].Value as InkButton).IsPressed() || (m_menu.m_elements[m_menu.m_elements.Count - 1].Value as InkButton).IsPressed())
				{
					m_isButtonPressed                       = true;
				}
			}

			if(X != 0 || Y != 0)
			{
				touchEvent.AddOffset(X + AlignOffsetX + m_motionOffsetX, Y, true);
			}

			return b;
		}

		public override bool OnMove(TouchEvent touchEvent)
		{
			if(!Visible || !Enable || IsInMotion())
			{
				return false;
			}

			bool                b                           = false;

			if(X != 0 || Y != 0)
			{
				touchEvent.RemoveOffset(X + AlignOffsetX + m_motionOffsetX, Y, true);
			}

			// Moves are not forwarded while a swipe is pending.
			if(m_motionTouch == 0)
			{
				if(m_activeDisks > 0)
				{
					b                                       = m_menu.m_elements[m_currentSelected].Value.OnMove(touchEvent);
				}
				else
				{
					b                                       = m_menu.OnMove(touchEvent);
				}
			}

			if(X != 0 || Y != 0)
			{
				touchEvent.AddOffset(X + AlignOffsetX + m_motionOffsetX, Y, true);
			}
			
			return b;
		}

		public override bool OnRelease(TouchEvent touchEvent)
		{
			if(!Visible || !Enable || IsInMotion())
			{
				return false;
			}

			bool                b                           = false;

			if(X != 0 || Y != 0)
			{
				touchEvent.RemoveOffset(X + AlignOffsetX + m_motionOffsetX, Y, true);
			}

			// A pending swipe scrolls exactly as the left and right keys do, then is cleared.
			if(m_motionTouch != 0)
			{
				Unselect();

				if(m_motionTouch == -1)
				{
					if(m_currentSelected > 1 && m_currentSelected < m_menu.m_elements.Count)
					{
						SetMotionDistance(m_diskWidth - DISK_BUTTONS_WIDTH + DISK_SPACE_BETWEEN);
						SetMotionDir(-1);
					}
					else if(m_currentSelected == 1)
					{
						SetMotionDistance(m_menu.m_elements[0].Value.Width + DISTANCE_BETWEEN_FIRST_BUTTON_AND_FIRST_DISK_FACTOR);
						SetMotionDir(-1);
					}
				}
				else if(m_motionTouch == 1)
				{
					if(m_currentSelected == 0)
					{
						SetMotionDistance(m_menu.m_elements[0].Value.Width + DISTANCE_BETWEEN_FIRST_BUTTON_AND_FIRST_DISK_FACTOR);
						SetMotionDir(1);
					}
					else if(m_currentSelected >= 1 && m_currentSelected <= m_activeDisks)
					{
						SetMotionDistance(m_diskWidth - DISK_BUTTONS_WIDTH + DISK_SPACE_BETWEEN);
						SetMotionDir(1);
					}
				}

				m_motionTouch                               = 0;

				if(!IsInMotion())
				{
					if(!IsSelected())
					{
						Select();
					}
				}
			}
			else
			{
				if(m_activeDisks > 0)
				{
					b                                       = m_menu.m_elements[m_currentSelected].Value.OnRelease(touchEvent);
				}
				else
				{
					b                                       = m_menu.OnRelease(touchEvent);
				}

				// Clears the flag once neither end button reports pressed.
				if(m_isButtonPressed)
				{
					if(!(m_menu.m_elements[0].Value as InkButton).IsPressed())
					{
						if(!(m_menu.m_elements[m_menu.m_elements.Count - 1].Value as InkButton).IsPressed())
						{
							m_isButtonPressed               = false;
						}
					} 
				}
			}

			if(X != 0 || Y != 0)
			{
				touchEvent.AddOffset(X + AlignOffsetX + m_motionOffsetX, Y, true);
			}

			return b;
		}

		/// <summary>
		/// Inserts each non-empty track's disk after element 0, one pitch apart, the first placed
		/// element 0's width plus 165 to the right of it, then moves the last button past them.
		/// E.g. a button at X 100 with width 200, pitch 295 and two disks: disks at 465 and 760,
		/// m_disksWidth 955, last button at 1055. A matching selectedPosition selects its disk and
		/// scrolls it to where element 0 sits. Does nothing when no track is saved.
		/// </summary>
		private void FillLevelEditorMenu(int selectedPosition = -1, bool forceLast = false)
		{
			SaveGame            saveGame                    = Globals.s_saveGame;

			List<int>           nonEmptyDisks               = saveGame.GetListOfNonEmptySavedTracks();

			if(nonEmptyDisks.Count > 0)
			{
				TrackStruct     trackStruct                 = null;

				m_defaultXPosition[0]                       = m_menu.m_elements[0].Value.X;
				m_defaultXPosition[1]                       = m_menu.m_elements[1].Value.X;

				for(int diskIdx = 0; diskIdx < nonEmptyDisks.Count; diskIdx++)
				{
					trackStruct                             = saveGame.GetTrackStruct(nonEmptyDisks[diskIdx]);

					m_disks[nonEmptyDisks[diskIdx]].UpdateColor((InkFDDDisk.FDDDiskType)trackStruct.GetColor());
					m_disks[nonEmptyDisks[diskIdx]].UpdateValue();
					m_disks[nonEmptyDisks[diskIdx]].X       = m_menu.m_elements[0].Value.X + m_menu.m_elements[0].Value.Width + DISTANCE_BETWEEN_FIRST_BUTTON_AND_FIRST_DISK_FACTOR + (m_diskWidth - DISK_BUTTONS_WIDTH + DISK_SPACE_BETWEEN) * diskIdx;

					if(selectedPosition != -1)
					{
						if(selectedPosition == nonEmptyDisks[diskIdx])
						{
							m_currentSelected                   = diskIdx + 1;

							m_motionOffsetX                     = -1 * (m_menu.m_elements[0].Value.Width + DISTANCE_BETWEEN_FIRST_BUTTON_AND_FIRST_DISK_FACTOR + (m_diskWidth - DISK_BUTTONS_WIDTH + DISK_SPACE_BETWEEN) * diskIdx);
						}
					}

					m_menu.m_elements.Insert(diskIdx + 1, new KeyValuePair<string, InkObject>(string.Format("fdd-{0}", diskIdx), m_disks[nonEmptyDisks[diskIdx]]));
				}

				// This runs after the insertion loop, so element 1 is the first disk and this is
				// the first disk's offset from the left button plus one pitch per disk, the full
				// scroll range.
				m_disksWidth                                = m_menu.m_elements[1].Value.X - m_menu.m_elements[0].Value.X + (m_diskWidth - DISK_BUTTONS_WIDTH + DISK_SPACE_BETWEEN) * nonEmptyDisks.Count;

				// With forceLast and no requested disk, selects the last button and scrolls by the
				// full range.
				if(selectedPosition == -1 & forceLast)
				{
					m_currentSelected                       = m_menu.m_elements.Count - 1;

					m_motionOffsetX                         = -m_disksWidth;
				}

				m_menu.m_elements[m_menu.m_elements.Count - 1].Value.X = m_defaultXPosition[0] + m_disksWidth;

				m_activeDisks                               = nonEmptyDisks.Count;
			}
		}

		/// <summary>
		/// Removes every element between the two end buttons, resetting each one's X and disabling
		/// it; skipped when no disk was inserted.
		/// </summary>
		private void ClearLevelEditorMenu()
		{
			if(m_activeDisks > 0)
			{
				while(m_menu.m_elements.Count > 2)
				{
					m_menu.m_elements[1].Value.X            = 0;
					m_menu.m_elements[1].Value.SetEnable(false);

					m_menu.m_elements.RemoveAt(1);
				}

				m_activeDisks                                = 0;

				m_menu.m_elements[0].Value.X                 = m_defaultXPosition[0];
				m_menu.m_elements[1].Value.X                 = m_defaultXPosition[1];
			}
		}

		/// <summary>
		/// Indices 1..m_activeDisks are disks, tested by Enable; any other index is a button.
		/// </summary>
		private bool IsSelected()
		{
			if(m_currentSelected >= 1 && m_currentSelected <= m_activeDisks)
			{
				return (m_menu.m_elements[m_currentSelected].Value as InkFDDDisk).Enable;
			}
			else
			{
				return (m_menu.m_elements[m_currentSelected].Value as InkButton).IsSelected();
			}
		}

		/// <summary>
		/// Both branches broadcast -1 as the current track, since nothing counts as selected until
		/// Select runs.
		/// </summary>
		private void Unselect()
		{
			if(m_currentSelected >= 1 && m_currentSelected <= m_activeDisks)
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, new ValueUpdateEvent(-1, ValueUpdateEvent.ValueUpdateType.VUT_INT));

				(m_menu.m_elements[m_currentSelected].Value as InkFDDDisk).SetEnable(false);
			}
			else
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, new ValueUpdateEvent(-1, ValueUpdateEvent.ValueUpdateType.VUT_INT));

				(m_menu.m_elements[m_currentSelected].Value as InkButton).Unselect();
			}
		}

		private void Select()
		{
			if(m_currentSelected >= 1 && m_currentSelected <= m_activeDisks)
			{
				// Only a disk broadcasts a real track id; the buttons broadcast -1.
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, new ValueUpdateEvent((m_menu.m_elements[m_currentSelected].Value as InkFDDDisk).TrackId, ValueUpdateEvent.ValueUpdateType.VUT_INT));

				(m_menu.m_elements[m_currentSelected].Value as InkFDDDisk).SetEnable(true);
			}
			else
			{
				Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_LEVELEDITOR_CURRENT_TRACK, new ValueUpdateEvent(-1, ValueUpdateEvent.ValueUpdateType.VUT_INT));

				(m_menu.m_elements[m_currentSelected].Value as InkButton).Select();
			}
		}

		private bool IsInMotion()
		{
			return m_motionDir != 0;
		}

		private void SetMotionDistance(float distance)
		{
			m_motionDistance                                = distance;
			// Duration scales with distance so one disk pitch takes 0.4 s; e.g. a 365 gap with
			// pitch 295 takes about 0.495 s.
			m_motionTime                                    = 0.4f * (distance / (m_diskWidth - DISK_BUTTONS_WIDTH + DISK_SPACE_BETWEEN));
		}

		private void SetMotionDir(int direction)
		{
			if(direction == 0)
			{
				return;
			}

			// The lock stays set until ResetMotionDir, called when the scroll ends and on OnEnter.
			MainMenuState.S_HANDLE_EVENT_LOCK               = true;
			m_motionDir                                     = direction;
		}

		private void ResetMotionDir()
		{
			MainMenuState.S_HANDLE_EVENT_LOCK               = false;
			m_motionDir                                     = 0;
		}
	}
}
