/*
 * A pointer that uses the cursor and cursor-click images. One constructor sizes it to a 1920 by
 * 1080 area at the origin; the other takes its layout from a descriptor.
 */
using GameEngine.Racer.Constants;

namespace GameEngine.Racer.Components.Specialized
{
    internal class InkCursor : InkPointer
    {
        public InkCursor(InkObject parent)
            : base(parent, EInkType.EIK_CURSOR, new ImageListConstants[] { ImageListConstants.ILC_CURSOR, ImageListConstants.ILC_CURSOR_CLICK }, 0, 0, 1920, 1080)
        {

        }

        public InkCursor(InkObject parent, InkDecriptor decriptor)
            : base(parent, decriptor, new ImageListConstants[] { ImageListConstants.ILC_CURSOR, ImageListConstants.ILC_CURSOR_CLICK })
        {

        }
    }
}
