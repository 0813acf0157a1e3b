/*
 * Holds one static save buffer: SetSaveData stores the given array reference, and GetLoadedData
 * returns that same array, or null until one is set.
 */
using System;

namespace GameEngine.Engine.save.NSwitch
{
    class NSwitch
    {
        // Byte code of save data.
        private static byte[] m_data;

        public static byte[] GetLoadedData()
        {
            return m_data;
        }

        public static void SetSaveData(byte[] data)
        {
            m_data = data;
        }
    }
}
