using UnityEngine;

public class LightFlicker : MonoBehaviour
{
    Light light;
    float green = 0.4f;
    float lightness;
    float startRad;

    // Start is called before the first frame update
    void Start()
    {
        light = GetComponent<Light>();
        startRad = light.range;
        lightness = startRad - 0.1f;
    }

    // Update is called once per frame
    void Update()
    {
        // Range drifts at random within 0.1 below its starting value.
        lightness = Mathf.Clamp(lightness + (Time.deltaTime * 3 * Random.Range(-1f, 1f)), startRad - 0.1f, startRad);
        light.range = lightness;
        // Green wanders between 0.3 and 0.5, giving an orange-red flicker.
        green = Mathf.Clamp(green + (Time.deltaTime * 2 * Random.Range(-1f, 1f)), 0.3f, 0.5f);
        light.color = new Color(1, green, 0.2f);
    }
}
