// Stand-in for the game engine's web requests, written for this project from what src/ calls;
// not the maker's code. Only file:// URLs of audio are read: the clip's length comes from the
// file, and nothing is decoded to samples.
using System.IO;
using System.Text;
using NLayer;
using NVorbis;

namespace UnityEngine
{
    /// <summary>
    /// What a coroutine yields on while a request runs; requests here are done when sent.
    /// </summary>
    public class AsyncOperation
    {
    }
}

namespace UnityEngine.Networking
{
    public enum AudioType
    {
        MPEG,
        WAV,
        OGGVORBIS
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest { url = uri, downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
        }
    }

    public class UnityWebRequest : System.IDisposable
    {
        internal string url;

        public DownloadHandlerAudioClip downloadHandler;
        public float downloadProgress;
        public bool isDone;

        public AsyncOperation SendWebRequest()
        {
            downloadHandler.clip = DownloadHandlerAudioClip.Read(url.Substring("file://".Length), downloadHandler.type);
            downloadProgress = 1f;
            isDone = true;
            return new AsyncOperation();
        }

        public void Dispose()
        {
        }
    }

    public class DownloadHandlerAudioClip
    {
        internal readonly AudioType type;
        internal AudioClip clip;

        public bool streamAudio;

        public DownloadHandlerAudioClip(string url, AudioType audioType)
        {
            type = audioType;
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return www.downloadHandler.clip;
        }

        /// <summary>
        /// An unreadable file gives null.
        /// </summary>
        internal static AudioClip Read(string path, AudioType type)
        {
            try
            {
                double seconds;
                if (type == AudioType.MPEG)
                {
                    using (var mp3 = new MpegFile(path))
                        seconds = mp3.Duration.TotalSeconds;
                }
                else if (type == AudioType.OGGVORBIS)
                {
                    using (var ogg = new VorbisReader(path))
                        seconds = ogg.TotalTime.TotalSeconds;
                }
                else
                    seconds = WavSeconds(File.ReadAllBytes(path));
                return new AudioClip { name = Path.GetFileName(path), length = (float)seconds };
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The data chunk's size over the fmt chunk's byte rate.
        /// </summary>
        static double WavSeconds(byte[] data)
        {
            if (Encoding.ASCII.GetString(data, 8, 4) != "WAVE")
                throw new InvalidDataException();
            int byteRate = 0;
            for (int at = 12; at + 8 <= data.Length; at += 8 + System.BitConverter.ToInt32(data, at + 4))
            {
                string chunk = Encoding.ASCII.GetString(data, at, 4);
                if (chunk == "fmt ")
                    byteRate = System.BitConverter.ToInt32(data, at + 16);
                else if (chunk == "data")
                    return (double)System.BitConverter.ToInt32(data, at + 4) / byteRate;
            }
            throw new InvalidDataException();
        }
    }
}
