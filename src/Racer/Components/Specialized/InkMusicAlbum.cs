/*
 * Shows the album image for the selected music track and cross-fades to a new image when the
 * selection changes. Music-selection value updates drive it: a not-started update stores the fade
 * time, a start update loads the next track's image and restarts the fade, speed-up quickens the
 * fade, and finished makes the new image current. OnEnter must run before the others, since it
 * creates the current image and the fade effect they use.
 */
using GameEngine.Racer.Events;
using GameEngine.Racer.Components.Effects;

namespace GameEngine.Racer.Components.Specialized
{
    class InkMusicAlbum : InkObject
    {
        InkImage m_currentAlbum;
        InkImage m_newAlbum;
        InkFadeEffect m_fadeEffect;
        float m_fadeTime;

        public InkMusicAlbum(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor) {}

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            if(valueUpdate.m_valueUpdateType==ValueUpdateEvent.ValueUpdateType.VUT_MUSIC_SELECTION)
            {
                if(valueUpdate.m_musicSelectorState==InkMusicSelector.InkMusicSelectorState.IMSS_NOT_STARTED)
                {
                    // The stored time only reaches the effect in OnEnter, when the effect is first
                    // created, so it must arrive before then.
                    m_fadeTime = valueUpdate.m_floatValue;
                }
                else if (valueUpdate.m_musicSelectorState == InkMusicSelector.InkMusicSelectorState.IMSS_START)
                {
                    string fileName = Globals.s_musicDataLoader.GetTrackData(valueUpdate.m_intValue).AuthorImage;

                    // Compares against the pending image if there is one, else the current one, so
                    // re-selecting the track already fading in does nothing.
                    if((m_newAlbum != null ? m_newAlbum : m_currentAlbum).Filename.CompareTo(fileName)!=0)
                    {
                        // An interrupted fade is finished at once: the pending image becomes
                        // current at full opacity before a new one replaces it.
                        if(m_fadeEffect.IsInProgress())
                        {
                            m_fadeEffect.Stop();

                            m_currentAlbum = m_newAlbum;
                            m_currentAlbum.A = 1;
                        }

                        // The new image starts invisible and the fade restarts from zero progress.
                        m_newAlbum = new InkImage(this, fileName, 0, 0, Height, Width);
                        m_newAlbum.A = 0;
                        m_fadeEffect.ResetProgress();
                        m_fadeEffect.SetTargetAlpha(0f);
                    }
                }
                else if (valueUpdate.m_musicSelectorState == InkMusicSelector.InkMusicSelectorState.IMSS_SPEED_UP)
                {
                    if(m_newAlbum!=null)
                    {
                        m_fadeEffect.SpeedUp();
                    }
                }
                else if (valueUpdate.m_musicSelectorState == InkMusicSelector.InkMusicSelectorState.IMSS_FINISHED)
                {
                    if(m_newAlbum!=null)
                    {
                        m_fadeEffect.Stop();

                        m_currentAlbum = m_newAlbum;
                        m_currentAlbum.A = 1;
                        m_newAlbum = null;
                    }
                }
            }

            // Every event reports as handled, including non-music updates.
            return true;
        }

        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (!Visible)
                return;

            m_currentAlbum.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);

            if(m_newAlbum!=null)
            {
                // The pending image is drawn after the current one, so it lies on top during a
                // fade.
                m_newAlbum.OnRenderTest(x + X + AlignOffsetX, y + Y + AlignOffsetY);
            }
        }

        public override void OnEnter()
        {
            // Rebuilt on each entry from the profile's saved track, while the effect below is
            // created only once and then reused.
            m_currentAlbum = new InkImage(this, Globals.s_musicDataLoader.GetTrackData(Globals.s_saveGame.GetProfileCurrentTrack()).AuthorImage, 0, 0, Height, Width);

            if(m_fadeEffect==null)
            {
                m_fadeEffect = (InkFadeEffect)InkEffect.CreateInkEffect(InkEffect.InkEffectType.IET_FADE, null);
                m_fadeEffect.SetOwner(this);
                SetEffect(m_fadeEffect);
                SetFadeTime(m_fadeTime);
            }
        }

        public override float GetAlpha()
        {
            return m_currentAlbum.A;
        }

        /// <summary>
        /// The two alphas sum to 1: alpha 0.25 gives the current image 0.25 and the pending one
        /// 0.75.
        /// </summary>
        public override void SetAlpha(float alpha=1)
        {
            m_currentAlbum.A = alpha;

            if (m_newAlbum != null)
                m_newAlbum.A = 1 - alpha;
        }
    }
}
