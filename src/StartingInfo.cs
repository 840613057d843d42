/*
 * A menu with no behaviour beyond the BaseMenu it extends.
 */
using UnityEngine;

public class StartingInfo : BaseMenu
{
    
}
