/*
 * Keeps a player's weapon slots and drives switching, use, reload, drop and pickup through each
 * slot's Usable component. Start replaces the slots with fresh children from prefabs[0] and
 * prefabs[1], Update maps scroll and buttons to slot actions, and SelectWeapon shows only the
 * selected slot. An empty slot holds an instance of unarmedPrefab, recognized by its Unarmed
 * component.
 */
using UnityEngine;

public class weaponManager : MonoBehaviour
{
    public int selected;
    public GameObject[] weapons;
    public GameObject[] prefabs;
    public GameObject unarmedPrefab;
    void Start()
    {
        foreach(GameObject weapon in weapons)
        {
            
            Destroy(weapon);
        }
        weapons[0] = Instantiate(prefabs[0], transform);
        weapons[1] = Instantiate(prefabs[1], transform);
        SelectWeapon();
    }

    // Update is called once per frame
    void Update()
    {
        int prev = selected;
        // Scrolling wraps: up from the last slot goes to 0, down from 0 goes to the last.
        if (Input.GetAxis("Mouse ScrollWheel")>0f)
        {
            if(selected >= weapons.Length - 1)
            {
                selected = 0;
            }
            else
            {
                selected++;
            }
        }
        if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            if(selected <= 0)
            {
                selected = weapons.Length - 1;
            }
            else
            {
                selected--;
            }
        }
        if(Input.GetButtonDown("R"))
        {
            Debug.Log("R PRESSED");
            weapons[selected].GetComponent<Usable>().Reload();
        }
        if (Input.GetButtonDown("Q"))
        {
            DropWeapon();
        }
        // Held buttons call Use or SecondaryUse every frame, not only on press.
        if (Input.GetMouseButton(0))
        {
            weapons[selected].GetComponent<Usable>().Use();
        }
        if (Input.GetMouseButton(1))
        {
            weapons[selected].GetComponent<Usable>().SecondaryUse();
        }
        // A selection change is applied once, after all of the frame's input.
        if (prev != selected)
        {
            SelectWeapon();
        }
        
    }

    void SelectWeapon()
    {
        int i = 0;
        foreach (GameObject weapon in weapons)
        {
            
            if (i == selected)
            {
                weapons[i].GetComponent<Usable>().show();
            }
            else
            {
                weapons[i].GetComponent<Usable>().hide();
            }
            i++;
        }
    }
    void DropWeapon()
    {
        GameObject prior = weapons[selected];
        // An unarmed slot cannot be dropped; otherwise the slot gets a new unarmed child and Drop
        // is called on the old object, which is not destroyed here.
        if (!prior.TryGetComponent<Unarmed>(out _))
        {
            weapons[selected] = Instantiate(unarmedPrefab, transform);
            prior.GetComponent<Usable>().Drop();
        }
        
    }
    /// <summary>
    /// Fills the first unarmed slot and selects it; with both slots armed, the current weapon is
    /// dropped and the unarmed placeholder DropWeapon just made is destroyed and replaced.
    /// </summary>
    public void PickupWeapon(GameObject prefab)
    {
        if (weapons[0].TryGetComponent<Unarmed>(out _))
        {
            Debug.Log("First Slot is EMPTY");
            Destroy(weapons[0]);
            weapons[0] = Instantiate(prefab, transform);
            selected = 0;
            SelectWeapon();
        }
        else
        {
            if (weapons[1].TryGetComponent<Unarmed>(out _))
            {
                Debug.Log("Second Slot is EMPTY");
                Destroy(weapons[1]);
                weapons[1] = Instantiate(prefab, transform);
                selected = 1;
                SelectWeapon();
            }
            else
            {
                DropWeapon();
                Destroy(weapons[selected]);
                weapons[selected] = Instantiate(prefab, transform);
            }

        }


    }

}
