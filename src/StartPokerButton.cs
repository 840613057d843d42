/*
 * Holds inspector-set poker table settings (buy-ins, players, cooldown, table size); all its
 * methods are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPokerButton : MonoBehaviour
{
    public string id;
    public long chipsBuyin;
    public int ticketsBuyin;
    public int players;
    public int matchCooldown;
    public TableSize tableSize = TableSize.FIVE;

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void StartPoker()
    {
    }
}
