/*
 * Connects to Photon with the project settings on start, unless already connected. It logs the
 * cloud region once connected.
 */
using Photon.Pun;
using UnityEngine;

public class Netcontrol : MonoBehaviourPunCallbacks
{
    void Start()
    {
        if (!PhotonNetwork.IsConnected)
        PhotonNetwork.ConnectUsingSettings();
    }

    public override void OnConnectedToMaster()
    {
        Debug.Log("We are connected to the " + PhotonNetwork.CloudRegion + " server");
    }
}
