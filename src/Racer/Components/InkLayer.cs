/*
 * A layer holds an ordered list of named child ink objects and relays lifecycle, render, input and
 * property calls to them, shifting positions by its own offset. The forward render passes draw
 * children in list order. The touch handlers try children from the end of the list, and the first
 * child that accepts a touch ends the search. The offset used for both drawing and touches is the
 * sum of the layer position, its alignment offset and an attachment offset set by AttachToButton.
 * A layer is built empty, by copying another layer with a mask that picks which child kinds get
 * their own instances, or from the first layer of a screen named by a descriptor label.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameEngine.Racer.Components.Specialized;
using GameEngine.Engine.math;
using GameEngine.Engine.input;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components
{
	internal class InkLayer : InkObject
	{
		/// <summary>
		/// Name/object pairs in draw order. This is a list rather than a dictionary, so names may
		/// repeat and a lookup by name returns the first match. The objects may be shared with the
		/// layer or screen they were copied from.
		/// </summary>
		public List<KeyValuePair<string, InkObject>> m_elements = new List<KeyValuePair<string, InkObject>>();
		/// <summary>
		/// Set by AttachToButton and added into GetOffsetX/GetOffsetY, so they move both the
		/// drawing position and touch coordinates.
		/// </summary>
		private float m_attachmentOffsetX = 0f;
		private float m_attachmentOffsetY = 0f;
		
		/// <summary>
		/// Filled by FindArrow on the first AttachToButton call and reused afterwards.
		/// </summary>
		private InkImage m_arrow = null;
		
		/// <summary>
		/// These helpers OR EInkCopyCodes flags into masks for the copying constructor. Each flag
		/// picks a child kind that gets a fresh instance instead of a shared reference.
		/// </summary>
		public static int InkImages()
		{
			return ((int)EInkCopyCodes.EIC_IMAGES);
		}
		
		public static int InkImagesAndStars()
		{
			return ((int)EInkCopyCodes.EIC_IMAGES) |
			       ((int)EInkCopyCodes.EIC_STARS);
		}
		
		public static int InkTextsAndImages()
		{
			return ((int)EInkCopyCodes.EIC_TEXTS) |
			       ((int)EInkCopyCodes.EIC_IMAGES);
		}
		
		public static int InkUpdatables()
		{
			return ((int)EInkCopyCodes.EIC_UPDATABLE_TEXTS) |
			       ((int)EInkCopyCodes.EIC_UPDATABLE_IMAGES);
		}
		
		public static int InkStanding()
		{
			return ((int)EInkCopyCodes.EIC_STANDING_SPECIAL) |
			       ((int)EInkCopyCodes.EIC_UPDATABLE_IMAGES);
		}
		
		/// <summary>
		/// Texts, layers, buttons and images. Of these masks it is the only one that includes
		/// EIC_LAYERS, so nested layers are copied too.
		/// </summary>
		public static int InkFDDDisk()
		{
			return ((int)EInkCopyCodes.EIC_TEXTS) |
			       ((int)EInkCopyCodes.EIC_LAYERS) |
			       ((int)EInkCopyCodes.EIC_BUTTONS) |
			       ((int)EInkCopyCodes.EIC_IMAGES);
		}
		
		public InkLayer(InkObject parent) : base(parent)
		{
			m_objectType = EInkType.EIK_LAYER;
		}
		
		/// <summary>
		/// The element list is first copied shallowly, so every child starts out shared with src.
		/// When copyCodes is positive, each child whose kind matches a flag in the mask is replaced
		/// by a new instance built from the old one, under the same name. For example, with
		/// InkImagesAndStars, image places and stars are duplicated while texts and buttons stay
		/// shared. A nested layer that gets copied uses InkTextsAndImages for its own children.
		/// </summary>
		public InkLayer(InkObject parent, InkLayer src, int copyCodes = 0) : base(parent, src)
		{
			m_elements = new List<KeyValuePair<string, InkObject>>(src.m_elements);
			for(int i=0;i<m_elements.Count;i++)
			{
				if(copyCodes > 0)
				{
					string columnName = m_elements[i].Key;
					
					switch(m_elements[i].Value.ObjectType)
					{
						case EInkType.EIK_IMAGE_PLACE:
							if((copyCodes & (int)EInkCopyCodes.EIC_IMAGES) != 0)
							{
								m_elements[i] = new KeyValuePair<string, InkObject>(columnName, new InkImage(this, (InkImage) m_elements[i].Value));
							}
							break;
						case EInkType.EIK_IMAGE_UPDATABLE_PLACE:
							if((copyCodes & (int)EInkCopyCodes.EIC_UPDATABLE_IMAGES) != 0)
							{
								m_elements[i] = new KeyValuePair<string, InkObject>(columnName, new InkImage(this, (InkImage) m_elements[i].Value));
							}
							break;
						case EInkType.EIK_TEXT:
							if((copyCodes & (int)EInkCopyCodes.EIC_TEXTS) != 0)
							{
								m_elements[i] = new KeyValuePair<string, InkObject>(columnName, new InkText(this, (InkText) m_elements[i].Value));
							}
							break;
						case EInkType.EIK_TEXT_UPDATABLE:
							if((copyCodes & (int)EInkCopyCodes.EIC_UPDATABLE_TEXTS) != 0)
							{
								m_elements[i] = new KeyValuePair<string, InkObject>(columnName, new InkText(this, (InkText) m_elements[i].Value));
							}
							break;
						case EInkType.EIK_STANDING:
							if((copyCodes & (int)EInkCopyCodes.EIC_STANDING_SPECIAL) != 0)
							{
								m_elements[i] = new KeyValuePair<string, InkObject>(columnName, new InkStanding(this, (InkStanding) m_elements[i].Value));
							}
							break;
						// Scrollbars are copied under EIC_UPDATABLE_IMAGES, the same flag as
						// updatable image places.
						case EInkType.EIK_VERTICAL_SCROLLBAR:
							if((copyCodes & (int)EInkCopyCodes.EIC_UPDATABLE_IMAGES) != 0)
							{
								m_elements[i] = new KeyValuePair<string, InkObject>(columnName, new InkVerticalScrollbar(this, (InkVerticalScrollbar) m_elements[i].Value));
							}
							break;
						case EInkType.EIK_STAR:
							if((copyCodes & (int)EInkCopyCodes.EIC_STARS) != 0)
							{
								m_elements[i] = new KeyValuePair<string, InkObject>(columnName, new InkStar(this, (InkStar) m_elements[i].Value));
							}
							break;
						case EInkType.EIK_BUTTON_PLACE:
							if((copyCodes & (int)EInkCopyCodes.EIC_BUTTONS) != 0)
							{
								m_elements[i] = new KeyValuePair<string, InkObject>(columnName, new InkButton(this, (InkButton) m_elements[i].Value));
							}
							break;	
						case EInkType.EIK_LAYER:
							if((copyCodes & (int)EInkCopyCodes.EIC_LAYERS) != 0)
							{
								m_elements[i] = new KeyValuePair<string, InkObject>(columnName, new InkLayer(this, (InkLayer) m_elements[i].Value, InkTextsAndImages()));
							}
							break;
						default:
							break;
					}
				}
				
				// This runs for every child, copied or shared, so a shared child's Parent now
				// points at this layer instead of src.
				m_elements[i].Value.Parent = this;
			}
			m_objectType = EInkType.EIK_LAYER;
		}
		
		/// <summary>
		/// The screen id is looked up from the descriptor label, and the element list of that
		/// screen's first layer is taken. The children are shared with that layer, not copied. When
		/// no screen is found, the layer stays empty and CalculateSize is skipped.
		/// </summary>
		public InkLayer(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor)
		{
			ScreenEnum screenEnum = Globals.s_compLoader.GetScreenId(decriptor.m_label);
			SVGParser screen = Globals.s_compLoader.GetScreen(screenEnum);
			if(screen != null)
			{
				m_elements = new List<KeyValuePair<string, InkObject>>(screen.m_layers[0].Value.m_elements); 
				CalculateSize();
			}
			else
			{
				m_elements = new List<KeyValuePair<string, InkObject>>();
			}
			
			for(int i=0;i<m_elements.Count;i++)
			{
				m_elements[i].Value.Parent = this;
			}
			m_objectType = EInkType.EIK_LAYER;
			
			// A layer bound to a real target starts hidden and becomes visible through a boolean
			// value update in HandleEvent.
			if(m_targetId != TargetConstantsId.TCI_UNKNOWN && m_targetId != TargetConstantsId.TCI_EMPTY)
			{
				Visible = false;
			}
		}
		
		~InkLayer()
		{
		}

		/// <summary>
		/// Only boolean updates matter, and their value becomes Visible. Other update types are
		/// ignored, and true is returned in every case.
		/// </summary>
		public override bool HandleEvent(ValueUpdateEvent valueUpdate) 
		{
			if(valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
			{				
				Visible = valueUpdate.m_boolValue;
			}
			
			return true;
		}

		public override void OnEnter()
		{
			foreach(var element in m_elements)
			{
				element.Value.OnEnter();	
			}
		}

		public override void OnLateEnter()
		{
			foreach(var element in m_elements)
			{
				element.Value.OnLateEnter();
			}
		}

		/// <summary>
		/// A hidden or disabled layer stops here, so none of its children advance.
		/// </summary>
		public override void OnUpdate(float dt)
		{
			if(!Visible || !Enable)
				return;
			
			foreach(var element in m_elements)
			{
				element.Value.OnUpdate(dt);
			}
		}

		public override void OnEarlyLeave()
		{
			foreach(var element in m_elements)
			{
				element.Value.OnEarlyLeave();
			}
		}

		public override void OnLeave()
		{
			foreach(var element in m_elements)
			{
				element.Value.OnLeave();
			}
		}
		
		/// <summary>
		/// Children are drawn in list order at the caller's position plus this layer's combined
		/// offset. The offset is computed once for the whole pass.
		/// </summary>
		public override void OnRenderTest(float x = 0f, float y = 0f)
		{
			if(!Visible)
				return;
			
			float offsetX = GetOffsetX();
			float offsetY = GetOffsetY();
			
			foreach(var element in m_elements)
			{
				element.Value.OnRenderTest(x+offsetX, y+offsetY);
			}
		}
		
		/// <summary>
		/// Same as OnRenderTest, but walks the list from the last child to the first.
		/// </summary>
		public override void OnReverseRenderTest(float x = 0f, float y = 0f)
		{
			if(!Visible)
				return;
			
			float offsetX = GetOffsetX();
			float offsetY = GetOffsetY();
			
			for(int i= (m_elements.Count - 1); i >= 0; i--)
			{
				m_elements[i].Value.OnRenderTest(x+offsetX, y+offsetY);
			}
		}
		
		/// <summary>
		/// Draws in reverse order, clipped horizontally to the absolute range minX..maxX. Children
		/// wholly outside the range are skipped, and a child crossing an edge gets fractions of its
		/// own width. Example: with x+offset 0, a child at X 10 with Width 100, minX 30 and maxX
		/// 200, the child spans 10..110. Then minOffsetX = -(0-30+10)/100 = 0.2 and maxOffsetX =
		/// 1-(110-200)/100 = 1.9, clamped to 1, so the fraction 0.2..1 is drawn.
		/// </summary>
		public override void OnReverseRenderTest(float x, float y, float minX, float maxX)
		{
			if(!Visible)
				return;
			
			float offsetX = GetOffsetX();
			float offsetY = GetOffsetY();
			
			float minOffsetX;
			float minOffsetY;
			float maxOffsetX;
			float maxOffsetY;
			
			for(int i= (m_elements.Count - 1); i >= 0; i--)
			{
				var element = m_elements[i].Value;
				
				if(element.X + x + offsetX + element.Width < minX)
					continue;
				
				if(maxX < element.X + x + offsetX)
					continue;
				
				if((element.X + x + offsetX < minX) || (maxX < element.X + x + offsetX + element.Width))
				{
					minOffsetX = -(x + offsetX - minX + element.X) / element.Width;
					maxOffsetX = 1f - (x + offsetX + element.X + element.Width - maxX) / element.Width;
					minOffsetY = 0f;
					maxOffsetY = 1f;
					
					if(minOffsetX < 0f) minOffsetX = 0f;
					if(maxOffsetX > 1f) maxOffsetX = 1f;
					
					element.OnRenderTest(x+offsetX, y+offsetY, minOffsetX, minOffsetY, maxOffsetX, maxOffsetY);
				}
				else
				{
					element.OnRenderTest(x+offsetX, y+offsetY);
				}
			}
		}
		
		/// <summary>
		/// Draws children shifted by a scroll offset and clips them vertically to 0..Parent.Height,
		/// so Parent must be set. offsetY moves both the visibility test and the draw position.
		/// Example with Parent.Height 100: a child at shifted Y -20 with height 50 gets
		/// renderOffsetY = 1-30/50 = 0.4 and is drawn from fraction 0.4 to 1. A child at Y 80 gets
		/// renderSizeY = 20/50 = 0.4 and is drawn from 0 to 0.4.
		/// </summary>
		public override void OnRenderTest(float x, float y, float offsetX, float offsetY)
		{
			if(!Visible)
				return;
			
			float offX = GetOffsetX() + offsetX;
			float offY = GetOffsetY() + offsetY;
			float elementY = 0f;
			float elementH = 0f;
			float renderOffsetY;
			float renderSizeY;
			
			for(int i=0;i<m_elements.Count;i++)
			{
				elementY = m_elements[i].Value.Y + offsetY;
				elementH = m_elements[i].Value.Height;
				
				// Skips hidden children and those lying wholly above 0 or starting below
				// Parent.Height.
				if(m_elements[i].Value.Visible == false || elementY+elementH <= 0 || elementY > Parent.Height)
					continue;
				
				if(elementY < 0 && elementY+elementH > 0)
				{
					renderOffsetY = 1f - ((elementH + elementY) / elementH);
					m_elements[i].Value.OnRenderTest(x+offX, y+offY, 0, renderOffsetY, 1f, 1f);
				}
				else if(elementY < Parent.Height && elementY+elementH > Parent.Height)
				{
					renderSizeY = (Parent.Height - elementY) / elementH;
					m_elements[i].Value.OnRenderTest(x+offX, y+offY, 0, 0, 1f, renderSizeY);
				}
				else
				{
					//draw fully
					m_elements[i].Value.OnRenderTest(x+offX, y+offY);
				}
			}
		}
		
		/// <summary>
		/// Uses the same vertical clipping as the scroll variant, but each child also moves right
		/// by its index times elementOffset. For example, an elementOffset of 5 shifts the first
		/// three children by 0, 5 and 10. Here a child starting exactly at Parent.Height is skipped
		/// as well.
		/// </summary>
		public override void OnHorizontalSkewRenderTest(float elementOffset, float x = 0f, float y = 0f, float offsetX = 0f, float offsetY = 0f)
		{
			if(!Visible)
				return;
			
			float offX = GetOffsetX() + offsetX;
			float offY = GetOffsetY() + offsetY;
			float elementZ = 0f;
			float elementY = 0f;
			float elementH = 0f;
			float renderOffsetY;
			float renderSizeY;
			
			for(int i=0;i<m_elements.Count;i++)
			{
				elementY = m_elements[i].Value.Y + offsetY;
				elementH = m_elements[i].Value.Height;
				elementZ = i * elementOffset;
				
				if(m_elements[i].Value.Visible == false || elementY+elementH <= 0 || elementY >= Parent.Height)
					continue;
				
				if(elementY < 0 && elementY+elementH > 0)
				{
					renderOffsetY = 1f - ((elementH + elementY) / elementH);
					m_elements[i].Value.OnRenderTest(x+offX+elementZ, y+offY, 0, renderOffsetY, 1f, 1f);
				}
				else if(elementY < Parent.Height && elementY+elementH > Parent.Height)
				{
					renderSizeY = (Parent.Height - elementY) / elementH;
					m_elements[i].Value.OnRenderTest(x+offX+elementZ, y+offY, 0, 0, 1f, renderSizeY);
				}
				else
				{
					//draw fully
					m_elements[i].Value.OnRenderTest(x+offX+elementZ, y+offY);
				}
			}
		}

		/// <summary>
		/// Clips children to a box given as fractions of this layer's size. clipRectX/clipRectY are
		/// the left and top fractions, and clipRectW/clipRectH are the right and bottom fractions,
		/// not widths. An inverted box draws nothing. Example: Width 200 with fractions 0.25 and
		/// 0.75 gives 50..150, and a child at X 30 with width 40 spans 30..70. So minX = (50-30)/40
		/// = 0.5, and maxX stays 1.
		/// </summary>
		public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
		{
			if(!Visible)
				return;
			
			if(clipRectX > clipRectW || clipRectY > clipRectH)
				return;
			
			float offsetX = GetOffsetX();
			float offsetY = GetOffsetY();

			// The clip box is in the same space as the child X and Y values, made from this
			// layer's size times the fractions.
			float clipX1 = Width * clipRectX;
			float clipX2 = Width * clipRectW;
			float clipY1 = Height * clipRectY;
			float clipY2 = Height * clipRectH;
			
			float elementX = 0f;
			float elementY = 0f;
			float elementW = 0f;
			float elementH = 0f;
			
			float minX = 0f;
			float minY = 0f;
			float maxX = 1f;
			float maxY = 1f;
			
			for(int i=0;i<m_elements.Count;i++)
			{
				// The fractions are reset for each child, so one child's clipping does not carry
				// over to the next.
				minX = 0f;
				minY = 0f;
				maxX = 1f;
				maxY = 1f;
				
				elementX = m_elements[i].Value.X;
				elementY = m_elements[i].Value.Y;
				elementW = m_elements[i].Value.Width;
				elementH = m_elements[i].Value.Height;
				
				if(elementX + elementW <= clipX1 || elementX >= clipX2 || elementY + elementH <= clipY1 || elementY >= clipY2)
					continue;
				
				if(elementX < clipX1 && elementX + elementW > clipX1)
				{
					minX = (clipX1 - elementX) / elementW;
				}
				
				if(elementX < clipX2 && elementX + elementW > clipX2)
				{
					maxX = (clipX2 - elementX) / elementW;
				}
				
				if(elementY < clipY1 && elementY + elementH > clipY1)
				{
					minY = (clipY1 - elementY) / elementH;
				}
				
				if(elementY < clipY2 && elementY + elementH > clipY2)
				{
					maxY = (clipY2 - elementY) / elementH;
				}
				
				if(m_elements[i].Value.ObjectType == EInkType.EIK_IMAGE_PLACE)
				{
					m_elements[i].Value.OnRenderTest(x+offsetX, y+offsetY, minX, minY, maxX, maxY);
				}
				else
				{
					m_elements[i].Value.OnRenderTest(x+offsetX, y+offsetY, minX, minY, maxX, maxY);
				}
			}
		}
		
		/// <summary>
		/// The base state is set first. Among the children, only image places and updatable image
		/// places receive the new state.
		/// </summary>
		public override void SetEnable(bool enable)
		{
			base.SetEnable(enable);
			
			foreach(var element in m_elements)
			{
				if(element.Value.ObjectType == EInkType.EIK_IMAGE_PLACE)
				{
					element.Value.SetEnable(enable);
				}
				else if(element.Value.ObjectType == EInkType.EIK_IMAGE_UPDATABLE_PLACE)
				{
					element.Value.SetEnable(enable);
				}
			}
		}
		
		/// <summary>
		/// Only image and updatable image children get the glow, and base.SetGlow is not invoked
		/// here.
		/// </summary>
		public override void SetGlow(bool glow)
		{
			foreach(var element in m_elements)
			{
				if(element.Value.ObjectType == EInkType.EIK_IMAGE_PLACE)
				{
					element.Value.SetGlow(glow);
				}
				else if(element.Value.ObjectType == EInkType.EIK_IMAGE_UPDATABLE_PLACE)
				{
					element.Value.SetGlow(glow);
				}
			}
		}
		
		/// <summary>
		/// Searches direct children only, without descending into nested layers. Returns the first
		/// pair whose key matches, or null when none does.
		/// </summary>
		public InkObject GetInkObjectByName(string name)
		{
			foreach(var element in m_elements)
			{
				if(element.Key == name)
				{
					return element.Value;
				}
			}
			
			return null;
		}

		/// <summary>
		/// A zero Width or Height is filled with the furthest right or bottom edge of the children;
		/// a non-zero size is kept. The running maximum starts at 0, so the extent is measured from
		/// this layer's origin. Example: children at X 10 with width 30 and at X 50 with width 20
		/// give width 70. With no children, the size stays 0.
		/// </summary>
		public void CalculateSize()
		{
			float tmp = 0f;
			if(Width == 0)
			{
				tmp = 0f;
				foreach(var element in m_elements)
				{
					if(tmp < element.Value.X + element.Value.Width)
					{
						tmp = element.Value.X + element.Value.Width;
					}
				}
				Rect.m_w = tmp;
			}
			if(Height == 0)
			{
				tmp = 0f;
				foreach(var element in m_elements)
				{
					if(tmp < element.Value.Y + element.Value.Height)
					{
						tmp = element.Value.Y + element.Value.Height;
					}
				}
				Rect.m_h = tmp;
			}
		}
		
		/// <summary>
		/// Scales this layer's width and height and passes the same factor to each child. Positions
		/// are not changed at this level.
		/// </summary>
		public override void SetScale(float newScale)
		{
			Width *= newScale;
			Height *= newScale;
			foreach(var element in m_elements)
			{
				element.Value.SetScale(newScale);
			}
		}
		
		/// <summary>
		/// Removes the layer offset so touch coordinates are local, then tries children from the
		/// last to the first until one accepts. The offset is then added back, so the caller's
		/// event ends as it was received. A hidden or disabled layer returns false and leaves the
		/// event alone.
		/// </summary>
		public override bool OnTouch(TouchEvent touchEvent)
		{
			if(!Visible || !Enable)
				return false;
			
			bool touchOnObject = false;
			if(IsOffsetChangedRequired())
			{
				touchEvent.RemoveOffset(GetOffsetX(), GetOffsetY(), true);
			}
			
			for(int i=m_elements.Count-1;i>=0;i--)
			{
				if(m_elements[i].Value.OnTouch(touchEvent) == true)
				{
					touchOnObject = true;
					break;
				}
			}
			
			if(IsOffsetChangedRequired())
			{
				touchEvent.AddOffset(GetOffsetX(), GetOffsetY(), true);
			}
			
			return touchOnObject;	
		}
		
		/// <summary>
		/// Uses the same offset handling and last-to-first search as OnTouch, for move events.
		/// </summary>
		public override bool OnMove(TouchEvent touchEvent)
		{
			if(!Visible || !Enable)
				return false;
			
			bool touchOnObject = false;
			if(IsOffsetChangedRequired())
			{
				touchEvent.RemoveOffset(GetOffsetX(), GetOffsetY(), true);
			}
			
			for(int i=m_elements.Count-1;i>=0;i--)
			{
				if(m_elements[i].Value.OnMove(touchEvent) == true)
				{
					touchOnObject = true;
					break;
				}
			}
			
			if(IsOffsetChangedRequired())
			{
				touchEvent.AddOffset(GetOffsetX(), GetOffsetY(), true);
			}
			
			return touchOnObject;
		}
		
		/// <summary>
		/// Same as OnTouch for release events; the first child returning true ends the search.
		/// </summary>
		public override bool OnRelease(TouchEvent touchEvent)
		{
			if(!Visible || !Enable)
				return false;
			
			bool touchOnObject = false;
			if(IsOffsetChangedRequired())
			{
				touchEvent.RemoveOffset(GetOffsetX(), GetOffsetY(), true);
			}
			
			for(int i=m_elements.Count-1;i>=0;i--)
			{
				if(m_elements[i].Value.OnRelease(touchEvent) == true)
				{
					touchOnObject = true;
					break;
				}
			}
			
			if(IsOffsetChangedRequired())
			{
				touchEvent.AddOffset(GetOffsetX(), GetOffsetY(), true);
			}
			
			return touchOnObject;
		}
		
		/// <summary>
		/// Key events go to every child in list order. Unlike touches, no child can keep the others
		/// from receiving them.
		/// </summary>
		public override void OnKeyPressed(Keys key)
		{
			if(!Visible || !Enable)
				return;
			
			foreach(var element in m_elements)
			{
				element.Value.OnKeyPressed(key);
			}
		}
		
		public override void OnKeyHold(Keys key)
		{
			if(!Visible || !Enable)
				return;
			
			foreach(var element in m_elements)
			{
				element.Value.OnKeyHold(key);
			}
		}
		
		public override void OnKeyReleased(Keys key)
		{
			if(!Visible || !Enable)
				return;
			
			foreach(var element in m_elements)
			{
				element.Value.OnKeyReleased(key);
			}
		}
		
		/// <summary>
		/// Only updatable image and updatable text children take the subtarget.
		/// </summary>
		public override void SetSubtarget(TargetConstantsId subtarget)
		{
			foreach(var element in m_elements)
			{
				if(element.Value.ObjectType == EInkType.EIK_IMAGE_UPDATABLE_PLACE || element.Value.ObjectType == EInkType.EIK_TEXT_UPDATABLE)
				{
					element.Value.SetSubtarget(subtarget);
				}
			}
		}
		
		/// <summary>
		/// Sets the attachment offset from point and the arrow image in this layer. Example for
		/// EIAP_DOWN with point (300, 200) and an arrow at X 40 with width 20 and height 10:
		/// offsetX = 300-(40+15) = 245 and offsetY = 200-10 = 190. EIAP_UP uses point directly as
		/// the offset. EIAP_RIGHT and other directions leave the offset unchanged.
		/// </summary>
		public void AttachToButton(EInkAttachmentDirection direction, Vector2 point)
		{
			if(m_arrow == null)
			{
				FindArrow();
			}
			
			switch(direction)
			{
				case EInkAttachmentDirection.EIAP_DOWN:
					m_attachmentOffsetX = point.X - (m_arrow.X+(3f*m_arrow.Width/4f));
					m_attachmentOffsetY = point.Y - m_arrow.Height;
					break;
				case EInkAttachmentDirection.EIAP_LEFT:
					// The x term places point at Width minus the arrow's width, and the y term at
					// three quarters of the arrow's height below its Y.
					m_attachmentOffsetX = point.X - (Width-m_arrow.Width);
					m_attachmentOffsetY = point.Y - (m_arrow.Y + (3f*m_arrow.Height/4f));
					break;
				case EInkAttachmentDirection.EIAP_UP:
					m_attachmentOffsetX = point.X;
					m_attachmentOffsetY = point.Y;
					break;
				case EInkAttachmentDirection.EIAP_RIGHT:
					break;
				default:
					break;
			}
		}
		
		/// <summary>
		/// Alpha is passed to every child; the layer keeps no alpha of its own here.
		/// </summary>
		public override void SetAlpha(float alpha)
		{
			foreach(var element in m_elements)
			{
				element.Value.SetAlpha(alpha);
			}
		}
		
		/// <summary>
		/// Takes the first image-place child whose Filename contains "arrow" and stops. If none
		/// matches, m_arrow stays null.
		/// </summary>
		private void FindArrow()
		{
			foreach(var element in m_elements)
			{
				if(element.Value.ObjectType == EInkType.EIK_IMAGE_PLACE && ((InkImage) element.Value).Filename.Contains("arrow"))
				{
					m_arrow = (InkImage) element.Value;
					return;
				}
			}
		}
		
		/// <summary>
		/// When nothing shifts the layer, touch offsets are skipped; AlignOffset is checked
		/// here too.
		/// </summary>
		private bool IsOffsetChangedRequired()
		{
			return X != 0 || Y != 0 || AlignOffsetX != 0 || AlignOffsetY != 0 || AttachmentOffsetX != 0 || AttachmentOffsetY != 0;
		}
		
		/// <summary>
		/// The combined shift applied to child drawing and to touches: position plus alignment
		/// offset plus attachment offset.
		/// </summary>
		private float GetOffsetX()
		{
			return X + AlignOffsetX + AttachmentOffsetX;
		}
		
		private float GetOffsetY()
		{
			return Y + AlignOffsetY + AttachmentOffsetY;
		}
		
		private float AttachmentOffsetX
		{
			get
			{
				return m_attachmentOffsetX;
			}
			set
			{
			}
		}
		
		
		private float AttachmentOffsetY
		{
			get
			{
				return m_attachmentOffsetY;
			}
			set
			{
			}
		}
	}
}
