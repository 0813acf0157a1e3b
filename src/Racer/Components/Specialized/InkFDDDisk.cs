/*
 * Wraps one saved-track disk layer from the level editor's FDD screen. It fills in the track's
 * name and its "n/total" number, and tints the disk by making one of three colour overlays
 * visible. Layer elements are reached by fixed indices: 0 to 2 are the colour overlays, 3 is the
 * name, 4 is the number, and 5 onward are the play controls that SetEnable shows or hides. Buttons
 * taken from the layer form a keyboard cycle: up and down move the selection with wrap-around, and
 * the A key's press and release go to the selected button. Touch events are shifted into the
 * layer's local coordinates, passed on, and then shifted back.
 */
using System.Collections.Generic;
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Racer.Constants;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components.Specialized
{
	internal class InkFDDDisk : InkObject
	{
		/// <summary>
		/// Picks the colour overlay that UpdateColor shows; FDD_NONE hides all three.
		/// </summary>
		public enum FDDDiskType: int
		{
			FDD_NONE						= -1,
			FDD_BLUE						= 0,
			FDD_GREEN						= 1,
			FDD_RED							= 2,
		};

		/// <summary>
		/// Fixed indices into m_disk.m_elements, so the loaded layout must keep elements in this
		/// order.
		/// </summary>
		private const int LEVEL_COLOR_BLUE_POS				= 0;
		private const int LEVEL_COLOR_GREEN_POS				= 1;
		private const int LEVEL_COLOR_RED_POS				= 2;
		private const int LEVEL_NAME_POS					= 3;
		private const int LEVEL_NUMBER_POS					= 4;
		/// <summary>
		/// First of the play controls; SetEnable sets the visibility of this element and of every
		/// element after it.
		/// </summary>
		private const int LEVEL_PLAY_POS					= 5;

		private InkLayer m_disk;
		/// <summary>
		/// Index into m_buttons that keyboard navigation acts on; SetEnable(false) resets it to 0.
		/// </summary>
		private int m_buttonSelected;
		/// <summary>
		/// True between an A-key press and its release, so up and down releases are ignored while A
		/// is held.
		/// </summary>
		private bool m_isAKeyPressed;
		/// <summary>
		/// Buttons and button places in layer element order; this order is the up/down cycle.
		/// </summary>
		private List<InkButton> m_buttons = new List<InkButton>();

		public InkLayer Disk
		{
			get { return m_disk; }
			private set { }
		}

		public int TrackId { get; private set; }

		public InkFDDDisk(InkObject parent, int savedTrackId) : base(parent, EInkType.EIK_DISK)
		{
			m_disk						= new InkLayer(this, Globals.s_compLoader.GetScreen(ScreenEnum.SE_LEVELEDITOR_FDD).m_layers[0].Value, InkLayer.InkFDDDisk());
			m_disk.Parent				= this;

			TrackId						= savedTrackId;
			
			// Must come after TrackId is set, because it reads the saved track with that id.
			UpdateValue();

			Y							= -43;

			Width						= m_disk.Width;
			Height						= m_disk.Height;
			//Get all hidden buttons
			for (int it = 0; it < m_disk.m_elements.Count; it++)
				if (m_disk.m_elements[it].Value.ObjectType == EInkType.EIK_BUTTON || m_disk.m_elements[it].Value.ObjectType == EInkType.EIK_BUTTON_PLACE)
					m_buttons.Add((InkButton)m_disk.m_elements[it].Value);

			UpdateColor(InkFDDDisk.FDDDiskType.FDD_NONE);
			// Runs after the buttons are collected, because disabling walks m_buttons to reset
			// each one to idle. It leaves the play controls hidden and the selection at index 0.
			SetEnable(false);
		}

		public override void OnRenderTest(float x = 0, float y = 0)
		{
			if (!Visible) return;
			// Adds this object's position and alignment offset to the parent origin before the
			// layer draws.
			m_disk.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
		}

		public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
		{
			if (!Visible) return;
			m_disk.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
		}

		public override void OnKeyPressed(Keys key)
		{
			if (!Visible || !Enable) return;
			if (InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
			{
				m_isAKeyPressed = true;
				m_buttons[m_buttonSelected].OnKeyPressed(key);
			}
		}

		public override void OnKeyReleased(Keys key)
		{
			if (!Visible || !Enable) return;
			// Up with no button selected jumps to the last one; otherwise it steps back.
			if (!m_isAKeyPressed && InputManager.KEYBOARD_NAVIGATION.IsUpKey(key))
			{
				if (!IsButtonSelected()) ChangeToLast();
				else ChangeToPrevious();
			} else if (!m_isAKeyPressed && InputManager.KEYBOARD_NAVIGATION.IsDownKey(key))
			{
				// Down with no button selected jumps to the first one; otherwise it steps forward.
				if (!IsButtonSelected()) ChangeToFirst();
				else ChangeToNext();
			} else if (InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
			{
				// The A release is forwarded whether or not a press was recorded, and then the
				// hold flag is cleared.
				m_buttons[m_buttonSelected].OnKeyReleased(key);
				m_isAKeyPressed = false;
			}
		}

		public override bool OnTouch(TouchEvent touchEvent)
		{
			if (!Visible || !Enable) return false;
			// Removing the offset gives the layer coordinates local to the disk, and the matching
			// AddOffset afterwards restores the event for later receivers; both steps are skipped
			// when the disk sits at 0,0.
			if (X != 0 || Y != 0) touchEvent.RemoveOffset(X + AlignOffsetX, Y, true);
			bool result = m_disk.OnTouch(touchEvent);
			if (X != 0 || Y != 0) touchEvent.AddOffset(X + AlignOffsetX, Y, true);
			return result;
		}

		public override bool OnMove(TouchEvent touchEvent)
		{
			if (!Visible || !Enable) return false;
			if (X != 0 || Y != 0) touchEvent.RemoveOffset(X + AlignOffsetX, Y, true);
			bool result = m_disk.OnMove(touchEvent);
			if (X != 0 || Y != 0) touchEvent.AddOffset(X + AlignOffsetX, Y, true);
			return result;
		}

		public override bool OnRelease(TouchEvent touchEvent)
		{
			if (!Visible || !Enable) return false;
			if (X != 0 || Y != 0) touchEvent.RemoveOffset(X + AlignOffsetX, Y, true);
			bool result = m_disk.OnRelease(touchEvent);
			if (X != 0 || Y != 0) touchEvent.AddOffset(X + AlignOffsetX, Y, true);
			return result;
		}

		public override void SetScale(float newScale)
		{
			m_disk.SetScale(newScale);
		}

		public override void SetEnable(bool enable)
		{
			if (!enable)
			{
				for (int it = 0; it < m_buttons.Count; it++)
					m_buttons[it].ResetToIdle();
				m_buttonSelected = 0;
			}

			// The play controls follow the enable flag, so they are visible only while the disk is
			// enabled.
			for (int it = LEVEL_PLAY_POS; it < m_disk.m_elements.Count; it++)
				m_disk.m_elements[it].Value.Visible = enable;
			base.SetEnable(enable);

			// Runs after the base state changes, so the first button becomes the one selected.
			if (enable) ChangeToFirst();
		}

		/// <summary>
		/// Shows at most one overlay; a value outside the enum returns without touching visibility.
		/// </summary>
		public void UpdateColor(FDDDiskType color)
		{
			switch(color)
			{
				case FDDDiskType.FDD_NONE:
					{
						m_disk.m_elements[LEVEL_COLOR_BLUE_POS].Value.Visible = false;
						m_disk.m_elements[LEVEL_COLOR_GREEN_POS].Value.Visible = false;
						m_disk.m_elements[LEVEL_COLOR_RED_POS].Value.Visible = false;
						break;
					}
				case FDDDiskType.FDD_BLUE:
					{
						m_disk.m_elements[LEVEL_COLOR_BLUE_POS].Value.Visible = true;
						m_disk.m_elements[LEVEL_COLOR_GREEN_POS].Value.Visible = false;
						m_disk.m_elements[LEVEL_COLOR_RED_POS].Value.Visible = false;
						break;
					}
				case FDDDiskType.FDD_GREEN:
					{
						m_disk.m_elements[LEVEL_COLOR_BLUE_POS].Value.Visible = false;
						m_disk.m_elements[LEVEL_COLOR_GREEN_POS].Value.Visible = true;
						m_disk.m_elements[LEVEL_COLOR_RED_POS].Value.Visible = false;
						break;
					}
				case FDDDiskType.FDD_RED:
					{
						m_disk.m_elements[LEVEL_COLOR_BLUE_POS].Value.Visible = false;
						m_disk.m_elements[LEVEL_COLOR_GREEN_POS].Value.Visible = false;
						m_disk.m_elements[LEVEL_COLOR_RED_POS].Value.Visible = true;
						break;
					}
				default: return;
			}
		}

		/// <summary>
		/// A null or empty saved name falls back to the localized empty-name text. The number is
		/// one-based over the saved total, e.g. TrackId 2 with 5 saved tracks reads "3/5".
		/// </summary>
		public void UpdateValue()
		{
			string name = Globals.s_saveGame.GetTrackStruct(TrackId).GetName();
			if (name == null || name.Length <= 0) name = Globals.s_textDict.GetStringById((int)TextLabels.TEXT_EMPTY_NAME);

			((InkText)m_disk.m_elements[LEVEL_NAME_POS].Value).SetText(name);
			((InkText)m_disk.m_elements[LEVEL_NUMBER_POS].Value).SetText($"{TrackId + 1}/{Globals.s_saveGame.GetTotalNumberOfSavedTrack()}");
		}

		private void ChangeToFirst()
		{
			//Unselect current
			UnselectButton();
			m_buttonSelected = 0;
			SelectButton();
		}

		private void ChangeToPrevious()
		{
			//Unselect current
			UnselectButton();
			// Wraps below zero: with 3 buttons and index 0, (-1 + 3) % 3 gives 2.
			m_buttonSelected = (--m_buttonSelected + m_buttons.Count) % m_buttons.Count;
			SelectButton();
		}

		private void ChangeToNext()
		{
			//Unselect current
			UnselectButton();
			// Wraps past the end: with 3 buttons and index 2, 3 % 3 gives 0.
			m_buttonSelected = ++m_buttonSelected % m_buttons.Count;
			SelectButton();
		}

		private void ChangeToLast()
		{
			//Unselect current
			UnselectButton();
			m_buttonSelected = m_buttons.Count - 1;
			SelectButton();
		}

		private void SelectButton()
		{
			m_buttons[m_buttonSelected].Select();
		}

		private bool IsButtonSelected()
		{
			// Tells the key handler whether navigation has started, meaning whether the indexed
			// button actually reports itself as selected.
			return m_buttons[m_buttonSelected].IsSelected();
		}

		private bool IsButtonPressed()
		{
			return m_buttons[m_buttonSelected].IsPressed();
		}

		private void UnselectButton()
		{
			m_buttons[m_buttonSelected].Unselect();
		}
	}
}
