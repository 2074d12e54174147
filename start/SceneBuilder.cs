using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// What the editor does when a scene is made: GameObjects with components whose serialized fields
/// are set before they wake. Widget fields left empty get a child named after the field.
/// </summary>
public static class SceneBuilder
{
    private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
    public const int UILayer = 5;
    /// <summary>The scene's game settings, which theme bindings read (the scene is not awake while it is built).</summary>
    public static GameSettings ThemeSettings;

    public static GameObject Node(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.layer = UILayer;
        if (parent != null) go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }
    public static GameObject Node(string name, Component parent, bool active = true) { return Node(name, parent.transform, active); }
    public static GameObject Node(string name, GameObject parent, bool active = true) { return Node(name, parent.transform, active); }

    public static T Add<T>(GameObject go, params object[] fieldsAndValues) where T : Component
    {
        var c = go.GetComponent<T>() ?? go.AddComponent<T>();
        for (int i = 0; i + 1 < fieldsAndValues.Length; i += 2) Set(c, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
        return c;
    }

    /// <summary>A child with a component, named after it or as given.</summary>
    public static T Child<T>(Component parent, string name, params object[] fieldsAndValues) where T : Component
    {
        return Add<T>(Node(name, parent), fieldsAndValues);
    }

    public static FieldInfo Field(Type type, string name, bool required = true)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Fields);
            if (f != null) return f;
        }
        if (!required) return null;
        throw new ArgumentException(type.Name + " has no field " + name);
    }
    public static void Set(object target, string field, object value) { Field(target.GetType(), field).SetValue(target, value); }
    public static object Get(object target, string field) { return Field(target.GetType(), field).GetValue(target); }

    private static readonly Type[] s_Wired = { typeof(UILabel), typeof(UISprite), typeof(UITexture), typeof(UIWidget), typeof(UIInput), typeof(UIToggle), typeof(UIButton), typeof(GameObject), typeof(PropertyBinding) };

    /// <summary>Gives every empty widget field (labels, sprites, inputs, toggles, buttons, objects, bindings) a child named after it.</summary>
    public static T Wire<T>(T component) where T : Component
    {
        for (var t = component.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(Fields))
            {
                if (!s_Wired.Contains(f.FieldType) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                var current = f.GetValue(component) as Object;
                if (current != null) continue;
                var name = f.Name.StartsWith("m_") ? f.Name.Substring(2) : f.Name;
                var go = Node(name, component);
                object value;
                if (f.FieldType == typeof(GameObject)) { Add<UIWidget>(go); value = go; }
                else if (f.FieldType == typeof(PropertyBinding)) value = ThemeBinding(go, component.GetComponent<UIWidget>() ?? Add<UIWidget>(go));
                else if (f.FieldType == typeof(UIInput)) { var input = Add<UIInput>(go); input.label = Child<UILabel>(input, "Label"); value = input; }
                else if (f.FieldType == typeof(UIToggle) || f.FieldType == typeof(UIButton)) { Add<UIWidget>(go); value = go.AddComponent(f.FieldType); }
                else value = go.AddComponent(f.FieldType);
                f.SetValue(component, value);
            }
        return component;
    }

    /// <summary>Binds a widget's color to the game's theme color, as the dialogs' and screens' backgrounds are.</summary>
    public static PropertyBinding ThemeBinding(GameObject go, UIWidget target)
    {
        var binding = Add<PropertyBinding>(go);
        binding.source = new PropertyReference(ThemeSettings, "ThemeColor");
        binding.target = new PropertyReference(target, "color");
        return binding;
    }

    /// <summary>A tappable button that calls a method of a component.</summary>
    public static UIButton Button(Component parent, string name, MonoBehaviour target, string method)
    {
        var go = Node(name, parent);
        Add<UIWidget>(go);
        var button = Add<UIButton>(go);
        if (target != null) button.onClick.Add(new EventDelegate(target, method));
        Add<ACEGAButtonEvent>(go, "m_ButtonName", name);
        return button;
    }

    /// <summary>A label with a localized key.</summary>
    public static UILabel Text(Component parent, string name, string key)
    {
        var label = Child<UILabel>(parent, name);
        Add<ACEUILocalizeLabel>(label.gameObject, "m_Key", key);
        return label;
    }
}
