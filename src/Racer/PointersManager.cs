/*
 * Keeps a registry of cursor pointers and a stack of the ones shown, and routes update, render and
 * input to the pointer on top. Each pointer pairs an InkPointer, used when
 * Globals.s_inputManager.IsPadAndActive is true, with a VirtualPointer built from the same image
 * lists, used otherwise. CreatePointer returns the pointer's list index as its id. ShowPointer
 * pushes an id and makes it current; HidePointer pops it only when it is on top, bringing back the
 * one below. Lock blocks every show and hide call until Unlock, while updates, rendering and input
 * keep running.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using GameEngine.Engine;
using GameEngine.Racer.Components;
using GameEngine.Racer.Constants;
using GameEngine.Engine.input;
using GameEngine.Engine.math;

namespace GameEngine.Racer
{
    internal class PointersManager : ITouchHandler, IKeyHandler
    {
        /// <summary>
        /// Pairs the two pointer forms; Id equals the entry's index in m_inkPointers.
        /// </summary>
        private class PointerData
        {
            public InkPointer Pointer = null;
            public VirtualPointer VPointer = null;
            public float XPos = 0;
            public float YPos = 0;
            public int Id = -1;
        }

        /// <summary>
        /// Holds the entry for the id on top of m_shownPointers, or null when the stack is empty.
        /// </summary>
        private PointerData m_currentPointer = null;

        private List<PointerData> m_inkPointers = new List<PointerData>();

        /// <summary>
        /// The same id may be pushed more than once, and then needs as many HidePointer calls to
        /// leave the stack.
        /// </summary>
        private Stack<int> m_shownPointers = new Stack<int>();

        private bool m_lock = false;

        public PointersManager()
        {
        }

        public int CreatePointer(InkObject parent, ImageListConstants[] pointerImages, InkPointer.OnEdgeCallback onEdgeCallback = null, float horizontalEdgeSize = 0, float verticalEdgeSize = 0, float movementStartSpeed = -1f, float movementMaxSpeed = -1f)
        {
            // Defaults the pointer area to a 1920 by 1080 rectangle at the origin.
            return CreatePointer(parent, pointerImages, new Rect() {m_x = 0, m_y = 0, m_w = 1920, m_h = 1080}, onEdgeCallback, horizontalEdgeSize, verticalEdgeSize, movementStartSpeed, movementMaxSpeed);
        }

        public int CreatePointer(InkObject parent, ImageListConstants[] pointerImages, Rect pointerArea, InkPointer.OnEdgeCallback onEdgeCallback = null, float horizontalEdgeSize = 0, float verticalEdgeSize = 0, float movementStartSpeed = -1f, float movementMaxSpeed = -1f)
        {
            PointerData pointer = new PointerData();
            pointer.Pointer = new InkPointer(parent, EInkType.EIK_CURSOR, pointerImages, pointerArea.m_x, pointerArea.m_y, pointerArea.m_w, pointerArea.m_h);
            pointer.Pointer.SetMovementStartSpeed(movementStartSpeed);
            pointer.Pointer.SetMovementMaxSpeed(movementMaxSpeed);
            pointer.Pointer.OnEdge = onEdgeCallback;
            pointer.Pointer.SetEdgeSize(horizontalEdgeSize, verticalEdgeSize);

            pointer.VPointer = new VirtualPointer();
            // VirtualPointer state i holds every image name of pointerImages[i] in index order, so
            // the state numbers follow the order of the array.
            for (int i = 0; i < pointerImages.Length; i++)
            {
                string[] imageNames = new string[ImageConstants.GetNumberOfImages(pointerImages[i])];

                for (int j = 0; j < imageNames.Length; j++)
                {
                    imageNames[j] = ImageConstants.GetImage(pointerImages[i], j);
                }
                pointer.VPointer.AddState(i, imageNames);
            }
            // The pointer starts at the top-left corner of its area.
            pointer.XPos = pointerArea.m_x;
            pointer.YPos = pointerArea.m_y;
            m_inkPointers.Add(pointer);
            // Ids are list indexes and are never reused, since nothing removes entries.
            pointer.Id = m_inkPointers.Count - 1;
            return pointer.Id;
        }

        public bool ShowPointer(int pointerId)
        {
            if (m_lock)
                return false;

            // An out-of-range id returns false without touching the stack; a valid id gets OnEnter
            // and becomes current even if it is already shown.
            if (pointerId >= 0 && pointerId < m_inkPointers.Count)
            {
                m_shownPointers.Push(pointerId);

                m_currentPointer = m_inkPointers[pointerId];
                m_currentPointer.Pointer.OnEnter();

                return true;
            }
            return false;
        }

        public bool HidePointer(int pointerId)
        {
            if (m_lock)
                return false;

            // Only the id on top of the stack can be hidden; any other id, or an empty stack,
            // returns false.
            if (m_shownPointers.Count > 0 && pointerId == m_shownPointers.Peek())
            {
                m_currentPointer.Pointer.OnLeave();

                m_shownPointers.Pop();

                m_currentPointer = null;
                // The pointer that becomes current again receives no OnEnter call.
                if (m_shownPointers.Count > 0)
                {
                    m_currentPointer = m_inkPointers[m_shownPointers.Peek()];
                }

                return true;
            }
            return false;
        }

        public void HideAllPointers()
        {
            if (m_lock)
                return;

            // Each shown entry, duplicates included, gets OnLeave as it is popped, and
            // m_currentPointer ends as null.
            while (m_shownPointers.Count > 0)
            {
                m_currentPointer.Pointer.OnLeave();

                m_shownPointers.Pop();

                m_currentPointer = null;
                if (m_shownPointers.Count > 0)
                {
                    m_currentPointer = m_inkPointers[m_shownPointers.Peek()];
                }
            }
        }

        public void OnUpdate(float dt)
        {
            // In pad mode only the current pointer's InkPointer updates, and nothing updates when
            // no pointer is shown.
            if (Globals.s_inputManager.IsPadAndActive)
            {
                if (m_currentPointer == null)
                    return;

                m_currentPointer.Pointer.OnUpdate(dt);
            }
            else
            {
                if (m_currentPointer != null)
                {
                    m_currentPointer.VPointer.OnUpdate(dt);
                }
                else
                {
                    // Outside pad mode with nothing shown, pointer 0's VirtualPointer is updated,
                    // so at least one pointer must have been created before this runs.
                    m_inkPointers[0].VPointer.OnUpdate(dt);
                }
            }
        }

        public void OnRenderTest(float x = 0, float y = 0)
        {
            if (Globals.s_inputManager.IsPadAndActive)
            {
                if (m_currentPointer == null)
                    return;

                m_currentPointer.Pointer.OnRenderTest(x, y);
            }
            else
            {
                if (m_currentPointer != null)
                {
                    m_currentPointer.VPointer.OnRenderTest();
                }
                else
                {
                    // Same fallback to pointer 0 as in OnUpdate.
                    m_inkPointers[0].VPointer.OnRenderTest();
                }
            }
        }

        public void OnKeyPressed(Keys key)
        {
            // Key input goes only to the current InkPointer, and only in pad mode.
            if (m_currentPointer == null)
                return;

            if (Globals.s_inputManager.IsPadAndActive)
            {
                m_currentPointer.Pointer.OnKeyPressed(key);
            }

        }

        public void OnKeyHold(Keys key)
        {
            if (m_currentPointer == null)
                return;

            if (Globals.s_inputManager.IsPadAndActive)
            {
                m_currentPointer.Pointer.OnKeyHold(key);
            }
        }

        public void OnKeyReleased(Keys key)
        {
            if (m_currentPointer == null)
                return;

            if (Globals.s_inputManager.IsPadAndActive)
            {
                m_currentPointer.Pointer.OnKeyReleased(key);
            }
        }

        /// <summary>
        /// Touch events are passed on in pad mode, but false is returned in every case.
        /// </summary>
        public bool OnTouch(TouchEvent location)
        {
            if (m_currentPointer == null)
                return false;

            if (Globals.s_inputManager.IsPadAndActive)
            {
                m_currentPointer.Pointer.OnTouch(location);
            }
            return false;
        }

        public bool OnMove(TouchEvent location)
        {
            if (m_currentPointer == null)
                return false;

            if (Globals.s_inputManager.IsPadAndActive)
            {
                m_currentPointer.Pointer.OnMove(location);
            }
            return false;
        }

        public bool OnRelease(TouchEvent location)
        {
            if (m_currentPointer == null)
                return false;

            if (Globals.s_inputManager.IsPadAndActive)
            {
                m_currentPointer.Pointer.OnRelease(location);
            }
            return false;
        }

        public void Lock()
        {
            m_lock = true;
        }

        public void Unlock()
        {
            m_lock = false;
        }
    }
}
