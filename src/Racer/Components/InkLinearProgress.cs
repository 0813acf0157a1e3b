/*
 * A horizontal progress bar that shows part of its images according to the progress value held by
 * InkProgress. With an empty descriptor label it uses three images from an image list: a left cap,
 * a stretched middle and a right cap. Otherwise it uses one image named by the label.
 * RescaleLinearProgress fits the images to the bar and precomputes the share of the width taken by
 * a cap and by the middle. OnRenderTest uses those shares to decide how much of each image to
 * show.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using GameEngine.Racer.Components.Specialized;
using GameEngine.Racer.Events;
using GameEngine.Racer.Constants;
using GameEngine.Engine.math;
using GameEngine.Engine.input;

namespace GameEngine.Racer.Components
{
	internal class InkLinearProgress : InkProgress
	{
		private enum EInkLinearProgressMode
		{
			EILPM_ONE_PART = 0,
			EILPN_THREE_PART = 1
		}
		
		private EInkLinearProgressMode m_mode = EInkLinearProgressMode.EILPM_ONE_PART;
		
		private InkImage m_left = null;
		private InkImage m_middle = null;
		private InkImage m_right = null;
		
		/// <summary>
		/// The fractions of the bar width taken by the left cap and by the middle, set by
		/// RescaleLinearProgress in three-part mode.
		/// </summary>
		private float m_edgeThreshold = 0f;
		private float m_middleThreshold = 0f;
		
		public InkLinearProgress(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			if(decriptor.m_label == null || decriptor.m_label.Length == 0)
			{
				m_mode = EInkLinearProgressMode.EILPN_THREE_PART;
			}
			else
			{
				m_mode = EInkLinearProgressMode.EILPM_ONE_PART;
			}
			
			ImageListConstants constants = ImageListConstants.ILC_UNKNOWN;
			bool flip = false;
			
			// The descriptor type picks the image list, and an unlisted type leaves ILC_UNKNOWN.
			// Only the left-green bar in three-part mode has its caps flipped.
			switch(decriptor.m_type)
			{
				case EInkType.EIK_LINEAR_PROGRESS:
					constants = ImageListConstants.ILC_LINEAR_PROGRESS;
					break;
				case EInkType.EIK_RED_LINEAR_PROGRESS:
					constants = ImageListConstants.ILC_RED_LINEAR_PROGRESS;
					break;
				case EInkType.EIK_LEFT_GREEN_LINEAR_PROGRESS:
					constants = ImageListConstants.ILC_LEFT_GREEN_LINEAR_PROGRESS;
					if(m_mode == EInkLinearProgressMode.EILPN_THREE_PART)
					{
						flip = true;
					}
					break;
				case EInkType.EIK_RIGHT_GREEN_LINEAR_PROGRESS:
					constants = ImageListConstants.ILC_RIGHT_GREEN_LINEAR_PROGRESS;
					break;
				default:
					break;
			}
			
			if(m_mode == EInkLinearProgressMode.EILPN_THREE_PART)
			{
				m_left = new InkImage(this, ImageConstants.GetImage(constants, 0), true);
				m_middle = new InkImage(this, ImageConstants.GetImage(constants, 1), true);
				m_right = new InkImage(this, ImageConstants.GetImage(constants, 2), true);
			}
			else
			{
				// One-part mode loads the label as the image name and may tint it with the
				// descriptor's special colour.
				m_middle = new InkImage(this, decriptor.m_label, false);
				
				if(decriptor.m_fntcolor_special)
				{
					m_middle.SetColor(decriptor.m_fntcolor_specialR, decriptor.m_fntcolor_specialG, decriptor.m_fntcolor_specialB, decriptor.m_fntcolor_specialA);
				}
			}
			RescaleLinearProgress(flip);
		}

		/// <summary>
		/// Float and percent updates both pass the value unchanged to SetProgress, and true is
		/// returned for any update.
		/// </summary>
		public override bool HandleEvent(ValueUpdateEvent valueUpdate) 
		{
			if(valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_FLOAT)
			{
				SetProgress(valueUpdate.m_floatValue);
			}
			else if(valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_FLOAT_PERCENT)
			{
				SetProgress(valueUpdate.m_floatValue);
			}
			return true;
		}
		
		/// <summary>
		/// Caps taller than the bar are scaled down by Height over cap height, and the middle's
		/// height shrinks by the same factor. The middle is then stretched over the width left
		/// between the caps. Example: Width 200 with 10-wide caps gives a middle of 180,
		/// m_edgeThreshold 0.05 and m_middleThreshold 0.9.
		/// </summary>
		public void RescaleLinearProgress(bool flip = false)
		{
			if(m_mode == EInkLinearProgressMode.EILPN_THREE_PART)
			{
				float tmp = Height / m_left.Height;
				if(tmp < 1f)
				{
					m_left.Rescale(tmp);
					m_right.Rescale(tmp);
					m_middle.Height *= tmp;
				}
				
				if(flip)
				{
					m_left.Flip(0xFF, 0x00);
					m_right.Flip(0xFF, 0x00);
				}
				
				m_middle.Width = Width - m_left.Width - m_right.Width;
				m_middle.Rescale();
				
				m_edgeThreshold = m_left.Width / Width;
				m_middleThreshold = m_middle.Width / Width;
			}
			else
			{
				m_middle.Width = Width;
				m_middle.Height = Height;
				m_middle.Rescale();
			}
		}

		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if(!Visible)
				return;
			
			// x is rounded down to a whole pixel; y is not.
			float tempOffX = (float)Math.Floor(x + X + AlignOffsetX);
			
			if(m_mode == EInkLinearProgressMode.EILPM_ONE_PART)
			{
				if(m_progressValue > 0.995f)
				{
					m_middle.OnRenderTest(tempOffX, y + Y + AlignOffsetY);
					return;
				}
				
				// Shows the fraction 0..progress of the image, or progress..1 when inverted.
				m_middle.OnRenderTest(tempOffX, y + Y + AlignOffsetY, (m_inverted ? m_progressValue : 0f), 0f, (m_inverted ? 1f : m_progressValue), 1f);
			}
			else
			{
				if(m_progressValue > 0.995f) // 0.995 is used becouse of the problem with floating points that causes rendering the progress even when the m_progressValue = 1
				{
					m_left.OnRenderTest(tempOffX, y + Y + AlignOffsetY);
					m_middle.OnRenderTest(tempOffX + m_left.Width, y + Y + AlignOffsetY);
					m_right.OnRenderTest(tempOffX + m_left.Width + m_middle.Width, y + Y + AlignOffsetY);
					return;
				}
				
				float tmp1, tmp2;
				// Once progress passes both caps' share (0.1 in the example above), the caps draw
				// whole and only the middle is cut. Example: progress 0.5 gives (0.5-0.1)/0.9 ≈
				// 0.444 and floor(180 × 0.444) = 80 pixels of middle. The right cap is then placed
				// right after those 80 pixels.
				if(m_progressValue > 2f * m_edgeThreshold)
				{
					tmp1 = (m_progressValue - 2f * m_edgeThreshold) / m_middleThreshold;
					tmp2 = (float)Math.Floor(m_middle.Width * tmp1);
					tmp1 = tmp2 / m_middle.Width;
					
					m_left.OnRenderTest(tempOffX, y + Y + AlignOffsetY);
					m_middle.OnRenderTest(tempOffX + m_left.Width, y + Y + AlignOffsetY, 0f, 0f, tmp1, 1f);
					m_right.OnRenderTest(tempOffX + m_left.Width + tmp2, y + Y + AlignOffsetY);
				}
				else
				{
					// Below that share no middle is drawn. The left cap shows its leading tmp1
					// fraction and the right cap its trailing one. Example: progress 0.05 with
					// 10-wide caps gives tmp1 0.5, so the left cap draws 0..0.5 and the right cap
					// 0.5..1, shifted by floor(5-5) = 0.
					tmp1 = m_progressValue / (2f * m_edgeThreshold);
					
					m_left.OnRenderTest(tempOffX, y + Y + AlignOffsetY, 0f, 0f, tmp1, 1f);
					m_right.OnRenderTest(tempOffX +(float)Math.Floor(m_left.Width * tmp1 - m_left.Width*(1f-tmp1)), y + Y + AlignOffsetY, 1f-tmp1, 0f, 1f, 1f);
				}
			}
		}
	}
}
