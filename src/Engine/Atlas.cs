/*
 * Loads a texture and a binary atlas file of named images, each a list of frame rectangles, into a
 * name-keyed dictionary. The constructor does all the parsing; GetImage returns copies,
 * ReplacePath renames keys, and Dispose frees the shared texture.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using MonoGame.Framework.Utilities;
namespace GameEngine.Engine {
class Atlas : IDisposable {
public Texture2D m_texture;
private Dictionary<string, Image> m_images = new Dictionary<string, Image>();
public Atlas(string fileName, string prefixToAdd = "", string pathToReplace = "", string pathNew = "") {
m_texture = ResourceManager.LoadUntracedImage(fileName);
// If this file is missing, the atlas holds the texture but no images, and every GetImage call
// returns null.
string path = "ContentWin/" + fileName + ".atlbin";
if (File.Exists(path)) {
using (FileStream fs = File.OpenRead(path)) {
byte[] bytes = new byte[fs.Length];
int size = (int)fs.Length;
int offset = 0;

// Read may return fewer bytes than asked, so it loops; a zero read stops early and leaves the rest
// of the buffer zeroed.
while (size > 0) {
int read = fs.Read(bytes, offset, size);
if (read == 0) { break; }

offset += read; size -= read;
}

// numbers - texture WIDTH HEIGHT
int offs = 0;
int nameLength;
int texSizeW = BitConverter.ToInt32(bytes, offs);
offs += 4;
int texSizeH = BitConverter.ToInt32(bytes, offs);
offs += 4;
int numOfOutputs = BitConverter.ToInt32(bytes, offs);
offs += 4;

for (int count = 0; count < numOfOutputs; count++) {
nameLength = BitConverter.ToInt32(bytes, offs);
offs += 4;
string imageName = Encoding.ASCII.GetString(bytes, offs, nameLength);
offs += nameLength;
int totalWidth = BitConverter.ToInt32(bytes, offs);
offs += 4;
int totalHeight = BitConverter.ToInt32(bytes, offs);
offs += 4;
int totalFrames = BitConverter.ToInt32(bytes, offs);
offs += 4;
Image addImg = new Image(m_texture, totalFrames, totalWidth, totalHeight);
for (int frames = 0; frames < totalFrames; frames++) {
AtlasRect rect = new AtlasRect();
rect.m_flip = BitConverter.ToInt32(bytes, offs) == 1;
offs += 4;
rect.m_uvX = BitConverter.ToInt32(bytes, offs);
offs += 4;
rect.m_uvY = BitConverter.ToInt32(bytes, offs);
offs += 4;
rect.m_x = BitConverter.ToUInt16(bytes, offs);
offs += 4;
rect.m_y = BitConverter.ToUInt16(bytes, offs);
offs += 4;
rect.m_w = (ushort)BitConverter.ToInt32(bytes, offs);
offs += 4;
rect.m_h = (ushort)BitConverter.ToInt32(bytes, offs);
offs += 4;

// uvW and uvH are the normalized right and bottom edges, not sizes, and must be computed while uvX
// is still in pixels: uvX 64 and w 32 on a 256-wide texture give uvW 96/256 = 0.375, then uvX
// 0.25.
rect.m_uvW = (rect.m_w + rect.m_uvX) / (float)texSizeW;
rect.m_uvH = (rect.m_h + rect.m_uvY) / (float)texSizeH;
rect.m_uvX = rect.m_uvX / (float)texSizeW;
rect.m_uvY = rect.m_uvY / (float)texSizeH;

addImg.SetRect(frames, rect);
}

imageName = imageName.Replace("\\", "/");
imageName = prefixToAdd + imageName;
if (pathToReplace.Length > 0) {
imageName = imageName.Replace(pathToReplace, pathNew);
}

imageName = imageName.TrimEnd();
// Add throws if two entries end up with the same final name.
m_images.Add(imageName, addImg);
}

bytes = null;
}
}
}

public Image GetImage(string fileName) {
Image img;
// A copy is returned so callers cannot alter the stored image; an unknown name gives null.
if (m_images.ContainsKey(fileName) && m_images.TryGetValue(fileName, out img)) {
return new Image(img);
}

return null;
}

public void ReplacePath(string srcPath, string dstPath) {
Dictionary<string, Image> newDict = new Dictionary<string, Image>();
List<string> toRemove = new List<string>();
// Keys are collected first, since changing a dictionary while enumerating it throws.
foreach (var i in m_images) {
if (i.Key.Contains(srcPath)) {
toRemove.Add(i.Key);
newDict.Add(i.Key.Replace(srcPath, dstPath), i.Value);
}
}

foreach (var i in toRemove) {
m_images.Remove(i);
}

foreach (var i in newDict) {
m_images.Add(i.Key, i.Value);
}

newDict.Clear();
toRemove.Clear();
}

public void Dispose() {
m_images.Clear();
// After Dispose, GetImage and ReplacePath throw because the dictionary is null.
m_images = null;
m_texture.Dispose();
GC.SuppressFinalize(this);
}
}
}
