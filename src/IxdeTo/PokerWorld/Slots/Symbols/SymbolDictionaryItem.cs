using System;
using System.Collections.Generic;
using UnityEngine;

namespace IxdeTo.PokerWorld.Slots.Symbols
{
    [Serializable]
    public class SymbolDictionaryItem
    {
        public Type type;
        public List<SymbolSprite> sprites;
    }

    /// <summary>
    /// The sprite a symbol shows in one state.
    /// </summary>
    [Serializable]
    public class SymbolSprite
    {
        public State state;
        public Sprite sprite;
    }
}
