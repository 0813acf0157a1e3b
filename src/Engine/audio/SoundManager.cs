/*
 * Plays music through FMOD, one streamed .ogg at a time, and loads sound effects through the XNA
 * content pipeline, keeping each Sfx in a list so they can all be stopped together. Music volume
 * goes through Sfx's volume table, and sfx volume is the static profile volume that Sfx holds.
 */
using Microsoft.Xna.Framework.Audio;
using System.Collections.Generic;

namespace GameEngine.Engine.audio
{
    class SoundManager
    {
        ChaiFoxes.FMODAudio.Channel m_channel;
        float m_lastVolue;
        bool m_volumeChosen;
        ChaiFoxes.FMODAudio.Sound m_sound;
        List<Sfx> m_sfxs = new List<Sfx>();
        public SoundManager()
        {
            
        }

        public void LoadMsx( string msxName )
        {
        }

        public void PlayMusic( string musicFile, bool isLooped )
        {
            // The previous track's channel is stopped and its sound disposed before the next one
            // loads, so only one stream plays at a time.
            if (m_sound != null)
            {
                m_channel.Stop();
                m_sound.Dispose();
            }
            m_sound = ChaiFoxes.FMODAudio.CoreSystem.LoadStreamedSound(musicFile + ".ogg");
            m_channel = m_sound.Play(false);
            m_channel.Looping = isLooped;

            // Reapplies the last chosen volume to the new channel; until SetMusicVolume has been
            // called once, the channel keeps FMOD's default volume.
            if (m_volumeChosen)
            {
                SetMusicVolume(m_lastVolue);
            }
        }

        public void StopMusic()
        {
            m_channel.Stop();
        }

        public float GetMusicVolume()
        {
            // Reads back the channel volume, which SetMusicVolume sets to the table value and not
            // the 0..1 input; SetMusicVolume(0.5) gives 0.3 here.
            return m_channel.Volume;
        }

        public void SetMusicVolume( float musicVolume )
        {
            // musicVolume is expected within 0..1, which maps to table indices 0..10, and unlike
            // Sfx.SetVolume no clamp is applied first.
            m_channel.Volume = Sfx.s_volumeTable[(int)(musicVolume * 10)];
            m_lastVolue = musicVolume;
            m_volumeChosen = true;
        }

        public float GetSfxVolume()
        {
            return Sfx.GetProfileVolume();
        }

        public void SetSfxVolume(float sfxVolume)
        {
            Sfx.SetProfileVolume(sfxVolume);
        }

        public Sfx LoadSfx( string sfxName )
        {
            // Each call loads through Globals.s_content and creates a new Sfx with its own
            // instance, even for a name that was loaded before.
            Sfx newSfxInstance = new Sfx(Globals.s_content.Load<SoundEffect>( sfxName ) );
            m_sfxs.Add(newSfxInstance);
            return newSfxInstance;
        }

        public void RemoveSfx( Sfx sfx )
        {
            sfx.Stop();
            m_sfxs.Remove(sfx);
        }

        public void RemoveAllSfxs()
        {
            foreach (Sfx sfx in m_sfxs)
            {
                sfx.Stop();
            }
            m_sfxs.Clear();
        }

        public void PlaySfx( Sfx soundEffect, bool loop = false )
        {
            soundEffect.Play(loop);
        }

        public void PlaySfx(Sfx soundEffect, float distanceToPlayer, float xDistanceToAPlayer, bool loop, float volumeDistance)
        {
            // Works like Sfx.SetupVolumeAndPanToPlayer but with the caller's fade distance, and a
            // sound at or beyond volumeDistance isn't played at all; for example, distance 30 with
            // volumeDistance 100 gives attenuation 0.3, so it plays at 0.7.
            float volume = distanceToPlayer / volumeDistance;
            float pan = xDistanceToAPlayer / (1.5f * Road.s_laneWidth);

            if (volume >= 0.0f & volume < 1.0f)
            {
                if (pan < -1)
                {
                    pan = -1;
                }
                
                if (pan > 1)
                {
                    pan = 1;
                }

                soundEffect.Play(loop, Tools.Clamp(1.0f - volume, 0.0f, 1.0f ), Tools.Clamp( pan,-1,1) );
            }
        }

        public void StopSfx( Sfx soundEffect )
        {
            soundEffect.Stop();
        }

        public void PauseSfx(Sfx soundEffect)
        {
            soundEffect.Pause();
        }
    }
}
