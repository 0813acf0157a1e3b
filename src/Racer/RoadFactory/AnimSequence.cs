/*
 * Holds an ordered list of animation objects, created empty and filled by callers.
 */
using System.Collections.Generic;

namespace GameEngine.Racer.RoadFactory
{
    class AnimSequence
    {
        public List<AnimObject> m_animObjects;

        public AnimSequence()
        {
            m_animObjects = new List<AnimObject>();
        }
    }
}
