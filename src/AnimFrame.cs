/*
 * Holds one animation frame: an ordered list of sub-frames and the time the frame lasts. Render,
 * colour and alpha calls pass to every sub-frame in turn. The query methods scan the list for
 * image or placeholder sub-frames, matching by exact runtime type, and return collision
 * rectangles, matching placeholders or their images. Both constructors copy only the list, not the
 * sub-frames, so the sub-frame objects are shared with the source. A change made through one
 * frame's sub-frames therefore shows in every frame that shares them.
 */
using System;
using System.Collections.Generic;

namespace GameEngine{
	class AnimFrame
    {
		/// <summary>
		/// Sub-frames in list order; the two render methods walk this list from the end, so the
		/// order here also sets the draw order.
		/// </summary>
		readonly List<AnimSubFrame> images;
		readonly float frameTime;
		/// <summary>
		/// Copies the list but keeps the same sub-frame references, so disabling a placeholder
		/// through the copy also disables it in src.
		/// </summary>
		public AnimFrame (AnimFrame src){
            this.frameTime = src.frameTime;
            this.images = new List<AnimSubFrame>(src.images);
		}
		public AnimFrame (List<AnimSubFrame> images , float frameTime){
            this.images = new List<AnimSubFrame>(images);
			this.frameTime = frameTime;
		}


		/// <summary>
		/// get collision rectangle of the first image that fits given dimensions
		/// </summary>
		public Rectanglef GetCollisionForFrameByDimensions(float width, float height)
        {
			float collisionWidth = 0 ;
			float collisionHeight = -1 ;
			AnimSubFrame subFrame = null;
			for (int i = 0; i < images.Count; i++)
            {
				subFrame = images [i];
				// Exact type match, so subclasses of AnimSubFrameImage are skipped. The first
				// image at least as large as the request wins; asking for 10x20 against images of
				// 8x30 then 12x25 returns 0,0,12,25.
				if (subFrame.GetType() == typeof(AnimSubFrameImage) && width <= ((AnimSubFrameImage)subFrame).GetImage().GetWidth() && height <= ((AnimSubFrameImage)subFrame).GetImage().GetHeight())
                {
					collisionWidth = ((AnimSubFrameImage)subFrame).GetImage().GetWidth();
					collisionHeight = ((AnimSubFrameImage)subFrame).GetImage().GetHeight();
					break;
                }

            }
			// collisionHeight starts at -1, so with no matching image, or an empty list, this test
			// fails and null is returned; a matched image with a zero side also gives null.
			if (collisionWidth > 0 && collisionHeight > 0)
			{
				return new Rectanglef(0, 0, collisionWidth, collisionHeight);
			}
			else
			{
				return null;
			}
		}

		public Rectanglef GetCollisionForFrameByArea(float area)
		{
			float collisionWidth = 0;
			float collisionHeight = -1;
			AnimSubFrame subFrame = null;
			for (int i = 0; i < images.Count; i++)
			{
				subFrame = images[i];
				// The starting product is 0 * -1, so the first image with a positive width*height
				// passes and the loop stops there; the result is that image's size, whatever the
				// sizes of later images.
				if (subFrame.GetType() == typeof(AnimSubFrameImage) && collisionWidth * collisionHeight < ((AnimSubFrameImage)subFrame).GetImage().GetWidth() * ((AnimSubFrameImage)subFrame).GetImage().GetHeight())
				{
					collisionWidth = ((AnimSubFrameImage)subFrame).GetImage().GetWidth();
					collisionHeight = ((AnimSubFrameImage)subFrame).GetImage().GetHeight();
					break;
				}

			}
			if (collisionWidth > 0 && collisionHeight > 0)
			{
				return new Rectanglef(0, 0, collisionWidth, collisionHeight);
			}
			else
			{
				return null;
			}
		}

		public List<AnimSubFramePlaceholder> GetPlaceholdersWithImage(string name , bool isPartialName = true)
        {
			List < AnimSubFramePlaceholder > toReturnList = new List<AnimSubFramePlaceholder>();
			// Partial matching uses string.Contains, which is ordinal and case-sensitive; name
			// "arm" matches both "arm_l" and "forearm" but not "Arm". The other branch needs an
			// exact Equals match.
			if (isPartialName )
            {
				AnimSubFrame subFrame = null;
				for (int i =0 ; i < images.Count ; i ++ )
                {
					subFrame = images[i];
					if (subFrame.GetType().Equals(typeof(AnimSubFramePlaceholder)) && ((AnimSubFramePlaceholder)subFrame).GetName().Contains (name))
					{
						toReturnList.Add((AnimSubFramePlaceholder)subFrame);
					}
				}
			}else
            {
				AnimSubFrame subFrame = null;
				for (int i = 0; i < images.Count; i++)
				{
					subFrame = images[i];
					if (subFrame.GetType().Equals(typeof(AnimSubFramePlaceholder)) && ((AnimSubFramePlaceholder)subFrame).GetName().Equals(name) )
					{
						toReturnList.Add((AnimSubFramePlaceholder)subFrame);
					}
				}
			}
			return toReturnList;
        }
		/// <summary>
		/// Only exact names match here, and the result holds each matching placeholder's image in
		/// list order; disabled placeholders are still included, since their enabled state is not
		/// checked.
		/// </summary>
		public List<Engine.Image> GetImagesByName(string name)
		{
			List<Engine.Image> toReturnList = new List<Engine.Image>();
			AnimSubFrame subFrame = null;
			for (int i = 0; i < images.Count; i++)
			{
				subFrame = images[i];
				if (subFrame.GetType().Equals(typeof(AnimSubFramePlaceholder)) && ((AnimSubFramePlaceholder)subFrame).GetName().Equals(name))
				{
					toReturnList.Add(((AnimSubFramePlaceholder)subFrame).GetImage());
				}
			}
			return toReturnList;
		}
		/// <summary>
		/// will not show placeholders of this name
		/// </summary>
		public void DisablePlaceholdersImageFromFrames(string imageName)
		{
			AnimSubFrame subFrame = null;
			for (int i = 0; i < images.Count; i++)
			{
				subFrame = images[i];
				// Exact-name match only; the sub-frame objects are shared with any frame copied
				// from or into this one, so the disable shows there too.
				if (subFrame.GetType().Equals(typeof(AnimSubFramePlaceholder)) && ((AnimSubFramePlaceholder)subFrame).GetName().Equals(imageName))
				{
					((AnimSubFramePlaceholder)subFrame).SetEnable(false);
				}
			}
		}

		public float GetFrameTime ()
		{
			return this.frameTime;
		}

		public List<AnimSubFrame> GetImages ()
		{
			// A new list, so callers can reorder or add entries without changing this frame,
			// though the sub-frames in it are the same objects.
			return new List<AnimSubFrame> (images);
		}



		/// <summary>
		/// render all images in frame
		/// source from last to first (images are naturally sorted by z axie )
		/// </summary>
		public void OnRender(float x, float y, float scale)
        {
            // Index 0 is drawn last, after every other sub-frame.
            for (int i =  images.Count - 1 ; i >=  0 ; i -- )
            {
				images [i].OnRender (x, y, scale);
            }
        }
		/// <summary>
		/// render all images in frame
		/// source from last to first (images are naturally sorted by z axie )
		/// </summary>
		public void OnRenderFlipHorizontal(float x, float y, float scale)
		{
			for (int i = images.Count - 1; i >= 0; i--)
			{
				images[i].OnRenderFlipHorizontal(x, y, scale);
			}
		}

		/// <summary>
		/// set alpha of all images
		/// </summary>
		public void SetA(float alpha)
        {
			for (int i = 0; i < images.Count; i++)
			{
				images[i].SetA(alpha);
			}
		}

		public void SetColor(Microsoft.Xna.Framework.Color color)
		{
			for (int i = 0; i < images.Count; i++)
			{
				images[i].SetColor(color);
			}
		}
		public void SetColor(byte red, byte green , byte blue, byte alpha)
		{
			for (int i = 0; i < images.Count; i++)
			{
				images[i].SetColor(red, green, blue, alpha);
			}
		}
	}
}
