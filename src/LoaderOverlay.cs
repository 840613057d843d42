/*
 * Adds no behaviour of its own; everything comes from BaseMenu.
 */
using UnityEngine;

public class LoaderOverlay : BaseMenu
{
}
