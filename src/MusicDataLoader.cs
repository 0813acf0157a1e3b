/*
 * Loads the track list once, in the constructor, from a binary file and serves entries by index.
 * The file holds a UInt16 count followed by that many records of five length-prefixed ASCII
 * strings, each record becoming one MusicData. If the file is absent the list stays empty, so
 * GetNumberOfTracks returns 0 and every GetTrackData call returns null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace GameEngine
{
    class MusicDataLoader
    {
        private List<MusicData> m_musicData = new List<MusicData>();

        public MusicDataLoader()
        {
            // A relative path, resolved against the process's current directory.
            String path = "ContentWin/music.dat";
            if (File.Exists(path))
            {
                using (Stream fileStream = File.OpenRead(path))
                {
                    Byte[] buffer = new Byte[fileStream.Length];

                    int lengthToRead = (int)fileStream.Length;
                    int readOffset = 0;
                    // Stream.Read may return fewer bytes than asked, so reading loops until the
                    // buffer is full; a 0 return ends it early and leaves the rest of the buffer
                    // zeroed.
                    while (lengthToRead > 0)
                    {
                        int readLength = fileStream.Read(buffer, readOffset, lengthToRead);
                        if (readLength == 0)
                        {
                            break;
                        }

                        readOffset += readLength;
                        lengthToRead -= readLength;
                    }

                    lengthToRead = buffer.Length;

                    // Read
                    int offset = 0;
                    // BitConverter reads in the machine's byte order; on a little-endian machine
                    // the bytes 02 00 give a count of 2. A file shorter than its stated lengths
                    // makes BitConverter or GetString throw out of this constructor.
                    UInt16 musicCount = BitConverter.ToUInt16(buffer, offset);
                    offset += sizeof(UInt16);

                    for (int i = 0; i < musicCount;i++ )
                    {
                        // Author
                        UInt16 size = BitConverter.ToUInt16(buffer, offset);
                        offset += sizeof(UInt16);

                        String author = Encoding.ASCII.GetString(buffer, offset, size);
                        offset += size;

                        // Music name
                        size = BitConverter.ToUInt16(buffer, offset);
                        offset += sizeof(UInt16);

                        String musicName = Encoding.ASCII.GetString(buffer, offset, size);
                        offset += size;

                        // Single Line Music name
                        size = BitConverter.ToUInt16(buffer, offset);
                        offset += sizeof(UInt16);

                        String musicNameSinleLine = Encoding.ASCII.GetString(buffer, offset, size);
                        offset += size;

                        // File
                        size = BitConverter.ToUInt16(buffer, offset);
                        offset += sizeof(UInt16);

                        String musicFileName = Encoding.ASCII.GetString(buffer, offset, size);
                        offset += size;

                        // Image
                        size = BitConverter.ToUInt16(buffer, offset);
                        offset += sizeof(UInt16);

                        String authorImg = Encoding.ASCII.GetString(buffer, offset, size);
                        offset += size;

                        m_musicData.Add(new MusicData(author, musicName, musicNameSinleLine, musicFileName, authorImg));
                    }
                }
            }
        }

        public MusicData GetTrackData(int musicId)
        {
            // With 3 tracks, ids 0 to 2 return entries while 3 or -1 return null.
            if (musicId >= GetNumberOfTracks() || musicId < 0)
            {
                return null;
            }
            return m_musicData[musicId];
        }

        public int GetNumberOfTracks()
        {
            return m_musicData.Count;
        }
    }
}
