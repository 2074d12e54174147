using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Common tools and possible workarounds for Unity and NGUI methods & classes
/// </summary>
public static class ACETools
{
    public delegate void VoidDelegate();

    /// <summary>
    /// Runs a method after x seconds
    /// If the application is not playing, the method will be invoked instantly
    /// </summary>
    public static void RunAfterDelay(VoidDelegate method, float delay = 0F)
    {
        if (Application.isPlaying)
        {
            ACECoroutineHandler.Start(InternalRunAfterDelay(method, delay));
        }
        else
        {
            method();
        }
    }

    private static IEnumerator InternalRunAfterDelay(VoidDelegate method, float delay)
    {
        yield return (new WaitForSeconds(delay));
        method();
    }

    /// <summary>
    /// Destroy the specified object. Handles the difference between runtime and editor
    /// </summary>
    public static void Destroy(UnityEngine.Object obj, bool fullClean = false)
    {
        if (obj != null)
        {
            if (Application.isPlaying)
            {
                if (obj is GameObject)
                {
                    GameObject gameObject = obj as GameObject;
                    gameObject.transform.parent = null;
                }

                UnityEngine.Object.Destroy(obj);

                // Force clean memory
                if (fullClean)
                {
                    RunAfterDelay(() =>
                    {
                        ACEMemoryManager.Instance.ReleaseMemory();
                    }, Time.deltaTime * 2F);
                }
            }
            else
            {
                UnityEngine.Object.DestroyImmediate(obj);
            }
        }
        else
        {
            Debug.LogError("Tried to destroy null-object!");
        }
    }

    /// <summary>
    /// Gets the resource path to the specified object
    /// </summary>
    public static string GetResourceAssetPath(UnityEngine.Object unityObject, bool includeExtention = true)
    {
        string path = string.Empty;

        return (path);        
    }    

    /// <summary>
    /// Loads an asset from the resources folder with the correct type
    /// The asset has to be specified with the relative path from the "Resources" folder and without any extensions
    /// Example: ACETools.LoadAsset<GameObject>("UI/MessageBox"); loads from "Resources/UI/MessageBox.*"
    /// </summary>
    public static T LoadAsset<T>(string path) where T : UnityEngine.Object
    {
        return ((T)(Resources.Load(path, typeof(T))));
    }
    
    public static void UnloadAsset(UnityEngine.Object asset)
    {
        if (asset == null)
        {
            return;
        }

       Resources.UnloadAsset(asset);
    }

    public static Vector2 GetScreenSize(UIRoot root = null)
    {
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);
        
        if (root != null)
        {
            screenSize *= root.GetPixelSizeAdjustment(Screen.height);
        }

        return (screenSize);
    }

    public static void PrintScreen(Action<Texture2D> onFinish)
    {
        ACECoroutineHandler.Start(internalPrintScreen(onFinish));
    }
    
    //- Private
    //- ------------------------------------------------------------------

    private static IEnumerator internalPrintScreen(Action<Texture2D> onFinish)
    {
        Vector2 size = GetScreenSize();

        Texture2D tex = new Texture2D((int)(size.x), (int)(size.y), TextureFormat.RGB24, false);

        yield return new WaitForEndOfFrame();

        tex.ReadPixels(new Rect(0F, 0F, size.x, size.y), 0, 0, false);
        tex.Apply();

        if (onFinish != null)
        {
            onFinish(tex);
        }
    }
}
