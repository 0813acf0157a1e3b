/*
 * Loads three wheel images from a shared path prefix and keeps the parent frame id they belong to,
 * handing out one image per frame index.
 */
using GameEngine.Engine;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using System;
using Microsoft.Xna.Framework.Input;
namespace GameEngine.Racer { 
  internal class CarWheel {

    int m_parentFrameId;
    Image[] m_images = new Image[3];

    public CarWheel(int parentFrameId, string filePathPrefix) {
      m_parentFrameId = parentFrameId;
      // Index 0 gets "f3", 1 gets "f2" and 2 gets "f1", so the file number runs opposite to the
      // array index.
      String filePath = filePathPrefix + "f3.png";
      m_images[0] = ResourceManager.GetInstance().GetImage(filePath);
      filePath = filePathPrefix + "f2.png";
      m_images[1] = ResourceManager.GetInstance().GetImage(filePath);
      filePath = filePathPrefix + "f1.png";
      m_images[2] = ResourceManager.GetInstance().GetImage(filePath);
    } 

    public int GetParentFrameId() {
      return m_parentFrameId;
    }

    /// <summary>
    /// Frame must be 0 to 2; any other value throws IndexOutOfRangeException.
    /// </summary>
    public Image GetImage(int frame) {
      return m_images[frame];
    }

  }

}
