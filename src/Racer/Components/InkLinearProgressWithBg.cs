/*
 * A linear progress bar drawn over a background layer copied from a named screen, with the bar
 * sized to the background's bounds.
 */
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using GameEngine.Engine.math;
using GameEngine.Engine.input;
using Microsoft.Xna.Framework;

namespace GameEngine.Racer.Components
{
	internal class InkLinearProgressWithBg : InkProgress
	{
		private InkLayer m_bg = null;
		private InkLinearProgress m_progress = null;
	
		public InkLinearProgressWithBg(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{			
			// The descriptor's type is switched to the plain bar type while the inner bar is
			// built, so the bar picks the matching image list. It is then set back, so the
			// descriptor keeps its background type. The background is copied with copyCodes 0, so
			// its children stay shared with the screen's layer.
			switch(decriptor.m_type)
			{
				case EInkType.EIK_LINEAR_PROGRESS_BG:
					m_bg = new InkLayer(this, Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId("linear_progress")).m_layers[0].Value, 0);
					decriptor.ForceType(EInkType.EIK_LINEAR_PROGRESS);
					m_progress = new InkLinearProgress(this, decriptor);
					decriptor.ForceType(EInkType.EIK_LINEAR_PROGRESS_BG);
					break;
				case EInkType.EIK_RED_LINEAR_PROGRESS_BG:
					m_bg = new InkLayer(this, Globals.s_compLoader.GetScreen(Globals.s_compLoader.GetScreenId("red_linear_progress")).m_layers[0].Value, 0);
					decriptor.ForceType(EInkType.EIK_RED_LINEAR_PROGRESS);
					m_progress = new InkLinearProgress(this, decriptor);
					decriptor.ForceType(EInkType.EIK_RED_LINEAR_PROGRESS_BG);
					break;
				default:
					break;
			}
			
			// The bar takes the background's rectangle and is rescaled to fit it.
			m_progress.Rect = new Rect(m_bg.X, m_bg.Y, m_bg.Width, m_bg.Height);
			m_progress.RescaleLinearProgress(false);
		}
		
		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if(!Visible)
				return;
			
			m_bg.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
			m_progress.OnRenderTest(x + X, y + Y);
		}
	}
}
