/*
 * Stores one track's author, two forms of its title, its file name and its author image path;
 * values change only in the constructor, since each private setter discards what it is given.
 */
namespace GameEngine
{
    class MusicData
    {
        private string m_author;
        private string m_musicName;
        private string m_musicNameSingleLine;
        private string m_musicFile;
        private string m_authorImg;

        public MusicData(string author, string musicName, string musicNameSingleLine, string musicFile, string authorImg)
        {
            m_author = author;
            m_musicName = musicName;
            m_musicNameSingleLine = musicNameSingleLine;
            m_musicFile = musicFile;
            // Only the image path gets a prefix: an authorImg of "a.png" is stored as
            // "music/a.png".
            m_authorImg = "music/" + authorImg;
        }

        public string Author
        {
            get { return m_author; }
            private set { }
        }

        public string MusicName
        {
            get { return m_musicName; }
            private set { }
        }

        public string MusicNameSingleLine
        {
            get { return m_musicNameSingleLine; }
            private set { }
        }

        public string MusicFileName
        {
            get { return m_musicFile; }
            private set { }
        }

        public string AuthorImage
        {
            get { return m_authorImg; }
            private set { }
        }
    }
}
