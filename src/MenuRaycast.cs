/*
 * Each frame casts a ray from this camera through the mouse, up to 10 units. A layer-8 menu object
 * reacts only while the host, join and options panels are all closed. While hovered, it is pinned
 * at local (0,1,0) with its velocity zeroed. A left click then acts according to the object's
 * name. Escape closes all three panels.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuRaycast : MonoBehaviour
{
    RaycastHit hit;
    public GameObject HostPannel;
    public GameObject JoinPannel;
    public GameObject OptionsPannel;

    // Update is called once per frame
    void Update()
    {
        Ray ray = GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 10))
        {
            if (hit.collider.gameObject.layer == 8 && !HostPannel.activeSelf && !JoinPannel.activeSelf && !OptionsPannel.activeSelf)
            {               
                hit.collider.transform.localPosition = new Vector3(0, 1, 0);
                // The hovered object needs a Rigidbody, or this line throws.
                hit.collider.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;

                if (Input.GetMouseButtonDown(0))
                {
                    // Dispatch goes by GameObject name, so renaming a menu object breaks its
                    // action. Names not listed do nothing.
                    switch (hit.collider.name)
                    {
                        case "Host":
                            HostPannel.SetActive(true);
                            break;
                        case "Join":
                            JoinPannel.SetActive(true);
                            break;
                        case "Deck":
                            FindObjectOfType<Lobbycontrol>().EditDeck();
                            break;
                        case "Options":
                            OptionsPannel.SetActive(true);
                            break;
                        case "People":
                            SceneManager.LoadScene(5);
                            break;
                    }
                }
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HostPannel.SetActive(false);
            JoinPannel.SetActive(false);
            OptionsPannel.SetActive(false);
        }
    }
}
