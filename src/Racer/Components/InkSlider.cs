using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Engine.math;
using GameEngine.Racer.Constants;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Racer.Components {
  class InkSlider : InkTouchable {
    private InkLayer m_slider;
    private InkSliderButton m_sliderButton;

    private bool m_isTouched;

    /// <summary>
    /// Initializes a new instance of the <see cref="InkSlider"/> class.
    /// </summary>
    /// <param name="parent">The parent.</param>
    /// <param name="decriptor">The decriptor.</param>
    public InkSlider(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor) {
      // The slider's visuals come from a separate screen named by the label; its first layer's
      // last element must be an InkSliderButton, or the cast fails.
      m_slider = new InkLayer(this, Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value);
      m_sliderButton = (InkSliderButton)m_slider.m_elements[m_slider.m_elements.Count - 1].Value;

      // The loaded button is wrapped in a new InkSliderButton owned by this slider, and the
      // wrapper replaces the original in the layer under the same key, so rendering and input use
      // the same instance.
      m_sliderButton = new InkSliderButton(this, m_sliderButton);
      if(decriptor.m_forcedNavigationPosition) {
        m_sliderButton.SetTrait(InkNavigable.InkNavigableTraits.ForcedPosition);
        m_sliderButton.SetForcedNavigationPosition(decriptor.m_forcedNavigationXPos, decriptor.m_forcedNavigationYPos);
      }
      if(decriptor.m_forcedNavigationTransitionInfo != null) {
        m_sliderButton.SetTrait(InkNavigable.InkNavigableTraits.ForcedTransition);
        m_sliderButton.SetForcedNavigationTransitionInfo(decriptor.m_forcedNavigationTransitionInfo);
      }
      m_sliderButton.SetChangeOnSelect(decriptor.m_changeOnSelect);
      var key = m_slider.m_elements[m_slider.m_elements.Count - 1].Key;
      m_slider.m_elements[m_slider.m_elements.Count - 1] = new System.Collections.Generic.KeyValuePair<string, InkObject>(key, m_sliderButton);
      m_sliderButton.SetTarget(decriptor.m_eventTarget);
      m_sliderButton.SetType(decriptor.m_type);
      m_sliderButton.SetRange(decriptor.m_min, decriptor.m_max, decriptor.m_step);
      // Parent is set last, after the layer's elements are rebuilt, so that the button reports to
      // the slider.
      m_sliderButton.Parent = this;
    }

    /// <summary>
    /// _s the update.
    /// </summary>
    /// <param name="dt">The dt.</param>
    public override void OnUpdate(float dt) {
      base.OnUpdate(dt);
      m_sliderButton.OnUpdate(dt);
    }

    /// <summary>
    /// _s the leave.
    /// </summary>
    public override void OnLeave() {
      base.OnLeave();
      m_sliderButton.OnLeave();
      m_isTouched = false;
    }

    /// <summary>
    /// _s the render test.
    /// </summary>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    public override void OnRenderTest(float x = 0, float y = 0) {
      if(!Visible) {
        return;
      }

      if(m_slider != null) {
        m_slider.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
      }
    }

    /// <summary>
    /// _s the touch.
    /// </summary>
    /// <param name="touchEvent">The touch event.</param>
    /// <returns>True when the slider picked up the TouchEvent, false otherwise.</returns>
    public override bool OnTouch(TouchEvent touchEvent) {
      if(!Visible || !Enable) {
        return false;
      }

      bool retValue = false;
      if(IsTouched(touchEvent)) {
        // The button works in slider-local coordinates. The offset is removed for the call and
        // then added back, because the same event object continues on to other controls.
        if(X != 0.0f || Y != 0.0f) {
          touchEvent.RemoveOffset(X, Y, true);
        }
        retValue = m_sliderButton.OnTouch(touchEvent);
        // Once touched, later moves and the release go to the button even if they land outside the
        // slider, so a drag is not lost.
        m_isTouched = true;
        if(X != 0.0f || Y != 0.0f) {
          touchEvent.AddOffset(X, Y, true);
        }
      }
      return retValue;
    }

    /// <summary>
    /// _s the move.
    /// </summary>
    /// <param name="touchEvent">The touch event.</param>
    /// <returns>True when the slider picked up the TouchEvent, false otherwise.</returns>
    public override bool OnMove(TouchEvent touchEvent) {
      if(!Visible || !Enable) {
        return false;
      }
      bool retValue = false;
      if(m_isTouched) {
        if(X != 0.0f || Y != 0.0f) {
          touchEvent.RemoveOffset(X, Y, true);
        }
        retValue = m_sliderButton.OnMove(touchEvent);
        if(X != 0.0f || Y != 0.0f) {
          touchEvent.AddOffset(X, Y, true);
        }

      }
      return retValue;
    }

    
    /// <summary>
    /// _s the release.
    /// </summary>
    /// <param name="touchEvent">The touch event.</param>
    /// <returns>True when the slider picked up the TouchEvent, false otherwise.</returns>
    public override bool OnRelease(TouchEvent touchEvent) {
      if(!Visible || !Enable) {
        return false;
      }

      bool retValue = false;
      if(m_isTouched) {
        if(X != 0.0f || Y != 0.0f) {
          touchEvent.RemoveOffset(X, Y, true);
        }
        retValue = m_sliderButton.OnRelease(touchEvent);
        // The flag is cleared before the offset is restored, so the next touch must hit the slider
        // again.
        m_isTouched = false;
        if(X != 0.0f || Y != 0.0f) {
          touchEvent.AddOffset(X, Y, true);
        }
      }
      return retValue;
    }

    /// <summary>
    /// _s the key pressed.
    /// </summary>
    /// <param name="key">The key.</param>
    public override void OnKeyPressed(Keys key) {
      if(!Visible || !Enable) {
        return;
      }
      m_sliderButton.OnKeyPressed(key);
    }

    /// <summary>
    /// _s the key released.
    /// </summary>
    /// <param name="key">The key.</param>
    public override void OnKeyReleased(Keys key) {
      if(!Visible || !Enable) {
        return;
      }

      m_sliderButton.OnKeyReleased(key);
    }

    
    /// <summary>
    /// The empty private setter means this cannot be set from outside; assigning it inside the
    /// class does nothing.
    /// </summary>
    public InkSliderButton SliderButton { get { return m_sliderButton; } private set { } }
  }
}
