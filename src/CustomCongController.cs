using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using UnityEngine.SceneManagement;

/// <summary>
/// Plays a file from CustomMusic, picked by index, once scene 2 is active.
/// </summary>
public class CustomCongController : MonoBehaviour
{
    private string path;
    private string extension;
    public GameObject musicAnalysis;
    public string songName;
    public float length;
    private AudioSource song;

    private bool SongLoaded;

    private int FolderFileId = -1;

    // Start is called before the first frame update
    void Start()
    {
        song = musicAnalysis.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        if(SceneManager.GetActiveScene().buildIndex == 2)
        {
            // SongLoaded makes the load run only once per scene visit.
            if(FolderFileId != -1 && !SongLoaded)
            {
                LoadSong();

                SongLoaded = true;

                // Removes the default ambience so it does not play over the custom song.
                Destroy(GameObject.Find("Ambience"));
            }
        }
    }

    /// <summary>
    /// Throws if the text is not an integer.
    /// </summary>
    public void UpdateId(string i)
    {
        FolderFileId = int.Parse(i);
    }

    private void LoadSong()
    {
        StartCoroutine(LoadSongCoroutine());
    }

    IEnumerator LoadSongCoroutine()
    {
        string path = Application.dataPath + "/..//CustomMusic/";

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        // The index selects from GetFiles, whose order is not guaranteed, so the same index can
        // pick another file.
        string[] FileList = Directory.GetFiles(path);
        // An index past the last file has no song to play.
        if (FolderFileId >= FileList.Length)
            yield break;

        var url = "file://" + FileList[FolderFileId];

        // The type is chosen by substring, so a name such as "a.mp3.wav" matches both checks.
        if (url.Contains(".mp3"))
        {
            Debug.Log(FileList[FolderFileId]);

            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.MPEG))
            {
                DownloadHandlerAudioClip dHA = new DownloadHandlerAudioClip(string.Empty, AudioType.MPEG);
                // Streaming lets the clip start before the whole file is decoded.
                dHA.streamAudio = true;
                www.downloadHandler = dHA;

                www.SendWebRequest();

                // Polls progress instead of yielding the request; a request that ends in an error
                // is done without its progress reaching 1.
                while (www.downloadProgress < 1 && !www.isDone)
                {
                    Debug.Log(www.downloadProgress);

                    yield return new WaitForSeconds(0.1f);
                }

                song.clip = DownloadHandlerAudioClip.GetContent(www);
            }
        }

        if (url.Contains(".wav"))
        {
            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.WAV))
            {
                yield return www.SendWebRequest();

                song.clip = DownloadHandlerAudioClip.GetContent(www);
            }
        }

        if (url.Contains(".ogg"))
        {
            using (UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(url, AudioType.OGGVORBIS))
            {
                yield return www.SendWebRequest();

                song.clip = DownloadHandlerAudioClip.GetContent(www);
            }
        }

        // A file that was none of the three types, or could not be read, gives no clip to play.
        if (song.clip == null)
            yield break;

        songName = FileList[FolderFileId];
        length = song.clip.length;

        song.Play();
    }
}
