using UnityEngine;
using UnityEngine.UI;
using Mirror;

public class UIManager : NetworkBehaviour
{
    Text healthUI;
    Text ammoUI;
    Text pickupUI;
    Shootable playerHealth;
    weaponManager weaponScript;
    void Start()
    {
      healthUI = GameObject.Find("Canvas").transform.Find("Health").GetComponent<Text>();
      ammoUI = GameObject.Find("Canvas").transform.Find("AmmoCount").GetComponent<Text>();
      pickupUI = GameObject.Find("Canvas").transform.Find("PickupText").GetComponent<Text>();
      playerHealth = GetComponent<Shootable>();
      weaponScript = Camera.main.GetComponent<weaponManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (!hasAuthority)
            return;
        // Hidden every frame; Pickup re-enables it each frame this player stays in range, so the
        // prompt disappears as soon as no pickup calls ShowPickupPrompt.
        pickupUI.enabled = false;
        healthUI.text = "" + playerHealth.GetHealth();
        // Requires the selected weapon to carry a Usable component, otherwise this throws every
        // frame.
        ammoUI.text = weaponScript.weapons[weaponScript.selected].GetComponent<Usable>().GetAmmoString();
    }
    public void ShowPickupPrompt(string name)
    {
        if (!hasAuthority)
            return;
        pickupUI.text = "PRESS F TO PICKUP " + name;
        pickupUI.enabled = true;
    }
    public void HidePickupPrompt()
    {
        if (!hasAuthority)
            return;
        pickupUI.enabled = false;
    }
}
