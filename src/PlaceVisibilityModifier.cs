/*
 * Fades a group of child objects in and out by changing the alpha of their materials. Start finds
 * the child renderers whose shared material is in the materials list, replaces each listed
 * material with a private copy, assigns the matching copy to every renderer it found, and hides
 * them. Fading in turns the renderers on first and the colliders on last, and fading out does the
 * reverse, so the colliders are on only while the objects are fully shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlaceVisibilityModifier : MonoBehaviour
{
    public List<Material> materials;
    public float fadeInDuration  = 4f;
    public float fadeOutDuration = 4f;
    
    List<GameObject> places;
    Coroutine fade;

    public void Start()
    {
        // Matching runs before the materials are copied, so it compares against the original
        // shared assets.
        places = FindGameObjects();
        
        if (places.Count == 0)
        {
            Debug.LogWarning("No objects found with materials " + materials);
            enabled = false;
        }

        /* Instantiate materials for independent control */
        for (int m = 0; m < materials.Count; m++)
        {
            // Instantiate adds a (Clone) suffix to the copy's name. Swapping that suffix for
            // (Instance) makes the name match what renderer.material reports below; for example,
            // Glow becomes Glow(Clone) and then Glow (Instance).
            materials[m] = Instantiate(materials[m]);
            // Cut off the Clone part of the name and add an Instance suffix
            string cloneSuffix = "(Clone)";
            string name = materials[m].name;
            string instanceName = name.Remove(name.Length - cloneSuffix.Length) + " (Instance)";
            materials[m].name = instanceName;
        }

        /*Set up subset of materials over mesh*/
        foreach (var place in places)
        {
            Renderer renderer = place.GetComponent<Renderer>();
            // The copy in the list is named after the shared material plus (Instance), as
            // renderer.material would name its own copy; taking the name from sharedMaterial makes
            // no copy that is thrown away. All renderers that use one material fade together.
            renderer.material = MaterialForName( renderer.sharedMaterial.name + " (Instance)" );
        }

        // The objects start hidden, with alpha 0 and renderers and colliders off, until FadeIn is
        // called.
        Hide();
    }


    /*Return the materials that has the specified name, from the materials property of this object*/
    Material MaterialForName (string name)
    {
        foreach (var material in materials)
        {
            if (material.name == name)
            {
                return material;
            }
        }
        Debug.LogError("Should never be here! Not compatible materials");
        // A renderer whose material name matches none of the copies is given null.
        return null;
    }

    /// <summary>
    /// Instruct the place to instantly hide, or at least as close as we can get.
    /// </summary>
    public void Hide()
    {
        SetAlpha(0.0f);
        SetEnableRenderer (false);
        SetEnableCollider (false);
    }

    IEnumerator FadeInCoroutine ()
    {
        SetEnableRenderer (true);

        float progress = 0f;
        // progress grows by deltaTime / duration each frame, so with the 4-second default at 60
        // frames per second a fade takes about 240 frames. progress can pass 1 on the last step,
        // so alpha is set to exactly 1 after the loop.
        do {
            yield return null;
            progress += (Time.deltaTime / fadeInDuration);

            SetAlpha (progress);
        } while (progress < 1f);

        SetAlpha (1f);
        SetEnableCollider (true);
    }

    IEnumerator FadeOutCoroutine ()
    {
        // The colliders go off before the fade starts, so the objects stop being hit as soon as
        // fading out begins.
        SetEnableCollider (false);

        float progress = 0f;
        do {
            yield return null;
            progress += (Time.deltaTime / fadeOutDuration);

            SetAlpha (1f - progress);
        } while (progress < 1f);

        SetAlpha (0f);
        SetEnableRenderer (false);
    }
    
    public void FadeIn ()
    {
        // A fade still running is stopped first, so the two never set alpha and colliders at once.
        if (fade != null) StopCoroutine (fade);
        fade = StartCoroutine (FadeInCoroutine ());
    }

    public void FadeOut ()
    {
        if (fade != null) StopCoroutine (fade);
        fade = StartCoroutine (FadeOutCoroutine ());
    }

    void SetAlpha (float alpha)
    {
        // Every material takes the first material's RGB with the new alpha, so any differing
        // colours in the list end up as the first material's colour.
        Color color = materials[0].color;
        color.a = alpha;
        foreach (var material in materials)
        {
            material.color = color;
        }
    }

    void SetEnableCollider (bool value)
    {
        foreach (var place in places)
        {
            place.GetComponent<Collider>().enabled = value;
        }
    }

    void SetEnableRenderer (bool value)
    {
        foreach (var place in places)
        {
            place.GetComponent<Renderer>().enabled = value;
        }
    }

    /// <summary>
    /// Find all game objects using this material.
    /// </summary>
    List<GameObject> FindGameObjects ()
    {
        var result = new List<GameObject> ();
        var tempRenderers = gameObject.GetComponentsInChildren<Renderer> ();
        foreach (var renderer in tempRenderers)
        {
            // The comparison uses sharedMaterial, so a renderer that already has its own material
            // instance is not found.
            if (materials.Contains(renderer.sharedMaterial))
            {
                result.Add (renderer.gameObject);
            }
        }
        return result;
    }

}
