/*
 * Runs the targeting step of a mask ability after AbilityTrigger enables this object and sets
 * CurrentUseId. Each frame it casts a ray from the mouse up to 10 units. A left click on an
 * AbilityCollider applies the ability to that row, sends the change to the other player over
 * Photon RPCs, updates GameTable and ends the ability. Scrolling down cancels the ability instead.
 */
using UnityEngine;
using Photon.Pun;

public class AbilityRaycast : MonoBehaviour
{
    RaycastHit hit;

    /// <summary>
    /// AbilityTrigger sets this before enabling the object. With 0, a click removes the enemy card
    /// in that row. With 1, a click moves the enemy card to the player's own row. Any other value
    /// does nothing on click.
    /// </summary>
    public int CurrentUseId;

    // Update is called once per frame
    void Update()
    {
        Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);

        if (Physics.Raycast(ray, out hit, 10f))
        {
            if (Input.GetMouseButtonDown(0) && hit.collider.GetComponent<AbilityCollider>())
            {
                if (CurrentUseId == 0)
                {
                    if (FindObjectOfType<GameTable>().EnemyLines[hit.collider.GetComponent<AbilityCollider>().RowId] != -1)
                    {
                        FindObjectOfType<NetworkDataSync>().gameObject.GetPhotonView().RPC("RpcPlaceEnemyCard", RpcTarget.Others, hit.collider.GetComponent<AbilityCollider>().RowId, -1);
                        FindObjectOfType<GameTable>().EnemyLines[hit.collider.GetComponent<AbilityCollider>().RowId] = -1;

                        // Enemy rows use board children 4 to 7, so row 2 refreshes child 6.
                        // CardUpdate with -1 sets that row's health to 0.
                        FindObjectOfType<GameTable>().CardUpdate(hit.collider.GetComponent<AbilityCollider>().RowId + 4, -1);

                        FindObjectOfType<AbilityTrigger>().EndAbility();
                        // Disabling this object stops targeting until AbilityTrigger enables it
                        // again.
                        gameObject.SetActive(false);
                    }
                }

                if (CurrentUseId == 1)
                {
                    if (FindObjectOfType<GameTable>().EnemyLines[hit.collider.GetComponent<AbilityCollider>().RowId] != -1)
                    {
                        // The enemy card can only move into an own row that is empty.
                        if (FindObjectOfType<GameTable>().Lines[hit.collider.GetComponent<AbilityCollider>().RowId] == -1)
                        {
                            FindObjectOfType<NetworkDataSync>().gameObject.GetPhotonView().RPC("RpcPlaceEnemyCard", RpcTarget.Others, hit.collider.GetComponent<AbilityCollider>().RowId, -1);
                            // This RPC reads the card id from EnemyLines, so it must be sent
                            // before that entry is cleared a few lines below.
                            FindObjectOfType<NetworkDataSync>().gameObject.GetPhotonView().RPC("RpcPlaceCard", RpcTarget.Others, hit.collider.GetComponent<AbilityCollider>().RowId, FindObjectOfType<GameTable>().EnemyLines[hit.collider.GetComponent<AbilityCollider>().RowId]);
                            // The id is copied into Lines before EnemyLines is set to -1, for the
                            // same reason.
                            FindObjectOfType<GameTable>().Lines[hit.collider.GetComponent<AbilityCollider>().RowId] = FindObjectOfType<GameTable>().EnemyLines[hit.collider.GetComponent<AbilityCollider>().RowId];
                            FindObjectOfType<GameTable>().CardUpdate(hit.collider.GetComponent<AbilityCollider>().RowId, FindObjectOfType<GameTable>().Lines[hit.collider.GetComponent<AbilityCollider>().RowId]);

                            FindObjectOfType<GameTable>().EnemyLines[hit.collider.GetComponent<AbilityCollider>().RowId] = -1;
                            FindObjectOfType<GameTable>().CardUpdate(hit.collider.GetComponent<AbilityCollider>().RowId + 4, -1);

                            FindObjectOfType<AbilityTrigger>().EndAbility();
                            gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        // The cancel check runs even when the ray hits nothing. RegenerateAbility plays the Drop
        // animation on the mask, and -1 is sent in place of a mask id.
        if (Input.mouseScrollDelta.y < 0f)
        {
            FindObjectOfType<AbilityTrigger>().EndAbility();
            FindObjectOfType<AbilityTrigger>().RegenerateAbility(CurrentUseId);
            FindObjectOfType<NetworkDataSync>().gameObject.GetPhotonView().RPC("EnableAbilityMask", RpcTarget.Others, -1);
            gameObject.SetActive(false);
        }
    }
}
