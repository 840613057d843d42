/*
 * Awake adds each inspector material to a static table keyed by name, where a repeated name
 * throws, then drops the list. GetMaterial returns the named material, or null when the name is
 * absent.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialLibrary : MonoBehaviour
{
    public List<Material> list = new List<Material>();

    private static Dictionary<string, Material> dict = new Dictionary<string, Material>();

    private void Awake()
    {
        for (int i = 0; i < list.Count; i++)
        {
            dict.Add(list[i].name, list[i]);
        }
        list = null;
    }

    public static Material GetMaterial(string name)
    {
        if (dict.ContainsKey(name))
        {
            return dict[name];
        }
        return null;
    }
}
