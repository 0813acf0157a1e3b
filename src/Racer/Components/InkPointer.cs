/*
 * Drives an on-screen cursor that moves over a rectangular area, either following touch positions
 * or steered by the keyboard direction keys with acceleration, and draws one animated frame set
 * per pointer state. Pressing the A key switches to a lock mode where the pointer emits synthetic
 * cursor touch events (pressed, then moved each update, then released) at its own position through
 * the global input manager, and SetPos ignores incoming positions until the lock clears. While a
 * direction key is held and an OnEdge handler is set, nearness to an edge zone is turned into a
 * scroll power passed to OnEdge. The constructors build the frames before SetEdgeSize, which reads
 * the pointer size from them.
 */
using GameEngine.Engine;
using GameEngine.Engine.input;
using GameEngine.Engine.math;
using GameEngine.Racer.Constants;
using Microsoft.Xna.Framework.Input;
using System;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace GameEngine.Racer.Components {
    /// <summary>
    /// The <see cref="InkPointer"/> class.
    /// </summary>
    internal class InkPointer : InkObject {
      /// <summary>
      /// Speeds are in units per second; the pointer starts at the start speed and reaches the max
      /// speed after the acceleration time.
      /// </summary>
      private const float DEFAULT_MOVEMENT_START_SPEED = 600.0f;
      private const float DEFAULT_MOVEMENT_MAX_SPEED = 2500.0f;
      private const float DEFAULT_MOVEMENT_ACCELERATION_TIME = 1.5f;

      /// <summary>
      /// EICS_NUM is the count of real states and sizes m_pointer; EICS_UNKNOWN lies outside the
      /// array and is skipped by the range checks in OnUpdate and OnRenderTest.
      /// </summary>
      protected enum EInkPointerState {
        EICS_UNKNOWN = -1,
        EICS_IDLE,
        EICS_CLICKED,

        EICS_NUM,
      }

      /// <summary>
      /// Values -1, 0 and 1 let key presses and releases add or subtract one step, clamped to this
      /// range.
      /// </summary>
      protected enum EInkHorizontalDirection {
        EIHD_LEFT = -1,
        EIHD_IDLE = 0,
        EIHD_RIGHT = 1
      }

      protected enum EInkVerticalDirection {
        EIHD_UP = -1,
        EIHD_IDLE = 0,
        EIHD_DOWN = 1
      }

      /// <summary>
      /// Timer is the fractional frame index; its integer part selects the frame to draw.
      /// </summary>
      private struct InkPointerAnim {
        public InkImage[] Frames;
        public float Timer;
      }

      /// <summary>
      /// A positive argument comes from nearing the right or bottom edge and a negative one from
      /// the left or top edge, each scaled up to 10 in size.
      /// </summary>
      public delegate void OnEdgeCallback(float scrollPowerX, float scrollPowerY);

      public OnEdgeCallback OnEdge;

      /// <summary>
      /// Edge zone sizes in units, recomputed by SetEdgeSize as multiplier times pointer width or
      /// height; the initial multiplier values are replaced when the constructors call SetEdgeSize.
      /// </summary>
      private float m_horizontalEdge;
      private float m_horizontalEdgeMultiplier                    = 0.5f;
      private float m_verticalEdgeMultiplier                      = 0.4f;
      private float m_verticalEdge                                = 0.4f;

      /// <summary>
      /// One animation per pointer state, indexed by EInkPointerState and sized by EICS_NUM.
      /// </summary>
      private InkPointerAnim[] m_pointer                          = new InkPointerAnim[(int)EInkPointerState.EICS_NUM];

      private InkPointer.EInkPointerState m_state;
      private InkPointer.EInkHorizontalDirection m_directX;
      private InkPointer.EInkVerticalDirection m_directY;
      /// <summary>
      /// Holds the X and Y the object had before CreatePointer moved its Rect to the origin, so the
      /// original placement still shifts drawing, touch tests and synthetic events.
      /// </summary>
      private Vector2 m_baseOffset                                = new Vector2(0.0f, 0.0f);
      /// <summary>
      /// Extra speed above the start speed, per axis, from 0 up to max minus start; reset to zero
      /// when that axis goes idle.
      /// </summary>
      private Vector2 m_movementSpeed                             = new Vector2(0.0f, 0.0f);
      private float m_movementStartSpeed                          = InkPointer.DEFAULT_MOVEMENT_START_SPEED;
      private float m_movementMaxSpeed                            = InkPointer.DEFAULT_MOVEMENT_MAX_SPEED;
      private float m_movementAccelerationTime                    = InkPointer.DEFAULT_MOVEMENT_ACCELERATION_TIME;
      /// <summary>
      /// Pointer position inside the area, the part that keys and touches change.
      /// </summary>
      private Vector2 m_movementOffset                            = new Vector2(0.0f, 0.0f);
      /// <summary>
      /// True between TouchSinkHandler and ReleaseSinkHandler; while set, SetPos does nothing, so
      /// the synthetic touch events this pointer emits do not feed back into its position.
      /// </summary>
      private bool m_keyHandlerLock;

      /// <summary>
      /// Tracks which direction keys this pointer saw pressed, so a release only undoes a press it
      /// counted, and so edge scrolling runs only while one is held.
      /// </summary>
      private KeyPressedHelper m_keyPressedHelper                 = new KeyPressedHelper(new Keys[] { InputManager.KEYBOARD_NAVIGATION.Left,
                                                                                                 InputManager.KEYBOARD_NAVIGATION.Right,
                                                                                                 InputManager.KEYBOARD_NAVIGATION.Up,
                                                                                                 InputManager.KEYBOARD_NAVIGATION.Down});

      /// <summary>
      /// Initializes a new instance of the <see cref="InkPointer"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      /// <param name="objectType">Type of the object.</param>
      /// <param name="pointerImages">The pointer images.</param>
      /// <param name="x">The x.</param>
      /// <param name="y">The y.</param>
      /// <param name="width">The width.</param>
      /// <param name="height">The height.</param>
      public InkPointer(InkObject parent, EInkType objectType, ImageListConstants[] pointerImages, float x = 0.0f, float y = 0.0f, float width = 1920.0f, float height = 1080.0f) : base(parent, objectType) {
        // Set before CreatePointer, which copies X and Y into the base offset and then replaces
        // the Rect.
        Rect = new Rect(x, y, width, height);

        CreatePointer(pointerImages, width, height);
        // Set to 0.0f to avoid edge case
        SetEdgeSize(0.0f, 0.0f);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="InkPointer"/> class.
      /// </summary>
      /// <param name="parent">The parent.</param>
      /// <param name="decriptor">The decriptor.</param>
      /// <param name="pointerImages">The pointer images.</param>
      public InkPointer(InkObject parent, InkDecriptor decriptor, ImageListConstants[] pointerImages) : base(parent, decriptor) {
        // Uses the size the base constructor set from the descriptor.
        CreatePointer(pointerImages, Width, Height);
        // Set to 0.0f to avoid edge case
        SetEdgeSize(0.0f, 0.0f);
      }

      /// <summary>
      /// Creates the pointer.
      /// </summary>
      /// <param name="pointerImages">The pointer images.</param>
      /// <param name="width">The width.</param>
      /// <param name="height">The height.</param>
      private void CreatePointer(ImageListConstants[] pointerImages, float width, float height) {
        // pointerImages must hold one image list per state, indexed by state value, so at least
        // EICS_NUM entries.
        for(EInkPointerState state = 0; state < EInkPointerState.EICS_NUM; ++state) {
          int numOfImages = ImageConstants.GetNumberOfImages(pointerImages[(int)state]);
          m_pointer[(int)state].Timer = 0.0f;
          m_pointer[(int)state].Frames = new InkImage[numOfImages];
          for(int i = 0; i < numOfImages; ++i) {
            m_pointer[(int)state].Frames[i] = new InkImage(this, ImageConstants.GetImage(pointerImages[(int)state], i), true);
          }
        }

        // Capture X and Y here, before the Rect below resets them to zero.
        m_baseOffset.X = X;
        m_baseOffset.Y = Y;

        // Height shrinks by 65% of the pointer height; with height 1080 and a 100-high pointer the
        // area becomes 1015 high.
        Rect = new Rect(0 , 0, width,height - (PointerHeight * 0.65f));
        // Centers the pointer: width 1920 and pointer width 64 give (1920 - 64) / 2 = 928.
        m_movementOffset.X = (Width - PointerWidth) / 2.0f;
        m_movementOffset.Y = (Height - PointerHeight) / 2.0f;
      }
      /// <summary>
      /// Called when [enter].
      /// </summary>
      public override void OnEnter() {
        base.OnEnter();

        SetPointerState(EInkPointerState.EICS_IDLE);
        m_directX = EInkHorizontalDirection.EIHD_IDLE;
        m_directY = EInkVerticalDirection.EIHD_IDLE;
        m_movementSpeed.X = 0.0f;
        m_movementSpeed.Y = 0.0f;

        // Clears key state from before entering, so a direction key already held does not count as
        // pressed here.
        m_keyPressedHelper.Reset();
      }

      /// <summary>
      /// Called when [leave].
      /// </summary>
      public override void OnLeave() {
        m_movementSpeed.Y = 0.0f;
        m_movementSpeed.X = 0.0f;
        m_directY = EInkVerticalDirection.EIHD_IDLE;
        m_directX = EInkHorizontalDirection.EIHD_IDLE;
        SetPointerState(EInkPointerState.EICS_IDLE);
        base.OnLeave();
      }

      /// <summary>
      /// Called when [update].
      /// </summary>
      /// <param name="dt">The dt.</param>
      public override void OnUpdate(float dt) {
        // Only multi-frame animations advance; a single frame keeps Timer at 0.
        if((int)m_state > -1 && (int)m_state < (int)EInkPointerState.EICS_NUM && m_pointer[(int)m_state].Frames.Length > 1) {
          // Five frames per second; with 4 frames, after 0.9 s Timer is 4.5 and the loop wraps it
          // to 0.5, so frame 0 is drawn.
          m_pointer[(int)m_state].Timer += dt * 5.0f;
          while(m_pointer[(int)m_state].Timer >= m_pointer[(int)m_state].Frames.Length) {
            m_pointer[(int)m_state].Timer -= m_pointer[(int)m_state].Frames.Length;
          }
        }

        if(m_directX != EInkHorizontalDirection.EIHD_IDLE) {
          // The extra speed grows at (max - start) / accelerationTime per second; with defaults
          // that is 1900 / 1.5 ≈ 1266.7, so a 0.016 s frame adds about 20.3 and moves the pointer
          // 0.016 × 620.3 ≈ 9.9.
          m_movementSpeed.X += (dt * (m_movementMaxSpeed - m_movementStartSpeed)) / m_movementAccelerationTime;
          m_movementSpeed.X = Tools.Clamp(m_movementSpeed.X, 0.0f, m_movementMaxSpeed - m_movementStartSpeed);

          if(m_directX == EInkHorizontalDirection.EIHD_LEFT) {
            m_movementOffset.X -= (dt * (m_movementStartSpeed + m_movementSpeed.X));
            if(m_movementOffset.X < X) {
              m_movementOffset.X = 0.0f;
            }
          } else if(m_directX == EInkHorizontalDirection.EIHD_RIGHT) {
            m_movementOffset.X += (dt * (m_movementStartSpeed + m_movementSpeed.X));
            if(m_movementOffset.X + PointerWidth > Width) {
              m_movementOffset.X = Width - PointerWidth;
            }
          }
        }

        if(m_directY != EInkVerticalDirection.EIHD_IDLE) {
          m_movementSpeed.Y += (dt * (m_movementMaxSpeed - m_movementStartSpeed)) / m_movementAccelerationTime;
          m_movementSpeed.Y = Tools.Clamp(m_movementSpeed.Y, 0.0f, m_movementMaxSpeed - m_movementStartSpeed);

          if(m_directY == EInkVerticalDirection.EIHD_UP) {
            m_movementOffset.Y -= (dt * (m_movementStartSpeed + m_movementSpeed.Y));
            if(m_movementOffset.Y < Y) {
              m_movementOffset.Y = 0.0f;
            }
          } else if(m_directY == EInkVerticalDirection.EIHD_DOWN) {
            m_movementOffset.Y += (dt * (m_movementStartSpeed + m_movementSpeed.Y));
            if(m_movementOffset.Y > Height) {
              m_movementOffset.Y = Height;
            }
          }
        }

        // While the A key holds the lock, each update sends a moved event at the current position,
        // so keyboard movement acts as a drag.
        if(m_state == EInkPointerState.EICS_CLICKED && m_keyHandlerLock == true) {
          MoveSinkHandler();
        }

        // Scroll power grows linearly from 0 at the inner side of the edge zone to 1 at the edge,
        // and only in the direction being steered.
        if(OnEdge != null && m_keyPressedHelper.IsAnyPressed()) {
          float scrollPowerX = 0.0f;
          float scrollPowerY = 0.0f;

          if(m_directX == EInkHorizontalDirection.EIHD_LEFT && PointerX < m_horizontalEdge) {
            // With a 32-wide edge and PointerX 8 this is 1 - 8/32 = 0.75, and OnEdge receives
            // -7.5.
            scrollPowerX = 1.0f - (PointerX / m_horizontalEdge);
          } else if(m_directX == EInkHorizontalDirection.EIHD_RIGHT && Width - PointerWidth - m_horizontalEdge < PointerX) {
            scrollPowerX = -(1.0f - ((Width - PointerX - PointerWidth) / m_horizontalEdge));
          }

          if(m_directY == EInkVerticalDirection.EIHD_UP && PointerY < m_verticalEdge) {
            scrollPowerY = 1.0f - (PointerY / m_verticalEdge);
          } else if(m_directY == EInkVerticalDirection.EIHD_DOWN && Height - m_verticalEdge < PointerY) {
            scrollPowerY = -(1.0f - (Height - PointerY) / m_verticalEdge);
          }

          // Values at or below 0.01 in size are not reported.
          if(Math.Abs(scrollPowerX) > 0.01f || Math.Abs(scrollPowerY) > 0.01f) {
            OnEdge(scrollPowerX * -10.0f, scrollPowerY * -10.0f);
          }
        }
      }

      /// <summary>
      /// Called when [render test].
      /// </summary>
      /// <param name="x">The x.</param>
      /// <param name="y">The y.</param>
      public override void OnRenderTest(float x = 0, float y = 0) {
        if(Visible) {
          if((int)m_state > -1 && (int)m_state < (int)EInkPointerState.EICS_NUM) {
            // The draw position adds the base offset and movement offset to the object's own
            // position; the Timer is truncated to pick the frame.
            m_pointer[(int)m_state].Frames[(int)m_pointer[(int)m_state].Timer].OnRenderTest(x + X + AlignOffsetX + m_movementOffset.X + m_baseOffset.X, y + Y + AlignOffsetY + m_movementOffset.Y + m_baseOffset.Y);
          }
        }
      }

      /// <summary>
      /// Determines whether [is within touch area] [the specified x].
      /// </summary>
      /// <param name="touchEvent">The touch event.</param>
      /// <returns></returns>
      bool IsWithinTouchArea(TouchEvent touchEvent) {
        // Accepts positions, relative to the base offset, from 0 to Width - PointerWidth across
        // and from 0 to Height down.
        if(0.0f > touchEvent.Position.X - m_baseOffset.X) {
          return false;
        }

        if(touchEvent.Position.X - m_baseOffset.X > Width - PointerWidth) {
          return false;
        }

        if(0.0f > touchEvent.Position.Y - m_baseOffset.Y) {
          return false;
        }

        if(touchEvent.Position.Y - m_baseOffset.Y > Height) {
          return false;
        }

        return true;
      }

      /// <summary>
      /// Called when [touch].
      /// </summary>
      /// <param name="touchEvent">The touch event.</param>
      /// <returns></returns>
      public override bool OnTouch(TouchEvent touchEvent) {
        // Without the lock, a touch inside the area selects the clicked state and moves the
        // pointer there; under the lock the SetPos calls make no change, since SetPos checks the
        // same lock.
        if(!m_keyHandlerLock) {
          if(IsWithinTouchArea(touchEvent)) {
            SetPointerState(EInkPointerState.EICS_CLICKED);
            SetPos(touchEvent.Position.X, touchEvent.Position.Y);
          }
        } else {
          SetPos(touchEvent.Position.X, touchEvent.Position.Y);
        }

        // Always returns false, so the touch is never reported as consumed here.
        return false;
      }

      /// <summary>
      /// Called when [move].
      /// </summary>
      /// <param name="touchEvent">The touch event.</param>
      /// <returns></returns>
      public override bool OnMove(TouchEvent touchEvent) {
        if(!m_keyHandlerLock) {
          // Dragging follows the finger only after a touch started inside the area.
          if(m_state == EInkPointerState.EICS_CLICKED && IsWithinTouchArea(touchEvent)) {
            SetPos(touchEvent.Position.X, touchEvent.Position.Y);
          }
        } else {
          SetPos(touchEvent.Position.X, touchEvent.Position.Y);
        }

        return false;
      }

      /// <summary>
      /// Called when [release].
      /// </summary>
      /// <param name="touchEvent">The touch event.</param>
      /// <returns></returns>
      public override bool OnRelease(TouchEvent touchEvent) {
        if(!m_keyHandlerLock) {
          // The pointer moves to the release point only if it is inside the area, but the clicked
          // state ends either way.
          if(m_state == EInkPointerState.EICS_CLICKED) {
            if(IsWithinTouchArea(touchEvent)) {
              SetPos(touchEvent.Position.X, touchEvent.Position.Y);
            }
            m_state = EInkPointerState.EICS_IDLE;
          }
        } else {
          SetPos(touchEvent.Position.X, touchEvent.Position.Y);
        }
        return false;
      }

      /// <summary>
      /// Called when [key pressed].
      /// </summary>
      /// <param name="key">The key event.</param>
      public override void OnKeyPressed(Keys key) {
        // The A key starts a synthetic press at the pointer and sets the lock.
        if(InputManager.KEYBOARD_NAVIGATION.IsAKey(key)) {
          SetPointerState(EInkPointerState.EICS_CLICKED);
          TouchSinkHandler();
        }

        // Left and right add -1 and +1, so holding both gives idle; releasing one of them then
        // moves toward the other.
        if(InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key)) {
          m_directX--;
          m_directX = (EInkHorizontalDirection)Tools.Clamp((int)m_directX, -1, 1);
          m_keyPressedHelper.PressKey(key);
        } else if(InputManager.KEYBOARD_NAVIGATION.IsRightKey(key)) {
          m_directX++;
          m_directX = (EInkHorizontalDirection)Tools.Clamp((int)m_directX, -1, 1);
          m_keyPressedHelper.PressKey(key);
        }

        if(InputManager.KEYBOARD_NAVIGATION.IsUpKey(key)) {
          m_directY--;
          m_directY = (EInkVerticalDirection)Tools.Clamp((int)m_directY, -1, 1);
          m_keyPressedHelper.PressKey(key);
        } else if(InputManager.KEYBOARD_NAVIGATION.IsDownKey(key)) {
          m_directY++;
          m_directY = (EInkVerticalDirection)Tools.Clamp((int)m_directY, -1, 1);
          m_keyPressedHelper.PressKey(key);
        }
      }

      /// <summary>
      /// Called when [key released].
      /// </summary>
      /// <param name="key">The key.</param>
      public override void OnKeyReleased(Keys key) {
       
        // Releasing the A key sends the synthetic release and clears the lock.
        if(InputManager.KEYBOARD_NAVIGATION.IsAKey(key)) {
          SetPointerState(EInkPointerState.EICS_IDLE);
          ReleaseSinkHandler();
        }

        // A release whose press was not counted, such as one held from before OnEnter, leaves the
        // direction unchanged.
        if(InputManager.KEYBOARD_NAVIGATION.IsLeftKey(key) && m_keyPressedHelper.IsPressed(key)) {
          m_directX++;
          m_directX = (EInkHorizontalDirection)Tools.Clamp((int)m_directX, -1, 1);
          m_keyPressedHelper.ReleaseKey(key);
        } else if(InputManager.KEYBOARD_NAVIGATION.IsRightKey(key) && m_keyPressedHelper.IsPressed(key)) {
          m_directX--;
          m_directX = (EInkHorizontalDirection)Tools.Clamp((int)m_directX, -1, 1);
          m_keyPressedHelper.ReleaseKey(key);
        }
        // Dropping to idle restarts acceleration from the start speed on the next press.
        if(m_directX == EInkHorizontalDirection.EIHD_IDLE) {
          m_movementSpeed.X = 0.0f;
        }

        if(InputManager.KEYBOARD_NAVIGATION.IsUpKey(key) && m_keyPressedHelper.IsPressed(key)) {
          m_directY++;
          m_directY = (EInkVerticalDirection)Tools.Clamp((int)m_directY, -1, 1);
          m_keyPressedHelper.ReleaseKey(key);
        } else if(InputManager.KEYBOARD_NAVIGATION.IsDownKey(key) && m_keyPressedHelper.IsPressed(key)) {
          m_directY--;
          m_directY = (EInkVerticalDirection)Tools.Clamp((int)m_directY, -1, 1);
          m_keyPressedHelper.ReleaseKey(key);
        }
        if(m_directY == EInkVerticalDirection.EIHD_IDLE) {
          m_movementSpeed.Y = 0.0f;
        }
      }

      /// <summary>
      /// Sets the movement acceleration time.
      /// </summary>
      /// <param name="movementAccelerationTime">The movement acceleration time.</param>
      public void SetMovementAccelerationTime(float movementAccelerationTime) {
        m_movementAccelerationTime = movementAccelerationTime;
      }

      /// <summary>
      /// Sets the maximum movement speed.
      /// </summary>
      /// <param name="movementMaxSpeed">Maximum speed of the movement.</param>
      public void SetMovementMaxSpeed(float movementMaxSpeed) {
        // Values of zero or below are ignored and the previous speed stays.
        if(movementMaxSpeed > 0.0f) {
          m_movementMaxSpeed = movementMaxSpeed;
        }
      }

      /// <summary>
      /// Sets the base movement speed.
      /// </summary>
      /// <param name="movementStartSpeed">The movement start speed.</param>
      public void SetMovementStartSpeed(float movementStartSpeed) {
        if(movementStartSpeed > 0.0f) {
          m_movementStartSpeed = movementStartSpeed;
        }
      }

      /// <summary>
      /// Sets the position.
      /// </summary>
      /// <param name="x">The x.</param>
      /// <param name="y">The y.</param>
      public override void SetPos(float x, float y) {
        // Converts a screen position into a movement offset by removing the align and base
        // offsets; under the lock the call has no effect.
        if(!m_keyHandlerLock) {
          m_movementOffset.X = x - (AlignOffsetX + m_baseOffset.X);
          m_movementOffset.Y = y - (AlignOffsetY + m_baseOffset.Y);
        }
      }

      public float PointerX { get { return X + AlignOffsetX + m_movementOffset.X; } }
      public float PointerY { get { return Y + AlignOffsetY + m_movementOffset.Y; } }

      /// <summary>
      /// Size comes from the first frame of the first state's animation, so it is only available
      /// after CreatePointer.
      /// </summary>
      public float PointerWidth { get { return m_pointer[0].Frames[0].Width; } }
      public float PointerHeight { get { return m_pointer[0].Frames[0].Height; } }

      public bool IsPointerIdle() {
        return m_state == EInkPointerState.EICS_IDLE;
      }

      /// <summary>
      /// Releases this instance.
      /// </summary>
      public void ForceRelease() {
        // Sends a released event at the pointer and clears the lock without checking whether a
        // press was sent.
        SetPointerState(EInkPointerState.EICS_IDLE);
        ReleaseSinkHandler();
      }

      /// <summary>
      /// Touches the de sink handler.
      /// </summary>
      private void TouchSinkHandler() {
        m_keyHandlerLock = true;
        Globals.s_inputManager.CreateCursorTouchEvent(X + AlignOffsetX + m_movementOffset.X + m_baseOffset.X, Y + AlignOffsetY + m_movementOffset.Y + m_baseOffset.Y, ETouchEventState.ETES_PRESSED);
      }

      /// <summary>
      /// Move de sink handler.
      /// </summary>
      private void MoveSinkHandler() {
        Globals.s_inputManager.CreateCursorTouchEvent(X + AlignOffsetX + m_movementOffset.X + m_baseOffset.X, Y + AlignOffsetY + m_movementOffset.Y + m_baseOffset.Y, ETouchEventState.ETES_MOVED);
      }

      /// <summary>
      /// Releases this instance.
      /// </summary>
      private void ReleaseSinkHandler() {
        Globals.s_inputManager.CreateCursorTouchEvent(X + AlignOffsetX + m_movementOffset.X + m_baseOffset.X, Y + AlignOffsetY + m_movementOffset.Y + m_baseOffset.Y, ETouchEventState.ETES_RELEASED);
        m_keyHandlerLock = false;
      }

      /// <summary>
      /// Sets the size of the edge.
      /// </summary>
      /// <param name="xMultiplier">The x multiplier.</param>
      /// <param name="yMultiplier">The y multiplier.</param>
      public void SetEdgeSize(float xMultiplier, float yMultiplier) {
        m_horizontalEdgeMultiplier = xMultiplier;
        // A multiplier of 0.5 with a 64-wide pointer gives a 32-unit horizontal edge zone.
        m_horizontalEdge = xMultiplier * PointerWidth;
        m_verticalEdgeMultiplier = yMultiplier;
        m_verticalEdge = yMultiplier * PointerHeight;
      }

      /// <summary>
      /// Sets the state of the pointer.
      /// </summary>
      /// <param name="newState">The new state.</param>
      private void SetPointerState(EInkPointerState newState) {
        // Resets the outgoing state's timer so its animation starts from frame 0 the next time it
        // is shown.
        m_pointer[(int)m_state].Timer = 0.0f;
        m_state = newState;
      }
    }
}
