/*
 * Snaps a vertical list from one element to the next. Touch releases and up/down keys become a
 * signed step count in m_change, limited by the Min, Max and MaxChange that subclasses supply.
 * MoveUp or MoveDown then starts a move effect toward m_change times the element spacing. The
 * effect reports its offset through SetSnapMoveOffset, which calls OnStepUpdate once per spacing
 * crossed; each call moves CurrentPosition one step and uses up one unit of m_change. Subclasses
 * provide the hit testing, bounds and reaction hooks.
 */
using System;
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Racer.Components.Effects;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components
{
  internal class InkSnapScrollable : InkTouchable
  {
    protected const float MULTIPLIER = 0.7f;
    /// <summary>
    /// Scroll speed in pixels per second, used to time one element step.
    /// </summary>
    protected const float SPEED = 400;

    protected float m_currentOffsetY;
    /// <summary>
    /// Part of the offset already turned into steps; reset to 0 when a move starts.
    /// </summary>
    protected float m_handledOffsetY;
    protected float m_distanceBetweenTwoElements;

    private TouchEvent m_lastPosition;

    private bool m_isTouched;

    /// <summary>
    /// Steps still to take; positive raises CurrentPosition, negative lowers it.
    /// </summary>
    protected int m_change;

    public InkSnapScrollable(InkObject parent, InkDecriptor decriptor)
      : base(parent, decriptor)
    {
      m_currentOffsetY = 0;

      SetEffect(InkEffect.CreateInkEffect(InkEffect.InkEffectType.IET_MOVE, null));
      ((InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE)).SetOwner(this);
      SetMotionTime(1);
    }

    protected void SetDistanceBetweenTwoElements(float distanceBetweenTwoElements)
    {
      m_distanceBetweenTwoElements = distanceBetweenTwoElements;
      // e.g. an 80 px spacing takes 80 / 400 = 0.2 s per step.
      SetMotionTime(m_distanceBetweenTwoElements / SPEED);
    }

    public override void OnEnter()
    {
      var effect = (InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE);
      // Stops a move left running from before the object was entered.
      if (effect.IsInProgress())
      {
        effect.Stop();
      }
    }

    public override bool OnTouch(TouchEvent touchEvent)
    {
      if(!Visible || !Enable)
      {
        return false;
      }

      m_isTouched = false;
      if (IsTouchWithin(touchEvent))
      {
        m_lastPosition = new TouchEvent(touchEvent);
        m_isTouched = true;
        return true;
      }

      return false;
    }

    public override bool OnRelease(TouchEvent touchEvent)
    {
      if (!Visible || !Enable || !m_isTouched)
      {
        return false;
      }

      // Positive when the finger moved up; moves of 10 px or less count as taps.
      var offset = m_lastPosition.Position.Y - touchEvent.Position.Y;
      if (Math.Abs(offset) > 10)
      {
        // Rounds up, so a 90 px drag with 80 px spacing moves two elements.
        var positionDiff = (int) Math.Ceiling(Math.Abs(offset)/m_distanceBetweenTwoElements);
        if (offset > 0)
        {
          SetChange(-positionDiff);
          MoveDown();
        }
        else
        {
          SetChange(positionDiff);
          MoveUp();
        }

        return true;
      }

      if (IsTouchWithin(touchEvent))
      {
        // A tap above the selected element scrolls by the number of spacings to it, rounded up.
        if (touchEvent.Position.Y < SelectedElementPosition)
        {
          var positionDiff = (int) Math.Ceiling((SelectedElementPosition - touchEvent.Position.Y)/m_distanceBetweenTwoElements);
          SetChange(positionDiff);
          MoveUp();

          return true;
        }

        if (touchEvent.Position.Y > SelectedElementPosition + SelectedElementHeight)
        {
          var positionDiff = (int)Math.Ceiling((touchEvent.Position.Y - (SelectedElementPosition + SelectedElementHeight)) / m_distanceBetweenTwoElements);
          SetChange(-positionDiff);
          MoveDown();

          return true;
        }

        // A tap on the selected element selects it instead of scrolling.
        Select();

        return true;
      }

      return false;
    }

    public override void OnKeyReleased(Keys key)
    {
      if (InputManager.KEYBOARD_NAVIGATION.IsUpKey(key))
      {
        SetChange(1);
        MoveUp();
      }
      else if (InputManager.KEYBOARD_NAVIGATION.IsDownKey(key))
      {
        SetChange(-1);
        MoveDown();
      }

      if (InputManager.KEYBOARD_NAVIGATION.IsAKey(key))
      {
        Select();
      }
    }

    private void SetChange(int change)
    {
      // While a move runs, the request is ignored and m_change keeps the count of the running
      // move.
      if (((InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE)).IsInProgress())
      {
        return;
      }

      // The sign is flipped, so an up request lowers CurrentPosition.
      m_change = -change;
      if (m_change > 0)
      {
        // e.g. position 3 with Max 5 and a change of 4 is cut to 2.
        if (CurrentPosition + m_change > Max)
        {
          m_change = Max - CurrentPosition;
        }

        if (m_change > MaxChange)
        {
          m_change = MaxChange;
        }
      }

      if (m_change < 0)
      {
        if (CurrentPosition + m_change < Min)
        {
          m_change = Min - CurrentPosition;
        }

        if (m_change < -MaxChange)
        {
          m_change = -MaxChange;
        }
      }
    }

    protected void MoveUp()
    {
      if (m_change != 0)
      {
        if (!((InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE)).IsInProgress())
        {
          m_handledOffsetY = 0;
          // The target offset has the opposite sign of m_change: two steps with 80 px spacing move
          // the list by -160 px.
          SetTargetOffset(0, m_distanceBetweenTwoElements * -m_change);

          OnMoveUp();
        }
        else
        {
          if (SpeedUpEnabled)
          {
            // A further request during a move speeds up the running move instead of adding steps.
            SpeedUpMove();
            OnSpeedMoveUp();
          }
        }
      }
    }

    private void MoveDown()
    {
      if (m_change != 0)
      {
        if (!((InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE)).IsInProgress())
        {
          m_handledOffsetY = 0;
          SetTargetOffset(0, m_distanceBetweenTwoElements * -m_change);
          OnMoveDown();
        }
        else
        {
          if (SpeedUpEnabled)
          {
            SpeedUpMove();
            OnSpeedMoveDown();
          }
        }
      }
    }

    protected void Select()
    {
      if (!((InkMoveEffect)GetEffect(InkEffect.InkEffectType.IET_MOVE)).IsInProgress())
      {
        OnSelect();
      }
    }

    public override void SetSnapMoveOffset(float x, float y)
    {
      m_currentOffsetY = y;
      // Every whole spacing passed since the last update is counted, so a frame that jumps more
      // than one spacing still advances by all of its steps.
      while (m_distanceBetweenTwoElements > 0 && Math.Abs(m_currentOffsetY - m_handledOffsetY) >= m_distanceBetweenTwoElements)
      {
        m_handledOffsetY += m_currentOffsetY > m_handledOffsetY ? m_distanceBetweenTwoElements : -m_distanceBetweenTwoElements;

        OnStepUpdate();
      }
    }

    public virtual void OnStepUpdate()
    {
      // Each call moves CurrentPosition one step and m_change one unit toward zero.
      if (m_change > 0)
      {
        CurrentPosition++;
        m_change--;
      }
      else
      {
        CurrentPosition--;
        m_change++;
      }
    }

    public override void OnMoveFinished()
    {
    }

    /// <summary>
    /// By default every touch is rejected and Min = Max = CurrentPosition = 0, so SetChange clamps
    /// every request to 0 and nothing moves until a subclass overrides these members.
    /// </summary>
    protected virtual bool IsTouchWithin(TouchEvent touchEvent)
    {
      return false;
    }
    protected virtual float SelectedElementPosition
    {
      get { return 0; }
    }
    protected virtual float SelectedElementHeight
    {
      get { return 0; }
    }

    protected virtual void OnMoveUp()
    {}

    protected virtual void OnSpeedMoveUp()
    {}

    protected virtual void OnMoveDown()
    {}

    protected virtual void OnSpeedMoveDown()
    {}

    protected virtual void OnSelect()
    {}

    protected virtual int Min
    {
      get { return 0; }
    }

    protected virtual int CurrentPosition
    {
      get { return 0; }
      set { }
    }

    protected virtual int Max
    {
      get { return 0; }
    }

    /// <summary>
    /// Caps a single move; by default it is the whole span.
    /// </summary>
    protected virtual int MaxChange
    {
      get { return Max - Min; }
    }

    protected virtual bool SpeedUpEnabled
    {
      get { return true; }
    }
  }
}
