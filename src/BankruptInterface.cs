/*
 * Opens the shop menu through the shared menu manager when this handler runs.
 */
using UnityEngine;
using UnityEngine.UI;



public class BankruptInterface : MonoBehaviour
{

    public void GoToShop()
    {
        MenuManager.Instance.Show<ShopMenu>();
    }

}
