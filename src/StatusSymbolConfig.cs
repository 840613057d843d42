/*
 * Component exposing an inspector-editable list of status symbol categories.
 */
using System.Collections.Generic;
using UnityEngine;

public class StatusSymbolConfig : MonoBehaviour
{
    public List<StatusSymbolCategory> list = new List<StatusSymbolCategory>();

}
