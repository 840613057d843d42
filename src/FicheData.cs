/*
 * Pairs a fiche value with the sprite drawn for it, and can be edited in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public struct FicheData {
    public int value;
    public Sprite sprite;
}
