/*
 * Lets the player start one of two mask abilities and drives their timing and animations. Start
 * waits until Photon is in a room, then reads the room's "Allow ability" property and destroys
 * both masks when it is false. On the player's turn, with the opponent connected and no ability
 * running, a click on Mask1 or Mask2 lifts that mask, shows the matching hand prop and starts
 * UseAbility with id 0 or 1. UseAbility then flashes the screen, sends the id to the other player
 * and hands targeting to the AbilityRaycast child. That child later calls EndAbility, and also
 * RegenerateAbility when the player cancels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;

public class AbilityTrigger : MonoBehaviour
{
    RaycastHit hit;

    [HideInInspector]
    public bool InAbility;

    [HideInInspector]
    public bool canUseAbilityInRoom;

    public Animator HandAnimation;

    private void Start()
    {
        StartCoroutine(ApplyAbility());
    }

    IEnumerator ApplyAbility()
    {
        // PhotonNetwork.CurrentRoom is only available once the client is in a room, so this polls
        // every 0.1 s until it is.
        while(!PhotonNetwork.InRoom)
        {
            yield return new WaitForSeconds(0.1f);
        }

        canUseAbilityInRoom = (bool)PhotonNetwork.CurrentRoom.CustomProperties["Allow ability"];

        if(!canUseAbilityInRoom)
        {
            Destroy(GameObject.FindGameObjectWithTag("Mask1"));
            Destroy(GameObject.FindGameObjectWithTag("Mask2"));
        }
    }

    // Update is called once per frame
    void Update()
    {
        Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit, 10f))
        {
            if (FindObjectOfType<Move>().IsMyTurn && FindObjectOfType<Move>().IsOtherPlayerConnected)
            {
                if (!InAbility)
                {
                    if (hit.collider.tag == "Mask1" && Input.GetMouseButtonDown(0))
                    {
                        InAbility = true;
                        hit.collider.GetComponent<Animator>().Play("Lift");
                        HandAnimation.gameObject.SetActive(true);
                        // Mask1 shows child 4 and hides child 5 of the nested hand transform.
                        // Mask2 does the opposite.
                        HandAnimation.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(4).gameObject.SetActive(true);
                        HandAnimation.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(5).gameObject.SetActive(false);
                        HandAnimation.Play("Put on mask");

                        StartCoroutine(UseAbility(0));
                    }

                    if (hit.collider.tag == "Mask2" && Input.GetMouseButtonDown(0))
                    {
                        InAbility = true;
                        hit.collider.GetComponent<Animator>().Play("Lift");
                        HandAnimation.gameObject.SetActive(true);
                        HandAnimation.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(4).gameObject.SetActive(false);
                        HandAnimation.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(5).gameObject.SetActive(true);
                        HandAnimation.Play("Put on mask");

                        StartCoroutine(UseAbility(1));
                    }
                }
            }
        }
    }

    IEnumerator UseAbility(int id)
    {
        // Waits 2.3 s after the click, starts the flash, and sends the RPC 0.2 s later while the
        // flash is still running.
        yield return new WaitForSeconds(2.3f);

        StartCoroutine(ScreenFlash());

        yield return new WaitForSeconds(0.2f);
        FindObjectOfType<NetworkDataSync>().gameObject.GetPhotonView().RPC("EnableAbilityMask", RpcTarget.Others, id);

        HandAnimation.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(4).gameObject.SetActive(false);
        HandAnimation.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(5).gameObject.SetActive(false);
        // Child 4 of this camera carries AbilityRaycast. CurrentUseId is set in the same step the
        // object is enabled, so it is in place before that component's Update reads it.
        transform.GetChild(4).gameObject.SetActive(true);
        transform.GetChild(4).GetComponent<AbilityRaycast>().CurrentUseId = id;
    }

    IEnumerator ScreenFlash()
    {
        // The flash fades the alpha of the Image at child 0 of the main camera's child 5.
        Image ScreenCover = Camera.main.transform.GetChild(5).GetChild(0).GetComponent<Image>();
        Color ScreenCoverColor = ScreenCover.color;

        var alphaVal = 0f;
        ScreenCoverColor.a = alphaVal;
        ScreenCover.color = ScreenCoverColor;

        // Alpha rises by 0.1 per wait. Each 0.003 s wait lasts at least one frame, so the fade
        // takes several frames rather than a fixed time.
        while (ScreenCover.color.a <= 1f)
        {
            alphaVal += 0.1f;
            ScreenCoverColor.a = alphaVal;

            if (ScreenCover.color.a != 1f)
                ScreenCover.color = ScreenCoverColor;
            yield return new WaitForSeconds(0.003f);
        }

        yield return new WaitForSeconds(0.06f);

        // The fade-out uses the same 0.1 step and stops once alpha is no longer above zero.
        while (ScreenCover.color.a > 0f)
        {
            alphaVal -= 0.1f;
            ScreenCoverColor.a = alphaVal;
            ScreenCover.color = ScreenCoverColor;
            yield return new WaitForSeconds(0.003f);
        }

        StopCoroutine("ScreenFlash");
    }

    /// <summary>
    /// AbilityRaycast calls this after a target is chosen or on cancel. It clears InAbility so
    /// another mask can be picked, and hides both hand props.
    /// </summary>
    public void EndAbility()
    {
        InAbility = false;
        HandAnimation.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(4).gameObject.SetActive(false);
        HandAnimation.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).GetChild(5).gameObject.SetActive(false);
    }

    /// <summary>
    /// Plays Drop on the mask for id 0 or 1, and any other id does nothing. Only the cancel path
    /// calls it, so after a completed ability the mask is left lifted.
    /// </summary>
    public void RegenerateAbility(int id)
    {
        if(id == 0)
        {
            GameObject.FindGameObjectWithTag("Mask1").GetComponent<Animator>().Play("Drop");
        }

        if (id == 1)
        {
            GameObject.FindGameObjectWithTag("Mask2").GetComponent<Animator>().Play("Drop");
        }
    }
}
