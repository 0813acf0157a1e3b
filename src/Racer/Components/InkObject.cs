/*
 * Base UI node. It holds a rectangle relative to its parent, visibility and enable flags, a
 * horizontal alignment, and a fixed table of effects that advance each update. The screen position
 * is found by adding its own position and alignment offset to the parent's screen position, all
 * the way up the parent chain. An object with a valid event target or a group list registers
 * handlers on the global event manager when constructed and unregisters them in the finalizer.
 * Bool updates on the target switch visibility, and group updates switch visibility, enable, or
 * glow. Most render, input, and lifecycle hooks are empty here and are overridden by subclasses
 * such as InkOption.
 */
using GameEngine.Engine.input;
using GameEngine.Engine.math;
using GameEngine.Racer.Components.Effects;
using GameEngine.Racer.Components.Interfaces;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace GameEngine.Racer.Components
{
	internal class InkObject : ITouchHandler, IKeyHandler, IButtonHandler, IValueUpdateHandler, IFadable, IBasicMoveable
	{
		private Rect m_rect = new Rect();

		private bool m_visible = true;

		private bool m_enable = true;

		private EInkPositionAlign m_eInkPositionAlign;

		protected TargetConstantsId m_targetId = TargetConstantsId.TCI_UNKNOWN;

		protected EInkEventTargetVisibility m_targetVisibility;

		private InkObject m_parent;

		private List<TargetConstantsId> m_groups;

		protected EInkType m_objectType = EInkType.EIK_OBJECT;

		/// <summary>
		/// One slot per InkEffectType, indexed by the enum's int value, so an object holds at most
		/// one effect of each type.
		/// </summary>
		private InkEffect[] m_effects = new InkEffect[(int)InkEffect.InkEffectType.IET_NUM];

		public InkObject(InkObject parent)
		{
			Parent = parent;
		}

		public InkObject(InkObject parent, EInkType objectType)
		{
			Parent = parent;
			m_objectType = objectType;
		}

		/// <summary>
		/// Copy constructor: the rect is copied into a new Rect and the group list into a new list,
		/// so later edits to the source's rect fields or group list do not reach the copy. The copy
		/// registers its own handlers for the target and for each group.
		/// </summary>
		public InkObject(InkObject parent, InkObject inkObject)
		{
			Parent = parent;
			Rect = new Rect(inkObject.Rect);
			m_eInkPositionAlign = inkObject.m_eInkPositionAlign;
			// A target id of 0 and TCI_UNKNOWN are both treated as "no target"; the same test
			// guards registration here and unregistration in the finalizer.
			if (inkObject.m_targetId != 0 && inkObject.m_targetId != TargetConstantsId.TCI_UNKNOWN)
			{
				m_targetId = inkObject.m_targetId;
				m_targetVisibility = inkObject.m_targetVisibility;
				Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent);
			}
			m_parent = null;
			m_objectType = inkObject.m_objectType;
			if (inkObject.m_groups != null)
			{
				m_groups = new List<TargetConstantsId>(inkObject.m_groups);
				foreach (TargetConstantsId targetConstantsId in m_groups)
				{
					Globals.s_eventManager.RegisterUpdateHandler(targetConstantsId, HandleGroupEvent);
				}
			}
		}

		/// <summary>
		/// Unlike the copy constructor, this stores the descriptor's rect and group list as given,
		/// without making new ones, so any reference-type data stays shared with the descriptor.
		/// </summary>
		public InkObject(InkObject parent, InkDecriptor decriptor)
		{
			Parent = parent;
			Rect = decriptor.m_rect;
			m_eInkPositionAlign = decriptor.m_positionAlign;
			if (decriptor.m_eventTarget != 0 && decriptor.m_eventTarget != TargetConstantsId.TCI_UNKNOWN)
			{
				m_targetId = decriptor.m_eventTarget;
				m_targetVisibility = decriptor.m_eventTargetVisibility;
				Globals.s_eventManager.RegisterUpdateHandler(m_targetId, HandleEvent);
			}
			m_objectType = decriptor.m_type;
			if (decriptor.m_decriptorGroups != null)
			{
				m_groups = decriptor.m_decriptorGroups;
				foreach (TargetConstantsId targetConstantsId in m_groups)
				{
					Globals.s_eventManager.RegisterUpdateHandler(targetConstantsId, HandleGroupEvent);
				}
			}
		}

		/// <summary>
		/// Undoes the registrations made in the constructors, using the same "valid target" test
		/// and the same group list.
		/// </summary>
		~InkObject()
		{
			if (m_targetId != 0 && m_targetId != TargetConstantsId.TCI_UNKNOWN)
			{
				Globals.s_eventManager.UnregisterUpdateHandler(m_targetId, HandleEvent);
			}
			if (m_groups != null && m_groups.Count > 0)
			{
				foreach (TargetConstantsId targetConstantsId in m_groups)
				{
					Globals.s_eventManager.UnregisterUpdateHandler(targetConstantsId, HandleGroupEvent);
				}
			}
		}

		public float Height
		{
			get
			{
				return m_rect.m_h;
			}
			set
			{
				m_rect.m_h = value;
			}
		}

		public float Width
		{
			get
			{
				return m_rect.m_w;
			}
			set
			{
				m_rect.m_w = value;
			}
		}

		/// <summary>
		/// Assigning X or Y fires the matching change hook; Width and Height fire none.
		/// </summary>
		public float X
		{
			get
			{
				return m_rect.m_x;
			}
			set
			{
				m_rect.m_x = value;
				OnXChanged();
			}
		}

		public float Y
		{
			get
			{
				return m_rect.m_y;
			}
			set
			{
				m_rect.m_y = value;
				OnYChanged();
			}
		}

		/// <summary>
		/// Replacing the whole rect fires only OnRectChanged, not OnXChanged or OnYChanged.
		/// </summary>
		public Rect Rect
		{
			get
			{
				return m_rect;
			}
			set
			{
				m_rect = value;
				OnRectChanged();
			}
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnLateEnter()
		{
		}

		/// <summary>
		/// Effects advance while the object is enabled or visible; only an object that is both
		/// hidden and disabled freezes them.
		/// </summary>
		public virtual void OnUpdate(float dt)
		{
			if (m_enable || m_visible)
			{
				OnEffectsUpdate(dt);
			}
		}

		public virtual void OnEarlyLeave()
		{
		}

		public virtual void OnLeave()
		{
		}

		public virtual void OnRenderTest(float x = 0f, float y = 0f)
		{
		}

		public virtual void OnReverseRenderTest(float x = 0f, float y = 0f)
		{
		}

		public virtual void OnReverseRenderTest(float x, float y, float minX, float maxX)
		{
		}

		public virtual void OnRenderTest(float x, float y, float offsetX, float offsetY)
		{
		}

		public virtual void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
		{
		}

		public virtual void OnHorizontalSkewRenderTest(float elementOffset, float x = 0f, float y = 0f, float offsetX = 0f, float offsetY = 0f)
		{
		}

		public virtual void SetEnable(bool enable)
		{
			Enable = enable;
		}

		public virtual void SetGlow(bool glow)
		{
		}

		public virtual void SetSubtarget(TargetConstantsId subtarget)
		{
		}

		/// <summary>
		/// Recurses through every parent: with X = 10, an alignment offset of 0, and a parent whose
		/// real X is 100, the result is 110.
		/// </summary>
		public float GetRealX()
		{
			return X + AlignOffsetX + ((Parent != null) ? Parent.GetRealX() : 0f);
		}

		public float GetRealY()
		{
			return Y + AlignOffsetY + ((Parent != null) ? Parent.GetRealY() : 0f);
		}

		public virtual void SetAlpha(float alpha)
		{
		}

		public virtual float GetAlpha()
		{
			return 1f;
		}

		public virtual void SetSnapMoveOffset(float x, float y)
		{
		}

		public virtual void OnMoveFinished()
		{
		}

		/// <summary>
		/// Each fade and move helper casts the stored slot. GetEffect throws if the slot is empty,
		/// and the cast throws if the slot holds a different effect class.
		/// </summary>
		public void SetTargetAlpha(float targetAlpha)
		{
			((InkFadeEffect)GetEffect(InkEffect.InkEffectType.IET_FADE)).SetTargetAlpha(targetAlpha);
		}

		public void SetFadeTime(float time)
		{
			((InkFadeEffect)GetEffect(InkEffect.InkEffectType.IET_FADE)).SetTime(time);
		}

		public void SpeedUpFade()
		{
			((InkFadeEffect)GetEffect(InkEffect.InkEffectType.IET_FADE)).SpeedUp();
		}

		public void SetMotionTime(float motionTime)
		{
			((InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE)).SetTime(motionTime);
		}

		public Vector2 GetRealPosition()
		{
			return new Vector2(GetRealX(), GetRealY());
		}

		public void SetTargetPosition(float x, float y, bool reverse = false)
		{
			((InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE)).SetTargetPosition(x, y, reverse);
		}

		public void SetTargetOffset(float x, float y, bool reverse = false)
		{
			((InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE)).SetTargetOffset(x, y, reverse);
		}

		public void SpeedUpMove()
		{
			((InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE)).SpeedUp();
		}

		public virtual void SetPos(float x, float y)
		{
		}

		protected virtual void OnXChanged()
		{
		}

		protected virtual void OnYChanged()
		{
		}

		protected virtual void OnRectChanged()
		{
		}

		public float AlignOffsetX
		{
			get
			{
				// The offset is the alignment's enum value times (m_xOffsetPerTwo /
				// m_realYToDefaultY). It is used only when m_xOffsetPerTwo is negative: a value of
				// 1 with -40 and a ratio of 2 gives -20, and any non-negative m_xOffsetPerTwo
				// gives 0.
				float offset = (float)m_eInkPositionAlign * (Globals.s_currentScreen.m_xOffsetPerTwo / Globals.s_currentScreen.m_realYToDefaultY);
				if (Globals.s_currentScreen.m_xOffsetPerTwo < 0f)
				{
					return offset;
				}
				return 0f;
			}
			private set
			{
			}
		}

		public float AlignOffsetY
		{
			// Always 0; no vertical alignment is applied.
			get
			{
				return 0f;
			}
			private set
			{
			}
		}

		public bool Visible
		{
			get
			{
				return m_visible;
			}
			set
			{
				m_visible = value;
			}
		}

		public bool Enable
		{
			get
			{
				return m_enable;
			}
			set
			{
				m_enable = value;
			}
		}

		public TargetConstantsId EventTargetId
		{
			get
			{
				return m_targetId;
			}
			private set
			{
			}
		}

		public InkObject Parent
		{
			get
			{
				return m_parent;
			}
			set
			{
				m_parent = value;
			}
		}

		public EInkType ObjectType
		{
			get
			{
				return m_objectType;
			}
			private set
			{
			}
		}

		public EInkPositionAlign GetPosition()
		{
			return m_eInkPositionAlign;
		}

		public virtual bool OnTouch(TouchEvent touchEvent)
		{
			return false;
		}

		public virtual bool OnMove(TouchEvent touchEvent)
		{
			return false;
		}

		public virtual bool OnRelease(TouchEvent touchEvent)
		{
			return false;
		}

		public virtual void OnKeyPressed(Keys key)
		{
		}

		public virtual void OnKeyHold(Keys key)
		{
		}

		public virtual void OnKeyReleased(Keys key)
		{
		}

		public virtual bool HandleEvent(ButtonEvent btnEvent)
		{
			return true;
		}

		/// <summary>
		/// Applies only to bool updates on an object whose visibility mode is non-zero. In the
		/// EIETV_SHOW mode the bool becomes Visible as it is; any other non-zero mode shows the
		/// object when the bool is false.
		/// </summary>
		public virtual bool HandleEvent(ValueUpdateEvent valueUpdate)
		{
			if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL && m_targetVisibility != 0)
			{
				Visible = (valueUpdate.m_boolValue == (m_targetVisibility == EInkEventTargetVisibility.EIETV_SHOW));
			}
			return true;
		}

		/// <summary>
		/// VUT_VISIBLE is written straight to Visible, while enable and glow go through the virtual
		/// setters so subclasses can react. Other update types are ignored, and true is returned in
		/// every case.
		/// </summary>
		public virtual bool HandleGroupEvent(ValueUpdateEvent valueUpdate)
		{
			if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE)
			{
				Visible = valueUpdate.m_boolValue;
			}
			else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_ENABLE)
			{
				SetEnable(valueUpdate.m_boolValue);
			}
			else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_GLOW)
			{
				SetGlow(valueUpdate.m_boolValue);
			}
			return true;
		}

		private void OnEffectsUpdate(float dt)
		{
			// Walks the slots in enum order from IET_WAIT up to IET_NUM and skips empty ones.
			for (InkEffect.InkEffectType inkEffectType = InkEffect.InkEffectType.IET_WAIT; inkEffectType < InkEffect.InkEffectType.IET_NUM; inkEffectType++)
			{
				if (m_effects[(int)inkEffectType] != null)
				{
					m_effects[(int)inkEffectType].OnUpdate(dt);
				}
			}
		}

		public virtual void SetScale(float newScale)
		{
		}

		public virtual void SetScale(float newScaleX, float newScaleY)
		{
		}

		/// <summary>
		/// Throws instead of returning null, so callers must create the effect with SetEffect
		/// first.
		/// </summary>
		public InkEffect GetEffect(InkEffect.InkEffectType inkEffectType)
		{
			if (m_effects[(int)inkEffectType] != null)
			{
				return m_effects[(int)inkEffectType];
			}
			throw new Exception("Effect not created");
		}

		/// <summary>
		/// A null effect is ignored; an effect whose type already has a slot replaces the existing
		/// one.
		/// </summary>
		public void SetEffect(InkEffect effect)
		{
			if (effect != null)
			{
				m_effects[(int)effect.EffectType] = effect;
			}
		}

		public void RemoveEffect(InkEffect.InkEffectType inkEffectType)
		{
			m_effects[(int)inkEffectType] = null;
		}
	}
}
