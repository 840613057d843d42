/*
 * Turns the configured bot list into PlayerInfo entries for a table, giving each bot an id after
 * the user's and a random play style, and declares serializable data for seasonal bots and their
 * avatars.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerManagerConfig : MonoBehaviour
{
    public List<BotNameAvatar> bots;

    private System.Random _random = new System.Random();
    
    private void Shuffle<T>(T[] array)
    {
        int n = array.Length;
        for (int i = 0; i < n; i++)
        {
            // Fisher–Yates step: r lies between i and n - 1, so each element is swapped with
            // itself or a later one.
            int r = i + (int)(_random.NextDouble() * (n - i));
            T temp = array[r];
            array[r] = array[i];
            array[i] = temp;
        }
    }

    public List<PlayerInfo> GetPlayerList(int userPlayerId)
    {
        List<PlayerInfo> listToUse = new List<PlayerInfo>();

        // Ids follow the user's in bot order: with user id 4 and three bots the ids are 5, 6 and
        // 7.
        int index = userPlayerId;
        for (int i = 0; i < bots.Count; i++)
        {
            index++;
            listToUse.Add(new PlayerInfo
            {
                PlayerId = index,
                Name = bots[i].name,
                PlayerType = GetRandomPlayerType(),
                avatar = bots[i].avatar,
                selectable = bots[i].selectable
            });
        }

        return listToUse;
    }

    private PlayerTypes[] _playerTypes =
    {
        PlayerTypes.loose_a,
        PlayerTypes.loose_p,
        PlayerTypes.thight_a,
        PlayerTypes.thight_p
    };

    private PlayerTypes GetRandomPlayerType()
    {
        // Unity's integer Range excludes the upper bound, so each of the four types has an equal
        // chance.
        int random = UnityEngine.Random.Range(0, _playerTypes.Length);
        return _playerTypes[random];
    }
}

[Serializable]
public class SeasonalBotsData
{
    public Season season;
    public string startTime;
    public string endTime;
    public float joinTablePercentage;
    public List<Avatar> avatars;
    // Are PPH (players per hour) going to scale depending on the table size ?
    public bool scaleByTableSize = true;
}

[Serializable]
public class Avatar
{
    public string id;
    public float percentage;
}

[Serializable]
public class BotNameAvatar
{
    public string name;
    public Sprite avatar;
    public bool selectable;
}
