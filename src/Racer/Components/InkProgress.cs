/*
 * Holds a progress amount in [0, 1] plus a flag telling whether it was given as a negative value,
 * and links to an event target named by the descriptor label when no target id is given.
 */
using GameEngine.Engine;
using GameEngine.Racer.Constants;

namespace GameEngine.Racer.Components {
    internal class InkProgress : InkObject {
        protected float m_progressValue = 0;
        protected bool m_inverted = false;

        /// <summary>Initializes a new instance of the <see cref="InkProgress"/> class.</summary>
        /// <param name="parent">The parent.</param>
        /// <param name="decriptor">The decriptor.</param>
        public InkProgress(InkObject parent, InkDecriptor decriptor) : base(parent, decriptor) {
            if(decriptor.m_eventTarget <= 0 && decriptor.m_label.Length > 0) {
                m_targetId = TargetConstants.GetTargetId(decriptor.m_label);
            }
            m_progressValue = 1.0f;
        }

        public virtual void SetProgress(float progress) {
            // Input is clamped to [-1, 1]; a negative value is stored as 1 + value with the
            // inverted flag, so -0.25 gives 0.75 inverted.
            progress = Tools.Clamp(progress, -1.0f, 1.0f);
            if(progress >= 0.0f) {
                m_inverted = false;
                m_progressValue = progress;
            } else {
                m_inverted = true;
                m_progressValue = 1.0f + progress;
            }
        }
    }
}
