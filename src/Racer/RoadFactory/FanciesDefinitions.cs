/*
 * Checks that ContentWin/<fileName>.lst exists and throws FileNotFoundException if it does not,
 * then reads the whole file into a local buffer with a loop that handles partial reads. Nothing
 * from the buffer is kept in the object, so constructing it only shows that the file exists and
 * can be read.
 */
using System.Linq;
using System.IO;

namespace GameEngine.Racer.RoadFactory
{
    class FanciesDefinitions
    {
        public FanciesDefinitions(string fileName)
        {
                        
            var filePath = "ContentWin/" + fileName + ".lst";
            if (File.Exists(filePath) == false)
            {
                throw new FileNotFoundException();
            }

            using (FileStream fsSource = File.OpenRead(filePath))
            {
                //read characters
                byte[] bytes = new byte[fsSource.Length];
                int numBytesToRead = (int)fsSource.Length;
                int numBytesRead = 0;
                while (numBytesToRead > 0)
                {
                    // Read may return anything from 0 to numBytesToRead.
                    int n = fsSource.Read(bytes, numBytesRead, numBytesToRead);

                    // Break when the end of the file is reached.
                    if (n == 0)
                        break;

                    numBytesRead += n;
                    numBytesToRead -= n;
                }

                numBytesToRead = bytes.Length;                
            }
        }
    }
}
