/*
 * Displays a chip amount as a fiche stack under this transform, spawning the stack on first use
 * and re-valuing it afterwards. The stored stack value suppresses repeated updates for the same
 * amount, and Reset clears it so the next Show rebuilds. Particle calls are forwarded only once a
 * stack exists.
 */
using DG.Tweening;
using UnityEngine;

public class ChipRewardImages : MonoBehaviour
{
	internal FicheStack m_ficheStack;
	long stack;

	private void Awake()
	{
	}

	public void Show(long amount)
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		if (stack == amount)
		{
			return;
		}
		Reset();

		stack = amount;

		// Zero records the value but leaves any existing stack showing its previous amount.
		if (amount == 0)
		{
			return;
		}
		
		if (m_ficheStack == null)
		{
			m_ficheStack = FicheManager.Instance.SpawnFicheStack(amount, transform, 10, 5, false).GetComponent<FicheStack>();
		}
		else
		{
			m_ficheStack.SetStackValue(FichesCalculator.GetFichesStackData(amount, 10, 5, false));
		}
	}
	
	/// <summary>
	/// A zero duration defers to Show(amount); any other duration takes the same path except that
	/// the active-object check is skipped.
	/// </summary>
	public void Show(long amount, float duration)
	{
		if (duration == 0f)
		{
			Show(amount);
			return;
		}
		if (stack == amount)
		{
			return;
		}
		Reset();

		stack = amount;

		if (amount == 0)
		{
			return;
		}
		
		if (m_ficheStack == null)
		{
			m_ficheStack = FicheManager.Instance.SpawnFicheStack(amount, transform, 10, 5, false).GetComponent<FicheStack>();
		}
		else
		{
			m_ficheStack.SetStackValue(FichesCalculator.GetFichesStackData(amount, 10, 5, false));
		}
	}

	public void AddParticles()
	{
		if (m_ficheStack!=null)
		{
			m_ficheStack.ShowParticles();
		}
	}
	
	public void MoveParticles(ParticleTarget target, long totalAmount)
	{
		if (m_ficheStack != null)
		{
			m_ficheStack.MoveParticles(target, totalAmount);
		}
	}

	public void Reset()
	{
		stack = 0L;
	}
}
