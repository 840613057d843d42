/*
 * Holds the fiche table of value and sprite pairs and spawns pooled fiche-stack objects. The first
 * instance becomes the static Instance, and later ones destroy their GameObject. Lookups go either
 * by position in the table or by searching for a value or sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class FicheManager : MonoBehaviour
{
    public static FicheManager Instance;

    [SerializeField]
    private List<FicheData> m_FicheData = new List<FicheData>();

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(this.gameObject);
            return;
        }

        Instance = this;
    }

    /// <summary>
    /// For a positive value, FichesCalculator builds the sprite rows within maxRowHeight and
    /// maxRows; zero or a negative value spawns an empty stack.
    /// </summary>
    public GameObject SpawnFicheStack(long value, Transform attachTo = null, int maxRowHeight = 10,
        int maxRows = 5, bool useAvailableFiches = false)
    {
        GameObject stack;
        FicheStack stackLogic;
        stack = ResourcePool.Instance.Spawn("FicheStack");
        stackLogic = stack.GetComponent<FicheStack>();
        if (value > 0)
        {
            stackLogic.SetStackValue(FichesCalculator.GetFichesStackData(value, maxRowHeight, maxRows,
                useAvailableFiches));
        }
        else
        {
            stackLogic.SetStackValue(new List<List<Sprite>>());
        }

        if (attachTo != null)
        {
            // Passing false keeps the stack's local position and rotation relative to the new
            // parent.
            stackLogic.transform.SetParent(attachTo, false);
        }

        stackLogic.transform.localScale = Vector2.one;
        return stack;
    }

    /// <summary>
    /// Works like the value overload, but the caller supplies the sprite rows.
    /// </summary>
    public GameObject SpawnFicheStack(List<List<Sprite>> sprites, Transform attachTo = null)
    {
        GameObject stack;
        FicheStack stackLogic;
        stack = ResourcePool.Instance.Spawn("FicheStack");
        stackLogic = stack.GetComponent<FicheStack>();
        stackLogic.SetStackValue(sprites);
        if (attachTo != null)
        {
            stackLogic.transform.SetParent(attachTo, false);
        }

        stackLogic.transform.localScale = Vector2.one;
        return stack;
    }


    /// <summary>
    /// Does nothing when the stack or the pool is already gone.
    /// </summary>
    public void DespawnFicheStack(GameObject stack)
    {
        if (stack != null && ResourcePool.Instance != null)
        {
            ResourcePool.Instance.Despawn(stack);
        }
    }

    /// <summary>
    /// Returns the sprite of the first entry with this value; if none matches it logs an error and
    /// returns null.
    /// </summary>
    public Sprite GetFicheSprite(long ficheValue)
    {
        for (int i = 0; i < m_FicheData.Count; i++)
        {
            if (m_FicheData[i].value == ficheValue)
            {
                return m_FicheData[i].sprite;
            }
        }

        Debug.LogError($"<color=red>[FicheManager]</color> Could not find the Fiche Sprite");
        return null;
    }

    public Sprite GetFicheSprite(int index)
    {
        return m_FicheData[index].sprite;
    }

    /// <summary>
    /// Returns -1 when no entry uses this sprite.
    /// </summary>
    public int GetFicheValue(Sprite ficheSprite)
    {
        for (int i = 0; i < m_FicheData.Count; i++)
        {
            if (m_FicheData[i].sprite == ficheSprite)
            {
                return m_FicheData[i].value;
            }
        }

        Debug.LogError($"<color=red>[FicheManager]</color> Could not find the Fiche Value");
        return -1;
    }

    /// <summary>
    /// Reads by table position with no range check; BlackJackManager passes its betting amounts
    /// here as indices.
    /// </summary>
    public int GetFicheValue(int index)
    {
        return m_FicheData[index].value;
    }
}
