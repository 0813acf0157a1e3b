using GameEngine.Engine.input;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components.Specialized
{
	/// <summary>
	/// Scrolling career standings list: the screen named by its label holds the InkStanding rows
	/// (and the scrollbar). Every TCI_STANDINGS_UPDATE event refills the rows from the sorted
	/// competitors list. Up and down keys scroll by one row.
	/// </summary>
	internal class InkStandings : InkScrollable
	{
		public InkStandings(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			m_clipRender = true;
			Globals.s_eventManager.RegisterUpdateHandler(TargetConstantsId.TCI_STANDINGS_UPDATE, HandleEvent, true);
		}

		~InkStandings()
		{
			Globals.s_eventManager.UnregisterUpdateHandler(TargetConstantsId.TCI_STANDINGS_UPDATE, HandleEvent, true);
		}

		public override bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			foreach (var element in m_mainScrollableComponent.ScrollableElements)
			{
				if (element.Value.ObjectType == EInkType.EIK_STANDING)
				{
					((InkStanding)element.Value).UpdateStanding();
				}
			}
			return true;
		}

		public override void OnKeyReleased(Keys key)
		{
			if (!Visible || !Enable || m_mainScrollableComponent.ScrollableElements.Count == 0)
				return;

			float rowHeight = m_mainScrollableComponent.ScrollableElements[0].Value.Height;
			if (InputManager.KEYBOARD_NAVIGATION.IsUpKey(key))
			{
				ChangeOffset(0, -rowHeight);
			}
			else if (InputManager.KEYBOARD_NAVIGATION.IsDownKey(key))
			{
				ChangeOffset(0, rowHeight);
			}
		}
	}
}
