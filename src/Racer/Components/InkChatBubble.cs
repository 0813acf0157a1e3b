/*
 * Draws the first layer of the screen named by the descriptor's label in place of this object, but
 * only while this object is visible.
 */
using Microsoft.Xna.Framework.Input;
using GameEngine.Racer.Events;
using GameEngine.Engine.input;

namespace GameEngine.Racer.Components
{
  internal class InkChatBubble : InkObject
  {
    InkLayer m_chatBubble;

    /// <summary>
    /// ctor
    /// </summary>
    public InkChatBubble(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
    {
      m_chatBubble = Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId(decriptor.m_label)).m_layers[0].Value;
      m_chatBubble.Parent = this;
    }

    /// <summary>
    /// OnRender
    /// </summary>
    public override void OnRenderTest(float x = 0.0f, float y = 0.0f)
    {
      if (!Visible)
        return;

      // The layer's origin is the caller's x,y plus this object's position and alignment offset.
      m_chatBubble.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
    }
  }
}
