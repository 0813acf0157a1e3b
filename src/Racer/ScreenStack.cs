/*
 * Manages a stack of UI screens, popups and tooltips, animating pushes and pops with slide, fade
 * or tab-slide transitions and routing update, render, touch and key input to the entry on top.
 * Each public navigation call goes to a ScreenStackHelper chosen by change type. The helper either
 * swaps entries at once or starts a transition by setting m_transition, m_progress and a showing
 * or hiding state. OnUpdate advances m_progress over 0.25 seconds, then lets the matching helper
 * finish the swap and replays one request from m_stackQueue, which holds navigation calls made
 * while a transition was running. Screen lifecycle calls run in a fixed order: OnEarlyLeave and
 * OnEnter when a change starts, OnLeave and OnLateEnter when it ends.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer
{
	internal class ScreenStack : ITouchHandler, IKeyHandler, IValueUpdateHandler
    {
        /// <summary>
        /// Set to this instance by CreateHelpers just before the helpers are built, and passed to
        /// them by ref; each helper stores the instance it receives, so the helpers of an instance
        /// point at that instance.
        /// </summary>
        private static ScreenStack s_screenStack = null;

        /// <summary>
        /// Background screen drawn under everything when m_isBGVisible is set; only the
        /// parameterless constructor loads it, so a stack built from a ScreenEnum draws no
        /// background.
        /// </summary>
        private SVGParser m_bg;
        /// <summary>
        /// Mask image that slides alongside a popup entering or leaving over a screen; CreateMask
        /// scales it to a height of 1080.
        /// </summary>
        private InkImage m_mask;
        /// <summary>
        /// Screen that stays drawn beneath popups and tooltips. ShowPopup records the top screen
        /// here when a popup opens over it, ShowTooltip records whatever entry is on top, and
        /// HidePopup clears it once a screen is back on top; ShowTooltip throws if it is already
        /// set.
        /// </summary>
        private SVGParser m_lastScreen = null;
        /// <summary>
        /// Entry being animated. While showing it has not been pushed yet; while hiding it has
        /// already been popped, so during a hide m_stack.Peek() is the entry being revealed. Null
        /// while waiting.
        /// </summary>
        private Tuple<SVGParser, ScreenStackType, ScreenStackChangeType> m_transition = null;
        /// <summary>
        /// Each entry holds the parsed screen, whether it is a screen, popup or tooltip, and the
        /// change type it arrived with, which Back and the release handlers reuse so the entry
        /// leaves the same way.
        /// </summary>
        private Stack<Tuple<SVGParser, ScreenStackType, ScreenStackChangeType>> m_stack = new Stack<Tuple<SVGParser, ScreenStackType, ScreenStackChangeType>>();
        /// <summary>
        /// Navigation requests made during a transition, stored as the state to enter, entry type,
        /// screen id and instant flag; one is replayed each time a transition finishes. The 5 is
        /// only an initial capacity.
        /// </summary>
        private Queue<Tuple<ScreenStackState, ScreenStackType, ScreenEnum, bool>> m_stackQueue = new Queue<Tuple<ScreenStackState, ScreenStackType, ScreenEnum, bool>>(5);

        /// <summary>
        /// Seconds a transition takes; OnUpdate adds dt / 0.25 to m_progress each frame.
        /// </summary>
        private float m_transitionTime = 0.25f;
        /// <summary>
        /// WIDTH_OF_SCREEN feeds the slide borders, SPACE is the gap from S_LEFT_BORDER to
        /// S_RIGHT_BORDER, and DISTANCE is how far entries slide during a motion or tab transition.
        /// </summary>
        private const float WIDTH_OF_SCREEN = 1920.0f;
        private const float SPACE = 80.0f;
        public const float DISTANCE = 2000.0f;

        /// <summary>
        /// Transition progress from 0 to 1, advanced in OnUpdate and read by OnRender.
        /// </summary>
        private float m_progress;
        /// <summary>
        /// Slide distance, set to DISTANCE at the start of each animated change.
        /// </summary>
        private float m_distance;
        /// <summary>
        /// Set once m_progress has reached 1; the next OnUpdate then completes the transition.
        /// </summary>
        private bool m_finished = false;
        /// <summary>
        /// Public static borders rewritten on each frame of a screen slide in OnRender and reset to
        /// 1920 and 2000 when a transition completes. Example: a screen push with an interpolated
        /// value of 0.5 gives a left border of -2000 * 0.5 + 1920 = 920 and a right border of 1000.
        /// </summary>
        public static float S_LEFT_BORDER = ScreenStack.WIDTH_OF_SCREEN;
        public static float S_RIGHT_BORDER = ScreenStack.DISTANCE;
        /// <summary>
        /// Static copy of the state: set to the showing or hiding state when an animated change
        /// starts and back to SSS_WAITING when it completes.
        /// </summary>
        public static ScreenStackState S_STATE = ScreenStackState.SSS_WAITING;
        
        /// <summary>
        /// Drives OnUpdate and OnRender; any value other than SSS_WAITING means a transition is
        /// running, and then no input is passed to screens.
        /// </summary>
        private ScreenStackState m_screenStackState;

        /// <summary>
        /// Global pointers manager; it gets each frame update and, unless the virtual keyboard is
        /// active, each touch and key event before the top screen does.
        /// </summary>
        private PointersManager m_pointersManagerReference;

        private bool m_isBGVisible = true;

        /// <summary>
        /// Functional key currently held; while it is set, presses, holds and releases of other
        /// functional keys are ignored.
        /// </summary>
        private Keys m_lastFunctionKeyClicked = Keys.None;

        /// <summary>
        /// Loads the background, takes the global pointers manager and builds the mask and helpers.
        /// The stack starts empty, so StartScreen must run before anything that peeks at it, such
        /// as navigation or HandleEvent.
        /// </summary>
        public ScreenStack(bool isBGVisible = true)
        {
            m_isBGVisible = isBGVisible;
            m_bg = Globals.s_compLoader.GetScreen(ScreenEnum.SE_BG);
            if(m_pointersManagerReference == null)
            {
                m_pointersManagerReference = Globals.s_pointersManager;
            }

            CreateMask();
            CreateHelpers();
            RegisterHandlers();
        }

        /// <summary>
        /// Fills the stack with one screen before the helpers exist, which works because
        /// StartScreen does not use them. m_bg stays null here, so no background is drawn even
        /// though m_isBGVisible defaults to true.
        /// </summary>
        public ScreenStack(ScreenEnum screenId)
        {
            StartScreen(screenId, false);
            if (m_pointersManagerReference == null)
            {
                m_pointersManagerReference = Globals.s_pointersManager;
            }

            CreateMask();
            CreateHelpers();
            RegisterHandlers();
        }

        /// <summary>
        /// Unregisters the text-edit handler at finalization; the registered flag turns this into a
        /// no-op if UnregisterHandlers already ran.
        /// </summary>
        ~ScreenStack()
        {
            UnregisterHandlers();
        }

		/// <summary>
		/// Reacts to text-edit updates. A bool update turns editing mode on or off, shows the
		/// virtual keyboard for the top entry or hides it, and changes which keys IsFunctionalKey
		/// treats as functional. Other update types are ignored, and the result is true in every
		/// case.
		/// </summary>
		public bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if(valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
			{
				m_isTextEditing = valueUpdate.m_boolValue;

				if (m_isTextEditing)
				{
					Globals.s_virtualKeyboardHandler.ShowKeyboard(m_stack.Peek().Item1);
				}
				else
				{
					Globals.s_virtualKeyboardHandler.HideKeyboard();
				}
			}

			return true;
		}

		/// <summary>
		/// Guards RegisterHandlers and UnregisterHandlers so that repeated calls add or remove the
		/// handler only once.
		/// </summary>
		private bool m_handlerRegistered = false;
		/// <summary>
		/// While true, IsFunctionalKey treats letters, digits and editing keys as plain input.
		/// </summary>
		private bool m_isTextEditing = false;

		public void RegisterHandlers()
		{
			if (m_handlerRegistered)
			{
				return;
			}

			Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_TEXT_EDIT, HandleEvent, true);

			m_handlerRegistered = true;
		}

		public void UnregisterHandlers()
		{
			if (!m_handlerRegistered)
			{
				return;
			}

			Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_TEXT_EDIT, HandleEvent, true);

			m_handlerRegistered = false;
		}


		/// <summary>
		/// Scales the mask vertically to cover 1080 pixels while its width stays unscaled; for
		/// example, an image 540 pixels tall gets a Y scale of 2.
		/// </summary>
		private void CreateMask()
        {
            m_mask = new InkImage(null, "mask/popup_mask.png", true);
            m_mask.SetScale(1.0f, 1080.0f / m_mask.Height);
        }

        /// <summary>
        /// Selects the helper, and with it the pair of states used for showing and hiding.
        /// </summary>
        public enum ScreenStackChangeType
        {
            SSCT_MOTION,
            SSCT_ALPHA,
            SSCT_MOTION_LEFT_TAB,
            SSCT_MOTION_RIGHT_TAB,
        }

        /// <summary>
        /// SSS_WAITING plus one showing and one hiding state for each change type; OnUpdate and
        /// OnRender switch on it.
        /// </summary>
        public enum ScreenStackState
        {
            SSS_WAITING,
            SSS_SHOWING_MOTION,
            SSS_HIDING_MOTION,
            SSS_SHOWING_ALPHA,
            SSS_HIDING_ALPHA,
            SSS_SHOWING_LEFT_TAB,
            SSS_HIDING_LEFT_TAB,
            SSS_SHOWING_RIGHT_TAB,
            SSS_HIDING_RIGHT_TAB,
        };

        /// <summary>
        /// Decides how an entry is drawn and how input reaches it. Tooltips receive no touch, move,
        /// press or hold input and are dismissed on release. Popups are drawn over m_lastScreen.
        /// </summary>
        private enum ScreenStackType
        {
            SST_SCREEN,
            SST_POPUP,
            SST_TOOLTIP,
        }

        /// <summary>
        /// Carries out navigation for one change type. Its public methods act at once when the
        /// stack is waiting and queue the request otherwise. The Private methods swap entries, and
        /// OnFinished completes an animated change once OnUpdate reports the state as done.
        /// </summary>
        private class ScreenStackHelper
        {
            private ScreenStack m_screenStack;
            private ScreenStackChangeType m_changeType;
            private ScreenStackState m_showing;
            private ScreenStackState m_hiding;

            /// <summary>
            /// Stores the owning stack and the states this change type uses; the ref argument is
            /// only read, so the helper keeps the instance it was given.
            /// </summary>
            public ScreenStackHelper(ref ScreenStack screenStack, ScreenStackChangeType changeType, ScreenStackState showing, ScreenStackState hiding)
            {
                m_screenStack = screenStack;
                m_changeType = changeType;
                m_showing = showing;
                m_hiding = hiding;
            }

            /// <summary>
            /// Locks the pointers manager, records the current top as m_lastScreen and pushes the
            /// tooltip. Unlike popups it is not queued during a transition. It throws if
            /// m_lastScreen is already set, which is the case while a popup shown over a screen is
            /// open.
            /// </summary>
            public void ShowTooltip(ScreenEnum popupId, bool instant)
            {
                m_screenStack.m_pointersManagerReference.Lock();

                if (instant)
                {
                    if (m_screenStack.m_lastScreen != null)
                    {
                        throw new Exception("Design problem");
                    }
                    m_screenStack.m_lastScreen = m_screenStack.m_stack.Peek().Item1;
                    PrivateGoInstant(popupId, ScreenStackType.SST_TOOLTIP);
                    return;
                }
                else
                {
                    if (m_screenStack.m_lastScreen != null)
                    {
                        throw new Exception("Design problem");
                    }
                    m_screenStack.m_lastScreen = m_screenStack.m_stack.Peek().Item1;
                    PrivateGo(popupId, ScreenStackType.SST_TOOLTIP);
                    return;
                }
            }

            /// <summary>
            /// Removes the tooltip only when one is on top and the stack holds more than one entry;
            /// the instant path is the one implemented, and the animated one throws
            /// NotSupportedException. The pointers manager is unlocked in every case, balancing the
            /// lock taken in ShowTooltip.
            /// </summary>
            public void HideTooltip(bool instant)
            {
                if (m_screenStack.m_stack.Count > 1 && m_screenStack.m_stack.Peek().Item2 == ScreenStackType.SST_TOOLTIP)
                {
                    if (instant)
                    {
                        PrivateBackInstant();
                        m_screenStack.m_lastScreen = null;
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }
                }

                m_screenStack.m_pointersManagerReference.Unlock();
            }

            /// <summary>
            /// When waiting with a screen on top, remembers that screen in m_lastScreen so OnRender
            /// keeps drawing it under this popup and under any popup stacked on it. A popup opened
            /// over another popup leaves m_lastScreen as it is. During a transition the request is
            /// queued with this helper's showing state.
            /// </summary>
            public void ShowPopup(ScreenEnum popupId, bool instant)
            {
                if (m_screenStack.m_screenStackState == ScreenStackState.SSS_WAITING)
                {
                    if (m_screenStack.IsScreenOnTop())
                    {
                        if (m_screenStack.m_lastScreen != null)
                        {
                            throw new Exception("Design problem");
                        }
                        m_screenStack.m_lastScreen = m_screenStack.m_stack.Peek().Item1;
                    }
                    if (instant)
                    {
                        PrivateGoInstant(popupId, ScreenStackType.SST_POPUP);
                    }
                    else
                    {
                        PrivateGo(popupId, ScreenStackType.SST_POPUP);
                    }
                }
                else
                {
                    m_screenStack.PrivateQueueScreen(m_showing, ScreenStackType.SST_POPUP, instant, popupId);
                }
            }

            /// <summary>
            /// Does nothing when only the base entry remains. After the pop, m_lastScreen is
            /// cleared if a screen is on top again. For an animated hide this happens as soon as
            /// the animation starts: PrivateBack has already popped the popup, and the hiding paths
            /// for a popup over a screen draw the stack top directly.
            /// </summary>
            public void HidePopup(bool instant = false)
            {
                if (m_screenStack.m_stack.Count > 1)
                {
                    if (m_screenStack.m_screenStackState == ScreenStackState.SSS_WAITING)
                    {
                        if (instant)
                        {
                            PrivateBackInstant();
                        }
                        else
                        {
                            PrivateBack();
                        }

                        if (m_screenStack.IsScreenOnTop())
                        {
                            m_screenStack.m_lastScreen = null;
                        }
                    }
                    else
                    {
                        m_screenStack.PrivateQueueScreen(m_hiding, ScreenStackType.SST_POPUP, instant);
                    }
                }
            }


            /// <summary>
            /// Pushes a screen over whatever is on top, either at once or animated, or queues it
            /// with the showing state if a transition is running.
            /// </summary>
            public void GotoScreen(ScreenEnum screenId, bool instant = false)
            {
                if (m_screenStack.m_screenStackState == ScreenStackState.SSS_WAITING)
                {
                    if (instant)
                    {
                        PrivateGoInstant(screenId, ScreenStackType.SST_SCREEN);
                    }
                    else
                    {
                        PrivateGo(screenId, ScreenStackType.SST_SCREEN);
                    }
                }
                else
                {
                    m_screenStack.PrivateQueueScreen(m_showing, ScreenStackType.SST_SCREEN, instant, screenId);
                }
            }

            /// <summary>
            /// Leaves the top entry unless it is the last one; the queued hide uses SE_UNKNOWN
            /// because going back needs no screen id.
            /// </summary>
            public void BackFromScreen(bool instant = false)
            {
                if (m_screenStack.m_stack.Count > 1)
                {
                    if (m_screenStack.m_screenStackState == ScreenStackState.SSS_WAITING)
                    {
                        if (instant)
                        {
                            PrivateBackInstant();
                        }
                        else
                        {
                            PrivateBack();
                        }
                    }
                    else
                    {
                        m_screenStack.PrivateQueueScreen(m_hiding, ScreenStackType.SST_SCREEN, instant, ScreenEnum.SE_UNKNOWN);
                    }
                }
            }

            /// <summary>
            /// Called by OnUpdate once m_finished is set, and dispatches on whether this helper's
            /// showing or hiding state has ended; a state of another helper does nothing.
            /// </summary>
            public void OnFinished(ScreenStackState state)
            {
                if (m_showing == state)
                {
                    OnFinishedPrivateGo();
                }
                else if (m_hiding == state)
                {
                    OnFinishedPrivateBack();
                }
            }

            /// <summary>
            /// Instant push: the old top gets OnEarlyLeave and OnLeave, then the new entry is
            /// pushed and gets OnEnter and OnLateEnter, so both halves of each lifecycle pair run
            /// in this one call.
            /// </summary>
            private void PrivateGoInstant(ScreenEnum id, ScreenStackType type)
            {
                m_screenStack.m_stack.Peek().Item1.OnEarlyLeave();
                m_screenStack.m_stack.Peek().Item1.OnLeave();

                m_screenStack.m_stack.Push(new Tuple<SVGParser, ScreenStackType, ScreenStackChangeType>(Globals.s_compLoader.GetScreen(id), type, m_changeType));
                m_screenStack.m_stack.Peek().Item1.OnEnter();
                m_screenStack.m_stack.Peek().Item1.OnLateEnter();
            }

            /// <summary>
            /// Starts an animated push, running only the first half of each lifecycle now:
            /// OnEarlyLeave on the current top and OnEnter on the new entry. The new entry sits in
            /// m_transition, not on the stack, until OnFinishedPrivateGo pushes it. Resetting
            /// m_progress and m_finished restarts the clock in OnUpdate.
            /// </summary>
            private void PrivateGo(ScreenEnum id, ScreenStackType type)
            {
                m_screenStack.m_stack.Peek().Item1.OnEarlyLeave();

                m_screenStack.m_transition = new Tuple<SVGParser, ScreenStackType, ScreenStackChangeType>(Globals.s_compLoader.GetScreen(id), type, m_changeType);
                m_screenStack.m_transition.Item1.OnEnter();
                m_screenStack.m_progress = 0.0f;
                m_screenStack.m_finished = false;
                m_screenStack.m_distance = DISTANCE;
                m_screenStack.m_screenStackState = m_showing;
                S_STATE = m_showing;
            }

            /// <summary>
            /// Second half of an animated push: OnLeave on the covered entry, a push of the
            /// transition entry with OnLateEnter on it, then a return to waiting so that input and
            /// queued requests are handled again.
            /// </summary>
            private void OnFinishedPrivateGo()
            {
                m_screenStack.m_stack.Peek().Item1.OnLeave();
                m_screenStack.m_stack.Push(m_screenStack.m_transition);
                m_screenStack.m_stack.Peek().Item1.OnLateEnter();
                m_screenStack.m_transition = null;
                m_screenStack.m_screenStackState = ScreenStackState.SSS_WAITING;
            }

            /// <summary>
            /// Instant pop; the caller must make sure more than one entry is on the stack, since
            /// the revealed entry is peeked after the pop.
            /// </summary>
            private void PrivateBackInstant()
            {
                m_screenStack.m_stack.Peek().Item1.OnEarlyLeave();
                m_screenStack.m_stack.Peek().Item1.OnLeave();
                m_screenStack.m_stack.Pop();
                m_screenStack.m_stack.Peek().Item1.OnEnter();
                m_screenStack.m_stack.Peek().Item1.OnLateEnter();
            }

            /// <summary>
            /// Starts an animated pop. The top moves into m_transition and the entry below gets
            /// OnEnter now, so for the whole animation Peek() returns the entry being revealed.
            /// </summary>
            private void PrivateBack()
            {
                m_screenStack.m_stack.Peek().Item1.OnEarlyLeave();
                m_screenStack.m_transition = m_screenStack.m_stack.Pop();
                m_screenStack.m_stack.Peek().Item1.OnEnter();
                m_screenStack.m_progress = 0.0f;
                m_screenStack.m_finished = false;
                m_screenStack.m_distance = DISTANCE;
                m_screenStack.m_screenStackState = m_hiding;
                S_STATE = m_hiding;
            }

            /// <summary>
            /// Finishes the pop: OnLeave on the removed entry, which is then dropped, and
            /// OnLateEnter on the revealed one.
            /// </summary>
            private void OnFinishedPrivateBack()
            {
                m_screenStack.m_transition.Item1.OnLeave();
                m_screenStack.m_transition = null;
                m_screenStack.m_stack.Peek().Item1.OnLateEnter();
                m_screenStack.m_screenStackState = ScreenStackState.SSS_WAITING;
            }
        }

		/// <summary>
		/// One helper per change type, keyed so that the change type stored on a stack entry finds
		/// the helper that added it.
		/// </summary>
		private Dictionary<ScreenStackChangeType, ScreenStackHelper> m_helpers;
        /// <summary>
        /// Points s_screenStack at this instance first, because each helper copies it from there
        /// when it is constructed.
        /// </summary>
        private void CreateHelpers()
        {
            s_screenStack = this;
            m_helpers = new Dictionary<ScreenStackChangeType, ScreenStackHelper>();
            m_helpers.Add(ScreenStackChangeType.SSCT_MOTION, new ScreenStackHelper(ref s_screenStack, ScreenStackChangeType.SSCT_MOTION, ScreenStackState.SSS_SHOWING_MOTION, ScreenStackState.SSS_HIDING_MOTION));
            m_helpers.Add(ScreenStackChangeType.SSCT_ALPHA, new ScreenStackHelper(ref s_screenStack, ScreenStackChangeType.SSCT_ALPHA, ScreenStackState.SSS_SHOWING_ALPHA, ScreenStackState.SSS_HIDING_ALPHA));
            m_helpers.Add(ScreenStackChangeType.SSCT_MOTION_LEFT_TAB, new ScreenStackHelper(ref s_screenStack, ScreenStackChangeType.SSCT_MOTION_LEFT_TAB, ScreenStackState.SSS_SHOWING_LEFT_TAB, ScreenStackState.SSS_HIDING_LEFT_TAB));
            m_helpers.Add(ScreenStackChangeType.SSCT_MOTION_RIGHT_TAB, new ScreenStackHelper(ref s_screenStack, ScreenStackChangeType.SSCT_MOTION_RIGHT_TAB, ScreenStackState.SSS_SHOWING_RIGHT_TAB, ScreenStackState.SSS_HIDING_RIGHT_TAB));
        }

        public void CreateCursor()
        {
        }

		/// <summary>
		/// Per-frame update. While waiting, only the top entry is updated; during a transition no
		/// screen is updated and only m_progress advances. Example with dt = 0.1: steps of 0.4 give
		/// 0.4 and then 0.8, the third step would pass 1 so progress is clamped to 1 and m_finished
		/// is set, and the frame after that completes the change. The pointers manager and virtual
		/// keyboard update on every frame.
		/// </summary>
		public void OnUpdate(float dt)
		{
			switch (m_screenStackState)
			{
				case ScreenStackState.SSS_WAITING:
					{
						if (m_stack.Count > 0)
						{
							m_stack.Peek().Item1.OnUpdate(dt);
						}
					}
					break;
				case ScreenStackState.SSS_SHOWING_MOTION:
				case ScreenStackState.SSS_HIDING_MOTION:
				case ScreenStackState.SSS_SHOWING_ALPHA:
				case ScreenStackState.SSS_HIDING_ALPHA:
				case ScreenStackState.SSS_SHOWING_LEFT_TAB:
				case ScreenStackState.SSS_HIDING_LEFT_TAB:
				case ScreenStackState.SSS_SHOWING_RIGHT_TAB:
				case ScreenStackState.SSS_HIDING_RIGHT_TAB:
					{
						// Completion: the helper owning the current state finishes the swap and
						// sets SSS_WAITING, the borders and S_STATE are reset, and one queued
						// request is replayed. Because the state is already waiting, that request
						// runs rather than being queued again.
						if (m_finished)
						{
							if (m_screenStackState == ScreenStackState.SSS_HIDING_MOTION || m_screenStackState == ScreenStackState.SSS_SHOWING_MOTION)
							{
								m_helpers[ScreenStackChangeType.SSCT_MOTION].OnFinished(m_screenStackState);
							}
							else if (m_screenStackState == ScreenStackState.SSS_HIDING_ALPHA || m_screenStackState == ScreenStackState.SSS_SHOWING_ALPHA)
							{
								m_helpers[ScreenStackChangeType.SSCT_ALPHA].OnFinished(m_screenStackState);
							}
							else if (m_screenStackState == ScreenStackState.SSS_HIDING_RIGHT_TAB || m_screenStackState == ScreenStackState.SSS_SHOWING_RIGHT_TAB)
							{
								m_helpers[ScreenStackChangeType.SSCT_MOTION_RIGHT_TAB].OnFinished(m_screenStackState);
							}
							else if (m_screenStackState == ScreenStackState.SSS_HIDING_LEFT_TAB || m_screenStackState == ScreenStackState.SSS_SHOWING_LEFT_TAB)
							{
								m_helpers[ScreenStackChangeType.SSCT_MOTION_LEFT_TAB].OnFinished(m_screenStackState);
							}

							// NOTE : Hack reset it just to be sure
							ScreenStack.S_LEFT_BORDER = ScreenStack.WIDTH_OF_SCREEN;
							ScreenStack.S_RIGHT_BORDER = ScreenStack.DISTANCE;
							ScreenStack.S_STATE = ScreenStackState.SSS_WAITING;
							// Only one request is taken per finished transition. If it is instant
							// it completes at once, and the rest of the queue waits until a later
							// animated change finishes.
							PrivateHandleStackQueue();
						}
						else
						{
							// A sum exactly equal to 1 takes the else branch, so m_finished is set
							// one frame later, when the next step passes 1.
							float result = dt / m_transitionTime;
							if (result + m_progress > 1.0f)
							{
								m_progress = 1.0f;
								m_finished = true;
							}
							else
							{
								m_progress += result;
							}
						}
					}
					break;
			}

            m_pointersManagerReference.OnUpdate(dt);
            Globals.s_virtualKeyboardHandler.OnUpdate(dt);
        }

		/// <summary>
		/// Draws the background, then the entries involved in the current state, then the pointer
		/// overlay. During slides, m_stack.Peek() and m_transition are drawn at offsets taken from
		/// the interpolated progress, and a DISTANCE of 2000 moves entries fully past a 1920-wide
		/// screen.
		/// </summary>
		public void OnRender()
		{
			if (m_bg != null && m_isBGVisible)
			{
				m_bg.OnRenderTest(0.0f, 0.0f);
			}

			switch (m_screenStackState)
			{
				case ScreenStackState.SSS_WAITING:
					{
						// Keeps the screen under popups and tooltips visible; it is drawn before
						// the top entry so the top covers it.
						if (m_lastScreen != null)
						{
							if (IsPopupOnTop() || IsTooltipOnTop())
							{
								m_lastScreen.OnRenderTest(0.0f, 0.0f);
							}
						}

						if (m_stack.Count > 0)
						{
							m_stack.Peek().Item1.OnRenderTest(0.0f, 0.0f);
						}
					}
					break;
				case ScreenStackState.SSS_SHOWING_MOTION:
					{
						// Screen push: the old top slides from 0 to -2000 and the new one from
						// 2000 to 0, keeping them 2000 apart; with an interpolated value of 0.5
						// they sit at -1000 and 1000.
						float result = Tools.InterpolateQuadratic(0.0f, 1.0f, m_progress);
						if (m_transition.Item2 == ScreenStackType.SST_SCREEN)
						{
							ScreenStack.S_LEFT_BORDER = -m_distance * result + ScreenStack.WIDTH_OF_SCREEN;
							ScreenStack.S_RIGHT_BORDER = ScreenStack.S_LEFT_BORDER + SPACE;
							m_stack.Peek().Item1.OnRenderTest(-m_distance * result, 0.0f);
							m_transition.Item1.OnRenderTest(m_distance - m_distance * result, 0.0f);
						}
						else if (m_transition.Item2 == ScreenStackType.SST_POPUP)
						{
							// m_lastScreen is the screen being covered, or the screen under an
							// existing popup; neither branch below draws it.
							if (m_lastScreen != null)
							{
								m_lastScreen.OnRenderTest(0.0f, 0.0f);
							}
							// Popup over a screen: the mask leads the popup, with the mask's x
							// equal to the popup's x minus the mask width. At the end the popup is
							// at 0 and the mask sits just off the left edge.
							if (m_stack.Peek().Item2 == ScreenStackType.SST_SCREEN)
							{
								m_mask.OnRenderTest(m_distance - (m_distance + m_mask.Width) * result, 0.0f);
								m_transition.Item1.OnRenderTest(m_distance + m_mask.Width - (m_distance + m_mask.Width) * result, 0.0f);
							}
							else if (m_stack.Peek().Item2 == ScreenStackType.SST_POPUP)
							{
								// Popup over popup slides both popups like a screen push, above
								// the still m_lastScreen.
								m_stack.Peek().Item1.OnRenderTest(-m_distance * result, 0.0f);
								m_transition.Item1.OnRenderTest(m_distance - m_distance * result, 0.0f);
							}
						}
					}
					break;
				case ScreenStackState.SSS_HIDING_MOTION:
					{
						// Screen pop mirrors the push: the leaving entry in m_transition slides
						// from 0 to 2000 and the revealed top from -2000 to 0, and the left border
						// follows the leaving screen's left edge from 0 to 2000.
						float result = Tools.InterpolateQuadratic(0.0f, 1.0f, m_progress);
						if (m_transition.Item2 == ScreenStackType.SST_SCREEN)
						{
							ScreenStack.S_LEFT_BORDER = m_distance * result;
							ScreenStack.S_RIGHT_BORDER = ScreenStack.S_LEFT_BORDER + SPACE;
							m_stack.Peek().Item1.OnRenderTest(-m_distance + m_distance * result, 0.0f);
							m_transition.Item1.OnRenderTest(m_distance * result, 0.0f);
						}
						else if (m_transition.Item2 == ScreenStackType.SST_POPUP)
						{
							if (m_stack.Peek().Item2 == ScreenStackType.SST_SCREEN)
							{
								// Popup leaving a screen: the screen is drawn in place while the
								// popup slides right from 0 to 2000 plus the mask width, with the
								// mask trailing at the popup's x minus its width.
								m_stack.Peek().Item1.OnRenderTest(0.0f, 0.0f);
								m_mask.OnRenderTest(-m_mask.Width + (m_distance + m_mask.Width) * result, 0.0f);
								m_transition.Item1.OnRenderTest((m_distance + m_mask.Width) * result, 0.0f);
							}
							else if (m_stack.Peek().Item2 == ScreenStackType.SST_POPUP)
							{
								// Popup leaving another popup reads m_lastScreen, which is still
								// set here because HidePopup clears it only when a screen is on
								// top.
								m_lastScreen.OnRenderTest(0.0f, 0.0f);
								m_stack.Peek().Item1.OnRenderTest(-m_distance + m_distance * result, 0.0f);
								m_transition.Item1.OnRenderTest(m_distance * result, 0.0f);
							}
						}
					}
					break;
				case ScreenStackState.SSS_SHOWING_ALPHA:
					{
						// Fades use progress linearly instead of the quadratic curve; the incoming
						// entry's alpha goes from 0 to 1 while it is drawn over the unchanged top.
						float result = m_progress;
						m_transition.Item1.SetAlpha(result);
						if (m_transition.Item2 == ScreenStackType.SST_SCREEN)
						{
							m_stack.Peek().Item1.OnRenderTest(0.0f, 0.0f);
							m_transition.Item1.OnRenderTest(0.0f, 0.0f);
						}
						else if (m_transition.Item2 == ScreenStackType.SST_POPUP)
						{
							if (m_stack.Peek().Item2 == ScreenStackType.SST_SCREEN)
							{
								m_stack.Peek().Item1.OnRenderTest(0.0f, 0.0f);
								m_transition.Item1.OnRenderTest(0.0f, 0.0f);
							}
							else if (m_stack.Peek().Item2 == ScreenStackType.SST_POPUP)
							{
								m_lastScreen.OnRenderTest(0.0f, 0.0f);
								m_stack.Peek().Item1.OnRenderTest(0.0f, 0.0f);
								m_transition.Item1.OnRenderTest(0.0f, 0.0f);
							}
						}
					}
					break;
				case ScreenStackState.SSS_HIDING_ALPHA:
					{
						float result = m_progress;
						// Fading out sets alpha to 1 - progress on the leaving entry, drawn over
						// the already revealed top.
						m_transition.Item1.SetAlpha(1.0f - result);
						if (m_transition.Item2 == ScreenStackType.SST_SCREEN)
						{
							m_stack.Peek().Item1.OnRenderTest(0.0f, 0.0f);
							m_transition.Item1.OnRenderTest(0.0f, 0.0f);
						}
						else if (m_transition.Item2 == ScreenStackType.SST_POPUP)
						{
							if (m_stack.Peek().Item2 == ScreenStackType.SST_SCREEN)
							{
								m_stack.Peek().Item1.OnRenderTest(0.0f, 0.0f);
								m_transition.Item1.OnRenderTest(0.0f, 0.0f);
							}
							else if (m_stack.Peek().Item2 == ScreenStackType.SST_POPUP)
							{
								m_lastScreen.OnRenderTest(0.0f, 0.0f);
								m_stack.Peek().Item1.OnRenderTest(0.0f, 0.0f);
								m_transition.Item1.OnRenderTest(0.0f, 0.0f);
							}
						}
					}
					break;
				case ScreenStackState.SSS_SHOWING_LEFT_TAB:
					{
						// Left tab moves content right, the reverse of a motion push: the old top
						// goes from 0 to 2000 and the new one from -2000 to 0. Only screens are
						// handled.
						float result = Tools.InterpolateQuadratic(0.0f, 1.0f, m_progress);
						if (m_transition.Item2 == ScreenStackType.SST_SCREEN)
						{
							ScreenStack.S_LEFT_BORDER = m_distance * result;
							ScreenStack.S_RIGHT_BORDER = ScreenStack.S_LEFT_BORDER + SPACE;
							m_stack.Peek().Item1.OnRenderTest(m_distance * result, 0.0f);
							m_transition.Item1.OnRenderTest(-m_distance + m_distance * result, 0.0f);
						}
						else
						{
							throw new NotSupportedException();
						}
					}
					break;
				case ScreenStackState.SSS_SHOWING_RIGHT_TAB:
					{
						// Right tab draws the same way as a screen motion push.
						float result = Tools.InterpolateQuadratic(0.0f, 1.0f, m_progress);
						if (m_transition.Item2 == ScreenStackType.SST_SCREEN)
						{
							ScreenStack.S_LEFT_BORDER = -m_distance * result + ScreenStack.WIDTH_OF_SCREEN;
							ScreenStack.S_RIGHT_BORDER = ScreenStack.S_LEFT_BORDER + SPACE;
							m_stack.Peek().Item1.OnRenderTest(-m_distance * result, 0.0f);
							m_transition.Item1.OnRenderTest(m_distance - m_distance * result, 0.0f);
						}
						else
						{
							throw new NotSupportedException();
						}
					}
					break;
				// There is no render path for tab hides, so reaching these states throws.
				case ScreenStackState.SSS_HIDING_LEFT_TAB:
				case ScreenStackState.SSS_HIDING_RIGHT_TAB:
					{
						throw new NotSupportedException();
					}
			}

			// With an active pad, the pointer and virtual keyboard are drawn on top and the method
			// returns; the keyboard is drawn only on this path.
			if (Globals.s_inputManager.IsPadAndActive)
			{
				m_pointersManagerReference.OnRenderTest(0.0f, 0.0f);
                Globals.s_virtualKeyboardHandler.OnRender();
				return;
			}

			// Without a pad, in the game state the pointer is drawn only when something is stacked
			// above the base entry; in every other state it is drawn.
			BJ_States currentState = Globals.s_gameManager.GetCurrentstate();
			if (currentState == BJ_States.EBJ_GAME)
			{
				if (m_stack.Count > 1)
				{
					m_pointersManagerReference.OnRenderTest(0.0f, 0.0f);
				}
			}
			else
			{
				m_pointersManagerReference.OnRenderTest(0.0f, 0.0f);
			}
		}

        /// <summary>
        /// Input is dropped while the virtual keyboard is active. Otherwise the pointers manager
        /// sees the touch, and the top entry sees it only when no transition is running and it is
        /// not a tooltip. The result is the top entry's answer, or false.
        /// </summary>
        public bool OnTouch(TouchEvent touchEvent)
        {
            if (!Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive)
            {
                m_pointersManagerReference.OnTouch(touchEvent);

                if(m_screenStackState == ScreenStackState.SSS_WAITING)
                {
                    if (m_stack.Count > 0 && m_stack.Peek().Item2 != ScreenStackType.SST_TOOLTIP)
                    {
                        return m_stack.Peek().Item1.OnTouch(touchEvent);
                    }
                }
            }

            return false;
        }

		/// <summary>
		/// Routes pointer moves the same way OnTouch routes touches.
		/// </summary>
		public bool OnMove(TouchEvent touchEvent)
		{
            if (!Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive)
            {
                m_pointersManagerReference.OnMove(touchEvent);

                if (m_screenStackState == ScreenStackState.SSS_WAITING)
                {
                    if (m_stack.Count > 0 && m_stack.Peek().Item2 != ScreenStackType.SST_TOOLTIP)
                    {
                        return m_stack.Peek().Item1.OnMove(touchEvent);
                    }
                }
            }

            return false;
		}

        /// <summary>
        /// Like OnTouch, except that a release while a tooltip is on top dismisses it through the
        /// helper of the tooltip's own change type. HideTooltip defaults to instant, so this takes
        /// the instant removal path.
        /// </summary>
        public bool OnRelease(TouchEvent touchEvent)
        {
            if (!Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive)
            {
                m_pointersManagerReference.OnRelease(touchEvent);

                if (m_screenStackState == ScreenStackState.SSS_WAITING)
                {
                    if (m_stack.Count > 0)
                    {
                        if (m_stack.Peek().Item2 != ScreenStackType.SST_TOOLTIP)
                        {
                            return m_stack.Peek().Item1.OnRelease(touchEvent);
                        }
                        else
                        {
                            HideTooltip(m_stack.Peek().Item3);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The first functional key pressed is remembered, and presses of other functional keys are
        /// ignored until it is released. Example: press key A, then key B while A is held: B's
        /// press, hold and release are all dropped, and releasing A clears the lock. Non-functional
        /// keys pass through unchecked.
        /// </summary>
        public void OnKeyPressed(Keys key)
        {
            if (IsFunctionalKey(key))
            {
                if(m_lastFunctionKeyClicked == Keys.None)
                {
                    m_lastFunctionKeyClicked = key;
                }
                else if(m_lastFunctionKeyClicked != key)
                {
                    return;
                }
            }

            // While the virtual keyboard is active it gets the key instead of the pointers manager
            // and the screens.
            if (Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive)
            {
                Globals.s_virtualKeyboardHandler.OnKeyPressed(key);
            }
            else
            {
                m_pointersManagerReference.OnKeyPressed(key);

                if (m_screenStackState == ScreenStackState.SSS_WAITING)
                {
                    if (m_stack.Count > 0 && m_stack.Peek().Item2 != ScreenStackType.SST_TOOLTIP)
                    {
                        m_stack.Peek().Item1.OnKeyPressed(key);
                    }
                }
            }
        }

        /// <summary>
        /// A hold of a functional key is passed on when it is the remembered key or when no key is
        /// remembered.
        /// </summary>
        public void OnKeyHold(Keys key)
        {
            if (IsFunctionalKey(key))
            {
                if (m_lastFunctionKeyClicked != Keys.None && m_lastFunctionKeyClicked != key)
                {
                    return;
                }
            }

            if (Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive)
            {
                Globals.s_virtualKeyboardHandler.OnKeyHold(key);
            }
            else
            {
                m_pointersManagerReference.OnKeyHold(key);

                if (m_screenStackState == ScreenStackState.SSS_WAITING)
                {
                    if (m_stack.Count > 0 && m_stack.Peek().Item2 != ScreenStackType.SST_TOOLTIP)
                    {
                        m_stack.Peek().Item1.OnKeyHold(key);
                    }
                }
            }
        }

        /// <summary>
        /// Releasing the remembered functional key clears the lock, and releasing any other
        /// functional key, including one whose press was ignored, is dropped. A release also
        /// dismisses a tooltip on top, as OnRelease does.
        /// </summary>
        public void OnKeyReleased(Keys key)
        {
            if (IsFunctionalKey(key))
            {
                if (m_lastFunctionKeyClicked == key)
                {
                    m_lastFunctionKeyClicked = Keys.None;
                }
                else
                {
                    return;
                }
            }

            if (Globals.s_virtualKeyboardHandler.IsVirtualKeyboardActive)
            {
                Globals.s_virtualKeyboardHandler.OnKeyReleased(key);
            }
            else
            {
                m_pointersManagerReference.OnKeyReleased(key);

                if (m_screenStackState == ScreenStackState.SSS_WAITING)
                {
                    if (m_stack.Count > 0)
                    {
                        if (m_stack.Peek().Item2 != ScreenStackType.SST_TOOLTIP)
                        {
                            m_stack.Peek().Item1.OnKeyReleased(key);
                        }
                        else
                        {
                            HideTooltip(m_stack.Peek().Item3);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// While text editing, everything except letters, digits, Back, Left, Right, Enter and the
        /// shift keys counts as functional. Otherwise, any key the navigation map does not report
        /// as a navigation key counts as functional.
        /// </summary>
        private bool IsFunctionalKey(Keys key)
        {
            if (m_isTextEditing)
            {
                return !((key >= Keys.D0 && key <= Keys.Z) || key == Keys.Back || key == Keys.Left || key == Keys.Right || key == Keys.Enter || key == Keys.LeftShift || key == Keys.RightShift);
            }

            return !InputManager.KEYBOARD_NAVIGATION.IsNavigationKey(key);
        }

        public void ShowBG()
        {
            m_isBGVisible = true;
        }

        public void HideBG()
        {
            m_isBGVisible = false;
        }

        /// <summary>
        /// Undoes the top entry with the helper for the change type stored on it, so the entry
        /// leaves the way it arrived. IsPopupOnTop also checks m_transition, so during a show
        /// animation a popup in transition is treated as the top.
        /// </summary>
        public void Back(bool instant = false)
        {
            if (IsPopupOnTop())
            {
                m_helpers[m_stack.Peek().Item3].HidePopup(instant);
            }
            else if (IsTooltipOnTop())
            {
                m_helpers[m_stack.Peek().Item3].HideTooltip(instant);
            }
            else
            {
                m_helpers[m_stack.Peek().Item3].BackFromScreen(instant);
            }
        }

        /// <summary>
        /// Tooltips default to instant, and the matching HideTooltip default avoids its throwing
        /// animated path.
        /// </summary>
        public void ShowTooltip(ScreenEnum popupId, ScreenStackChangeType changeType, bool instant = true)
        {
            m_helpers[changeType].ShowTooltip(popupId, instant);
        }

        public void HideTooltip(ScreenStackChangeType changeType, bool instant = true)
        {
            m_helpers[changeType].HideTooltip(instant);
        }

        public void ShowPopup(ScreenEnum popupId, ScreenStackChangeType changeType, bool instant = false)
        {
            m_helpers[changeType].ShowPopup(popupId, instant);
        }

        public void HidePopup(ScreenStackChangeType changeType, bool instant = false)
        {
            m_helpers[changeType].HidePopup(instant);
        }

        public void GotoScreen(ScreenEnum screenId, ScreenStackChangeType changeType, bool instant = false)
        {
            m_helpers[changeType].GotoScreen(screenId, instant);
        }

        public void BackFromScreen(ScreenStackChangeType changeType, bool instant = false)
        {
            m_helpers[changeType].BackFromScreen(instant);
        }

        /// <summary>
        /// Positions the popup or tooltip relative to a point; while a transition runs, the entry
        /// in m_transition is moved instead, so a popup can be placed during its own show
        /// animation.
        /// </summary>
        public void SetPopupPosition(EInkAttachmentDirection attachment, Vector2 attachmentPoint)
        {
            if (IsPopupOnTop() || IsTooltipOnTop())
            {
                if (m_screenStackState == ScreenStackState.SSS_WAITING)
                {
                    m_stack.Peek().Item1.AttachToButton(attachment, attachmentPoint);
                }
                else
                {
                    m_transition.Item1.AttachToButton(attachment, attachmentPoint);
                }
            }
        }

        /// <summary>
        /// Wraps the id in a one-element array.
        /// </summary>
        public void StartScreen(ScreenEnum screenId, bool preserveTopScreen = false)
        {
            StartScreen(new ScreenEnum[] { screenId }, preserveTopScreen);
        }

        /// <summary>
        /// Replaces the whole stack. Each removed entry gets OnEarlyLeave and OnLeave. The new
        /// screens are pushed in array order, so the last id ends on top, and each gets OnEnter and
        /// OnLateEnter at once plus the motion change type. With preserveTopScreen the old top is
        /// taken off first, gets no lifecycle calls, and is put back above the new screens; this
        /// needs a non-empty stack, since Peek on an empty Stack throws.
        /// </summary>
        public void StartScreen(ScreenEnum[] screenIds, bool preserveTopScreen = false)
        {
            Tuple<SVGParser, ScreenStackType, ScreenStackChangeType> preservedScreen = null;
            if (preserveTopScreen)
            {
                preservedScreen = m_stack.Peek();
                m_stack.Pop();
            }

            while (m_stack.Count > 0)
            {
                m_stack.Peek().Item1.OnEarlyLeave();
                m_stack.Peek().Item1.OnLeave();
                m_stack.Pop();
            }

            m_lastScreen = null;
            m_transition = null;
            // Pending requests refer to the old stack, so they are discarded.
            while (m_stackQueue.Count > 0)
            {
                m_stackQueue.Dequeue();
            }

            for (int i = 0; i < screenIds.Length; ++i)
            {
                m_stack.Push(new Tuple<SVGParser, ScreenStackType, ScreenStackChangeType>(Globals.s_compLoader.GetScreen(screenIds[i]), ScreenStackType.SST_SCREEN, ScreenStackChangeType.SSCT_MOTION));
                m_stack.Peek().Item1.OnEnter();

                m_stack.Peek().Item1.OnLateEnter();
            }

            if (preserveTopScreen)
            {
                m_stack.Push(preservedScreen);
            }

            m_screenStackState = ScreenStackState.SSS_WAITING;
        }

        /// <summary>
        /// Empties the stack with leave callbacks; unlike StartScreen it leaves m_lastScreen,
        /// m_transition, the queue and the state untouched.
        /// </summary>
        public void ClearAll()
        {
            while (m_stack.Count > 0)
            {
                m_stack.Peek().Item1.OnEarlyLeave();
                m_stack.Peek().Item1.OnLeave();
                m_stack.Pop();
            }
        }

        /// <summary>
        /// Replays the oldest queued request: its recorded state gives the change type and whether
        /// it shows or hides, and its entry type picks screen or popup handling. The call goes
        /// through the public helper methods, so a request that is no longer valid, such as a back
        /// with one entry left, is skipped by their checks.
        /// </summary>
        private void PrivateHandleStackQueue()
        {
            if (m_stackQueue.Count > 0)
            {
                Tuple<ScreenStackState, ScreenStackType, ScreenEnum, bool> temp = m_stackQueue.Dequeue();
                ScreenStackChangeType type = ScreenStackChangeType.SSCT_MOTION;

                if (temp.Item1 == ScreenStackState.SSS_SHOWING_MOTION || temp.Item1 == ScreenStackState.SSS_HIDING_MOTION)
                {
                    type = ScreenStackChangeType.SSCT_MOTION;
                }
                else if (temp.Item1 == ScreenStackState.SSS_SHOWING_ALPHA || temp.Item1 == ScreenStackState.SSS_HIDING_ALPHA)
                {
                    type = ScreenStackChangeType.SSCT_ALPHA;
                }
                else if (temp.Item1 == ScreenStackState.SSS_SHOWING_LEFT_TAB || temp.Item1 == ScreenStackState.SSS_HIDING_LEFT_TAB)
                {
                    type = ScreenStackChangeType.SSCT_MOTION_LEFT_TAB;
                }
                else if (temp.Item1 == ScreenStackState.SSS_SHOWING_RIGHT_TAB || temp.Item1 == ScreenStackState.SSS_HIDING_RIGHT_TAB)
                {
                    type = ScreenStackChangeType.SSCT_MOTION_RIGHT_TAB;
                }

                switch (temp.Item1)
                {
                    case ScreenStackState.SSS_SHOWING_MOTION:
                    case ScreenStackState.SSS_SHOWING_ALPHA:
                    case ScreenStackState.SSS_SHOWING_LEFT_TAB:
                    case ScreenStackState.SSS_SHOWING_RIGHT_TAB:
                        if (temp.Item2 == ScreenStackType.SST_SCREEN)
                        {
                            m_helpers[type].GotoScreen(temp.Item3, temp.Item4);
                        }
                        else if (temp.Item2 == ScreenStackType.SST_POPUP)
                        {
                            m_helpers[type].ShowPopup(temp.Item3, temp.Item4);
                        }
                        break;
                    case ScreenStackState.SSS_HIDING_MOTION:
                    case ScreenStackState.SSS_HIDING_ALPHA:
                    case ScreenStackState.SSS_HIDING_LEFT_TAB:
                    case ScreenStackState.SSS_HIDING_RIGHT_TAB:
                        if (temp.Item2 == ScreenStackType.SST_SCREEN)
                        {
                            m_helpers[type].BackFromScreen(temp.Item4);
                        }
                        else if (temp.Item2 == ScreenStackType.SST_POPUP)
                        {
                            m_helpers[type].HidePopup(temp.Item4);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// The defaults suit hide requests, which need no screen id.
        /// </summary>
        private void PrivateQueueScreen(ScreenStackState state, ScreenStackType type, bool instant = false, ScreenEnum screenId = ScreenEnum.SE_UNKNOWN)
        {
            m_stackQueue.Enqueue(new Tuple<ScreenStackState, ScreenStackType, ScreenEnum, bool>(state, type, screenId, instant));
        }

        /// <summary>
        /// Searches only the stack, so an entry still animating in through m_transition is not
        /// found.
        /// </summary>
        public bool IsOnStack(ScreenEnum screenToFind)
        {
            foreach (Tuple<SVGParser, ScreenStackType, ScreenStackChangeType> screen in m_stack)
            {
                if (screen.Item1.ScreenId == screenToFind)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Also true when the entry in m_transition is a screen; like the other top checks it
        /// peeks, so it throws on an empty stack.
        /// </summary>
        private bool IsScreenOnTop()
        {
            return m_stack.Peek().Item2 == ScreenStackType.SST_SCREEN || (m_transition != null && m_transition.Item2 == ScreenStackType.SST_SCREEN);
        }

        private bool IsPopupOnTop()
        {
            return m_stack.Peek().Item2 == ScreenStackType.SST_POPUP || (m_transition != null && m_transition.Item2 == ScreenStackType.SST_POPUP);
        }

        /// <summary>
        /// Unlike the other two checks, this one ignores m_transition.
        /// </summary>
        private bool IsTooltipOnTop()
        {
            return m_stack.Peek().Item2 == ScreenStackType.SST_TOOLTIP;
        }

        /// <summary>
        /// True when no transition is running, so navigation calls take effect at once instead of
        /// being queued.
        /// </summary>
        public bool IsReady()
        {
            return m_screenStackState == ScreenStackState.SSS_WAITING;
        }

        /// <summary>
        /// Counts stack entries only: an entry animating in is not counted until its transition
        /// completes, and one animating out is already excluded.
        /// </summary>
        public int Size
        {
            get
            {
                return m_stack.Count;
            }
            private set
            {

            }
        }
    }
}
