/*
 * Resizes the gameplay render texture whenever the screen size changes, so that at its set height
 * its width matches the screen aspect ratio.
 */
using UnityEngine;

public class MenuUiUpdate : MonoBehaviour
{
    public RenderTexture gameplayTexture;
    public Material pixelShaderMat;
    Vector2 oldResolution;

    // Update is called once per frame
    void Update()
    {
        // oldResolution starts at zero, so the first Update always resizes.
        if (oldResolution != new Vector2(Screen.width, Screen.height))
        {
            ChangeResolution();
        }
        oldResolution = new Vector2(Screen.width, Screen.height);
    }

    void ChangeResolution()
    {
        // The texture is released before its width changes and is recreated afterward.
        gameplayTexture.Release();
        gameplayTexture.width = Mathf.RoundToInt(Screen.width / (Screen.height / 216f));
        gameplayTexture.Create();
        // The pixel shader receives the new size through _Size.
        pixelShaderMat.SetVector("_Size", new Vector4(gameplayTexture.width, gameplayTexture.height));
        GameObject.Find("GameCamera").GetComponent<Camera>().ResetAspect();
    }
}
