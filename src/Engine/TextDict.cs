/*
 * Loads two parallel tables of UTF-16 strings indexed by TextLabels, both from ContentWin: display
 * texts from the language file named by the caller, and short keys from textdict.utf. Both files
 * use one layout: a big-endian 16-bit entry count, then entries that are each a big-endian 16-bit
 * character count followed by that many big-endian UTF-16 characters. Slot i of the key table
 * names slot i of the text table, so the string lookups find a key in one array and return or use
 * its index in the other. A missing file leaves its table all null.
 */
using System;
using System.IO;


namespace GameEngine.Engine
{
    class TextDict
    {
        /// <summary>
        /// Fixed at TextLabels.TEXT_END slots, one per label, and any slot a file does not fill stays
        /// null.
        /// </summary>
        string[] m_texts = new string[(int)TextLabels.TEXT_END];
        /// <summary>
        /// Holds the keys from textdict.utf, and index i pairs with m_texts[i].
        /// </summary>
        string[] m_shortText = new string[(int)TextLabels.TEXT_END];
        public TextDict(string langFile)
        {
            string langFName = "ContentWin/" + langFile;
            if (File.Exists(langFName))
            {
                using (FileStream f = File.OpenRead(langFName))
                {
                    // FileStream.Read may return fewer bytes than asked for, so the loop repeats
                    // until the whole file is buffered or Read returns 0 at the end of the stream.
                    byte[] buf = new byte[f.Length];
                    int toRead = (int)f.Length;
                    int bufPos = 0;
                    int fPos = 0;
                    ushort numB = new ushort();
                    while (toRead > 0)
                    {
                        int i = f.Read(buf, bufPos, toRead);
                        if (i == 0) break;
                        bufPos += i;
                        toRead -= i;
                    }
                    numB = BitConverter.ToUInt16(buf, fPos);
                    // BitConverter reads in machine order, and swapping the two bytes turns a
                    // little-endian read into the file's big-endian value: bytes 00 03 read as
                    // 0x0300 become 3.
                    numB = (ushort)((numB << 8) & 0xff00 | (numB >> 8));
                    fPos += 2;
                    // Reads numB - 1 entries into slots 0 upward, so a count of 3 fills slots 0
                    // and 1.
                    for (ushort i = 0; i < numB - 1; i++)
                    {
                        ushort numL = BitConverter.ToUInt16(buf, fPos);
                        numL = (ushort)((numL << 8) & 0xff00 | (numL >> 8));
                        fPos += 2;
                        // numL counts UTF-16 code units, so each entry takes numL * 2 bytes.
                        m_texts[i] = System.Text.Encoding.BigEndianUnicode.GetString(buf, fPos, numL * 2);
                        fPos += numL * 2;
                    }
                }
            }
            langFName = "ContentWin/textdict.utf";
            if (File.Exists(langFName))
            {
                using (FileStream f = File.OpenRead(langFName))
                {
                    byte[] buf = new byte[f.Length];
                    int toRead = (int)f.Length;
                    int bufPos = 0;
                    int fPos = 0;
                    ushort numB = new ushort();
                    while (toRead > 0)
                    {
                        int i = f.Read(buf, bufPos, toRead);
                        if (i == 0) break;
                        bufPos += i;
                        toRead -= i;
                    }
                    numB = BitConverter.ToUInt16(buf, fPos);
                    numB = (ushort)((numB << 8) & 0xff00 | (numB >> 8));
                    fPos += 2;
                    for (ushort i = 0; i < numB - 1; i++)
                    {
                        ushort numL = BitConverter.ToUInt16(buf, fPos);
                        numL = (ushort)((numL << 8) & 0xff00 | (numL >> 8));
                        fPos += 2;
                        m_shortText[i] = System.Text.Encoding.BigEndianUnicode.GetString(buf, fPos, numL * 2);
                        fPos += numL * 2;
                    }
                }
            }
        }
        public string GetStringById(int id)
        {
            return m_texts[id];
        }
        public string GetStringByString(string id)
        {
            // A null slot never matches because string.CompareTo(null) returns a positive value,
            // and a key that is not found is returned unchanged.
            for (int i = 0; i < m_shortText.Length; i++)
            {
                if (id.CompareTo(m_shortText[i]) == 0) return m_texts[i];
            }
            return id;
        }
        ~TextDict()
        {
        }
        public int GetIndex(string textTofind, TextLabels startIdx, TextLabels endIdx)
        {
            // endIdx is exclusive, and -1 means no match.
            for (int i = (int)startIdx; i < (int)endIdx; i++)
            {
                if (m_texts[i] != null && m_texts[i].CompareTo(textTofind) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
        public int GetIndexByString(string textTofind, TextLabels startIdx, TextLabels endIdx)
        {
            for (int i = (int)startIdx; i < m_shortText.Length && i < (int)endIdx; i++)
            {
                if (textTofind.CompareTo(m_shortText[i]) == 0)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
