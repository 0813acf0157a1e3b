/*
 * Runs the car-wash minigame: a randomly chosen car layout gets four dirt spots that the player
 * wipes with a rag pointer. Touch, move and release events go to the dirt spots. Pointer movement
 * between frames drives a looping wipe sound in OnUpdate, and the round counts as done once no
 * dirt spot is visible. OnDone then announces completion, hides the pointer, shows the particles
 * and switches the sounds, returning true only on its first call. OnEnter resets the flags and
 * redraws the dirt, so one instance is reused across rounds.
 */
using GameEngine.Engine.audio;
using GameEngine.Engine.input;
using GameEngine.Racer.Components;
using GameEngine.Racer.Components.Specialized;
using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;

namespace GameEngine.Racer.MockingGames
{
    class WashCar : IMockingGames, ITouchHandler, IKeyHandler
    {
        /// <summary>
        /// Stored layout coordinates are shifted in place by the position of element 0 of the
        /// screen's first layer, minus half a sprite size. Example: with that element at X 400 and
        /// dirt 60 wide, the first layout's first spot moves from X 99 to 469. Each instance shifts
        /// its own copy of the tables once.
        /// </summary>
        public WashCar(Random rng)
        {
            m_rng = rng;
            m_inkLayer = Globals.s_compLoader.GetScreen(ScreenEnum.SE_MOCKING_GAME_WASH).m_layers[0].Value;
            for (int i = 0; i < m_dirt.Length; i++)
            {
                m_dirt[i] = new InkDirt(null, "car_dirt_spot.");
            }
            for (int i = 0; i < m_particles.Length; i++)
            {
                m_particles[i] = new InkParticle(null, ImageConstants.WASH_PARTICLES, m_particlesTiming[i, 0], m_particlesTiming[i, 1]);
            }

            float playAreaCenterX = m_inkLayer.m_elements[0].Value.X;
            float playAreaCenterY = m_inkLayer.m_elements[0].Value.Y;
            for (int j = 0; j < m_elementsOnCars.Count; j++)
            {
                for (int i = 0; i < m_dirt.Length; i++)
                {
                    m_elementsOnCars[j].DirtPosition[i, 0] += (int)(playAreaCenterX - m_dirt[0].Width / 2f);
                    m_elementsOnCars[j].DirtPosition[i, 1] += (int)(playAreaCenterY - m_dirt[0].Height / 2f);
                }

                for (int i = 0; i < m_particles.Length; i++)
                {
                    m_elementsOnCars[j].ParticlesPosition[i, 0] += (int)(playAreaCenterX - m_particles[0].Width / 2f);
                    m_elementsOnCars[j].ParticlesPosition[i, 1] += (int)(playAreaCenterY - m_particles[0].Height / 2f);
                }
            }

            m_endSfx = Globals.s_soundManager.LoadSfx("snd/sfx/bonus_sfx");
            m_mopSfx = Globals.s_soundManager.LoadSfx("snd/sfx/wipe");

            //prepare mop
            m_pointerId = Globals.s_pointersManager.CreatePointer(InkMockingGameFrame.s_instance, new ImageListConstants[] { ImageListConstants.ILC_RAG, ImageListConstants.ILC_RAG_CLICK }, InkMockingGameFrame.s_mockingGameArea);
        }

        /// <summary>
        /// Resetting both flags lets the same instance run another round before PrepareCar restores
        /// the dirt and hides the particles.
        /// </summary>
        public void OnEnter()
        {
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MINIGAME_TEXT, new ValueUpdateEvent(TextLabels.TEXT_HEY_YOU_WASH, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MINIGAME_AVATAR, new ValueUpdateEvent(ImageListConstants.ILC_RANDOM_AVATAR));

            m_isDone = false;
            m_doneHandled = false;

            PrepareCar();
        }

        public void OnLateEnter()
        {
            Globals.s_pointersManager.ShowPointer(m_pointerId);
        }

        /// <summary>
        /// One random index goes both to the car image update and to the choice of dirt and
        /// particle layout, keeping them paired. Next(0, 6) yields 0 to 5, and an index past the
        /// last layout falls back to the last one. Dirt is made fully opaque again, and particles
        /// are reset to their start timing and hidden.
        /// </summary>
        private void PrepareCar()
        {
            int index = m_rng.Next(0, 6);
            ElementsOnCar elements = (index >= m_elementsOnCars.Count) ? m_elementsOnCars[m_elementsOnCars.Count - 1] : m_elementsOnCars[index];

            Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MINIGAME_IMAGE_ELEMENT_1,
                new ValueUpdateEvent(ImageListConstants.ILC_CAR_WITH_RANDOM_COLOR, index,
                ValueUpdateEvent.ImageUpdateFlags.IUF_NOW | ValueUpdateEvent.ImageUpdateFlags.IUF_SPECIFIC));

            for (int i = 0; i < m_dirt.Length; i++)
            {
                m_dirt[i].SetAlpha(1.0f);
                m_dirt[i].X = elements.DirtPosition[i, 0];
                m_dirt[i].Y = elements.DirtPosition[i, 1];
            }

            for (int i = 0; i < m_particles.Length; i++)
            {
                m_particles[i].ResetParticle(m_particlesTiming[i, 0]);
                m_particles[i].Visible = false;
                m_particles[i].X = elements.ParticlesPosition[i, 0];
                m_particles[i].Y = elements.ParticlesPosition[i, 1];
            }
        }

        /// <summary>
        /// OnMove sets m_playMopSfx only on real movement, and this clears it every frame. As a
        /// result, the wipe sound loops only during moving frames and stays off once completion is
        /// handled. On the first frame with no visible dirt only m_isDone is set, and particles
        /// update from the next frame on.
        /// </summary>
        public void OnUpdate(float dt)
        {
            if (m_playMopSfx && !m_doneHandled) //non-zero movement
            {
                StartMop();
            }
            else
            {
                EndMop();
            }
            m_playMopSfx = false;

            for (int i = 0; i < m_dirt.Length; i++)
            {
                if (m_dirt[i].Visible)
                {
                    return; //there is some dirt left
                }
            }

            if (!m_isDone) //all dirt is now cleared
            {
                m_isDone = true;
            }
            else
            {
                for (int i = 0; i < m_particles.Length; i++)
                {
                    m_particles[i].OnUpdate(dt);
                }
            }
        }

        /// <summary>
        /// Hides the rag before leaving; OnDone also hides it when the round ends.
        /// </summary>
        public void OnEarlyLeave()
        {
            Globals.s_pointersManager.HidePointer(m_pointerId);
        }

        public void OnLeave()
        {
        }

        public bool IsDone()
        {
            return m_isDone;
        }

        /// <summary>
        /// Runs its one-time effects once per round: posts the completion text, reports the finish
        /// to the data controller, shows particles, plays the end sound, stops the wipe loop and
        /// hides the pointer. Later calls return false until OnEnter resets m_doneHandled.
        /// </summary>
        public bool OnDone()
        {
            if (!m_doneHandled)
            {
                Globals.s_eventManager.DispatchEvent(TargetConstantsId.TCI_MINIGAME_TEXT, new ValueUpdateEvent(TextLabels.TEXT_THX_HERE_IS_YOUR, ValueUpdateEvent.ValueUpdateType.VUT_LABEL));
                Globals.s_dataController.MockingGameFinished();
                m_doneHandled = true;

                for (int i = 0; i < m_particles.Length; i++)
                {
                    m_particles[i].Visible = true;
                }
                Globals.s_soundManager.PlaySfx(m_endSfx, false);
                Globals.s_soundManager.StopSfx(m_mopSfx);

                Globals.s_pointersManager.HidePointer(m_pointerId);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Renders the layer, then dirt spots in index order, then particles, so higher-index dirt
        /// comes after lower.
        /// </summary>
        public void OnRenderTest(float x = 0.0f, float y = 0.0f)
        {
            m_inkLayer.OnRenderTest(x, y);
            for (int i = 0; i < m_dirt.Length; i++)
            {
                m_dirt[i].OnRenderTest(x, y);
            }
            for (int i = 0; i < m_particles.Length; i++)
            {
                m_particles[i].OnRenderTest(x, y);
            }
        }

        public void OnKeyPressed(Keys key)
        {
        }

        public void OnKeyHold(Keys key)
        {
        }

        public void OnKeyReleased(Keys key)
        {
        }

        /// <summary>
        /// Dirt is tested from the last index down, the reverse of render order, and the first spot
        /// that handles the touch stops the search.
        /// </summary>
        public bool OnTouch(TouchEvent location)
        {
            m_mopPosition.X = location.Position.X;
            m_mopPosition.Y = location.Position.Y;
            for (int i = m_dirt.Length - 1; i >= 0; i--)
            {
                if (m_dirt[i].OnTouch(location))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A position different from the last touch or move sets the wipe-sound flag for the next
        /// OnUpdate; an unchanged position does not.
        /// </summary>
        public bool OnMove(TouchEvent location)
        {
            if (location.Position.X != m_mopPosition.X || location.Position.Y != m_mopPosition.Y)
            {
                m_playMopSfx = true;
            }
            m_mopPosition.X = location.Position.X;
            m_mopPosition.Y = location.Position.Y;

            for (int i = m_dirt.Length - 1; i >= 0; i--)
            {
                if (m_dirt[i].OnMove(location))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Releases reach dirt in the same reverse order, and the first spot that handles one ends
        /// the search.
        /// </summary>
        public bool OnRelease(TouchEvent location)
        {
            for (int i = m_dirt.Length - 1; i >= 0; i--)
            {
                if (m_dirt[i].OnRelease(location))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Particles only take the parent, while dirt also recomputes its touch area from it.
        /// </summary>
        public void SetParent(InkObject parent)
        {
            for (int i = 0; i < m_dirt.Length; i++)
            {
                m_dirt[i].Parent = parent;
                m_dirt[i].RecalculateTouchArea(); //Only here we have correct parent!
            }
            for (int i = 0; i < m_particles.Length; i++)
            {
                m_particles[i].Parent = parent;
            }
        }

        /// <summary>
        /// Checking the instance state stops the looping sound from restarting on every moving
        /// frame.
        /// </summary>
        private void StartMop()
        {
            if (m_mopSfx.GetSoundEffectInstance().State != SoundState.Playing)
            {
                Globals.s_soundManager.PlaySfx(m_mopSfx, true);
            }
        }

        /// <summary>
        /// Called on every frame without movement, so StopSfx is issued repeatedly.
        /// </summary>
        private void EndMop()
        {
            Globals.s_soundManager.StopSfx(m_mopSfx);
        }

        /// <summary>
        /// Per-car X, Y rows: four for dirt and three for particles, matching DIRT_NUM and
        /// PARTICLES_NUM, which the constructor and PrepareCar index by array length.
        /// </summary>
        class ElementsOnCar
        {
            public int[,] DirtPosition;
            public int[,] ParticlesPosition;
        }

        Sfx m_endSfx;
        Sfx m_mopSfx;
        Vector3 m_mopPosition;
        bool m_playMopSfx;

        InkLayer m_inkLayer;
        InkDirt[] m_dirt = new InkDirt[DIRT_NUM];
        InkParticle[] m_particles = new InkParticle[PARTICLES_NUM];

        const int DIRT_NUM = 4;
        const int PARTICLES_NUM = 3;

        /// <summary>
        /// Two timing values per particle passed to InkParticle; the first column is also the reset
        /// value used in PrepareCar.
        /// </summary>
        float[,] m_particlesTiming =
        {
            { 0.0f, 0.11f },
            { 0.0f, 0.15f },
            { 0.0f, 0.13f }
        };

        /// <summary>
        /// Seven layouts chosen by index in PrepareCar; their values stay offsets until the
        /// constructor shifts them.
        /// </summary>
        List<ElementsOnCar> m_elementsOnCars = new List<ElementsOnCar>
        {
            new ElementsOnCar
            {
                DirtPosition = new int[,]
                {
                    { 99, 107 },
                    { 289, 40 },
                    { 341, 146 },
                    { 460, 96 }
                },
                ParticlesPosition = new int[,]
                {
                    { 230, 30 },
                    { 48, 68 },
                    { 392, 174 }
                }
            },
            new ElementsOnCar
            {
                DirtPosition = new int[,]
                {
                    { 100, 127 },
                    { 243, 43 },
                    { 314, 173 },
                    { 458, 112 }
                },
                ParticlesPosition = new int[,]
                {
                    { 227, 23 },
                    { 34, 56 },
                    { 354, 143 }
                }
            },
            new ElementsOnCar
            {
                DirtPosition = new int[,]
                {
                    { 111, 105 },
                    { 301, 35 },
                    { 296, 152 },
                    { 492, 126 }
                },
                ParticlesPosition = new int[,]
                {
                    { 241, 25 },
                    { 240, 105 },
                    { 73, 30 }
                }
            },
            new ElementsOnCar
            {
                DirtPosition = new int[,]
                {
                    { 288, 40 },
                    { 115, 147 },
                    { 294, 169 },
                    { 488, 137 }
                },
                ParticlesPosition = new int[,]
                {
                    { 212, 26 },
                    { 75, 72 },
                    { 218, 125 }
                }
            },
            new ElementsOnCar
            {
                DirtPosition = new int[,]
                {
                    { 70, 78 },
                    { 152, 150 },
                    { 349, 73 },
                    { 425, 155 }
                },
                ParticlesPosition = new int[,]
                {
                    { 45, 100 },
                    { 399, 79 },
                    { 329, 179 }
                }
            },
            new ElementsOnCar
            {
                DirtPosition = new int[,]
                {
                    { 99, 109 },
                    { 153, 38 },
                    { 381, 47 },
                    { 426, 137 }
                },
                ParticlesPosition = new int[,]
                {
                    { 151, 62 },
                    { 246, 16 },
                    { 374, 135 }
                }
            },
            new ElementsOnCar
            {
                DirtPosition = new int[,]
                {
                    { 474, 154 },
                    { 304, 169 },
                    { 224, 59 },
                    { 104, 114 }
                },
                ParticlesPosition = new int[,]
                {
                    { 147, 106 },
                    { 282, 171 },
                    { 432, 146 }
                }
            },
        };

        /// <summary>
        /// OnUpdate sets m_isDone once no dirt is visible, and OnDone sets m_doneHandled after its
        /// one-time effects; OnEnter resets both.
        /// </summary>
        bool m_isDone;
        bool m_doneHandled;

        int m_pointerId;

        System.Random m_rng;
    }
}
