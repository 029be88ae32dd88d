// The host (not engine code): small helpers the scene builders use to make objects as the engine's editor would hold them.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds a GameObject from the given component types. Because SetParent is called with
/// worldPositionStays false, a given position is local to the parent, or world position when there
/// is no parent.
/// </summary>
public static class Build
{
    public static GameObject Obj(string name, Transform parent = null, Vector3? position = null, params Type[] components)
    {
        var g = new GameObject(name, components);
        if (parent != null) g.transform.SetParent(parent, false);
        if (position.HasValue) g.transform.localPosition = position.Value;
        return g;
    }

    public static GameObject Ui(string name, Transform parent, params Type[] components)
    {
        // RectTransform goes first so the UI object has it from creation. With no extra components
        // the array holds just the RectTransform.
        var types = new Type[components.Length + 1];
        types[0] = typeof(RectTransform);
        components.CopyTo(types, 1);
        return Obj(name, parent, null, types);
    }

    public static GameObject Prefab(string name, params Type[] components) => Engine.MakePrefab(Obj(name, null, null, components));

    /// <summary>
    /// Adds the component, lets the caller set its fields inside the same expression, and returns
    /// it. A null set leaves the component as added.
    /// </summary>
    public static T Add<T>(this GameObject g, Action<T> set = null) where T : Component
    {
        T c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    /// <summary>
    /// The default center is Vector3.zero, so the box sits on the object's pivot unless an offset
    /// is given.
    /// </summary>
    public static BoxCollider Box(this GameObject g, Vector3 size, Vector3 center = default, bool trigger = false) =>
        g.Add<BoxCollider>(b => { b.size = size; b.center = center; b.isTrigger = trigger; });

    public static TMP_Text Text(string name, Transform parent, string text = "", bool active = true)
    {
        GameObject g = Ui(name, parent);
        var t = g.Add<TextMeshProUGUI>(x => x.text = text);
        g.SetActive(active);
        return t;
    }

    public static Button Button(string name, Transform parent, UnityAction onClick)
    {
        // The button's own object name is what Host's click command matches; the child label only
        // shows that name as text.
        var b = Ui(name, parent).Add<Button>();
        b.onClick.AddListener(onClick);
        // The label child is always named "Label", which SampleScene's lookup for the ApplyRune
        // text relies on.
        Text("Label", b.transform, name);
        return b;
    }

    public static Sprite Blank(string name)
    {
        // A 1×1 texture with its pivot at the lower-left corner (Vector2.zero).
        Sprite s = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero);
        s.name = name;
        return s;
    }

    /// <summary>
    /// Knockback is relative to the dealer unless told otherwise, and cancelReason starts as an
    /// empty string.
    /// </summary>
    public static HealthEvent Hit(float damage, float posture = 0, Vector3 knockback = default, KnockbackRelative relative = KnockbackRelative.RelativeToDealer) =>
        new HealthEvent { healthDamage = damage, postureDamage = posture, knockback = new Knockback { vector = knockback, relativeTo = relative }, cancelReason = "" };
}
