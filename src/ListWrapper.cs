/*
 * Wraps an int list so Unity can serialize lists of lists.
 */
using System.Collections.Generic;

[System.Serializable]
public class ListWrapper { 
    public List<int> list;
    public ListWrapper(List<int> values)
    {
        list = values;
    }
}
