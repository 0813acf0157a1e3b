/*
 * Keeps a grid of navigable screen elements and moves a keyboard selection between them. Elements
 * are registered with positions, then ProcessRegisteredButtons sorts them, places each in one cell
 * of a 15 by 16 array and records the single default cell. OnEnter picks a starting selection from
 * that default or from a position a previous screen saved in shared static state, and OnLeave
 * saves the current cell and unselects every registered element that reports being selected. In
 * between, OnKeyReleased turns navigation keys into moves that try an element's forced transitions
 * before scanning the grid with wrap-around, and ChangeCurrentNode swaps the selection and scrolls
 * a scrollable parent. Keypad button events suspend the selection until matching value updates
 * arrive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine.Racer.Components;
using GameEngine.Engine;
using GameEngine.Engine.input;
using Microsoft.Xna.Framework.Input;
using GameEngine.Racer.Events;
using GameEngine.Racer.Constants;
using Microsoft.Xna.Framework;
using static GameEngine.Racer.Components.ComponentsLoader;
using Microsoft.Xna.Framework.Audio;
using ChaiFoxes.FMODAudio;

namespace GameEngine.Racer.Navigation
{
	/// <summary>
	/// ProcessRegisteredButtons must run after every RegisterButton call and before OnEnter,
	/// because OnEnter and every move read m_navigationArray and m_defaultPosition, which only that
	/// method fills.
	/// </summary>
	class NavigationManager : IKeyHandler, IButtonHandler, IValueUpdateHandler
    {
		//magic numbers
		public class NavigationTransitionInfo {
			/// <summary>
			/// Each array lists grid cells as X column and Y row; the matching Go method tries them
			/// in listed order and moves to the first one holding a selectable element.
			/// </summary>
			public Vector2[] OnUpTransition;
			public Vector2[] OnDownTransition;
			public Vector2[] OnLeftTransition;
			public Vector2[] OnRightTransition;
		}
		
		/// <summary>
		/// Grid size in cells; the array is indexed [x, y], so x runs 0..14 and y runs 0..15.
		/// </summary>
		public const int ARRAY_WIDTH = 15;
		public const int ARRAY_MAIN_HEIGHT = 16;
		public const int ARRAY_HEIGHT = ARRAY_MAIN_HEIGHT;
		
		/// <summary>
		/// Position-to-cell divisors: x = 300 lands in column floor(300 / 128) = 2, and y = 250 in
		/// row floor(250 / 108) = 2.
		/// </summary>
		private const double ARRAY_CELL_WIDTH = 128.0;
		private const double ARRAY_CELL_HEIGHT = 96.0 + 12.0;

		//structs
		private struct NavigableInfo
		{
			/// <summary>
			/// m_xPos and m_yPos already include the offsets; the offsets are kept separately only
			/// for converting forced positions and transitions.
			/// </summary>
			public InkNavigable m_button;
			public int m_xPos;
			public int m_xOffset;
			public int m_yPos;
			public int m_yOffset;
		}
		/// <summary>
		/// Grid cell plus a set flag. The struct is mutated through fields, so calls such as
		/// m_currentPostion.Set change the stored value in place; CurrentNavigable and
		/// PreviousNavigable check m_isSet before indexing.
		/// </summary>
		private struct NavigationPostion
		{
			public bool m_isSet;
			public int m_xPost;
			public int m_yPost;
			public void Set(int x, int y)
			{
				m_xPost = x;
				m_yPost = y;
				m_isSet = true;
			}
			/// <summary>
			/// Copies only a set position; when other is unset this does nothing and the target
			/// keeps its previous coordinates and flag.
			/// </summary>
			public void Set(NavigationPostion other)
			{
				if(other.m_isSet)
				{
					m_xPost = other.m_xPost;
					m_yPost = other.m_yPost;
					m_isSet = true;
				}
			}
			public void Reset()
			{
				m_xPost = -1;
				m_yPost = -1;
				m_isSet = false;
			}
		}

		//data members
		private List<NavigableInfo> m_buttonsList;
		/// <summary>
		/// Each cell holds at most one element; ProcessRegisteredButtons throws if two land in the
		/// same cell.
		/// </summary>
		private InkNavigable[,] m_navigationArray;
		/// <summary>
		/// Shared by all instances: OnLeave of one screen writes it and OnEnter of the next reads
		/// it when UseOldPosition is on.
		/// </summary>
		private static NavigationPostion s_previousScreenPosition;
		private NavigationPostion m_defaultPosition;
		private NavigationPostion m_currentPostion;
		/// <summary>
		/// Cell that was current before the last directional move; PreviousNavigable reads it so
		/// ChangeCurrentNode can unselect the old element.
		/// </summary>
		private NavigationPostion m_lastPosition;
		/// <summary>
		/// Whether the current element was selected at the most recent keypad event; read when the
		/// edit lock drops back to zero.
		/// </summary>
		private bool m_wasSelected;
		private bool m_isSelected;
		/// <summary>
		/// Count of keypad events not yet matched by a value update; the update handler is
		/// registered when it goes from 0 to 1 and removed when it returns to 0.
		/// </summary>
		private int m_editLock;
		/// <summary>
		/// True between an IsAKey press and its release; navigation keys released meanwhile are
		/// ignored.
		/// </summary>
		private bool m_lockNavigation;
		private ScreenNavigationConfig m_navigationConfig;
		/// <summary>
		/// Event target of the keypad event that opened the edit lock; the update handler is
		/// registered and unregistered under this id.
		/// </summary>
		private TargetConstantsId m_targetId = TargetConstantsId.TCI_UNKNOWN;

		//methods
		public NavigationManager(ScreenNavigationConfig navigationConfig)
		{
			m_buttonsList = new List<NavigableInfo>();
			m_navigationArray = new InkNavigable[ARRAY_WIDTH, ARRAY_MAIN_HEIGHT];
			m_navigationConfig = navigationConfig;
		}
		/// <summary>
		/// Elements whose Navigable is false are dropped here and never reach the grid. Stored
		/// positions are position plus offset, so xPos 200 with xOffset 64 is stored as 264.
		/// </summary>
		public void RegisterButton(InkNavigable button, int xOffset, int xPos, int yOffset, int yPos)
		{
			if (button.Navigable) {
				m_buttonsList.Add(new NavigableInfo()
				{
					m_button = button,
					m_xPos = xPos + xOffset,
					m_xOffset = xOffset,
					m_yPos = yPos + yOffset,
					m_yOffset = yOffset
				});
			}
		}

		/// <summary>
		/// Gates only moves from an existing selection; the start-from-edge search in OnKeyReleased
		/// ignores the configured navigation type.
		/// </summary>
		bool IsVerticalNavigationAvailable() {
			return (m_navigationConfig.Type == NavigationType.Both || m_navigationConfig.Type == NavigationType.Vertical);
        }

		bool IsHorizontalNavigationAvailable() {
			return (m_navigationConfig.Type == NavigationType.Both || m_navigationConfig.Type == NavigationType.Horizontal);
		}

		/// <summary>
		/// Forced elements come first in the sorted order, so they claim their cells before any
		/// computed element; a computed element landing on an occupied cell then throws.
		/// </summary>
		public void ProcessRegisteredButtons()
		{
			//sorting by position makes sure we mirror
			//the same order in our array as on screen
			m_buttonsList.Sort((left, right) =>
			{
				// Comparison order is forced before non-forced, then by y, then by x, giving
				// row-major screen order within each group.
				if(left.m_button.IsNavigationPositionForced() != right.m_button.IsNavigationPositionForced())
				{
					return left.m_button.IsNavigationPositionForced() ? -1 : +1;
				}
				else if(left.m_yPos != right.m_yPos)
				{
					return (left.m_yPos > right.m_yPos) ? +1 : -1;
				}
				else if(left.m_xPos != right.m_xPos)
				{
					return (left.m_xPos > right.m_xPos) ? +1 : -1;
				}
				else
				{
					return 0;
				}
			});

			foreach (NavigableInfo navigableInfo in m_buttonsList)
			{	
				int x = -1;
				int y = -1;
				int xOffset = 0;
				int yOffset = 0;
				// Forced elements use their configured cell shifted by whole cells of offset: an
				// xOffset of 300 adds floor(300 / 128) = 2 columns, and a negative offset floors
				// downward, so -10 gives -1.
				if (navigableInfo.m_button.IsNavigationPositionForced())
				{
					xOffset = (int)Math.Floor(navigableInfo.m_xOffset / ARRAY_CELL_WIDTH);
					yOffset = (int)Math.Floor(navigableInfo.m_yOffset / ARRAY_CELL_HEIGHT);
					// Clamping keeps out-of-range cells inside the grid, so distant elements
					// collect on the edge cells, where a second one throws.
					x = Tools.Clamp(navigableInfo.m_button.ForcedNavigationXPos + xOffset, 0, ARRAY_WIDTH - 1);
					y = Tools.Clamp(navigableInfo.m_button.ForcedNavigationYPos + yOffset, 0, ARRAY_HEIGHT - 1);
				}
				else
				{
					// Computed cell from the position, clamped to the grid; a position of (-50,
					// 2000) gives floor values -1 and 18 and becomes cell (0, 15).
					x = Tools.Clamp((int)Math.Floor(navigableInfo.m_xPos / ARRAY_CELL_WIDTH), 0, ARRAY_WIDTH - 1);
					y = Tools.Clamp((int)Math.Floor(navigableInfo.m_yPos / ARRAY_CELL_HEIGHT), 0, ARRAY_HEIGHT - 1);
				}
				//remap our offset transitions
				if(navigableInfo.m_button.ForcedNavigationTransitionInfo != null && 
				navigableInfo.m_button.IsNavigationPositionForced() ) {
					// Transition targets are shifted by the same cell offset as the element
					// itself; the element's arrays are changed in place, so the shift stays on
					// them.
					if(navigableInfo.m_button.ForcedNavigationTransitionInfo.OnLeftTransition != null) {
						for(int i = 0; i < navigableInfo.m_button.ForcedNavigationTransitionInfo.OnLeftTransition.Length; i++) {
							navigableInfo.m_button.ForcedNavigationTransitionInfo.OnLeftTransition[i].X += xOffset;
							navigableInfo.m_button.ForcedNavigationTransitionInfo.OnLeftTransition[i].Y += yOffset;
						}
					}
					if(navigableInfo.m_button.ForcedNavigationTransitionInfo.OnRightTransition != null) {
						for(int i = 0; i < navigableInfo.m_button.ForcedNavigationTransitionInfo.OnRightTransition.Length; i++) {
							navigableInfo.m_button.ForcedNavigationTransitionInfo.OnRightTransition[i].X += xOffset;
							navigableInfo.m_button.ForcedNavigationTransitionInfo.OnRightTransition[i].Y += yOffset;
						}
					}
					if(navigableInfo.m_button.ForcedNavigationTransitionInfo.OnUpTransition != null) {
						for(int i = 0; i < navigableInfo.m_button.ForcedNavigationTransitionInfo.OnUpTransition.Length; i++) {
							navigableInfo.m_button.ForcedNavigationTransitionInfo.OnUpTransition[i].X += xOffset;
							navigableInfo.m_button.ForcedNavigationTransitionInfo.OnUpTransition[i].Y += yOffset;
						}
					}
					if(navigableInfo.m_button.ForcedNavigationTransitionInfo.OnDownTransition != null) {
						for(int i = 0; i < navigableInfo.m_button.ForcedNavigationTransitionInfo.OnDownTransition.Length; i++) {
							navigableInfo.m_button.ForcedNavigationTransitionInfo.OnDownTransition[i].X += xOffset;
							navigableInfo.m_button.ForcedNavigationTransitionInfo.OnDownTransition[i].Y += yOffset;
						}
					}
				}
				// Two elements mapping to one cell is an error, not a merge.
				if (m_navigationArray[x, y] == null)
				{
					m_navigationArray[x, y] = navigableInfo.m_button;
					// Only one element may be the default; a second throws. The default is
					// recorded only once its element has taken the cell.
					if(navigableInfo.m_button.IsByDefaultSelected)
					{
						if(!m_defaultPosition.m_isSet)
						{
							m_defaultPosition.Set(x, y);
						}
						else
						{
							throw new Exception("More than one default on screen");
						}
					}
				}
				else
				{
					throw new Exception("Houston we have a problem");
				}
			}
		}

		/// <summary>
		/// Chooses the starting selection, then registers for button events and clears the edit
		/// lock. It reads m_defaultPosition and the grid, so it must follow
		/// ProcessRegisteredButtons.
		/// </summary>
		public void OnEnter()
		{
			// Branch order: default with UseOldPosition off, then UseOldPosition, then a plain
			// reset unless IgnorePreviousScreenPositionReset is set. In the first branch the
			// shared saved position is left untouched.
			if(m_defaultPosition.m_isSet && !m_navigationConfig.UseOldPosition)
			{
				m_currentPostion.Set(m_defaultPosition);
				CurrentNavigable.Select();
				m_isSelected = true;
			}
			else if(m_navigationConfig.UseOldPosition)
            {
				bool selectedNode = false;
				// If nothing was saved, Set does nothing and the current position keeps the value
				// it had before this call.
				m_currentPostion.Set(s_previousScreenPosition);
				if (CurrentNavigable != null) {
					// The saved cell is reused only when its element has one of these four traits
					// and Select returns true; any other element falls through to the fallback
					// below.
					if (CurrentNavigable.HasTrait(InkNavigable.InkNavigableTraits.ChangeCar) 
						|| CurrentNavigable.HasTrait(InkNavigable.InkNavigableTraits.UpdateCar)
						|| CurrentNavigable.HasTrait(InkNavigable.InkNavigableTraits.InstantPopup)
						|| CurrentNavigable.HasTrait(InkNavigable.InkNavigableTraits.SpecialButton)) {
						
						if(CurrentNavigable.Select()) {
							m_isSelected = true;
							selectedNode = true;
						}
					}
                }
				// Fallback is the default cell if there is one, otherwise no selection until the
				// first navigation key.
				if (!selectedNode) {
					if (m_defaultPosition.m_isSet) {
						m_currentPostion.Set(m_defaultPosition);
						CurrentNavigable.Select();
						m_isSelected = true;
					}
					else {
						m_currentPostion.Reset();
						m_isSelected = false;
					}
				}
				// Cleared so a saved cell serves a single screen entry.
				s_previousScreenPosition.Reset();
			}
			else if (!m_navigationConfig.IgnorePreviousScreenPositionReset )
			{
				// Reached only with no default and UseOldPosition off; with
				// IgnorePreviousScreenPositionReset set, the shared position and current state
				// stay as they are.
				s_previousScreenPosition.Reset();
				m_currentPostion.Reset();
				m_isSelected = false;
			}

			// Registered on every entry and removed in OnLeave, so OnEnter and OnLeave calls must
			// pair.
			Globals.s_eventManager.RegisterButtonHandler(HandleEvent, true);
			m_editLock = 0;
		}

		public void OnLateEnter()
        {
        }

		public void OnEarlyLeave()
        {
        }

        /// <summary>
        /// Saves the cell for the next screen, unselects, and removes the handlers that OnEnter and
        /// HandleEvent registered.
        /// </summary>
        public void OnLeave()
		{
			// Done before the reset below; if no cell is current, Set leaves the previously saved
			// position in place.
			s_previousScreenPosition.Set(m_currentPostion);

			if (CurrentNavigable != null) {
				CurrentNavigable.Unselect();
				m_currentPostion.Reset();
				m_isSelected = false;
			}
			//edge case fix - unselect buttons in special cases
			//done via navigation.
			foreach (NavigableInfo navigableInfo in m_buttonsList) {
				// Also catches registered elements that report being selected without being the
				// current cell.
				if (navigableInfo.m_button.IsSelected()) {
					navigableInfo.m_button.Unselect();
				}
			}

			Globals.s_eventManager.UnregisterButtonHandler(HandleEvent, true);
			// An open edit lock means the update handler is still registered; m_editLock itself is
			// zeroed only on the next OnEnter.
			if(m_editLock > 0)
			{
				Globals.s_eventManager.UnregisterUpdateHandler(m_targetId, HandleEvent, false);
			}
			m_lockNavigation = false;
		}

        /// <summary>
        /// Ignored while special input is locked; otherwise an IsAKey press blocks navigation until
        /// that key is released.
        /// </summary>
        public void OnKeyPressed(Keys key)
		{
			if(Globals.s_dataController.IsSpecialInputLocked()) {
				return;
			}
			if (InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
			{
				m_lockNavigation = true;
			}
		}

        public void OnKeyHold(Keys key)
		{

		}

        /// <summary>
        /// Ignored while special input is locked. Navigation acts on key release, not on press.
        /// </summary>
        public void OnKeyReleased(Keys key)
        {
			if(Globals.s_dataController.IsSpecialInputLocked()) {
				return;
			}
			if (m_navigationConfig.CheckIfAnyButtonIsSelected && CurrentNavigable == null) {
				// check if something else is selected, when we adding buttons dynamically
				// when our updated when added to an array.
			
				for (int y = 0; y < ARRAY_WIDTH; ++y) {
					for (int x = 0; x < ARRAY_HEIGHT; ++x) {
						// The variable named y walks the first index (columns) and x the second
						// (rows), matching the [x, y] layout. If several elements report selected,
						// each becomes current in turn and the last in column order stays current.
						if (m_navigationArray[y, x] != null && m_navigationArray[y, x].IsSelected())
						{
							m_currentPostion.Set(y, x);
							ChangeCurrentNode();
						}
					}
				}

			}
			// Cleared before the check below, so releasing the IsAKey key itself ends the block.
			if (InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
			{
				m_lockNavigation = false;
			}

			// Non-navigation keys and keys released during the block stop here.
			if (!InputManager.KEYBOARD_NAVIGATION.IsNavigationKey(key) || m_lockNavigation)
				return;

			if (CurrentNavigable != null) {
				// A current but unselected element is selected without moving, so that key press
				// only restores the selection.
				if (!CurrentNavigable.IsSelected() && CurrentNavigable.IsSelectable()) {
					{
						CurrentNavigable.Select();
						m_isSelected = true;
					}
				}
				else {
					bool navigationHorizontal = IsHorizontalNavigationAvailable();
					bool navigationVertical = IsVerticalNavigationAvailable();

					// Each move writes the new cell into m_currentPostion, and ChangeCurrentNode
					// then applies the selection change.
					if (InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key) && navigationHorizontal) {
						GoLeft();
						ChangeCurrentNode();
					}
					else if (InputManager.KEYBOARD_NAVIGATION.IsRightKey(key) && navigationHorizontal) {
						GoRight();
						ChangeCurrentNode();
					}
					else if (InputManager.KEYBOARD_NAVIGATION.IsUpKey(key) && navigationVertical) {
						GoUp();
						ChangeCurrentNode();
					}
					else if (InputManager.KEYBOARD_NAVIGATION.IsDownKey(key) && navigationVertical) {
						GoDown();
						ChangeCurrentNode();
					}
				}
			}
			else {
				// when everything is deselected, find a starting point
				if (InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key))
				{
					// With no current cell the search starts from the edge opposite the key: left
					// starts at the right edge, up at the bottom, and so on.
					StartFromRight();
					ChangeCurrentNode();
				}
				else if (InputManager.KEYBOARD_NAVIGATION.IsRightKey(key))
				{
					StartFromLeft();
					ChangeCurrentNode();
				}
				else if (InputManager.KEYBOARD_NAVIGATION.IsUpKey(key))
				{
					StartFromBottom();
					ChangeCurrentNode();
				}
				else if (InputManager.KEYBOARD_NAVIGATION.IsDownKey(key))
				{
					StartFromTop();
					ChangeCurrentNode();
				}
			}
        }

		/// <summary>
		/// Keypad actions raise the edit lock and unselect the current element; every other button
		/// event passes through. Always returns true.
		/// </summary>
		public bool HandleEvent(ButtonEvent btnEvent)
		{
			if (btnEvent.PressAction == EInkPressAction.EIPA_SHOW_KEYPAD ||
				btnEvent.PressAction == EInkPressAction.EIPA_SHOW_KEYPAD_AND_SVG)
			{
				m_editLock++;
				// Only the first open keypad registers the update handler, so nested keypads share
				// the first target id.
				if(m_editLock == 1)
				{
					m_targetId = btnEvent.EventTarget;
					Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent, true);
				}
				if(CurrentNavigable != null)
				{
					// Each keypad event overwrites m_wasSelected with the element's state at that
					// moment.
					m_wasSelected = CurrentNavigable.IsSelected();
					CurrentNavigable.Unselect();
					m_isSelected = false;
				}
			}
			return true;
		}

		/// <summary>
		/// Each value update closes one keypad; at zero the handler is removed, the target id is
		/// forgotten and the earlier selection is restored.
		/// </summary>
		public bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			m_editLock--;
			if(m_editLock == 0)
			{
				Globals.s_eventManager.UnregisterUpdateHandler(m_targetId, HandleEvent, false);
				m_targetId = TargetConstantsId.TCI_UNKNOWN;
				
				// Reselects only if the element was selected at the keypad event and a cell is
				// still current.
				if(m_wasSelected && CurrentNavigable != null)
				{
					CurrentNavigable.Select();
					m_isSelected = true;
				}
			}
			return true;
		}

		/// <summary>
		/// Finds the first selectable element scanning rows top to bottom; within a row it starts
		/// at column 7 and widens outward, left before right at each distance. Example: with rows 0
		/// and 1 empty and elements at (3, 2) and (11, 2), deltaX 4 tests column 3 first and picks
		/// it.
		/// </summary>
		private void StartFromTop()
		{
			// Column 7 is the middle of columns 0..14; deltaX runs 0..7, so both edges are
			// reached.
			int gridX = 7;
			for (int y = 0; y < ARRAY_HEIGHT; ++y) {
				for (int deltaX = 0; (gridX - deltaX) >= 0; deltaX++) {
					// deltaX 0 tests the centre column alone; continue skips the paired tests that
					// would check it twice.
					if (gridX + deltaX == gridX) {
						if (m_navigationArray[gridX, y] != null && m_navigationArray[gridX, y].IsSelectable()) {
							m_currentPostion.Set(gridX, y);
							break;
						}
						continue;
					}
					if ((gridX - deltaX) >= 0 && m_navigationArray[gridX - deltaX, y] != null && m_navigationArray[gridX - deltaX, y].IsSelectable()) {
						m_currentPostion.Set(gridX - deltaX, y);
						break;
					}
					
					if ((gridX + deltaX) < ARRAY_WIDTH && m_navigationArray[gridX + deltaX, y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
						m_currentPostion.Set(gridX + deltaX, y);
						break;
					}
				}
				// Stops the row scan once a cell is found; relies on the position being unset on
				// entry, otherwise the first row ends the search.
				if (m_currentPostion.m_isSet) {
					break;
				}
			}
			
		}
		/// <summary>
		/// Same centre-outward column search as StartFromTop, over rows from the bottom up.
		/// </summary>
		private void StartFromBottom() {
			int gridX = 7;
			// The scan starts at the bottom row, ARRAY_HEIGHT - 1, so every row is visited from the
			// bottom up.
			for (int y = ARRAY_HEIGHT - 1; y >= 0; --y) {
				for (int deltaX = 0; (gridX - deltaX) >= 0; deltaX++) {
					if (gridX + deltaX == gridX) {
						if (m_navigationArray[gridX, y] != null && m_navigationArray[gridX, y].IsSelectable()) {
							m_currentPostion.Set(gridX, y);
							break;
						}
						continue;
					}
					if ((gridX - deltaX) >= 0 && m_navigationArray[gridX - deltaX, y] != null && m_navigationArray[gridX - deltaX, y].IsSelectable()) {
						m_currentPostion.Set(gridX - deltaX, y);
						break;
					}

					if ((gridX + deltaX) < ARRAY_WIDTH && m_navigationArray[gridX + deltaX, y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
						m_currentPostion.Set(gridX + deltaX, y);
						break;
					}
				}
				if (m_currentPostion.m_isSet) {
					break;
				}
			}
			
		}
		/// <summary>
		/// Finds the first selectable element by columns from left to right; within a column it
		/// starts at row 8 and widens outward, upper row before lower at each distance.
		/// </summary>
		private void StartFromLeft() {
			
			
			int gridX = 0;
			// Row 8 is one of the two middle rows of 0..15; deltaY runs 0..8, and the bounds test
			// drops row 16, so every row is covered.
			int gridY = 8;
			for (int x = gridX; x < ARRAY_WIDTH; ++x) {
				for (int deltaY = 0; (gridY - deltaY) >= 0; deltaY++) {
					if (gridY + deltaY == gridY) {
						if (m_navigationArray[x, gridY] != null && m_navigationArray[x, gridY].IsSelectable()) {
							m_currentPostion.Set(x, gridY);
							break;
						}
						continue;
					}
					if ((gridY - deltaY) >= 0 && m_navigationArray[x, gridY - deltaY] != null && m_navigationArray[x, gridY - deltaY].IsSelectable()) {
						m_currentPostion.Set(x, gridY - deltaY);
						break;
					}
					
					if ((gridY + deltaY) < ARRAY_HEIGHT && m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
						m_currentPostion.Set(x, gridY + deltaY);
						break;
					}
				}
				if (m_currentPostion.m_isSet) {
					break;
				}
			}
			
		}
		/// <summary>
		/// Mirror of StartFromLeft, scanning columns from column 14 leftward.
		/// </summary>
		private void StartFromRight() {
			int gridX = ARRAY_WIDTH - 1;
			int gridY = 8;
			for (int x = gridX; x >= 0; --x) {
				for (int deltaY = 0; (gridY - deltaY) >= 0; deltaY++) {
					if (gridY + deltaY == gridY) {
						if (m_navigationArray[x, gridY] != null && m_navigationArray[x, gridY].IsSelectable()) {
							m_currentPostion.Set(x, gridY);
							break;
						}
						continue;
					}
					if ((gridY - deltaY) >= 0 && m_navigationArray[x, gridY - deltaY] != null && m_navigationArray[x, gridY - deltaY].IsSelectable()) {
						m_currentPostion.Set(x, gridY - deltaY);
						break;
					}

					if ((gridY + deltaY) < ARRAY_HEIGHT && m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
						m_currentPostion.Set(x, gridY + deltaY);
						break;
					}
				}
				if (m_currentPostion.m_isSet) {
					break;
				}
			}
		}
		/// <summary>
		/// Moves up from the current cell. Forced OnUp targets are tried first, in listed order.
		/// Otherwise column distance is the outer loop: for each deltaX it scans rows above, then
		/// wraps to rows below, so anything in the same column beats an element one column away.
		/// The start row is never scanned, and if nothing is found the position stays unset, making
		/// CurrentNavigable null.
		/// </summary>
		private void GoUp() {
			if(CurrentNavigable.ForcedNavigationTransitionInfo != null && 
				CurrentNavigable.ForcedNavigationTransitionInfo.OnUpTransition != null && 
				CurrentNavigable.ForcedNavigationTransitionInfo.OnUpTransition.Length != 0) {
				for(int i = 0 ; i < CurrentNavigable.ForcedNavigationTransitionInfo.OnUpTransition.Length; i++) {
					// Vector2 components are floats and the casts truncate them, so 2.9 indexes
					// column 2.
					Vector2 tmp = CurrentNavigable.ForcedNavigationTransitionInfo.OnUpTransition[i];
					if(m_navigationArray[(int)tmp.X, (int)tmp.Y] != null 
					&& m_navigationArray[(int)tmp.X, (int)tmp.Y].IsSelectable()) {
						m_lastPosition.Set(m_currentPostion);
						m_currentPostion.Reset();
						m_currentPostion.Set((int)tmp.X, (int)tmp.Y);
						return;
					}
				}
			}
			// The start cell is saved before the reset so PreviousNavigable can still reach the
			// old element.
			m_lastPosition.Set(m_currentPostion);
			m_currentPostion.Reset();
			//use these variables as constant
			int gridX = m_lastPosition.m_xPost;
			{
				// Largest column distance to either edge; from column 3 it is max(3, 11) = 11,
				// enough to reach column 14.
				int widthRegistered = Math.Max(gridX, ARRAY_WIDTH - gridX - 1);
				for (int deltaX = 0; deltaX <= widthRegistered; deltaX++) {
					// Rows from just above the start up to row 0; at deltaX 0 only the start
					// column is tested, otherwise the left column before the right.
					for (int y = m_lastPosition.m_yPost - 1; y >= 0; --y) {
						if (deltaX == 0) {
							if (m_navigationArray[gridX + deltaX, y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
								m_currentPostion.Set(gridX, y);
								break;
							}
							continue;
						}
						if ((gridX - deltaX) >= 0 && m_navigationArray[gridX - deltaX, y] != null && m_navigationArray[gridX - deltaX, y].IsSelectable()) {
							m_currentPostion.Set(gridX - deltaX, y);
							break;
						}

						if ((gridX + deltaX) < ARRAY_WIDTH && m_navigationArray[gridX + deltaX, y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
							m_currentPostion.Set(gridX + deltaX, y);
							break;
						}
					}
					if (!m_currentPostion.m_isSet) {
						// Wrapping upward restarts at the last row, ARRAY_HEIGHT - 1 (15), so the
						// wrap scan covers rows 15 down to just below the start row.
						for (int y = ARRAY_HEIGHT - 1; y > m_lastPosition.m_yPost; --y) {
							if (deltaX == 0) {
								if (m_navigationArray[gridX + deltaX,y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
									m_currentPostion.Set(gridX, y);
									break;
								}
								continue;
							}
							if ((gridX - deltaX) >= 0 && m_navigationArray[gridX - deltaX, y] != null && m_navigationArray[gridX - deltaX, y].IsSelectable()) {
								m_currentPostion.Set(gridX - deltaX, y);
								break;
							}

							if ((gridX + deltaX) < ARRAY_WIDTH && m_navigationArray[gridX + deltaX, y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
								m_currentPostion.Set(gridX + deltaX, y);
								break;
							}
						}
					}
					// Leaves the widening loop as soon as either pass has set a cell.
					if (m_currentPostion.m_isSet) {
						break;
					}
				}
			}
		}
		/// <summary>
		/// Mirror of GoUp: forced OnDown targets first, then for each column distance the rows
		/// below the start, then a wrap from row 0 to the row above the start.
		/// </summary>
		private void GoDown() {
			if(CurrentNavigable.ForcedNavigationTransitionInfo != null && 
				CurrentNavigable.ForcedNavigationTransitionInfo.OnDownTransition != null && 
				CurrentNavigable.ForcedNavigationTransitionInfo.OnDownTransition.Length != 0) {
				for(int i = 0 ; i < CurrentNavigable.ForcedNavigationTransitionInfo.OnDownTransition.Length; i++) {
					Vector2 tmp = CurrentNavigable.ForcedNavigationTransitionInfo.OnDownTransition[i];
					if(m_navigationArray[(int)tmp.X, (int)tmp.Y] != null 
					&& m_navigationArray[(int)tmp.X, (int)tmp.Y].IsSelectable()) {
						m_lastPosition.Set(m_currentPostion);
						m_currentPostion.Reset();
						m_currentPostion.Set((int)tmp.X, (int)tmp.Y);
						return;
					}
				}
			}
			m_lastPosition.Set(m_currentPostion);
			m_currentPostion.Reset();
			int gridX = m_lastPosition.m_xPost;
			{
				int widthRegistered = Math.Max(gridX, ARRAY_WIDTH - gridX - 1);
				for (int deltaX = 0; deltaX <= widthRegistered; deltaX++) {
					for (int y = m_lastPosition.m_yPost + 1; y < ARRAY_HEIGHT; ++y) {
						if(deltaX == 0) {
							if (m_navigationArray[gridX + deltaX, y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
								m_currentPostion.Set(gridX, y);
								break;
							}
							continue;
						}
						if ((gridX - deltaX) >= 0 && m_navigationArray[gridX - deltaX,y] != null && m_navigationArray[gridX - deltaX, y].IsSelectable()) {
							m_currentPostion.Set(gridX - deltaX, y);
							break;
						}

						if ((gridX + deltaX) < ARRAY_WIDTH && m_navigationArray[gridX + deltaX, y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
							m_currentPostion.Set(gridX + deltaX, y);
							break;
						}
					}
					if (!m_currentPostion.m_isSet) {
						// The wrapped pass stops before the start row, which neither pass tests.
						for (int y = 0; y < m_lastPosition.m_yPost; ++y) {
							if(deltaX == 0) {
								if (m_navigationArray[gridX + deltaX, y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
									m_currentPostion.Set(gridX, y);
									break;
								}
								continue;
							}
							if ((gridX - deltaX) >= 0 && m_navigationArray[gridX - deltaX, y] != null && m_navigationArray[gridX - deltaX, y].IsSelectable()) {
								m_currentPostion.Set(gridX - deltaX, y);
								break;
							}

							if ((gridX + deltaX) < ARRAY_WIDTH && m_navigationArray[gridX + deltaX, y] != null && m_navigationArray[gridX + deltaX, y].IsSelectable()) {
								m_currentPostion.Set(gridX + deltaX, y);
								break;
							}
						}
					}
					if (m_currentPostion.m_isSet) {
						break;
					}
				}
			}
		}
		/// <summary>
		/// Moves left with rows and columns swapped: forced OnLeft targets first, then for each row
		/// distance the columns left of the start, then a wrap from column 14 back to just right of
		/// the start; the upper row is tried before the lower at each distance.
		/// </summary>
		private void GoLeft() {

			if(CurrentNavigable.ForcedNavigationTransitionInfo != null && 
				CurrentNavigable.ForcedNavigationTransitionInfo.OnLeftTransition != null && 
				CurrentNavigable.ForcedNavigationTransitionInfo.OnLeftTransition.Length != 0) {
				for(int i = 0 ; i < CurrentNavigable.ForcedNavigationTransitionInfo.OnLeftTransition.Length; i++) {
					Vector2 tmp = CurrentNavigable.ForcedNavigationTransitionInfo.OnLeftTransition[i];
					if(m_navigationArray[(int)tmp.X, (int)tmp.Y] != null 
					&& m_navigationArray[(int)tmp.X, (int)tmp.Y].IsSelectable()) {
						m_lastPosition.Set(m_currentPostion);
						m_currentPostion.Reset();
						m_currentPostion.Set((int)tmp.X, (int)tmp.Y);
						return;
					}
				}
			}

			m_lastPosition.Set(m_currentPostion);
			m_currentPostion.Reset();
			int gridY = m_lastPosition.m_yPost;
			{
				// Largest row distance to either edge; from row 4 it is max(4, 11) = 11.
				int heightRegistered = Math.Max(gridY, ARRAY_HEIGHT - gridY - 1);
				for (int deltaY = 0; deltaY <= heightRegistered; deltaY++) {
					for (int x = m_lastPosition.m_xPost - 1; x >= 0; --x) {
						if (deltaY == 0) {
							if (m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
								m_currentPostion.Set(x, gridY);
								break;
							}
							continue;
						}
						if ((gridY - deltaY) >= 0 && m_navigationArray[x, gridY - deltaY] != null && m_navigationArray[x, gridY - deltaY].IsSelectable()) {
							m_currentPostion.Set(x, gridY - deltaY);
							break;
						}

						if ((gridY + deltaY) < ARRAY_HEIGHT && m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
							m_currentPostion.Set(x, gridY + deltaY);
							break;
						}
					}
					if (!m_currentPostion.m_isSet) {
						for (int x = ARRAY_WIDTH - 1; x > m_lastPosition.m_xPost; --x) {
							if (deltaY == 0) {
								if (m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
									m_currentPostion.Set(x, gridY);
									break;
								}
								continue;
							}
							if ((gridY - deltaY) >= 0 && m_navigationArray[x, gridY - deltaY] != null && m_navigationArray[x, gridY - deltaY].IsSelectable()) {
								m_currentPostion.Set(x, gridY - deltaY);
								break;
							}

							if ((gridY + deltaY) < ARRAY_HEIGHT && m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
								m_currentPostion.Set(x, gridY + deltaY);
								break;
							}
						}
					}
					if (m_currentPostion.m_isSet) {
						break;
					}
				}
			}
		}
		/// <summary>
		/// Mirror of GoLeft: forced OnRight targets first, then columns right of the start, then a
		/// wrap from column 0 to just left of the start.
		/// </summary>
		private void GoRight() {

			if(CurrentNavigable.ForcedNavigationTransitionInfo != null && 
				CurrentNavigable.ForcedNavigationTransitionInfo.OnRightTransition != null && 
				CurrentNavigable.ForcedNavigationTransitionInfo.OnRightTransition.Length != 0) {
				for(int i = 0 ; i < CurrentNavigable.ForcedNavigationTransitionInfo.OnRightTransition.Length; i++) {
					Vector2 tmp = CurrentNavigable.ForcedNavigationTransitionInfo.OnRightTransition[i];
					if(m_navigationArray[(int)tmp.X, (int)tmp.Y] != null 
					&& m_navigationArray[(int)tmp.X, (int)tmp.Y].IsSelectable()) {
						m_lastPosition.Set(m_currentPostion);
						m_currentPostion.Reset();
						m_currentPostion.Set((int)tmp.X, (int)tmp.Y);
						return;
					}
				}
			}


			m_lastPosition.Set(m_currentPostion);
			m_currentPostion.Reset();
			int gridY = m_lastPosition.m_yPost;
			{
				int heightRegistered = Math.Max(gridY, ARRAY_HEIGHT - gridY - 1);
				for (int deltaY = 0; deltaY <= heightRegistered; deltaY++) {
					for (int x = m_lastPosition.m_xPost + 1; x < ARRAY_WIDTH; ++x) {
						if (deltaY == 0) {
							if (m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
								m_currentPostion.Set(x, gridY);
								break;
							}
							continue;
						}
						if ((gridY - deltaY) >= 0 && m_navigationArray[x, gridY - deltaY] != null && m_navigationArray[x, gridY - deltaY].IsSelectable()) {
							m_currentPostion.Set(x, gridY - deltaY);
							break;
						}
						
						if ((gridY + deltaY) < ARRAY_HEIGHT && m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
							m_currentPostion.Set(x, gridY + deltaY);
							break;
						}
					}
					if (!m_currentPostion.m_isSet) {
						 for (int x = 0; x < m_lastPosition.m_xPost; ++x) {
							if (deltaY == 0) {
								if (m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
									m_currentPostion.Set(x, gridY);
									break;
								}
								continue;
							}
							if ((gridY - deltaY) >= 0 && m_navigationArray[x, gridY - deltaY] != null && m_navigationArray[x, gridY - deltaY].IsSelectable()) {
								m_currentPostion.Set(x, gridY - deltaY);
								break;
							}
							
							if ((gridY + deltaY) < ARRAY_HEIGHT && m_navigationArray[x, gridY + deltaY] != null && m_navigationArray[x, gridY + deltaY].IsSelectable()) {
								m_currentPostion.Set(x, gridY + deltaY);
								break;
							}
						}
					}
					if (m_currentPostion.m_isSet) {
						break;
					}
				}
			}
		}
		/// <summary>
		/// Applies a move: unselects the old element when both cells hold one, selects the new one,
		/// and on scrollable screens shifts the scroll to bring the new element into view.
		/// </summary>
		private void ChangeCurrentNode() {

			// With no new element the old one keeps its selection, so a move that found nothing
			// leaves the selection where it was.
			if (PreviousNavigable != null && CurrentNavigable != null) {
				PreviousNavigable.Unselect();
				m_isSelected = false;
			}
			if (CurrentNavigable != null) {
				// Scrolling is skipped when Select returns false.
				if (CurrentNavigable.Select() && m_navigationConfig.IsScrollable) {
					//handle scrolling
					InkLayer inkLayer = null;
					InkScrollable inkScrollable = null;
					float top = 0.0f;
					float bottom = 0.0f;
					float height = 0.0f;
					// For a slider button its parent's geometry is used, and the layer is one
					// level further up.
					if (CurrentNavigable.ObjectType == EInkType.EIK_SLIDER_BUTTON) {
						//special case
						inkLayer = (InkLayer)CurrentNavigable.Parent.Parent;
						height = CurrentNavigable.Parent.Height;
						top = (CurrentNavigable.Parent.Y);
						bottom = (CurrentNavigable.Parent.Y + height);
                    }
                    else {
						inkLayer = (InkLayer)CurrentNavigable.Parent;
						height = CurrentNavigable.Height;
						top = (CurrentNavigable.Y);
						bottom = (CurrentNavigable.Y + height);
					}
					// The casts assume an element, layer, scrollable nesting; any other nesting
					// throws InvalidCastException.
					inkScrollable = (InkScrollable)inkLayer.Parent;
					if (top < -inkScrollable.ScrollOffsetY + 180.0f) {
						//we have passed the top margin, so go up
						float distance = inkScrollable.ScrollOffsetY + bottom - height;
						// Because bottom - height equals top, the argument is ScrollOffsetY + top
						// - 180. Example: offset -400, top 420; the visible top is 400, 420 < 580,
						// so the argument is -160.
						inkScrollable.ChangeYOffset(distance - 180.0f, true);
					}
					else if (bottom > -inkScrollable.ScrollOffsetY + inkScrollable.Height) {
						//we have passed the bottom margin, so go down
						float distance = -inkScrollable.ScrollOffsetY + inkScrollable.Height - bottom;
						// distance is the negative overshoot, so the argument is overshoot + 100.
						// Example: offset -400, Height 600, bottom 1050; visible bottom 1000,
						// distance -50, argument 150.
						inkScrollable.ChangeYOffset(-distance + 100.0f, true);
					}


				}

				// Set whenever a cell is current, whatever Select returned.
				m_isSelected = true;
			}
		}

        /// <summary>
        /// Null when no cell is set or the set cell is empty, as after a move that found nothing or
        /// a reset position.
        /// </summary>
        public InkNavigable CurrentNavigable
        {
			get {
				if (m_currentPostion.m_isSet) {
					if (m_navigationArray[m_currentPostion.m_xPost, m_currentPostion.m_yPost] != null)
					{
						return m_navigationArray[m_currentPostion.m_xPost, m_currentPostion.m_yPost];
					}
				}
				return null;
			}
        }
		/// <summary>
		/// Same lookup for the cell held before the last directional move.
		/// </summary>
		public InkNavigable PreviousNavigable {
			get {
				if (m_lastPosition.m_isSet) {
					if (m_navigationArray[m_lastPosition.m_xPost, m_lastPosition.m_yPost] != null) {
						return m_navigationArray[m_lastPosition.m_xPost, m_lastPosition.m_yPost];
					}
				}
				return null;
			}
		}
	}
}
