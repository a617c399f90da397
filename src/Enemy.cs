/*
 * The base class for opponents. Subclasses choose moves in MakeChoice, and GiveMaxHealth refills
 * health so the same instance can fight again.
 */
using UnityEngine.UI;

public abstract class Enemy : Entity
{
    public Slider HealthBarLeft;
    public Slider HealthBarRight;

    public Enemy(int health, int stamana, int power, int finesse) : base(health, stamana, power, finesse)
    {

    }

    public void GiveMaxHealth()
    {
        this.Health = this.MaxHealth;
    }

    public abstract Choice MakeChoice();
}
