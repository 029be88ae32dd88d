using UnityEngine;
using UnityEngine.VFX;

public class SetStubby : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Passes the spawn position into the effect's "Stubby" property once.
        GetComponent<VisualEffect>().SetVector3("Stubby", transform.position);
    }
}
