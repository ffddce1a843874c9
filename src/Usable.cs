/*
 * Base component for held items. hide and show toggle the GameObject, and Use, SecondaryUse,
 * Reload and Drop only log the concrete type name unless a subclass overrides them. GetAmmoString
 * defaults to "---".
 */
using UnityEngine;

public class Usable : MonoBehaviour
{
    public static Usable Instance {get; private set;}

    void Update()
    {

    }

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
