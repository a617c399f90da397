/*
 * Shared combat stats for the player and enemies. Damage stops health at 0, and healing caps it at
 * the constructor's starting health, which is also MaxHealth.
 */
using UnityEngine;

public class Entity
{
    protected int Health;
    protected int MaxHealth;
    protected int Stamana;
    protected int Power;
    protected int Finesse;

    public Entity(int health, int stamana, int power, int finesse)
    {
        this.Health = health;
        this.MaxHealth = health;
        this.Stamana = stamana;
        this.Power = power;
        this.Finesse = finesse;
    }

    public int GetHealth()
    {
        return Health;
    }

    public int GetStamana()
    {
        return Stamana;
    }

    public int GetFinesse()
    {
        return Finesse;
    }

    public int GetPower()
    {
        return Power;
    }

    public virtual void DealtDamage(int dmg)
    {
        Health -= dmg;

        if (Health < 0)
            Health = 0;
    }

    public void UsedStamana(int cost)
    {
        // A negative cost adds stamina with no upper cap; for example, Shield's -5 at 50 stamina
        // gives 55.
        Stamana -= cost;
        if (Stamana < 0)
            Stamana = 0;
    }

    public void Heal(int health)
    {
        Health += health;

        if (Health > MaxHealth)
            Health = MaxHealth;
    }
}
