/*
 * Reads and writes a save file, keeping its bytes in one static buffer shared by all instances.
 * Loading fills the buffer from disk and XORs it with a repeating key, unless the file starts with
 * the XML signature, in which case the buffer is set to null. Saving writes the buffer out,
 * XOR-encoded into a copy when s_encode is set. Both methods report completion through a callback.
 */
using System;
using System.IO;

namespace GameEngine.Engine.save.PC
{
    class PCSave
    {
        // Decryption code.
        private static string s_code = "SAVE_ENCRYPTION_KEY_PLACEHOLDER";
        // Byte code of save data.
        private static byte[] m_data;
        // True to (en/de)code save data.
        private bool s_encode = true;

        public static byte[] GetLoadedData()
        {
            return m_data;
        }

        public static void SetSaveData(byte[] data)
        {
            m_data = data;
        }

        private bool CheckIfXML()
        {
            return true;
        }

        /**
         * Tries to load and decrypt file.
         * 
         * @param fileName The name of save
         * @param result Function to call after read.
         */
        public async void LoadData(string fileName, Action result)
        {
            // The buffer is cleared first, so a missing file leaves it null when result runs.
            m_data = null;

            if (!File.Exists(fileName))
            {
                result();
                return;
            }

            using (FileStream fs = File.OpenRead(fileName))
            {
                m_data = new byte[fs.Length];
                int size = (int)fs.Length;
                int offset = 0;

                while (size > 0)
                {
                    int read = fs.Read(m_data, offset, size);

                    if (read == 0)
                    {
                        break;
                    }
                    offset += read;
                    size -= read;
                }
            }

            // Save is in XML format, dont decrypt
            if (m_data.Length >= 5 && m_data[0] == 0x3C && m_data[1] == 0x3F && m_data[2] == 0x78 && m_data[3] == 0x6D && m_data[4] == 0x6C)
            {
                // An XML save therefore yields a null buffer, and result is still called.
                m_data = null;
            }
            else
            {
                // The key index wraps to 0, so with a 4-character key, byte 4 uses key character 0
                // again. Applying the same XOR twice restores the input, which is how this
                // decoding pairs with SaveData's encoding.
                int j = 0;
                for (int i = 0; i < m_data.Length; ++i)
                {
                    if (j >= s_code.Length)
                    {
                        j = 0;
                    }
                    m_data[i] ^= (byte)s_code[j];
                    ++j;
                }
            }

            result();
        }

        /**
         * Encrypt and save data to file.
         * 
         * @param fileName The name of file to save.
         * @param result Function to call after successfull save.
         */
        public async void SaveData(int version, string fileName, Action result)
        {
            // Any exception, including one from a null buffer or a failed write, is swallowed, and
            // result is then not called; File.Create may already have overwritten the file by that
            // point.
            try
            {
                using (FileStream fs = File.Create(fileName))
                {
                    byte[] output = m_data;
                    if (s_encode)
                    {
                        // Encoding works on a clone, so m_data stays decoded in memory after
                        // saving.
                        output = (byte[])m_data.Clone();
                        int j = 0;
                        for (int i = 0; i < output.Length; ++i)
                        {
                            if (j >= s_code.Length)
                            {
                                j = 0;
                            }
                            output[i] ^= (byte)s_code[j];
                            ++j;
                        }
                    }
                    fs.Write(output, 0, output.Length);
                    fs.Flush();
                    fs.Close();
                }
                result();
            }
            catch (Exception)
            {
            }
        }
    }
}
