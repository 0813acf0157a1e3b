/*
 * Tracks a pressed flag for a fixed set of keys chosen at construction; calls for any other key
 * are ignored, and such keys always report not pressed.
 */
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;

namespace GameEngine.Engine.input
{
    public class KeyPressedHelper
    {
        /// <summary>
        /// A key listed twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        public KeyPressedHelper(Keys[] handledKeys)
        {
            m_availableKeys = handledKeys;
            m_pressedKeys = new Dictionary<Keys, bool>(m_availableKeys.Length);
            for (int i = 0; i < m_availableKeys.Length; i++)
            {
                m_pressedKeys.Add(m_availableKeys[i], false);
            }
        }

        
        public void PressKey(Keys key)
        {
            if (m_pressedKeys.ContainsKey(key))
            {
                m_pressedKeys[key] = true;
            }
        }

        
        public void ReleaseKey(Keys key)
        {
            if (m_pressedKeys.ContainsKey(key))
            {
                m_pressedKeys[key] = false;
            }
        }

        
        public bool IsPressed(Keys key)
        {
            return m_pressedKeys.ContainsKey(key) && m_pressedKeys[key];
        }

        
        /// <summary>
        /// Scans every flag, so the cost grows with the number of handled keys.
        /// </summary>
        public bool IsAnyPressed()
        {
            return m_pressedKeys.ContainsValue(true);
        }

        
        /// <summary>
        /// Clears the flags without changing which keys are handled.
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < m_availableKeys.Length; i++)
            {
                m_pressedKeys[m_availableKeys[i]] = false;
            }
        }

        private Keys[] m_availableKeys;

        private Dictionary<Keys, bool> m_pressedKeys;
    }
}
