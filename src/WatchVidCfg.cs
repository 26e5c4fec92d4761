/// <summary>
/// Reward and requirement for watching videos, both stored as int ACValues.
/// </summary>
public class WatchVidCfg {
    public ACValue reward;
    public ACValue require;

    public WatchVidCfg(int reward, int require)
    {
        this.reward = ACValue.Create<int>(reward);
        this.require = ACValue.Create<int>(require);
    }
}
