/*
 * Adds a four-state selection model and a bit set of navigation traits to a touchable element. An
 * element moves between idle, pressed, selected, and selected-and-pressed. Select and Unselect
 * switch only the "selected" half and keep the pressed half. Only a visible, enabled element can
 * become selected. The constructors set the traits from the descriptor. The forced-position and
 * forced-transition bits mark that the matching properties hold values, but the public setters for
 * those values leave the bits alone.
 */
using GameEngine.Racer.Navigation;
namespace GameEngine.Racer.Components
{
	internal class InkNavigable : InkTouchable
	{
		public enum InkNavigableTraits
		{
			ChangeScreen = 0x1,
			ChangeCar = 0x2,
			UpdateCar = 0x4,
			InstantPopup = 0x8,
			SpecialButton = 0x10,
			/// <summary>
			/// These two flags sit at bits 16 and 17 (65536 = 1 &lt;&lt; 16, 131072 = 1 &lt;&lt;
			/// 17), well above the low flags, so both sets can share one int.
			/// </summary>
			ForcedPosition = 65536,
			ForcedTransition = 131072
		}

		protected EInkButtonState m_currentState;

		/// <summary>
		/// Bit set of InkNavigableTraits values; SetTrait ORs bits in, and no member here clears a
		/// bit.
		/// </summary>
		protected int m_traits;

		protected bool m_navigable = true;

		/// <summary>
		/// Stays -1 unless the ForcedPosition trait is set in a constructor or
		/// SetForcedNavigationPosition is called.
		/// </summary>
		public int ForcedNavigationXPos
		{
			get;
			private set;
		} = -1;


		public int ForcedNavigationYPos
		{
			get;
			private set;
		} = -1;


		public NavigationManager.NavigationTransitionInfo ForcedNavigationTransitionInfo
		{
			get;
			private set;
		}

		public bool IsByDefaultSelected
		{
			get;
			private set;
		}

		public InkNavigable(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_navigable = decriptor.m_navigable;
			IsByDefaultSelected = decriptor.m_defaultSelected;
			m_currentState = EInkButtonState.EIBS_IDLE;
			if (decriptor.m_forcedNavigationPosition)
			{
				SetTrait(InkNavigableTraits.ForcedPosition);
				ForcedNavigationXPos = decriptor.m_forcedNavigationXPos;
				ForcedNavigationYPos = decriptor.m_forcedNavigationYPos;
			}
			if (decriptor.m_forcedNavigationTransitionInfo != null)
			{
				SetTrait(InkNavigableTraits.ForcedTransition);
				ForcedNavigationTransitionInfo = decriptor.m_forcedNavigationTransitionInfo;
			}
		}

		/// <summary>
		/// Copy constructor: the trait bits are copied as a whole, the forced position is copied
		/// only when that bit is set, and the state always restarts at idle instead of copying the
		/// source's state.
		/// </summary>
		public InkNavigable(InkObject parent, InkNavigable inkSelectable) : base(parent, inkSelectable)
		{
			m_navigable = inkSelectable.m_navigable;
			IsByDefaultSelected = inkSelectable.IsByDefaultSelected;
			m_currentState = EInkButtonState.EIBS_IDLE;
			m_traits = inkSelectable.m_traits;
			if (IsNavigationPositionForced())
			{
				ForcedNavigationXPos = inkSelectable.ForcedNavigationXPos;
				ForcedNavigationYPos = inkSelectable.ForcedNavigationYPos;
			}
		}

		/// <summary>
		/// The setter discards any assignment, so the value comes only from the constructors.
		/// </summary>
		public bool Navigable
		{
			get
			{
				return m_navigable;
			}
			private set
			{
			}
		}

		/// <summary>
		/// Idle becomes selected and pressed becomes selected-and-pressed; both checks also require
		/// Visible and Enable. An element that is already selected, hidden, or disabled is left
		/// unchanged and false is returned.
		/// </summary>
		public bool Select()
		{
			if (IsSelectableIdle())
			{
				m_currentState = EInkButtonState.EIBS_SELECTED;
				return true;
			}
			if (IsSelectablePressed())
			{
				m_currentState = EInkButtonState.EIBS_SELECTED_PRESS;
				return true;
			}
			return false;
		}

		/// <summary>
		/// The reverse of Select, except that visibility and enable are not checked, so a hidden
		/// element can still be unselected.
		/// </summary>
		public bool Unselect()
		{
			if (IsSelectedIdle())
			{
				m_currentState = EInkButtonState.EIBS_IDLE;
				return true;
			}
			if (IsSelectedAndPressed())
			{
				m_currentState = EInkButtonState.EIBS_PRESS;
				return true;
			}
			return false;
		}

		public virtual void ResetToIdle()
		{
			m_currentState = EInkButtonState.EIBS_IDLE;
		}

		public bool IsSelectable()
		{
			return IsSelectableIdle() || IsSelectablePressed();
		}

		public bool IsSelectableIdle()
		{
			return m_currentState == EInkButtonState.EIBS_IDLE && Visible && Enable;
		}

		public bool IsSelectablePressed()
		{
			return m_currentState == EInkButtonState.EIBS_PRESS && Visible && Enable;
		}

		public bool IsSelected()
		{
			return IsSelectedIdle() || IsSelectedAndPressed();
		}

		public bool IsSelectedIdle()
		{
			return m_currentState == EInkButtonState.EIBS_SELECTED;
		}

		public bool IsSelectedAndPressed()
		{
			return m_currentState == EInkButtonState.EIBS_SELECTED_PRESS;
		}

		/// <summary>
		/// True for both pressed states, whether or not the element is selected.
		/// </summary>
		public bool IsPressed()
		{
			return m_currentState == EInkButtonState.EIBS_SELECTED_PRESS || m_currentState == EInkButtonState.EIBS_PRESS;
		}

		protected virtual void CheckTraits()
		{
		}

		public void SetTrait(InkNavigableTraits trait)
		{
			m_traits |= (int)trait;
		}

		public bool HasTrait(InkNavigableTraits trait)
		{
			// Works because every flag is a single positive bit: with m_traits = 0x10010,
			// HasTrait(ForcedPosition) gives 0x10000 > 0, which is true.
			return (m_traits & (int)trait) > 0;
		}

		public bool IsNavigationPositionForced()
		{
			return HasTrait(InkNavigableTraits.ForcedPosition);
		}

		public bool IsNavigationTransitionForced()
		{
			return HasTrait(InkNavigableTraits.ForcedTransition);
		}

		/// <summary>
		/// Only stores the values and does not set ForcedPosition, so IsNavigationPositionForced is
		/// unchanged.
		/// </summary>
		public void SetForcedNavigationPosition(int xPos, int yPos)
		{
			ForcedNavigationXPos = xPos;
			ForcedNavigationYPos = yPos;
		}

		public void SetForcedNavigationTransitionInfo(NavigationManager.NavigationTransitionInfo forcedNavigationTransitionInfo)
		{
			ForcedNavigationTransitionInfo = forcedNavigationTransitionInfo;
		}
	}
}
