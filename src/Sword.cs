using UnityEngine;
using UnityEngine.InputSystem;

public class Sword : MeleeWeapon
{
    // Start is called before the first frame update
    void Start()
    {
        // Calls the MeleeWeapon setup; without it the base Start would be hidden by this one.
        base.Start();
    }
}
