// The host (not engine code): the three scenes and their prefabs, built in code as the engine's editor would hold them.
// Art that is missing (sprites, materials, meshes) is a blank placeholder; numbers not in the scripts are the scene's.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
    /// <summary>
    /// These are the actions SampleScene creates; Ref and Bind look them up by these names.
    /// </summary>
    public static readonly string[] ActionNames = { "Move", "Attack", "Dodge", "Ability", "Swap", "Inventory", "Interact", "Pause" };
    /// <summary>The input actions of the loaded scene, by name.</summary>
    public static Dictionary<string, InputAction> Actions = new Dictionary<string, InputAction>();

    /// <summary>
    /// Maps each scene name to its builder. It must run before any LoadScene, as Host's constructor
    /// does.
    /// </summary>
    public static void Register()
    {
        SceneManager.Register("Title", Title);
        SceneManager.Register("Credits", Credits);
        SceneManager.Register("SampleScene", SampleScene);
    }

    /// <summary>
    /// A 384×216 render texture with no depth buffer (depth 0).
    /// </summary>
    static RenderTexture GameplayTexture() => new RenderTexture(384, 216, 0);

    static void Title()
    {
        // Title and Credits empty Actions, so "press" reports no action and Ref would throw there.
        Actions = new Dictionary<string, InputAction>();
        GameObject rig = Obj("CameraRig", null, Vector3.zero, typeof(TitleCamRotate));
        GameObject cam = Obj("GameCamera", rig.transform, new Vector3(0, 5, -20), typeof(Camera));
        cam.tag = "MainCamera";
        Obj("AudioManager", null, null, typeof(AudioManager));
        // The title sets showCursor to true.
        Obj("Cursor", null, null, typeof(CursorScript)).GetComponent<CursorScript>().showCursor = true;
        Obj("MenuUiUpdate").Add<MenuUiUpdate>(m => { m.gameplayTexture = GameplayTexture(); m.pixelShaderMat = new Material(); });
        GameObject canvas = Ui("Canvas", null, typeof(Canvas));
        var title = Obj("TitleScreen").Add<TitleScreen>();
        // layerText and killText start inactive with empty text, so Show lists neither until they
        // are filled and shown.
        title.layerText = Text("LayerText", canvas.transform, "", false);
        title.killText = Text("KillText", canvas.transform, "", false);
        // The fade image starts disabled and fully clear.
        title.fadeOut = Ui("Fade", canvas.transform).Add<Image>(i => { i.enabled = false; i.color = Color.clear; });
        Button("Play", canvas.transform, title.Play);
        Button("Credits", canvas.transform, title.Credits);
        Button("Exit", canvas.transform, title.Exit);
        GameObject word = Ui("wordle", canvas.transform);
        // The Button is added first, then the wordle component, whose OnClick becomes the click
        // listener.
        word.Add<Button>().onClick.AddListener(word.Add<wordle>().OnClick);
    }

    static void Credits()
    {
        Actions = new Dictionary<string, InputAction>();
        Obj("AudioManager", null, null, typeof(AudioManager));
        GameObject canvas = Ui("Canvas", null, typeof(Canvas));
        var credits = Obj("Credits").Add<Credits>();
        // Each slide's text is its own name; slides start inactive and are added in this order.
        foreach (string slide in new[] { "Programming", "Art", "Music", "Thanks for playing" })
            credits.slides.Add(Text(slide, canvas.transform, slide, false).gameObject);
        // The arrow buttons and Menu call the Credits component's handlers.
        Button("Left", canvas.transform, credits.LeftArrow);
        Button("Right", canvas.transform, credits.RightArrow);
        Button("Menu", canvas.transform, credits.Menu);
    }
}
