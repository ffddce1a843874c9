/*
 * A weapon slot with no weapon. It logs its type name on use, reload and drop and reports "---" as
 * its ammo. Its members are declared virtual rather than override, so calls through a Usable
 * reference run Usable's versions, which print the same text.
 */
using UnityEngine;

public class Unarmed : Usable
{
    public void hide()
    {
        gameObject.SetActive(false);
    }
    public void show()
    {
        gameObject.SetActive(true);
    }
    public virtual void Use()
    {
        Debug.Log(this.GetType() + " is being used!");
    }
    public virtual void SecondaryUse()
    {
        Debug.Log(this.GetType() + " secondary use!");
    }
    public virtual void Reload()
    {
        Debug.Log(this.GetType() + " is Reloading!");
    }
    public virtual void Drop()
    {
        Debug.Log(this.GetType() + " is being dropped!");
    }
    public virtual string GetAmmoString()
    {
        return "---";
    }
}
