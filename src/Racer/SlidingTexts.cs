/*
 * Slides a label, such as a busted or boost message, in from the right, holds it centred, then
 * slides it out to the left. SlideText picks the label and links three shared effects into a
 * chain: the end of the ease-in starts the wait, and the end of the wait sets up the ease-out.
 * When the ease-out ends, the object goes back to idle and calls the caller's callback. Every type
 * shares the same three effects, so one label plays at a time. While idle, OnUpdate and OnRender
 * do nothing.
 */
using GameEngine.Engine;
using GameEngine.Racer.Components;
using GameEngine.Racer.Components.Effects;
using Microsoft.Xna.Framework;
using System;

namespace GameEngine.Racer {
    public class SlidingTexts {
        enum En_SlidingTextState {
            STS_EASE_IN,
            STS_HOLD,
            STS_EASE_OUT
        }

        /// <summary>
        /// Values index both s_slidingTextConfigs and m_slidingTexts, so their order must match the
        /// config table. STS_NUM is the count, and STS_UNKNOWN means nothing is playing.
        /// </summary>
        public enum SlidingTextType {
            STS_UNKNOWN = -1,

            STS_BUSTED,
            STS_CAR_WRECKED,
            STS_OUT_OF_FUEL,
            STS_RACE_FINISHED,
            STS_OUT_OF_TIME,
            STS_GAME_OVER,

            STS_BOOST,

            STS_NUM,
        }

        struct SlidingTextConfig {
            public string[] Frames;
            public float FrameTime;
            public float RenderOfffsetX, RenderOfffsetY;
        }

        /// <summary>
        /// Holds one entry per SlidingTextType in enum order, and Frames name the images for each
        /// label.
        /// </summary>
        static SlidingTextConfig[] s_slidingTextConfigs = {
            // STS_BUSTED
            new SlidingTextConfig {
                Frames = new string[] { "label_busted." },
                FrameTime = -1.0f,
                RenderOfffsetX = 0.0f,
                RenderOfffsetY = 0.0f
            },
            // STS_CAR_WRECKED
            new SlidingTextConfig {
                Frames = new string[] { "label_car_wrecked." },
                FrameTime = -1.0f,
                RenderOfffsetX = 0.0f,
                RenderOfffsetY = 0.0f
            },
            // STS_OUT_OF_FUEL
            new SlidingTextConfig {
                Frames = new string[] { "label_out_of_fuel." },
                FrameTime = -1.0f,
                RenderOfffsetX = 0.0f,
                RenderOfffsetY = 0.0f
            },
            // STS_RACE_FINISHED
            new SlidingTextConfig {
                Frames = new string[] { "label_race_finished." },
                FrameTime = -1.0f,
                RenderOfffsetX = 0.0f,
                RenderOfffsetY = 0.0f
            },
            // STS_OUT_OF_TIME
            new SlidingTextConfig {
                Frames = new string[] { "label_out_of_time." },
                FrameTime = -1.0f,
                RenderOfffsetX = 0.0f,
                RenderOfffsetY = 0.0f
            },
            // STS_GAME_OVER
            new SlidingTextConfig {
                Frames = new string[] { "label_gameover." },
                FrameTime = -1.0f,
                RenderOfffsetX = 0.0f,
                RenderOfffsetY = 0.0f
            },
            // STS_BOOST
            new SlidingTextConfig {
                Frames = new string[] { "boost_01.", "boost_02.", "boost_03." },
                FrameTime = 0.1f,
                RenderOfffsetX = 0.0f,
                RenderOfffsetY = -165.0f
            }
        };

        /// <summary>
        /// Runtime state for one label: an InkImage per frame, the frame to draw next, and the
        /// centred X where the ease-in stops.
        /// </summary>
        struct SlidingText {
            public InkImage[] Image;
            public int CurrentFrame;
            public float X;
        }

        SlidingText[] m_slidingTexts;
        SlidingTextType m_current = SlidingTextType.STS_UNKNOWN;

        InkMoveEffect m_easeInEffect;
        InkMoveEffect m_easeOutEffect;
        InkWaitEffect m_waitEffect;

        public SlidingTexts() {
            // Both moves last 1 second with quadratic interpolation and the hold lasts 1.5
            // seconds.
            m_easeInEffect = (InkMoveEffect)InkEffect.CreateInkEffect(InkEffect.InkEffectType.IET_MOVE, Tools.InterpolateQuadratic);
            m_easeInEffect.SetTime(1.0f);

            m_easeOutEffect = (InkMoveEffect)InkEffect.CreateInkEffect(InkEffect.InkEffectType.IET_MOVE, Tools.InterpolateQuadratic);
            m_easeOutEffect.SetTime(1.0f);

            m_waitEffect = (InkWaitEffect)InkEffect.CreateInkEffect(InkEffect.InkEffectType.IET_WAIT);
            m_waitEffect.SetTime(1.5f);

            LoadSlidingTexts();
        }

        void LoadSlidingTexts() {
            // This check ties the enum to the table: a type without a config entry, or an extra
            // entry, throws during construction.
            if(s_slidingTextConfigs.Length != (int)SlidingTextType.STS_NUM) {
                throw new Exception();
            }

            m_slidingTexts = new SlidingText[(int)SlidingTextType.STS_NUM];

            for(int i = 0; i < m_slidingTexts.Length; i++) {
                m_slidingTexts[i] = new SlidingText();
                m_slidingTexts[i].Image = new InkImage[s_slidingTextConfigs[i].Frames.Length];

                for(int j = 0; j < m_slidingTexts[i].Image.Length; j++) {
                    m_slidingTexts[i].Image[j] = new InkImage(null, s_slidingTextConfigs[i].Frames[j]);
                    m_slidingTexts[i].Image[j].Y = 330.0f;
                }

                m_slidingTexts[i].Image[0].SetEffect(m_easeInEffect);

                // The label is centred on a 1920-wide layout using the first frame's width; for
                // example, a width of 600 gives X = 660.
                m_slidingTexts[i].X = (1920 - m_slidingTexts[i].Image[0].Width) / 2.0f;
            }
        }

        /// <summary>
        /// Each call replaces the callbacks set by earlier calls. The callbacks read m_current when
        /// they run, so a call made mid-slide redirects them to the new label.
        /// </summary>
        public void SlideText(SlidingTextType slidingTextType, Func<object> onFinish = null) {
            m_current = slidingTextType;

            for(int j = 0; j < m_slidingTexts[(int)m_current].Image.Length; j++) {
                // All frames are parked at 1960, just past the right edge, where the ease-in
                // begins.
                m_slidingTexts[(int)m_current].Image[j].X = 1960.0f;
            }

            m_easeInEffect.SetOwners(m_slidingTexts[(int)m_current].Image);
            m_easeOutEffect.SetOwners(m_slidingTexts[(int)m_current].Image);

            // When the slide-in ends, the frames snap to the exact centred X before the hold
            // starts.
            m_easeInEffect.SetOnFinishCb(() => {
                for(int j = 0; j < m_slidingTexts[(int)m_current].Image.Length; j++) {
                    m_slidingTexts[(int)m_current].Image[j].X = m_slidingTexts[(int)m_current].X;
                }
                m_waitEffect.Start();
                return null;
            });

            m_waitEffect.SetOnFinishCb(() => {
                // This callback is built inside the wait callback. When the ease-out finishes, it
                // resets to idle and then forwards to onFinish, passing its return value through.
                Func<object> onFinishEaseOut = () => {
                    m_current = SlidingTextType.STS_UNKNOWN;

                    if(onFinish != null) {
                        return onFinish();
                    }

                    return null;
                };

                m_easeOutEffect.SetOnFinishCb(onFinishEaseOut);
                // The target X is minus the label width, which puts the right edge at 0, fully off
                // the left side.
                m_easeOutEffect.SetTargetPosition(-m_slidingTexts[(int)m_current].Image[0].Width, m_slidingTexts[(int)m_current].Image[0].Y);

                return null;
            });

            m_easeInEffect.SetTargetPosition(m_slidingTexts[(int)m_current].X, m_slidingTexts[(int)m_current].Image[0].Y);
        }

        public void OnUpdate(float dt) {
            if(m_current == SlidingTextType.STS_UNKNOWN) {
                return;
            }

            m_waitEffect.OnUpdate(dt);
            m_easeInEffect.OnUpdate(dt);
            m_easeOutEffect.OnUpdate(dt);
        }

        public void OnRender() {
            if(m_current == SlidingTextType.STS_UNKNOWN) {
                return;
            }

            // Single-frame labels are drawn with zero offset. Animated labels use the config
            // offsets and advance one frame per render call, wrapping around, so the three boost
            // frames cycle 0, 1, 2, 0.
            if(m_slidingTexts[(int)m_current].Image.Length == 1) {
                m_slidingTexts[(int)m_current].Image[0].OnRenderTest(0.0f, 0.0f);
            } else {
                m_slidingTexts[(int)m_current].Image[m_slidingTexts[(int)m_current].CurrentFrame].OnRenderTest(
                    s_slidingTextConfigs[(int)m_current].RenderOfffsetX,
                    s_slidingTextConfigs[(int)m_current].RenderOfffsetY);

                m_slidingTexts[(int)m_current].CurrentFrame++;
                m_slidingTexts[(int)m_current].CurrentFrame %= m_slidingTexts[(int)m_current].Image.Length;
            }
        }

        /// <summary>
        /// Returns true from SlideText until the ease-out's finish callback sets m_current back to
        /// STS_UNKNOWN.
        /// </summary>
        public bool IsInProgress() {
            return m_current != SlidingTextType.STS_UNKNOWN;
        }
    }
}
