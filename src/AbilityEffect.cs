/// <summary>
/// A status-effect slot that holds a name, the turns left and the damage per turn. BattleRunner
/// keeps one slot for each effect kind and rewrites its duration and power in place rather than
/// replacing it. ReduceDuration subtracts one with no lower bound, so callers check for a positive
/// duration first.
/// </summary>
public class AbilityEffect
{
    private string Name;
    private int EffectDuration;
    private int Power;

    public AbilityEffect(string name, int effectDuration, int power)
    {
        this.Name = name;
        this.EffectDuration = effectDuration;
        this.Power = power;
    }

    public string GetName()
    {
        return Name;
    }

    public int GetEffectDuration()
    {
        return EffectDuration;
    }

    public void SetEffectDuration(int effectDuration)
    {
        this.EffectDuration = effectDuration;
    }

    public void ReduceDuration()
    {
        this.EffectDuration -= 1;
    }

    public int GetPower()
    {
        return Power;
    }

    public void SetPower(int power)
    {
        this.Power = power;
    }
}
