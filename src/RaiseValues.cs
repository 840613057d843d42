/*
 * Builds the list of values a raise slider can land on, from a start value to an end value, and
 * maps between slider fractions and those values. CreateSteps fills two static lists that every
 * instance shares: the step sizes (the fixed multipliers times the big blind) and the resulting
 * slider values. It sizes the largest step with GetMaxStep and the number of repeats per step with
 * GetStepFactor. So small steps fill the low end and larger steps the high end. Every lookup
 * method reads sliderValues, so CreateSteps must run first.
 */
using System.Collections.Generic;
using UnityEngine;

//
// Raise Values
// Calculation algorithm for the steps of the raise slider
//
public class RaiseValues
{
    // Step values 
    private static readonly List<long> stepMultipliers = new List<long>()
    {
        1, 2, 5, 10, 20, 50,
        100, 200, 500, 1000,
        2000, 5000, 10000, 20000, 50000, 100000, 200000, 500000, 1000000,
        2000000, 5000000, 10000000, 20000000, 50000000,
        100000000, 200000000, 500000000, 1000000000, 2000000000, 5000000000
    };

    /// <summary>
    /// Fixed multipliers scaled by the big blind passed to CreateSteps, rebuilt on each call.
    /// </summary>
    private static readonly List<long> steps = new List<long>();

    // All available raise values at the raise slider
    private static readonly List<long> sliderValues = new List<long>();

    public RaiseValues()
    {
    }

    // Generate steps based on big blind, min and max raise value
    public void CreateSteps(long BB, long startValue, long endValue)
    {
        long range = endValue - startValue;

        steps.Clear();

        for (int i = 0; i < stepMultipliers.Count; i++)
        {
            steps.Add(stepMultipliers[i] * BB);
        }

        long maxStep = GetMaxStep(range, BB);
        // The float factor is truncated by the int cast, so a factor of 6.9 becomes 6.
        int stepFactor = (int)GetStepFactor(range, maxStep);

        int visibleStepsCount = 0;

        long _raiseValue = startValue;

        sliderValues.Clear();
        sliderValues.Add(_raiseValue);

        int timesAdded = 0;
        for (int i = 0; i < steps.Count; i++)
        {
            if (steps[i] > maxStep)
            {
                break;
            }

            // Smaller steps repeat more often; with stepFactor 6 the first three steps are added
            // 7, 4 and 3 times (ceil(6/1)+1, ceil(6/2)+1, ceil(6/3)+1).
            timesAdded = (int)Mathf.Ceil(stepFactor / (float)(i + 1)) + 1;
            visibleStepsCount += timesAdded;

            for (int j = 1; j <= timesAdded; j++)
            {
                // Each value builds on the last one added, not on _raiseValue, so the sequence
                // stays cumulative across step sizes.
                _raiseValue = sliderValues[sliderValues.Count - 1] + steps[i];

                // Overshooting is clamped to endValue, which then ends the inner loop and, through
                // the check below, the outer one.
                if (_raiseValue >= endValue)
                {
                    sliderValues.Add(endValue);
                    break;
                }
                else
                {
                    sliderValues.Add(_raiseValue);
                }
            }

            if (sliderValues[sliderValues.Count - 1] >= endValue)
            {
                break;
            }
        }
    }

    // Get raise value on the slider
    public long GetRaiseValue(float sliderPerc)
    {
        // Floors to an index, so with 5 values a fraction of 0.6 gives floor(2.4) = 2 and only
        // exactly 1 reaches the last value.
        int index = Mathf.FloorToInt(sliderPerc * (sliderValues.Count - 1));
        return sliderValues[index];
    }

    // Get percent for raise value from slider
    public float GetPerc(long chipsAmount)
    {
        for (int i = 0; i < sliderValues.Count; i++)
        {
            if (chipsAmount == sliderValues[i])
            {
                return GetPercByIndex(i);
            }
            else if (chipsAmount < sliderValues[i])
            {
                // An amount between two values maps halfway between their indexes; with 5 values,
                // an amount between indexes 2 and 3 gives 2.5 / 4 = 0.625. Below the first value
                // this gives a negative fraction, and above the last the loop ends and 0 is
                // returned.
                return GetPercByIndex(i - 0.5f);
            }
        }

        return 0;
    }

    private float GetPercByIndex(float index)
    {
        return index / (sliderValues.Count - 1);
    }

    public long GetRoundedRaiseValue(long raiseAmount)
    {
        // Rounds up to the first slider value at or above the amount; amounts above every value
        // come back unchanged.
        for (int i = 0; i < sliderValues.Count; i++)
        {
            if (raiseAmount <= sliderValues[i])
            {
                return sliderValues[i];
            }
        }

        return raiseAmount;
    }

    private long GetMaxStep(float bankroll, float BB)
    {
        float bigBlindCount = (100 / BB) * bankroll;
        float roundingDegree = 30 / Mathf.Pow(bigBlindCount, 0.125f);
        // This reduces to bankroll × bigBlindCount^0.125 / 30, so the estimate grows slightly
        // faster than the range.
        float maxStepEstimate = (bigBlindCount / roundingDegree) / (100 / BB);
        long maxStep = steps[0];

        for (int i = 0; i < steps.Count; i++)
        {
            // Picks whichever neighbouring step is nearer the estimate, the lower one on a tie; an
            // estimate below steps[1] yields steps[0], and one at or above the last step leaves
            // steps[0] as the result.
            if (maxStepEstimate < steps[i] && i > 0)
            {
                if (steps[i] - maxStepEstimate < maxStepEstimate - steps[i - 1])
                {
                    maxStep = steps[i];
                    break;
                }
                else
                {
                    maxStep = steps[i - 1];
                    break;
                }
            }
        }

        return maxStep;
    }

    private float GetStepFactor(long BR, long maxStep)
    {
        float stepTotal = 0;

        for (int i = 0; i < steps.Count; i++)
        {
            if (steps[i] > maxStep)
            {
                break;
            }

            // Each step is weighted by 1/(i+1), matching the repeat count in CreateSteps; with
            // steps 10, 20, 50 the total is 10 + 10 + 16.67 = 36.67, so a range of 220 gives a
            // factor of 6.
            stepTotal += (steps[i] / (float)(i + 1));
        }

        return BR / stepTotal;
    }

    private long SetRaiseBarStep(float _multiplier)
    {
        // Unlike GetRaiseValue, this rounds to the nearest index rather than flooring.
        int visibleStepsIndex = Mathf.RoundToInt(_multiplier * (sliderValues.Count - 1));
        return sliderValues[visibleStepsIndex];
    }
}
