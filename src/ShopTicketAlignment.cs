/*
 * Horizontal alignment of a shop ticket: left, right or center.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;


public enum ShopTicketAlignment {
    Left, Right, Center
}
