/*
 * Polls every gamepad slot once per frame and turns the primary pad's buttons into keyboard-style
 * press, hold and release events, while also playing short timed rumble sequences. OnUpdate runs
 * the steps in a fixed order: advance the rumble queue, refresh the slot count, detect connect and
 * disconnect edges, then emit key events. m_primaryPad (-1 for none) picks whose input is read,
 * m_padsLastConnection remembers each slot from the previous poll, and m_vibrationSequence is a
 * queue whose head sets the motors. Connection edges and per-pad input are forwarded to the global
 * game and input managers.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace GameEngine.Engine.input
{
	internal partial class BasePadHandler : BaseKeyEventHandler, IControllerHandler
	{
		public BasePadHandler()
		{
			// A default KeyboardState has no keys down, so any button already held on the first
			// poll is reported as pressed.
			this.m_lastGamepadState = default(KeyboardState);
			this.m_maxPadsCount = this.GetMaxPadsCount();
			// Sized from the slot count read just above; SetPrimaryPad and CheckConnectedPads
			// index it by slot number.
			this.m_padsLastConnection = new bool[this.m_maxPadsCount];
			// Must run after the array exists: it seeds the per-slot connection flags so pads
			// plugged in at start-up raise no connect event on the first update.
			this.SetPrimaryPad();
		}

		/// <summary>
		/// Player and motor strengths come from the queue head, so the queue must be non-empty;
		/// both motors get 0 while IsPadActive is false.
		/// </summary>
		private void SetGamepadVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			GamePad.SetVibration(this.m_vibrationSequence[0].m_playerIndex, this.IsPadActive ? this.m_vibrationSequence[0].m_leftVibration : 0f, this.IsPadActive ? this.m_vibrationSequence[0].m_rightVibration : 0f);
		}

		public void SetVibration(PlayerIndex playerIndex, EVibrationKind vibrationKind)
		{
			// Any running sequence is cleared first, so a new request replaces the old one instead
			// of queuing behind it.
			this.CancelVibrations(PlayerIndex.One);
			switch (vibrationKind)
			{
			case EVibrationKind.EVK_CONFIRM:
				// Each kind queues a timed node and then a zero-strength node; for EVK_CONFIRM the
				// motors run at 0.5 for 0.2 seconds, after which HandleVibrations moves on to the
				// zero node and stops them.
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 0.5f, 0.5f, 0.2f));
				this.SetGamepadVibration(this.m_vibrationSequence[0].m_playerIndex, this.m_vibrationSequence[0].m_leftVibration, this.m_vibrationSequence[0].m_rightVibration);
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 0f, 0f, 0f));
				return;
			case EVibrationKind.EVK_COLLISION_HALT:
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 1f, 1f, 0.3f));
				this.SetGamepadVibration(this.m_vibrationSequence[0].m_playerIndex, this.m_vibrationSequence[0].m_leftVibration, this.m_vibrationSequence[0].m_rightVibration);
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 0f, 0f, 0f));
				return;
			case EVibrationKind.EVK_COLLISION_SOFT:
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 0.25f, 0.25f, 0.25f));
				this.SetGamepadVibration(this.m_vibrationSequence[0].m_playerIndex, this.m_vibrationSequence[0].m_leftVibration, this.m_vibrationSequence[0].m_rightVibration);
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 0f, 0f, 0f));
				return;
			case EVibrationKind.EVK_COLLISION_LEFT:
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 0.25f, 0f, 0.25f));
				this.SetGamepadVibration(this.m_vibrationSequence[0].m_playerIndex, this.m_vibrationSequence[0].m_leftVibration, this.m_vibrationSequence[0].m_rightVibration);
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 0f, 0f, 0f));
				return;
			case EVibrationKind.EVK_COLLISION_RIGHT:
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 0f, 0.25f, 0.25f));
				this.SetGamepadVibration(this.m_vibrationSequence[0].m_playerIndex, this.m_vibrationSequence[0].m_leftVibration, this.m_vibrationSequence[0].m_rightVibration);
				this.m_vibrationSequence.Add(new VibrationNode(playerIndex, 0f, 0f, 0f));
				return;
			case EVibrationKind.EVK_CANCEL:
				this.CancelVibrations(PlayerIndex.One);
				return;
			default:
				return;
			}
		}

		/// <summary>
		/// Consumes dt from the queue head, dropping each node whose time is used up. For
		/// EVK_CONFIRM (0.2 s, then 0 s), one dt of 0.25 drops both nodes and stops the motors; two
		/// frames of 0.1 drop the first node on the second frame and apply the zero node.
		/// </summary>
		private void HandleVibrations(float dt)
		{
			// Queue size on entry, used below to stop the motors once more when this call empties
			// the queue.
			int count = this.m_vibrationSequence.Count;
			// With no primary pad the queue is dropped, so the rest of the method finds nothing to
			// do.
			if (this.m_primaryPad == -1)
			{
				this.CancelVibrations(PlayerIndex.One);
			}
			if (this.m_vibrationSequence.Count > 0)
			{
				float timeLeft = dt;
				// Strict comparison: a node whose time equals the remaining dt is left for the
				// check below, which removes it and applies the next node.
				while (this.m_vibrationSequence.Count > 0 && timeLeft > this.m_vibrationSequence[0].m_timeLeft)
				{
					timeLeft -= this.m_vibrationSequence[0].m_timeLeft;
					this.m_vibrationSequence.Remove(this.m_vibrationSequence[0]);
				}
				if (this.m_vibrationSequence.Count > 0)
				{
					this.m_vibrationSequence[0].m_timeLeft -= timeLeft;
					if (this.m_vibrationSequence[0].m_timeLeft <= 0f)
					{
						this.m_vibrationSequence.Remove(this.m_vibrationSequence[0]);
						if (this.m_vibrationSequence.Count > 0)
						{
							this.SetGamepadVibration(this.m_vibrationSequence[0].m_playerIndex, this.m_vibrationSequence[0].m_leftVibration, this.m_vibrationSequence[0].m_rightVibration);
						}
						else
						{
							this.CancelVibrations(PlayerIndex.One);
						}
					}
				}
				else
				{
					this.CancelVibrations(PlayerIndex.One);
				}
			}
			if (this.m_vibrationSequence.Count == 0 && count > 0)
			{
				this.CancelVibrations(PlayerIndex.One);
			}
		}

		/// <summary>
		/// Stops the motors of the player at the queue head and empties the queue; with an empty
		/// queue it stops lastPlayerIndex instead.
		/// </summary>
		public void CancelVibrations(PlayerIndex lastPlayerIndex = PlayerIndex.One)
		{
			if (this.m_vibrationSequence.Count > 0)
			{
				GamePad.SetVibration(this.m_vibrationSequence[0].m_playerIndex, 0f, 0f);
				this.m_vibrationSequence.Clear();
				return;
			}
			GamePad.SetVibration(lastPlayerIndex, 0f, 0f);
		}

		protected virtual int GetMaxPadsCount()
		{
			return GamePad.MaximumGamePadCount;
		}

		/// <summary>
		/// Refreshes m_maxPadsCount and counts the slots reporting IsConnected;
		/// m_gamePadCapabilities ends up holding the last slot queried.
		/// </summary>
		private int GetNumberOfConnectedPads()
		{
			int connectedCount = 0;
			this.m_maxPadsCount = this.GetMaxPadsCount();
			for (int i = 0; i < this.m_maxPadsCount; i++)
			{
				this.m_gamePadCapabilities = GamePad.GetCapabilities(i);
				if (this.m_gamePadCapabilities.IsConnected)
				{
					connectedCount++;
				}
			}
			return connectedCount;
		}

		/// <summary>
		/// An existing primary pad is kept; only when m_primaryPad is -1 does the lowest connected
		/// slot become primary.
		/// </summary>
		protected void SetPrimaryPad()
		{
			for (int i = 0; i < this.m_maxPadsCount; i++)
			{
				this.m_gamePadCapabilities = GamePad.GetCapabilities(i);
				this.m_padsLastConnection[i] = this.m_gamePadCapabilities.IsConnected;
				if (this.m_primaryPad == -1 && this.m_gamePadCapabilities.IsConnected)
				{
					this.m_primaryPad = i;
				}
			}
		}

		protected void ClearPrimaryPad()
		{
			this.m_primaryPad = -1;
		}

		/// <summary>
		/// Compares each slot with its last polled state: a new connection raises the connect
		/// callback and claims the primary role if none is set, and a lost one raises the
		/// disconnect callback.
		/// </summary>
		protected virtual void CheckConnectedPads()
		{
			if (this.m_maxPadsCount > 0)
			{
				for (int i = 0; i < this.m_maxPadsCount; i++)
				{
					this.m_gamePadCapabilities = GamePad.GetCapabilities(i);
					if (this.m_gamePadCapabilities.IsConnected)
					{
						if (!this.m_padsLastConnection[i])
						{
							this.OnGamePadConnectedPrivate(i);
							if (this.m_primaryPad == -1)
							{
								this.m_primaryPad = i;
							}
						}
						// Per-frame input is forwarded only for connected pads that report both
						// left-stick axes.
						if (this.m_gamePadCapabilities.HasLeftXThumbStick && this.m_gamePadCapabilities.HasLeftYThumbStick)
						{
							this.OnGamePadPrivate(i);
						}
					}
					else if (this.m_padsLastConnection[i])
					{
						// A disconnect leaves m_primaryPad unchanged; HandleKeyEvents skips the
						// pad through the flag stored below.
						this.OnGamePadDisconnectedPrivate(i);
					}
					this.m_padsLastConnection[i] = this.m_gamePadCapabilities.IsConnected;
				}
			}
		}

		private void HandleKeyEvents()
		{
			// Diffs this frame's pad keys against last frame's. With last {A} and now {A, B}, B is
			// pressed and A held; with last {A, B} and now {B}, B is held and A released.
			if (this.m_primaryPad != -1 && this.m_padsLastConnection[this.m_primaryPad])
			{
				KeyboardState keyboardState = new KeyboardState(this.ProcessGamepadInput());
				if (this.m_lastGamepadState != keyboardState)
				{
					foreach (Keys key in keyboardState.GetPressedKeys())
					{
						if (!this.m_lastGamepadState.IsKeyDown(key))
						{
							this.OnKeyPressedPrivate(key);
						}
						else
						{
							this.OnKeyHoldPrivate(key);
						}
					}
					foreach (Keys key in this.m_lastGamepadState.GetPressedKeys())
					{
						if (keyboardState.IsKeyUp(key))
						{
							this.OnKeyReleasedPrivate(key);
						}
					}
				}
				else
				{
					foreach (Keys key in this.m_lastGamepadState.GetPressedKeys())
					{
						this.OnKeyHoldPrivate(key);
					}
				}
				this.m_lastGamepadState = keyboardState;
			}
		}

		public override void OnUpdate(float dt)
		{
			// Connection flags are updated before key handling, so a pad lost this frame produces
			// no key events.
			this.HandleVibrations(dt);
			this.m_maxPadsCount = this.GetMaxPadsCount();
			this.CheckConnectedPads();
			this.HandleKeyEvents();
		}

		public void OnKeyboardActivate()
		{
			// Clearing IsPadActive makes SetGamepadVibration send zero strength to both motors.
			this.IsPadActive = false;
		}

		public void OnPadActivate()
		{
		}

		protected virtual void OnGamePadConnectedPrivate(int padId)
		{
			Globals.s_gameManager.OnGamePadConnected(padId);
		}

		protected virtual void OnGamePadDisconnectedPrivate(int padId)
		{
			Globals.s_gameManager.OnGamePadDiconnected(padId);
			Globals.s_inputManager.OnPadDisconnected();
		}

		protected virtual void OnGamePadPrivate(int padId)
		{
			Globals.s_gameManager.OnGamePad(padId);
		}

		public bool IsPadConnected
		{
			get
			{
				// Stays true after the primary pad disconnects, until ClearPrimaryPad runs.
				return this.m_primaryPad != -1;
			}
		}

		public bool IsPadActive
		{
			get
			{
				return this.m_isPadActive;
			}
			set
			{
				// InputManager.PadActivated fires only on the change from inactive to active, not
				// on repeated true assignments.
				if (value && !this.m_isPadActive)
				{
					InputManager.PadActivated();
				}
				this.m_isPadActive = value;
			}
		}

		protected int m_primaryPad = -1;

		private bool m_isPadActive;

		private List<VibrationNode> m_vibrationSequence = new List<VibrationNode>();

		protected int m_maxPadsCount;

		protected bool[] m_padsLastConnection;

		protected GamePadCapabilities m_gamePadCapabilities;

		private KeyboardState m_lastGamepadState;
	}
}
