/*
 * On Awake, collects sprites from inspector lists into a static lookup by name and then drops the
 * lists. GetSprite returns the sprite with that name, or null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class SpriteInfo
{
    public string ListName;
    public List<Sprite> SpriteList;
}

public class SpriteLibrary : MonoBehaviour
{
    public List<SpriteInfo> SpriteAtlases = new List<SpriteInfo>();

    private static Dictionary<string, Sprite>
        mSpriteDict = new Dictionary<string, Sprite>();

    void Awake()
    {
        for (int i = 0; i < SpriteAtlases.Count; i++)
        {
            for (int j = 0; j < SpriteAtlases[i].SpriteList.Count; j++)
            {
                // The first sprite with a given name wins and later duplicates are skipped,
                // including those from other SpriteLibrary instances, because the dictionary is
                // static and outlives this object.
                if (!mSpriteDict.ContainsKey(SpriteAtlases[i].SpriteList[j].name))
                {
                    mSpriteDict.Add(SpriteAtlases[i].SpriteList[j].name,
                        SpriteAtlases[i].SpriteList[j]);
                }
            }
        }

        SpriteAtlases = null;
    }

    public static Sprite GetSprite(string _spriteName)
    {
        if (mSpriteDict.ContainsKey(_spriteName))
        {
            return mSpriteDict[_spriteName];
        }

        return null;
    }
}
