/*
 * InitPadApplet does nothing, and RunPadApplet always reports success by returning true.
 */
using System;

namespace GameEngine.Engine.pad
{
    class PadApplet
    {
        public static void InitPadApplet()
        {

        }

        public static Boolean RunPadApplet()
        {

            return true;
        }
    }
}
