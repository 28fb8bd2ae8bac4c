/*
 * Holds the turn flags that Raycast and NetworkDataSync read and write. It hides the waiting text
 * once another player is connected, and steps the view between three camera positions with W and S
 * by toggling children 1 and 2.
 */
using Photon.Pun;
using UnityEngine;

public class Move : MonoBehaviour
{
    public bool IsMyTurn;
    public bool IsOtherPlayerConnected;

    public bool CanDrawCard;
    
    public GameObject WaitingForPlayerText;

    // Update is called once per frame
    int CamPos = 0;
    public void Update()
    {
        // The check runs only while the text is active, so once hidden it never reappears, even if
        // the other player leaves.
        if (WaitingForPlayerText.activeSelf)
            WaitingForPlayerText.SetActive(!IsOtherPlayerConnected);

        if (Input.GetKeyDown(KeyCode.W))
        {
            // From 0, W enables child 1. Pressing W again swaps child 1 for child 2. At 2, W does
            // nothing, and S walks the same steps back.
            switch (CamPos)
            {
                case 0:
                    CamPos = 1;
                    transform.GetChild(1).gameObject.SetActive(true);
                    break;
                case 1:
                    CamPos = 2;
                    transform.GetChild(1).gameObject.SetActive(false);
                    transform.GetChild(2).gameObject.SetActive(true);
                    break;
            }
        }
        else if (Input.GetKeyDown(KeyCode.S))
        {
            switch (CamPos)
            {
                case 1:
                    CamPos = 0;
                    transform.GetChild(1).gameObject.SetActive(false);
                    break;
                case 2:
                    CamPos = 1;
                    transform.GetChild(1).gameObject.SetActive(true);
                    transform.GetChild(2).gameObject.SetActive(false);
                    break;
            }
        }
    }
}
