/// <summary>
/// IsPlayable becomes true only once RealTime is strictly past cooldownEndTime.
/// </summary>
public class SpinnerProgressData
{
	public int		index;
	public int		cooldownEndTime;
	public bool IsPlayable => TimeManager.Instance.RealTime > cooldownEndTime;
}
