using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Shared helpers for building the scene in code: there is no scene file, so every object the
/// scripts look up is made here, with blank placeholder art.
/// </summary>
internal static class Build
{
    /// <summary>A new object under parent, with the given components added in order.</summary>
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>Blank placeholder art: a name and a size.</summary>
    public static Sprite Art(string name, float width = 100, float height = 100)
    {
        return new Sprite(name, width, height);
    }

    public static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Obj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    public static Image Img(string name, Transform parent, float width = 100, float height = 100)
    {
        Image image = Obj(name, parent).AddComponent<Image>();
        image.sprite = Art(name, width, height);
        return image;
    }

    /// <summary>A button with its image, its onClick wired to the method it exists for.</summary>
    public static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        Button button = Img(name, parent).gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    public static SpriteRenderer Renderer(string name, Transform parent, float width = 100, float height = 100)
    {
        SpriteRenderer renderer = Obj(name, parent).AddComponent<SpriteRenderer>();
        renderer.sprite = Art(name, width, height);
        return renderer;
    }

    public static ParticleSystem Particles(string name, Transform parent)
    {
        return Obj(name, parent).AddComponent<ParticleSystem>();
    }

    public static AudioClip Clip(string name, float length = 1f)
    {
        return new AudioClip(name, length);
    }

    /// <summary>An animator controller whose clips carry no events: the states the scripts play.</summary>
    public static RuntimeAnimatorController Controller(string name, params string[] clips)
    {
        AnimationClip[] made = new AnimationClip[clips.Length];
        for (int i = 0; i < clips.Length; i++)
        {
            made[i] = new AnimationClip(clips[i], 1f, true);
        }
        return new RuntimeAnimatorController(name, made);
    }
}
