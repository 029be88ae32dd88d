/*
 * Spinning heal pickup that, once its short arming delay has passed, heals the first player
 * Character that touches it and then destroys itself.
 */
using UnityEngine;

public class Heart : MonoBehaviour
{
    public float timeUntilActive = 0.5f;
    public float rotateSpeed = 1f;
    public NumberRange healAmount = new NumberRange(){ min = 8f, max = 15f };

    bool given = false;
    HealthEvent healEvent;

    // Update is called once per frame
    void Update()
    {
        if(timeUntilActive > 0){ timeUntilActive -= Time.deltaTime; }
        transform.Rotate(new Vector3(0, rotateSpeed * Time.deltaTime, 0));
    }

    void OnTriggerEnter(Collider other){
        if(!other.CompareTag("Player") || timeUntilActive > 0){ return; }
        Character otherChar = other.GetComponent<Character>();
        if(otherChar != null && !given){
            given = true;
            // The heal is sent as negative damage drawn from healAmount, 8 to 15 by default; given
            // stops a second trigger before the destroy takes effect.
            healEvent.healthDamage = -(Random.Range(healAmount.min, healAmount.max));
            otherChar.ProcessEvent(healEvent);
            Destroy(gameObject);
        }
    }
}
