/*
 * Serializable structs that group a parent object with its fiche rows, plus a list of test
 * sprites.
 */
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public struct FicheStackRowPreset
{
    public GameObject rowParent;
    public List<FicheRow> rows;
}

[System.Serializable]
public struct TestFicheStackRowSprites
{
    public List<Sprite> sprites;
}
