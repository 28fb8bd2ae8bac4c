/*
 * Casts a mouse ray up to 10 units each frame. It turns clicks on layer-8 cards into a Selected
 * card plus an OnClick call, and clicks on the Bell into the end of the turn through
 * GameTable.FinishMove. With Child set, turn flags are read from the parent's Move instead of this
 * object's. Q clears Selected.
 */
using Photon.Pun;
using UnityEngine;

public class Raycast : MonoBehaviour
{
    RaycastHit hit;
    public PlayCard Selected;

    // For the deck builder
    public bool DeckSelect;
    public bool Child;

    public AudioSource BellSound;

    // Update is called once per frame
    void Update()
    {
        Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 10))
        {
            // && binds tighter than ||, so the DeckSelect clause stands on its own and skips every
            // turn check.
            if (hit.collider.gameObject.layer == 8 && Input.GetMouseButtonDown(0) && Selected == null && GetComponent<Move>() 
                && GetComponent<Move>().IsMyTurn && GetComponent<Move>().IsOtherPlayerConnected && transform.parent == null && 
                (!transform.GetChild(0).gameObject.activeSelf && !transform.GetChild(1).gameObject.activeSelf && !transform.GetChild(2).gameObject.activeSelf)

                || DeckSelect && hit.collider.gameObject.layer == 8 && Input.GetMouseButtonDown(0))
            {
                Selected = hit.collider.GetComponent<PlayCard>();
                hit.collider.GetComponent<PlayCard>().OnClick(false);
            }

            // Child marks a camera parented under the one holding Move. It rings the bell without
            // the child-0 check.
            if (!Child)
            {
                if (hit.collider.tag == "Bell" && Input.GetMouseButtonDown(0) && GetComponent<Move>().IsMyTurn && GetComponent<Move>().IsOtherPlayerConnected && !transform.GetChild(0).gameObject.activeSelf && Selected == null)
                {
                    hit.collider.GetComponent<Animator>().SetTrigger("Ring");

                    BellSound.Play();

                    // The local turn ends before FinishMove runs. It comes back through
                    // RpcReceiveMoveData.
                    FindObjectOfType<Move>().IsMyTurn = false;
                    FindObjectOfType<GameTable>().FinishMove();
                }
            }
            else
            {
                if (hit.collider.tag == "Bell" && Input.GetMouseButtonDown(0) && transform.parent.GetComponent<Move>().IsMyTurn && transform.parent.GetComponent<Move>().IsOtherPlayerConnected && Selected == null)
                {
                    hit.collider.GetComponent<Animator>().SetTrigger("Ring");

                    BellSound.Play();

                    FindObjectOfType<Move>().IsMyTurn = false;
                    FindObjectOfType<GameTable>().FinishMove();
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            // Q only clears Selected. Any picker camera that is already active stays on.
            Selected = null;
        }
    }
}
