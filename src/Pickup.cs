/*
 * Each frame, looks for colliders tagged Player within pickupRange; it shows that player a prompt
 * naming pickupItem, and on the F button hands pickupItem to the player's camera weapon manager.
 */
using UnityEngine;

public class Pickup : MonoBehaviour
{
    public GameObject pickupItem;
    float pickupRange = 5f;

    void Start()
    {

    }

    void Update()
    {
        foreach(Collider col in Physics.OverlapSphere(transform.position, pickupRange))
        {
            if(col.gameObject.tag == "Player")
            {
                col.gameObject.GetComponent<UIManager>().ShowPickupPrompt(pickupItem.name);
                if(Input.GetButtonDown("F"))
                {
                    Debug.Log(col.gameObject);
                    col.gameObject.transform.Find("Main Camera").GetComponent<weaponManager>().PickupWeapon(pickupItem);
                    // Removes the whole parent object, not just this child.
                    Destroy(gameObject.transform.parent.gameObject);
                }
            }
        }
    }
}
