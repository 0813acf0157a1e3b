/*
 * Shows a conversation taken from the first layer of the screen named by the descriptor's label,
 * revealing its chat bubbles one at a time. The constructor collects the layer's chat-bubble
 * elements, hides them, and shows only the first. Between OnEnter and OnLeave, each continue
 * button event reveals the next hidden bubble. Once all bubbles are visible, the next press ends
 * the chat. Rendering, key and touch input pass through to the layer, shifted by this object's
 * position.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;
using GameEngine.Racer.Events;
using GameEngine.Engine.input;

namespace GameEngine.Racer.Components
{
  internal class InkChatContent : InkObject
  {
    InkLayer m_chatContent;
    /// <summary>
    /// Bubbles are kept in the order the layer's elements enumerate. The number of leading visible
    /// entries marks how far the chat has progressed.
    /// </summary>
    List<InkObject> m_chatBubbles = new List<InkObject>();

    /// <summary>
    /// ctor
    /// </summary>
    public InkChatContent(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
    {
      m_chatContent = Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value;
      m_chatContent.Parent = this;

      foreach(KeyValuePair<string, InkObject> obj in m_chatContent.m_elements)
      {
        if(obj.Value.ObjectType == EInkType.EIK_CHAT_BUBBLE)
        {
          m_chatBubbles.Add( obj.Value );
          obj.Value.Visible = false;
        }
      }

      // With no bubbles nothing is shown, and the first continue press ends the chat at once.
      if( m_chatBubbles.Count > 0 )
        m_chatBubbles[0].Visible = true;
    }

    /// <summary>
    /// OnRender
    /// </summary>
    public override void OnRenderTest(float x = 0.0f, float y = 0.0f)
    {
      if (!Visible)
        return;
      m_chatContent.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
    }

    #region EVENT handling
    /// <summary>
    /// Called when entering the screen
    /// </summary>
    public override void OnEnter()
    {
      // The handler is registered on enter and removed on leave with the same flag, so continue
      // presses only advance the chat while this screen is active.
      Globals.s_eventManager.RegisterButtonHandler(HandleEvent, true);
    }
    /// <summary>
    /// Called when leaving the screen
    /// </summary>
    public override void OnLeave()
    {
      Globals.s_eventManager.UnregisterButtonHandler(HandleEvent, true);
    }

    /// <summary>
    /// Handle incoming button events 
    /// </summary>    
    public override bool HandleEvent(ButtonEvent btnEvent)
    {
      if( btnEvent.PressAction == EInkPressAction.EIPA_CHAT_CONTINUE )
      {
        // Counts the leading visible bubbles and stops at the first hidden one. For example, with
        // three bubbles and the first two shown, visCount is 2 and bubble 2 is revealed next.
        int visCount = 0;
        foreach ( InkObject obj in m_chatBubbles )
        {
          if (!obj.Visible)
            break;
          
          ++visCount;
        }
        
        if ( visCount < m_chatBubbles.Count )
        {
          m_chatBubbles[visCount].Visible = true;
        }
        else
        {
          // When every bubble is already visible, a finished event is dispatched first, followed
          // by a request to go back a screen.
          Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_CHAT_FINISHED, 0, false));
          Globals.s_eventManager.DispatchEvent(new ButtonEvent(EInkPressAction.EIPA_BACK_SCREEN, 0, false));
        }
      }

      // Returns true for every button event, including events other than continue.
      return true;
    }

    /// <summary>
    /// called when key is pressed 
    /// </summary>
    /// <param name="key"></param>
    public override void OnKeyPressed(Keys key)
    {
      if (!Visible || !Enable)
        return;

      m_chatContent.OnKeyPressed(key);
    }

    /// <summary>
    /// called when key is released
    /// </summary>
    /// <param name="key"></param>
    public override void OnKeyReleased(Keys key)
    {
      if (!Visible || !Enable)
        return;

      m_chatContent.OnKeyReleased(key);
    }

    /// <summary>
    /// Implements the handling of incoming touch events
    /// </summary>
    public override bool OnTouch(TouchEvent touchEvent)
    {
      if (!Visible || !Enable)
        return false;

      // Removes this object's offset so the layer sees touch coordinates in its own space. The
      // offset is added back afterwards so the caller gets the event unchanged.
      if (X != 0.0f || Y != 0.0f)
        touchEvent.RemoveOffset(X + AlignOffsetX, Y + AlignOffsetY, true);

      bool result = m_chatContent.OnTouch(touchEvent);

      if (X != 0.0f || Y != 0.0f)
        touchEvent.AddOffset(X + AlignOffsetX, Y + AlignOffsetY, true);

      return result;
    }

    /// <summary>
    /// Implements the handling of incoming touch move events
    /// </summary>
    public override bool OnMove(TouchEvent touchEvent)
    {
      if (!Visible || !Enable)
        return false;

      if (X != 0.0f || Y != 0.0f)
        touchEvent.RemoveOffset(X + AlignOffsetX, Y + AlignOffsetY, true);

      bool result = m_chatContent.OnMove(touchEvent);

      if (X != 0.0f || Y != 0.0f)
        touchEvent.AddOffset(X + AlignOffsetX, Y + AlignOffsetY, true);

      return result;
    }

    /// <summary>
    /// Implements the handling of incoming touch release events
    /// </summary>
    public override bool OnRelease(TouchEvent touchEvent)
    {
      if (!Visible || !Enable)
        return false;

      if (X != 0.0f || Y != 0.0f)
        touchEvent.RemoveOffset(X + AlignOffsetX, Y + AlignOffsetY, true);

      bool result = m_chatContent.OnRelease(touchEvent);

      if (X != 0.0f || Y != 0.0f)
        touchEvent.AddOffset(X + AlignOffsetX, Y + AlignOffsetY, true);

      return result;
    }
    #endregion
  }
}
