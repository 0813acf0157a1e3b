using Microsoft.Xna.Framework;
using GameEngine.Engine;
using static GameEngine.Engine.Tools;
using GameEngine.Engine.EffectPlayback;
using GameEngine.Engine.MeshMgmt;
using GameEngine.Racer.Components;

namespace GameEngine.Racer.Anim
{
    /// <summary>
    /// Has no state or behaviour.
    /// </summary>
    internal class AnimWrapper
    {
        public AnimWrapper()
        {
        }
    }
}
