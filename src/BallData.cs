/// <summary>
/// One ball skin's unlock progress, as PlayerPrefsManger.GetBallData works it out.
/// </summary>
public class BallData
{
	public int process;
	public bool isCompleted;
}
