/*
 * Serializable wrapper holding a list of status symbol categories for saving.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class StatusSymbolSave
{
    public List<StatusSymbolCategory> categoryList;
}
