using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only adds a material field to CardImage.
/// </summary>
public class TableCard : CardImage
{
    public Material cardMaterial;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
