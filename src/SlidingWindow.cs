/*
 * Keeps the most recent floats up to a fixed capacity, in arrival order, and updates their mean as
 * each value arrives. It also gives the variance, the standard deviation, and a mean over only the
 * values within one standard deviation.
 */
using System.Collections.Generic;
using UnityEngine;

public class SlidingWindow
{
    private int m_MaxCapacity = 0;
    private float m_Average = 0.0f;
    private List<float> m_Window = new List<float>();

    public SlidingWindow(int maxCapacity)
    {
        m_MaxCapacity = maxCapacity;
    }

    public int Count
    {
        get { return m_Window.Count; }
    }

    public void Add(float element)
    {
        // Turns the mean back into a sum: for a full window of 3 holding 1, 2 and 3 with mean 2,
        // the sum is 6; adding 5 drops the 1, giving 6 + 5 - 1 = 10 and a mean of 10 / 3.
        m_Average *= Count;

        m_Window.Add(element);
        if (m_Window.Count > m_MaxCapacity)
        {
            m_Average -= m_Window[0];
            m_Window.RemoveAt(0);
        }

        m_Average += element;
        if (Count != 0) m_Average /= m_Window.Count;
    }

    public void Restart()
    {
        m_Window.Clear();
        m_Average = 0.0f;
    }

    public object GetLastElement()
    {
        // Returns a boxed int 0 when empty and a boxed float otherwise, so a caller that unboxes
        // must handle both types.
        return Count == 0 ? 0 : m_Window[m_Window.Count - 1];
    }

    public float GetAverage()
    {
        return m_Average;
    }

    public float GetVariance()
    {
        // Population variance, dividing by the count; an empty window gives 0.
        float l_Variance = 0.0f;
        float l_Average = GetAverage();

        foreach (float element in m_Window)
        {
            l_Variance += Mathf.Pow(element - l_Average, 2);
        }

        if (m_Window.Count != 0) l_Variance /= m_Window.Count;

        return l_Variance;
    }

    public float GetStandardDeviation()
    {
        float l_Variance = GetVariance();
        return Mathf.Sqrt(l_Variance);
    }

    public float GetSignificantAverage()
    {
        float l_Average = GetAverage();
        float l_StandardDeviation = GetStandardDeviation();

        // For 1, 2, 3 and 10, the mean is 4 and the deviation about 3.54, so the limits are
        // roughly 0.46 to 7.54; the 10 is dropped and the result is 2.
        float l_SuperiorLimit = l_Average + l_StandardDeviation;
        float l_InferiorLimit = l_Average - l_StandardDeviation;

        float l_Result = 0.0f;
        int l_Count = 0;

        foreach (float l_Element in m_Window)
        {
            if(l_Element <= l_SuperiorLimit && l_Element >= l_InferiorLimit)
            {
                l_Result += l_Element;
                l_Count++;
            }
        }

        if (l_Count != 0 && l_Result != 0.0f) l_Result /= l_Count;

        return l_Result;
    }
}
