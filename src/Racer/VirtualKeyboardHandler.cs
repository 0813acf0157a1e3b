/*
 * Slides an on-screen keyboard screen up and down over a fixed vertical distance and forwards keys
 * to a target screen while it is fully shown with a pad active. ShowKeyboard and HideKeyboard only
 * set the state and call the keyboard screen's enter or leave hooks. OnUpdate moves the offset
 * each frame and finishes each transition, and OnRender draws at that offset. Physical keys go to
 * the keyboard screen, and virtual key and shift events go to the target.
 */
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Racer.Components;
using Microsoft.Xna.Framework.Input;
namespace GameEngine.Racer { 
  internal class VirtualKeyboardHandler : IKeyHandler, IPadHandler {
    /// <summary>
    /// States cycle HIDDEN, SHOWING, SHOWN, HIDING, and back to HIDDEN.
    /// </summary>
    public enum EVirtualKeyboardState {
      EVKS_HIDDEN,
      EVKS_SHOWING,
      EVKS_SHOWN,
      EVKS_HIDING
    }

    SVGParser m_keyboard;
    SVGParser m_target;
    const float m_keyboardHeight = 1080.0f;
    /// <summary>
    /// Vertical render offset: 1080 is fully off screen and 0 is fully on.
    /// </summary>
    float m_keyboardPosition = 1080.0f;
    float m_transitionTime = 0.25f;

    public EVirtualKeyboardState VirtualKeyboardState { get; private set; }
    public bool IsVirtualKeyboardActive { get { return VirtualKeyboardState == EVirtualKeyboardState.EVKS_SHOWN && Globals.s_inputManager.IsPadAndActive; } }

    public VirtualKeyboardHandler() {
      m_keyboard = Globals.s_compLoader.GetScreen(ScreenEnum.SE_VIRTUAL_KEYBOARD);
    }
    
    public void ShowKeyboard(SVGParser target) {
      // Calls are ignored while already showing or shown, so the target is not replaced then.
      // Reversing a hide calls OnLeave before OnEnter again.
      if (VirtualKeyboardState == EVirtualKeyboardState.EVKS_HIDDEN || VirtualKeyboardState == EVirtualKeyboardState.EVKS_HIDING) {
        if (VirtualKeyboardState == EVirtualKeyboardState.EVKS_HIDING)
          m_keyboard.OnLeave();
        m_keyboard.OnEnter();
        m_target = target;
        VirtualKeyboardState = EVirtualKeyboardState.EVKS_SHOWING;
      }
    }

    public void HideKeyboard() {
      if (VirtualKeyboardState == EVirtualKeyboardState.EVKS_SHOWN || VirtualKeyboardState == EVirtualKeyboardState.EVKS_SHOWING) {
        // Cancelling a slide-in still delivers OnLateEnter before OnEarlyLeave, so the screen gets
        // each hook in order.
        if (VirtualKeyboardState == EVirtualKeyboardState.EVKS_SHOWING)
          m_keyboard.OnLateEnter();
        m_keyboard.OnEarlyLeave();
        m_target = null;
        VirtualKeyboardState = EVirtualKeyboardState.EVKS_HIDING;
      }
    }

    public void OnUpdate(float dt) {
      if (VirtualKeyboardState == EVirtualKeyboardState.EVKS_HIDDEN)
        return;
      switch (VirtualKeyboardState) {
        case EVirtualKeyboardState.EVKS_SHOWING:
          // Speed is 1080 / 0.25 = 4320 per second. At dt = 1/60 that is 72 per frame, about 15
          // frames per slide.
          m_keyboardPosition -= (dt * m_keyboardHeight / m_transitionTime);
          if (m_keyboardPosition < 0.0f) {
            m_keyboardPosition = 0.0f;
            VirtualKeyboardState = EVirtualKeyboardState.EVKS_SHOWN;
            m_keyboard.OnLateEnter();
          }
          break;
        case EVirtualKeyboardState.EVKS_HIDING:
          m_keyboardPosition += (dt * m_keyboardHeight / m_transitionTime);
          if (m_keyboardPosition > m_keyboardHeight) {
            m_keyboardPosition = m_keyboardHeight;
            VirtualKeyboardState = EVirtualKeyboardState.EVKS_HIDDEN;
            m_keyboard.OnLeave();
          }
          break;
      }
      // Runs on every non-hidden update, including the frame where hiding ends just after OnLeave.
      m_keyboard.OnUpdate(dt);
    }

    public void OnRender() {
      if (VirtualKeyboardState == EVirtualKeyboardState.EVKS_HIDDEN)
        return;
      if (Globals.s_inputManager.IsPadAndActive) {
        // Nothing is drawn without an active pad, although the slide still advances.
        m_keyboard.OnRenderTest(0.0f, 0.0f + m_keyboardPosition);
      }
    }

    public void OnKeyPressed(Keys key) {
      if (!IsVirtualKeyboardActive)
        return;
      m_keyboard.OnKeyPressed(key);
    }

    public void OnKeyHold(Keys key) {
      if (!IsVirtualKeyboardActive)
        return;
      m_keyboard.OnKeyHold(key);
    }

    public void OnKeyReleased(Keys key) {
      if (!IsVirtualKeyboardActive)
        return;
      m_keyboard.OnKeyReleased(key);
    }

    public void OnShiftPressed() {
      // Only layer 0 is scanned. Every virtual key switches to upper case, then LeftShift goes to
      // the target.
      for (var i = 0; i < m_keyboard.m_layers[0].Value.m_elements.Count; ++i) {
        InkObject ik = m_keyboard.m_layers[0].Value.m_elements[i].Value;
        if (ik.ObjectType == EInkType.EIK_VIRTUAL_KEY)
          ((InkVirtualKey)ik).SetUpperCase(true);
      }
      OnVirtualKeyPressed(Keys.LeftShift);
    }

    public void OnShiftReleased() {
      for (var i = 0; i < m_keyboard.m_layers[0].Value.m_elements.Count; ++i) {
        InkObject ik = m_keyboard.m_layers[0].Value.m_elements[i].Value;
        if (ik.ObjectType == EInkType.EIK_VIRTUAL_KEY)
          ((InkVirtualKey)ik).SetUpperCase(false);
      }
      OnVirtualKeyReleased(Keys.LeftShift);
    }

    /// <summary>
    /// Dropped while sliding, without a pad, or after HideKeyboard has cleared the target.
    /// </summary>
    public void OnVirtualKeyPressed(Keys key) {
      if (IsVirtualKeyboardActive && m_target != null)
        m_target.OnKeyPressed(key);
    }

    public void OnVirtualKeyReleased(Keys key) {
      if (IsVirtualKeyboardActive && m_target != null)
        m_target.OnKeyReleased(key);
    }

    /// <summary>
    /// Pad events need no handling here.
    /// </summary>
    public void OnGamePad(int padId) { }

    public void OnGamePadConnected(int padId) { }

    public void OnGamePadDiconnected(int padId) { }
  }


}
