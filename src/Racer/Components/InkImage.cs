/*
 * Draws one picture as a UI element: it resolves a file name to an image through the resource
 * manager, keeps the image's scale, flips, alpha and blend state in line with this object's Width,
 * Height and flags, and draws it with off-screen culling and an optional additive pulse. When
 * built from a descriptor whose label names a target, it registers HandleEvent with the global
 * event manager. Value updates then toggle visibility or swap in a new picture, which is
 * re-aligned or rescaled, re-flipped and given the stored alpha again. LoadImage runs before any
 * sizing or flipping, because those steps do nothing while m_image is null.
 */
using System;
using System.Collections.Generic;
using GameEngine.Engine;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine.Racer.Components
{
    class InkImage : InkObject
    {

        /* Static Variables */
        private static List<KeyValuePair<String, String>> m_imageLoadingRules = new List<KeyValuePair<string, string>>{
            new KeyValuePair<string, string>("ico_btn_", "btn_icons/ico_btn_"),
            new KeyValuePair<string, string>("final_", "career_map/final_"),
            new KeyValuePair<string, string>("map_", "career_map/map_"),
            new KeyValuePair<string, string>("star_", "career_map/star_"),
            new KeyValuePair<string, string>("map_", "time_attack_map/map_"),
            new KeyValuePair<string, string>("time_attack_", "time_attack_map/time_attack_"),
            new KeyValuePair<string, string>("", "career_map/"),
            new KeyValuePair<string, string>("", "other/"),
            new KeyValuePair<string, string>("", "avatars/"),
            new KeyValuePair<string, string>("", "logos/logos/")
        };

        /* Member Variables */
        public Image m_image = null;
        /// <summary>
        /// Name as passed to LoadImage, stored before any suffix is added; the copy constructor
        /// reloads from it.
        /// </summary>
        private String m_fileName = "";
        private bool m_flipX = false;
        private bool m_flipY = false;
        /// <summary>
        /// Kept even while there is no image, so that assigning A again after a new image loads
        /// pushes the same alpha into it.
        /// </summary>
        private float m_alpha = 0;
        private int m_value = 0;
        /// <summary>
        /// Once set by a no-rescale image update, the render paths stop calling ResetPosition, so
        /// the alignment offset survives. Nothing in this class clears it.
        /// </summary>
        private bool m_positionResetDisabled = false;
        private float m_glowingStep = 0;
        private bool m_isGlowing = false;
        private InkBlendType m_stateType = 0;
        private float m_motionOffsetX = 0;
        private float m_motionOffsetY = 0;


        public InkImage(InkObject parent) : 
            base(parent, EInkType.EIK_IMAGE_PLACE)
        {
            m_image = null;
        }

        /// <summary>
        /// Loads the source's file first, so that the later Flip and Rescale have an image to act
        /// on. Flip compares against this new object's unflipped flags, so the source's flips are
        /// applied to the fresh image.
        /// </summary>
        public InkImage(InkObject parent, InkImage image) : 
            base(parent, image)
        {
            LoadImage(image.m_fileName);
            Height = image.Height;
            Width = image.Width;
            Flip(image.m_flipX, image.m_flipY);
            Rescale();
            X = image.X;
            Y = image.Y;
            A = image.A;
            m_value = image.m_value;
            m_stateType = image.m_stateType;
        }

        /// <summary>
        /// With useInternalSize, the object takes the picture's own pixel size and full opacity;
        /// otherwise Width and Height keep their base values.
        /// </summary>
        public InkImage(InkObject parent, String fileName, bool useInternalSize = false) : 
            base(parent, EInkType.EIK_IMAGE_PLACE)
        {

            LoadImage(fileName);
            if (useInternalSize)
            {
                Width = m_image.GetWidth();
                Height = m_image.GetHeight();
                Flip(0, 0);
                A = 1;
            }
            m_value = -1;
            m_stateType = InkBlendType.AlphaBlend;
        }

        public InkImage(InkObject parent, String fileName, float x, float y, float height, float width, byte flipX = 0, byte flipY = 0, float opacity = 1f) : 
            base(parent, EInkType.EIK_IMAGE_PLACE)
        {
            LoadImage(fileName);
            Height = height;
            Width = width;
            Flip(flipX, flipY);
            Rescale();
            X = x;
            Y = y;
            A = opacity;
            m_value = -1;
            m_stateType = InkBlendType.AlphaBlend;
        }

        /// <summary>
        /// For a plain place, the label is the file name and m_defaultValue is parsed as the
        /// integer Value: "3" gives 3, while "" or "abc" gives -1. For an updatable place,
        /// m_defaultValue names the file and Value keeps its initial 0.
        /// </summary>
        public InkImage(InkObject parent, InkDecriptor decriptor) : 
            base(parent, decriptor)
        {
            m_fileName = "";
            if(decriptor.m_type == EInkType.EIK_IMAGE_PLACE)
            {
                LoadImage(decriptor.m_label.ToLower());
                if (decriptor.m_defaultValue.Length > 0)
                {
                    if(!Int32.TryParse(decriptor.m_defaultValue, out m_value))
                    {
                        m_value = -1;
                    }
                } else
                {
                    m_value = -1;
                }
            }
            else if(decriptor.m_type == EInkType.EIK_IMAGE_UPDATABLE_PLACE)
            {
                LoadImage(decriptor.m_defaultValue.ToLower());
                A = 1;
            }


            // A label with no dot is taken as an event target name rather than a file, and
            // HandleEvent is subscribed only when that name resolves to a real id.
            if (decriptor.m_label != null && decriptor.m_label.Length > 0 && !decriptor.m_label.Contains("."))
            {
                m_targetId = TargetConstants.GetTargetId(decriptor.m_label);
                if (m_targetId != TargetConstantsId.TCI_UNKNOWN && m_targetId != 0)
                {
                    m_targetVisibility = decriptor.m_eventTargetVisibility;
                    Globals.s_eventManager.RegisterUpdateHandler(m_targetId, new EventsManager.HandlerList<ValueUpdateEvent>.HandlerDelegate(HandleEvent), true);
                }
                
            }
            m_stateType = decriptor.m_blendType;
        }

        ~InkImage()
        {

        }

        /// <summary>
        /// The handler must be unregistered under the old id before m_targetId is overwritten;
        /// otherwise it would stay attached to the old target. Nothing happens if no target was
        /// registered.
        /// </summary>
        public override void SetSubtarget(TargetConstantsId subtarget)
        {
            if (m_targetId != TargetConstantsId.TCI_UNKNOWN && m_targetId != 0)
            {
                Globals.s_eventManager.UnregisterUpdateHandler(m_targetId, new EventsManager.HandlerList<ValueUpdateEvent>.HandlerDelegate(HandleEvent), true);
                m_targetId = TargetConstants.GetTargetId(m_targetId, subtarget);
                if (m_targetId != TargetConstantsId.TCI_UNKNOWN && m_targetId != 0)
                {
                    Globals.s_eventManager.RegisterUpdateHandler(m_targetId, new EventsManager.HandlerList<ValueUpdateEvent>.HandlerDelegate(HandleEvent), true);
                }
            }
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {

            if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_BOOL)
            {
                // A non-zero visibility mode makes EIETV_SHOW follow the value, while any other
                // mode inverts it: under another mode, a true value hides the image.
                if(m_targetVisibility != 0)
                {
                    Visible = (valueUpdate.m_boolValue == (m_targetVisibility == EInkEventTargetVisibility.EIETV_SHOW));
                }
                else
                {
                    Visible = valueUpdate.m_boolValue;
                }
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_VISIBLE || valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_FORCE_VISIBLE)
            {
                Visible = valueUpdate.m_boolValue;
            }

            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_IMAGE_UPDATE)
            {
                // With IUF_SPECIFIC, m_intValue selects a particular asset inside the image list.
                if ((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC) != 0)
                {
                    LoadImage(ImageConstants.GetImage(valueUpdate.m_imageUpdateValue, valueUpdate.m_intValue));
                } else
                {
                    LoadImage(ImageConstants.GetImage(valueUpdate.m_imageUpdateValue));
                }


                // Keeps this object's size and places the unscaled picture inside it. For example,
                // with Width 200 and a 120-wide picture, right alignment gives offX 80 and centre
                // alignment gives 40.
                if((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_NO_RESCALE) != 0)
                {
                    int offX = 0, offY = 0;
                    if((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_RIGHT) != 0)
                    {
                        offX = (int)(Width - m_image.GetWidth());
                    }
                    else if((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_HOR_ALIGN_CENTER) != 0)
                    {
                        offX = (int)((Width - m_image.GetWidth()) / 2);
                    }
                    else
                    {
                        offX = 0;
                    }

                    if ((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_VER_ALIGN_BOTTOM) != 0)
                    {
                        offY = (int)(Height - m_image.GetHeight());
                    }
                    else if ((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_VER_ALIGN_CENTER) != 0)
                    {
                        offY = (int)((Height - m_image.GetHeight()) / 2);
                    }
                    else
                    {
                        offY = 0;
                    }

                    m_image.SetPosition(offX, offY);

                    m_positionResetDisabled = true;
                }
                else if((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_WIDTH) != 0)
                {
                    // A -1 for the other axis makes Rescale apply the same factor to both axes.
                    // For example, Width 200 over a 100-wide picture scales both axes by 2.
                    Rescale(Width / m_image.GetWidth(), -1f);
                } else if ((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_RESCALE_BY_HEIGHT) != 0)
                {
                    Rescale(-1f, Height / m_image.GetHeight());
                } else
                {
                    Rescale();
                }

                




                
                // The newly loaded picture starts unflipped, so the wanted flips are applied
                // directly rather than compared against the stored flags.
                if((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_FLIP) != 0)
                {
                    ForceFlip(true, true);
                } else if((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_FLIP_X) != 0)
                {
                    ForceFlip(true, false);
                } else if((valueUpdate.m_imageFlags & ValueUpdateEvent.ImageUpdateFlags.IUF_FLIP_Y) != 0)
                {
                    ForceFlip(false, true);
                } else
                {
                    ForceFlip(false, false);
                }

                // Reapplies the stored alpha to the newly loaded image, which does not carry it
                // over.
                A = A;
            }
            
            // Reports the event as handled for every update type, including ones it ignores.
            return true;
        }

        public Image GetImage()
        {
            return m_image;
        }

        public override void SetSnapMoveOffset(float x, float y)
        {
            // The x offset is stored negated and the y offset as given; both shift the draw
            // position until OnMoveFinished zeroes them.
            m_motionOffsetX = -x;
            m_motionOffsetY = y;
           
        }

        public override void OnMoveFinished()
        {
            m_motionOffsetX = 0;
            m_motionOffsetY = 0;
        }

        public override void OnUpdate(float dt)
        {
            base.OnUpdate(dt);
            if (m_isGlowing)
            {
                m_glowingStep += dt;
            }
                 
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
            {
                return;
            }
            if (m_image != null)
            {
                // Undoes an image position left set from elsewhere, unless an aligned image update
                // deliberately set one.
                if(!m_positionResetDisabled && m_image.IsPositionSet())
                {
                    m_image.ResetPosition();
                }
                // Skips drawing once the image lies further left than twice its scaled width. For
                // example, a 100-wide picture at scale 0.5 drawn at -120 gives -120 + 100 = -20,
                // so it is culled.
                if (x + X + AlignOffsetX + m_motionOffsetX + (m_image.GetWidth() * m_image.GetScaleX()) * 2 < 0)
                {
                    return;
                }
                // Skips drawing when the left edge starts past the default screen width.
                if(x + X + AlignOffsetX + m_motionOffsetX > Globals.s_screenDefaultResolutionWidth)
                {
                    return;
                }
                switch (m_stateType)
                {
                    case InkBlendType.Additive:
                        m_image.SetBlendState(BlendState.Additive);
                        break;
                    case InkBlendType.NonPremultiplied:
                        m_image.SetBlendState(BlendState.NonPremultiplied);
                        break;
                    case InkBlendType.Opaque:
                        m_image.SetBlendState(BlendState.Opaque);
                        break;
                }
                m_image.OnRender(x + X + AlignOffsetX + m_motionOffsetX, y + Y + AlignOffsetY + m_motionOffsetY);
                // Any non-zero blend type is put back to AlphaBlend after drawing, so later draws
                // of this image start from alpha blending.
                if(m_stateType != 0)
                {
                    m_image.SetBlendState(BlendState.AlphaBlend);
                }
                if (m_isGlowing)
                {
                    m_image.SetBlendState(BlendState.Additive);
                    // Draws a second additive pass whose alpha pulses as |sin(step × 6.29)|. A
                    // step of 0.25 gives about 1, and 0.5 gives about 0. Alpha is then restored to
                    // 1, not to its earlier value.
                    A = (float)Math.Abs(Math.Sin(m_glowingStep * 6.29f));
                    m_image.OnRender(x + X + AlignOffsetX + m_motionOffsetX, y + Y + AlignOffsetY + m_motionOffsetY);
                    m_image.SetBlendState(BlendState.AlphaBlend);
                    A = 1.0f;
                }

            }
        }

        /// <summary>
        /// Mirrors the unclipped overload step for step, passing the clip rectangle through to both
        /// draw calls.
        /// </summary>
        public override void OnRenderTest(float x, float y, float clipRectX, float clipRectY, float clipRectW, float clipRectH)
        {
            if (!Visible)
            {
                return;
            }
            if (m_image != null)
            {
                if (!m_positionResetDisabled && m_image.IsPositionSet())
                {
                    m_image.ResetPosition();
                }
                if (x + X + AlignOffsetX + m_motionOffsetX + (m_image.GetWidth() * m_image.GetScaleX()) * 2 < 0)
                {
                    return;
                }
                if (x + X + AlignOffsetX + m_motionOffsetX > Globals.s_screenDefaultResolutionWidth)
                {
                    return;
                }
                switch (m_stateType)
                {
                    case InkBlendType.Additive:
                        m_image.SetBlendState(BlendState.Additive);
                        break;
                    case InkBlendType.NonPremultiplied:
                        m_image.SetBlendState(BlendState.NonPremultiplied);
                        break;
                    case InkBlendType.Opaque:
                        m_image.SetBlendState(BlendState.Opaque);
                        break;
                }
                m_image.OnRender(x + X + AlignOffsetX + m_motionOffsetX, y + Y + AlignOffsetY + m_motionOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
                if (m_stateType != 0)
                {
                    m_image.SetBlendState(BlendState.AlphaBlend);
                }
                if (m_isGlowing)
                {
                    m_image.SetBlendState(BlendState.Additive);
                    A = (float)Math.Abs(Math.Sin(m_glowingStep * 6.29f));
                    m_image.OnRender(x + X + AlignOffsetX + m_motionOffsetX, y + Y + AlignOffsetY + m_motionOffsetY, clipRectX, clipRectY, clipRectW, clipRectH);
                    m_image.SetBlendState(BlendState.AlphaBlend);
                    A = 1.0f;
                }

            }
        }

        /// <summary>
        /// Scales the size through Rescale and moves the position by the same factor, so the
        /// element keeps its place relative to the parent's origin.
        /// </summary>
        public override void SetScale(float newScale)
        {
            Rescale(newScale);
            X *= newScale;
            Y *= newScale;



        }
        public override void SetScale(float newScaleX, float newScaleY)
        {
            Rescale(newScaleX, newScaleY);
            X *= newScaleX;
            Y *= newScaleY;
        }

        public override void SetAlpha(float alpha)
        {
            A = alpha;
        }

        /// <summary>
        /// Multiplies Width and Height, then derives the image scale from the new size over the
        /// picture's pixel size. For example, Width 100 with a 50-pixel picture and newScale 2
        /// gives Width 200 and scale X 4. A non-positive size leaves that axis's scale untouched.
        /// </summary>
        public void Rescale(float newScale)
        {
            if (m_image != null)
            {
                Width *= newScale;
                Height *= newScale;
                if (Width > 0)
                {

                    m_image.SetScaleX(Width / m_image.GetWidth());
                }
                if (Height > 0)
                {

                    m_image.SetScaleY(Height / m_image.GetHeight());
                }
            }
        }

        /// <summary>
        /// Sets image scale factors directly, with -1 meaning "same as the other axis". Equal
        /// positive values set both axes, and one -1 with a positive partner gives a uniform scale.
        /// Two different positive values scale the axes independently; any other pair changes
        /// nothing.
        /// </summary>
        public void Rescale(float xScale, float yScale)
        {
            if (m_image != null)
            {
                if (xScale != yScale)
                {
                    if (xScale == -1f && yScale > 0)
                    {
                        m_image.SetScaleX(yScale);
                        m_image.SetScaleY(yScale);
                    } else if(yScale == -1f && xScale > 0)
                    {
                        m_image.SetScaleX(xScale);
                        m_image.SetScaleY(xScale);
                    } else if(xScale > 0 && yScale > 0)
                    {
                        m_image.SetScaleX(xScale);
                        m_image.SetScaleY(yScale);
                    }
                    
                }
                else if (xScale > 0)
                {
                    m_image.SetScaleX(xScale);
                    m_image.SetScaleY(yScale);
                }
                
            }
        }

        /// <summary>
        /// Refits the image to the current Width and Height without changing them; it is used after
        /// loading a new picture or changing the size.
        /// </summary>
        public void Rescale()
        {
            if (m_image != null)
            {
                if (Width > 0)
                {

                    m_image.SetScaleX(Width / m_image.GetWidth());
                }
                if (Height > 0)
                {

                    m_image.SetScaleY(Height / m_image.GetHeight());
                }
                
            }
        }

        /// <summary>
        /// Toggles the image only where the wanted flag differs from the stored one, so calling it
        /// twice with the same values does not undo the flip. A change in the X flag goes through
        /// FlipVertical and a change in Y through FlipHorizontal.
        /// </summary>
        public void Flip(bool flipX, bool flipY)
        {
            if (m_image != null)
            {
                if (m_flipX != flipX)
                {
                    m_image.FlipVertical();
                }
                if (m_flipY != flipY)
                {
                    m_image.FlipHorizontal();
                }
            }
            m_flipX = flipX;
            m_flipY = flipY;
        }

        private void ForceFlip(bool flipX, bool flipY)
        {
            if (m_image != null)
            {
                if (flipX)
                {
                    m_image.FlipVertical();
                }
                if (flipY)
                {
                    m_image.FlipHorizontal();
                }
            }
            m_flipX = flipX;
            m_flipY = flipY;
        }

        /// <summary>
        /// Only 0xFF counts as flipped; any other byte value, including 1, means not flipped.
        /// </summary>
        public void Flip(byte flipX, byte flipY)
        {
            Flip(flipX == 0xFF, flipY == 0xFF);
        }

        public void GreyOut(bool greyOut)
        {
            if (greyOut)
            {
                m_image.SetColor(0x7F, 0x7F, 0x7F, 0x7F);
            }
            else
            {
                m_image.SetColor(0xFF, 0xFF, 0xFF, 0xFF);
            }
        }

        /// <summary>
        /// Sets the image's alpha directly, without touching m_alpha, so a later assignment to A
        /// overrides the disabled look.
        /// </summary>
        public override void SetEnable(bool enable)
        {
            base.SetEnable(enable);
            if (enable == false)
            {
                m_image.SetA(0.5f);
            } else
            {
                m_image.SetA(1f);
            }
        }

        /// <summary>
        /// Restarts the pulse from zero, so each glow begins at alpha 0.
        /// </summary>
        public override void SetGlow(bool glow)
        {
            m_glowingStep = 0;
            m_isGlowing = glow;
        }

        public void SetBlending(InkBlendType inkBlendType)
        {
            m_stateType = inkBlendType;
        }

        /// <summary>
        /// Refits the new picture to the stored size and replays the stored flips on it with
        /// ForceFlip, since a fresh image starts unflipped.
        /// </summary>
        public void UpdateImage(ImageListConstants id, int assetId)
        {
            LoadImage(ImageConstants.GetImage(id, assetId));
            Rescale();
            ForceFlip(m_flipX, m_flipY);
            A = 1.0f;
            
        }

        public void SetColor(byte r, byte g, byte b, byte a)
        {
            m_image.SetColor(r, g, b, a);
        }

        /// <summary>
        /// Tries the name as given, then each rule in list order, and keeps the first image found.
        /// A rule with a prefix key replaces that prefix with a folder path, so "ico_btn_play.png"
        /// becomes "btn_icons/ico_btn_play.png". An empty key matches every name, so those folders
        /// are tried as prefixes. The method returns false with m_image null when nothing is found;
        /// an empty name also clears the image but keeps m_fileName.
        /// </summary>
        private bool LoadImage(String fileName)
        {
            if(fileName.Length == 0)
            {
                m_image = null;
                return false;
            }
            m_fileName = fileName;
            if (!fileName.Contains(".png"))
            {
                fileName += "png";
            }
            m_image = Engine.ResourceManager.GetInstance().GetImage(fileName);
            if (m_image == null)
            {
                foreach(KeyValuePair<String, String> pair in m_imageLoadingRules)
                {
                    if (fileName.Contains(pair.Key))
                    {
                        if (pair.Key.Length > 0)
                        {
                            m_image = Engine.ResourceManager.GetInstance().GetImage(fileName.Replace(pair.Key, pair.Value));
                            if(m_image != null)
                            {
                                return true;
                            }
                        }
                        else
                        {
                            m_image = Engine.ResourceManager.GetInstance().GetImage(pair.Value + fileName);
                            if (m_image != null)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            } else
            {
                return true;
            }
        }

        /* Property Methods */
        public float A
        {
            get
            {
                return m_alpha;
            }
            set
            {
                if(m_image != null)
                {
                    m_image.SetA(value);
                }
                m_alpha = value;
            }
        }
        /// <summary>
        /// The flip properties report the stored flags; their private setters do nothing.
        /// </summary>
        public bool IsFlippedByX
        {
            get
            {
                return m_flipX;
            }
            private set
            {

            }
        }
        public bool IsFlippedByY
        {
            get
            {
                return m_flipY;
            }
            private set
            {

            }
        }
        public int Value
        {
            get
            {
                return m_value;
            }
            private set
            {

            }
        }

        public String Filename
        {
            get
            {
                return m_fileName;
            }
            private set
            {

            }

        }

    }
}
