/*
 * Describes one move for either side: an ability type with its base power, an optional effect with
 * its own power and duration, a stamina cost, and the caster whose stats scale the powers.
 */
using UnityEngine;

// Abilitytype: 1 - AttackAbility, 2 - HealAbility
// EffectType: 1 - Defensive, 2 - DOT, 3 - Stun
public class Choice
{
    protected int AbilityType;
    protected string Name;
    protected int EffectType;
    protected string EffectName;
    protected int Power;
    protected int EffectPower; // damage for the DOT effect
    protected int Duration; // turns for DOT effect
    protected int StamanaCost;
    protected Entity Caster;

    public Choice(int abilityType, string name, int effectType, string effectName, int power, int effectPower, int duration, int stamanaCost, Entity caster)
    {
        this.AbilityType = abilityType;
        this.Name = name;
        this.EffectType = effectType;
        this.EffectName = effectName;
        this.Power = power;
        this.EffectPower = effectPower;
        this.Duration = duration;
        this.StamanaCost = stamanaCost;
        this.Caster = caster;
    }

    public int GetAbilityType()
    {
        return AbilityType;
    }

    public string GetName()
    {
        return Name;
    }

    public int GetEffectType()
    {
        return EffectType;
    }

    public string GetEffectName()
    {
        return EffectName;
    }

    /// <summary>
    /// Scaled by the caster's Power at the time of the call. For example, Slash (10) cast by the
    /// BattleMage (power 1) gives 10.
    /// </summary>
    public int GetPower()
    {
        return Caster.GetPower() * Power;
    }

    /// <summary>
    /// Defensive effects scale with Finesse and all others with Power. For example, Kobold Dodge
    /// gives 5 × 3 = 15.
    /// </summary>
    public int GetEffectPower()
    {
        if (EffectType == 1)
            return Caster.GetFinesse() * EffectPower;
        else
            return Caster.GetPower() * EffectPower;
    }

    public int GetDuration()
    {
        return Duration;
    }

    public int GetStamanaCost()
    {
        return StamanaCost;
    }
}
