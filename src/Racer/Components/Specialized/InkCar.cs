using Microsoft.Xna.Framework;
using System;

using GameEngine.Racer.Constants;
using GameEngine.Racer.Events;

namespace GameEngine.Racer.Components.Specialized
{
    /// <summary>
    /// Class that takes care of displaying player's car for race summary
    /// </summary>
    internal class InkCar : InkObject
    {
        private bool m_isPolice;
        private Car m_car;

        /// <summary>
        /// The cars are static so every InkCar on the summary shares one copy per kind; they are
        /// cleared when a race is about to start.
        /// </summary>
        static private Car m_playerCar = null;
        static private Car m_policeCar = null;
        private EInkCarDirection m_carDirection;
        private bool m_useFullColor = true;

        public InkCar(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor)
        {
            //Following part checks if the car is a police car or not.
            //If effect-type = police in the ink file then m_isPolice = true
            if (decriptor.m_label != null && decriptor.m_label.CompareTo("police") == 0)
            {
                m_isPolice = true;
            }
            else
            {
                m_isPolice = false;
            }

            // Property of whether to use max opacity color for PlayerCar or not.
            // Extremly ugly solution but it will do for now.

            m_useFullColor = decriptor.m_carFullColor;

            m_carDirection = decriptor.m_carDirection;

            // HACK: register event BEFORE (must be called first and not butone) every other event handler (this is event for button), 
            Globals.s_eventManager.RegisterButtonHandler(HandleEvent, true);
        }

        /// <summary>
        /// Unregistering in the finalizer means the handler stays registered until the garbage
        /// collector runs.
        /// </summary>
        ~InkCar()
        {
            Globals.s_eventManager.UnregisterButtonHandler(HandleEvent, true);
        }

        public override bool HandleEvent(ButtonEvent btnEvent)
        {
            if (btnEvent.PressAction == EInkPressAction.EIPA_RACE_START_SOON)
            {
                m_playerCar = null;
                m_policeCar = null;
            }

            return true;
        }

        public override bool HandleEvent(ValueUpdateEvent valueUpdate)
        {
            // The GamePlayState check guards both VUT_EMPTY and VUT_INFO, so the code below
            // runs only when an instance exists.
            if ((valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_EMPTY ||
                valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_INFO) && GamePlayState.GetInstance() != null)
            {
                if (m_isPolice == true)
                {
                    if (m_policeCar == null)
                    {
                        // The copy is made once per race so that later updates to the live car do
                        // not change the summary picture.
                        m_policeCar = new Car(GamePlayState.GetInstance().FindPoliceChasingGivenCar(GamePlayState.GetInstance().GetPlayerCar()));
                    }
                    m_car = m_policeCar;
                    m_car.TurnOnBeacons();
                    // A tiny step is run so lights and beacons take effect before the first draw.
                    m_car.SimpleUpdate(0.001f, m_isPolice);
                }
                else
                {
                    Car playerCar = GamePlayState.GetInstance().GetPlayerCar();

                    if (playerCar != null && m_playerCar == null)
                    {
                        m_playerCar = new Car(playerCar);
                    }

                    if (m_playerCar != null)
                    {
                        m_car = m_playerCar;
                        m_car.ForceStopLight(true);
                        m_car.SimpleUpdate(0.001f, m_isPolice);
                    }
                }
            }
            else if (valueUpdate.m_valueUpdateType == ValueUpdateEvent.ValueUpdateType.VUT_CLEAR)
            {
                // OnLeave runs first so the lights switched on above are turned off on the shared
                // car before it is released.
                OnLeave();
                m_car = null;
            }

            return true;
        }

        /// <summary>
        ///  Called when player leaves the game screen. Stops the police lights.
        /// </summary>
        public override void OnLeave()
        {
            if(m_car == null)
            {
                return;
            }
            
            if (m_isPolice == true)
            {
                m_car.TurnOffBeacons();
            }
            else
            {
                m_car.ForceStopLight(false);
            }
        }

        public override void OnUpdate(float dt)
        {
            if (m_car != null)
            {
                m_car.SimpleUpdate(dt, m_isPolice);
            }

        }

        /// <summary>
        /// Called to render the car
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public override void OnRenderTest(float x = 0, float y = 0)
        {
            if (m_car == null)
            {
                return;
            }

            if (m_isPolice)
            {
                // The car is drawn 262 right and 336 down from the aligned position and faces left
                // unless the direction is right; full colour is White, otherwise Gray.
                m_car.OnRender(x + X + AlignOffsetX + 262, y + Y + AlignOffsetY +336, m_carDirection != EInkCarDirection.EICD_RIGHT, m_useFullColor? Color.White : Color.Gray);
            }
            else
            {
                m_car.OnRender(x + X + AlignOffsetX + 262, y + Y + AlignOffsetY +336, m_carDirection != EInkCarDirection.EICD_RIGHT, m_useFullColor? Color.White : Color.Gray);
            }
        }
    }
}
