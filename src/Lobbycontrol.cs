/*
 * Main-menu networking and settings. Local switches Photon to offline mode. CreateRoom and Join
 * use the typed RoomCode, and both lead to OnJoinedRoom, which loads scene index. Failures are
 * written to HostError or JoinError. EditDeck empties the deck file and opens scene 1. The
 * graphics and window-mode handlers take dropdown indices, the same indices OptionsLoad writes
 * back.
 */
using Photon.Pun;
using Photon.Realtime;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Lobbycontrol : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Sets the room's player cap, so a room made here holds two players.
    /// </summary>
    int size = 2;
    public int index;
    public string RoomCode;

    public UnityEngine.UI.Text HostError;
    public UnityEngine.UI.Text JoinError;

    public bool EnableAbilityUse = true;

    public void Local()
    {
        PhotonNetwork.Disconnect();
        PhotonNetwork.OfflineMode = true;

        SceneManager.LoadScene(index);
    }

    public void EditDeck()
    {
        // The file lives one folder above Application.dataPath. It is created if missing, so the
        // following write has a target.
        if (!System.IO.File.Exists(Application.dataPath + "/..//DeckData.txt"))
        {
            File.Create(Application.dataPath + "/..//DeckData.txt").Dispose();
        }
        // The file is always emptied before the deck editor loads, so any earlier deck text is
        // lost.
        File.WriteAllText(Application.dataPath + "/..//DeckData.txt", "");
        SceneManager.LoadScene(1);
    }

    public void UpdateRoomCode(string value)
    {
        RoomCode = value;
    }

    public void ChangeGraphicsQuality(int id)
    {
        QualitySettings.SetQualityLevel(id);
    }

    public void ChangeWindowedMode(int id)
    {   
      // 0, 1 and 2 match OptionsLoad's mapping. Any other id leaves the screen mode unchanged.
      switch (id)
        {
            case 0:
                Screen.fullScreenMode = FullScreenMode.FullScreenWindow;
                break;
            case 1:
                Screen.fullScreenMode = FullScreenMode.ExclusiveFullScreen;
                break;
            case 2:
                Screen.fullScreenMode = FullScreenMode.Windowed;
                break;
        }
    }
    #region Join
    public void Join()
    {
        // When not connected, neither branch runs, so nothing happens and no error text is shown.
        if (PhotonNetwork.IsConnected && RoomCode.Length > 0)
        {
            Debug.Log("Joining");
            PhotonNetwork.JoinRoom(RoomCode);
        }
        else if (PhotonNetwork.IsConnected && RoomCode.Length == 0)
        {
            JoinError.text = "Please type in room code";
        }
    }

    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        Debug.Log(returnCode + " " + message);
        JoinError.text = "Join room failed: " + message;
    }
    #endregion
    #region Host
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        Debug.Log(returnCode + " " + message);
    }

    /// <summary>
    /// Called both after joining a room and after creating one, so host and guest load the same
    /// scene.
    /// </summary>
    public override void OnJoinedRoom()
    {
        Debug.Log("Loading");
        SceneManager.LoadScene(index);
    }

    public void CreateRoom()
    {
        if (PhotonNetwork.IsConnected)
        {
            if (RoomCode.Length > 0)
            {
                RoomOptions ro = new RoomOptions
                {
                    IsVisible = true,
                    IsOpen = true,
                    MaxPlayers = (byte)size,
                    CleanupCacheOnLeave = true
                };
                ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
                // Stores the ability toggle as a custom room property under the key "Allow
                // ability", so it travels with the room.
                hash.Add("Allow ability", EnableAbilityUse);
                ro.CustomRoomProperties = hash;


                // The game scene loads in OnJoinedRoom, once the server has made the room.
                PhotonNetwork.CreateRoom(RoomCode, ro);
            }
            else
            {
                HostError.text = "Please set a room code";
            }
        }
    }

    public override void OnCreateRoomFailed(short returnCode, string messege)
    {
        // returnCode and messege are not shown; every failure gets the same text.
        HostError.text = "Create room failed, check your connection and try again, consider restarting the program if error presistts";
    }
    #endregion
    #region Room properties
    public void ChangeAbilitySetting(bool ChangeTo)
    {
        EnableAbilityUse = ChangeTo;
    }
    #endregion
}
