/*
 * Looks up a sprite by symbol type and then by state, taking the first match in each serialized
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Symbols
{
    [Serializable]
    public class SymbolDictionary
    {
        public List<SymbolDictionaryItem> symbols;

        public Sprite GetSprite(Type type, State state)
        {
            Sprite s = symbols.Find(x => x.type == type).sprites.Find(x => x.state == state).sprite;
            return s;
        }
    }
}
