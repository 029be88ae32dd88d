using UnityEngine;

public class TitleCamRotate : MonoBehaviour
{
    public float rotSpeed = -3;
    // Start is called before the first frame update
    void Start()
    {
        // Resets timeScale, since returning from a paused or slowed run could leave it at 0 or
        // 0.15.
        Time.timeScale = 1;
        var rotation = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(rotation.x, Random.Range(0, 359), rotation.z);
    }

    // Update is called once per frame
    void Update()
    {
        var rotation = transform.localEulerAngles;
        // Spins about Y at rotSpeed degrees per second; the default -3 turns it clockwise seen
        // from above.
        transform.localEulerAngles = new Vector3(rotation.x, rotation.y + (Time.deltaTime * rotSpeed), rotation.z);
    }
}
