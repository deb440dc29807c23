/// <summary>
/// Wraps a Histogram created with the given size, forwarding every sample, weighted sample, pair
/// and reset to it and narrowing its total and average to int.
/// </summary>
internal sealed class Tally
{
    #region Variables
    private Histogram m_histogram;
    #endregion

    #region Constructor
    public Tally(int size)
    {
        m_histogram = new Histogram(size);
    }
    #endregion

    #region Methods
    public void AddSample(int sample)
    {
        m_histogram.Add(sample);
    }

    public void AddWeighted(int sample, double weight)
    {
        m_histogram.AddWeighted(sample, weight);
    }

    public void Reset()
    {
        m_histogram.Reset();
    }

    public int GetCount()
    {
        return m_histogram.GetCount();
    }

    public int GetTotal()
    {
        // The checked cast throws OverflowException for a total outside the int range instead of
        // wrapping.
        return checked((int)m_histogram.GetTotal());
    }

    public int? GetAverage()
    {
        double? average = m_histogram.GetAverage();
        if (!average.HasValue)
            return null;
        // Truncates toward zero, so 12.7 becomes 12; a null average is returned as null.
        return checked((int)average.Value);
    }

    public int GetPeak()
    {
        return m_histogram.GetPeak();
    }

    public void AddSamplePair(int sample, int count)
    {
        m_histogram.AddPair(sample, count);
    }
    #endregion
}
