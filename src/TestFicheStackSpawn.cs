/*
 * Spawns a chip stack under this object at Start. GenerateStack reads the input field as a whole
 * number and draws that amount with the calculator's default row height and row limit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TestFicheStackSpawn : MonoBehaviour
{
    [SerializeField] InputField m_InputField;
    FicheStack m_Stack;

    void Start()
    {
        GameObject fiches = FicheManager.Instance.SpawnFicheStack (1000, transform, 10, 5);

        m_Stack = fiches.GetComponent<FicheStack> ();
    }

    public void GenerateStack ()
    {
        int amount;
        // Text that is not an integer, or too large for int, logs a warning and leaves the current
        // stack unchanged.
        if (int.TryParse (m_InputField.text, out amount))
        {
             m_Stack.SetStackValue(FichesCalculator.GetFichesStackData (amount));
        }
        else
        {
            Debug.LogWarning ("Could not generate Fiche Stack. Invalid input.");
        }
    }
}
