/*
 * Wraps one SoundEffect and a single SoundEffectInstance created from it. Volumes are clamped to
 * 0..1, mapped through an 11-step table and scaled by a static profile volume that every Sfx
 * shares. SetupVolumeAndPanToPlayer turns the distance to the player into volume and the sideways
 * offset into pan.
 */
using Microsoft.Xna.Framework.Audio;

namespace GameEngine.Engine.audio
{
    class Sfx
    {
        SoundEffectInstance m_sfxInstrance;
        SoundEffect m_sfx;
        float m_pitch;
        float m_volume;
        /// <summary>
        /// This is static, so every Sfx uses it, and it is 0 until SetProfileVolume is called,
        /// which leaves sounds at volume 0 until then.
        /// </summary>
        static float m_profileVolume;

        public Sfx(SoundEffect sfx)
        {
            m_sfx = sfx;
            m_sfxInstrance = m_sfx.CreateInstance();
        }

        public static float GetProfileVolume()
        {
            return m_profileVolume;
        }

        public static void SetProfileVolume( float profileVolume )
        {
            m_profileVolume = Tools.Clamp(profileVolume, 0, 1);
        }

        public void SetVolume( float sfxVolume )
        {
            m_volume = Tools.Clamp(sfxVolume, 0, 1);
            // Example: sfxVolume 0.55 gives index 5 after truncation, table value 0.3, and with
            // profile 0.5 a volume of 0.15; truncation also maps 0.99 to index 9 (0.8), so only
            // exactly 1 reaches 1.0.
            m_sfxInstrance.Volume = s_volumeTable[(int)(m_volume * 10)] * m_profileVolume;
        }

        /// <summary>
        /// Play uses this overload, and the outer clamp keeps the instance volume within 0..1 for
        /// any profileVolume; a one-argument call binds to the public overload, because C# prefers
        /// the candidate with no omitted optional parameters.
        /// </summary>
        private void SetVolume( float sfxVolume, float profileVolume = 1.0f )
        {
            m_volume = Tools.Clamp(sfxVolume, 0, 1);
            m_sfxInstrance.Volume = Tools.Clamp( s_volumeTable[(int)(m_volume * 10)] * profileVolume, 0, 1);
        }

        public void SetPitch( float pitch )
        {
            m_pitch = Tools.Clamp(pitch, -1, 1);
            m_sfxInstrance.Pitch = m_pitch;
        }

        public void Play(bool loop = false, float sfxVolume = 1.0f, float sfxPan = 0.0f)
        {
            m_sfxInstrance.IsLooped = loop;
            m_sfxInstrance.Pan = sfxPan;
            SetVolume(sfxVolume, m_profileVolume);
            m_sfxInstrance.Play();
        }

        public void SetupVolumeAndPanToPlayer( float distanceToPlayer, float xDistanceToAPlayer, bool withDynamics = false )
        {
            // Volume fades out over five road segments, and pan reaches full scale at 1.5 lane
            // widths.
            float volumeDivider = 5.0f * Road.s_roadSegmentLength;
            float panDivider = 1.5f * Road.s_laneWidth;

            // This value is attenuation, 0 at the player and 1 or more at five segments, and it is
            // inverted later as 1 - volume.
            float volume = distanceToPlayer / volumeDivider;
            float pan = xDistanceToAPlayer / panDivider;

            if( volume >= 1 )
            {
                volume = 1;
            }

            if( withDynamics )
            {
                // Modify the effect a little..
                float temp = 1.0f - volume;
                // With dynamics on, each call moves the level by at most 0.015; for example,
                // current 0.5 and target 0.8 give volume 1 - 0.5 - 0.015 = 0.485, so SetVolume
                // gets 0.515.
                if ( System.Math.Abs( m_volume - temp ) > 0.015f )
                {
                    if( temp > m_volume )
                    {
                        volume = 1.0f - m_volume - 0.015f;
                    }
                    else
                    {
                        volume = 1.0f - m_volume + 0.015f;
                    }
                }
            }

            // At or beyond the fade distance (volume 1), and at a negative distance, the volume
            // and pan are left unchanged, and otherwise pan is held within ±0.8.
            if ( ( volume >= 0.0f & volume < 1.0f ) )
            {
                if ( pan < -0.8f )
                {
                    pan = -0.8f;
                }

                if (pan > 0.8f)
                {
                    pan = 0.8f;
                }

                SetVolume(1.0f - volume);
                GetSoundEffectInstance().Pan = pan;
            }
        }

        public void Stop()
        {
            if( m_sfxInstrance != null )
            {
                // Passing true stops the sound at once instead of letting it play out.
                m_sfxInstrance.Stop(true);
            }
        }

        public void Pause()
        {
            if (m_sfxInstrance != null)
            {
                m_sfxInstrance.Pause();
            }
        }

        public SoundEffectInstance GetSoundEffectInstance()
        {
            return m_sfxInstrance;
        }

        // 10^(x / 20) where x is decibels (dB)
        // so x = 20 * log_10(a), where a is volume factor equivalent
        static public float[] s_volumeTable = new float[]
        {
            0.0f,
            0.1f,
            0.125f,
            0.17f, //  -15 dB
            0.225f,
            0.3f,
            0.4f,
            0.5f,
            0.6f,  // -5  dB
            0.8f,
            1.0f,
        };
    }
}
