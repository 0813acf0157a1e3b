/*
 * Describes one press on an on-screen button: the action it performs, the screen and target or
 * integer payload it carries, and whether it is instant. Each constructor fills only its own
 * subset of properties, so the others keep their initializers: Screen is SE_UNKNOWN, EventTarget
 * is TCI_UNKNOWN and Data is -1.
 */
using Microsoft.Xna.Framework;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
namespace GameEngine.Racer.Events
{
	internal class ButtonEvent
	{
		public ScreenEnum Screen
		{
			get;
			private set;
		} = ScreenEnum.SE_UNKNOWN;

		public TargetConstantsId EventTarget
		{
			get;
			private set;
		} = TargetConstantsId.TCI_UNKNOWN;

		public int Data
		{
			get;
			private set;
		} = -1;

		/// <summary>
		/// Attachment direction and point are public fields rather than constructor arguments, so
		/// they can only be set after construction; until then the point is Vector2.Zero.
		/// </summary>
		public EInkAttachmentDirection ButtonAttachmentDirection = EInkAttachmentDirection.EIAP_NONE;
		public Vector2 ButtonAttachmentPoint;
		public EInkPressAction PressAction
		{
			get;
			private set;
		}
		public bool Instant
		{
			get;
			private set;
		}
		public ButtonEvent(EInkPressAction pressAction, ScreenEnum screen, TargetConstantsId eventTarget = TargetConstantsId.TCI_UNKNOWN, bool instant = false)
		{
			this.PressAction = pressAction;
			this.Screen = screen;
			this.EventTarget = eventTarget;
			this.Instant = instant;
		}
		public ButtonEvent(EInkPressAction pressAction, ScreenEnum screen, int data, bool instant = false)
		{
			this.PressAction = pressAction;
			this.Screen = screen;
			this.Data = data;
			this.Instant = instant;
		}
		public ButtonEvent(EInkPressAction pressAction, int data, bool instant = false)
		{
			this.PressAction = pressAction;
			this.Data = data;
			this.Instant = instant;
		}
	}
}
