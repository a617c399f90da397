/*
 * Runs turn-based combat between the player and one enemy. A turn starts when PlayerMadeChoice
 * receives the player's Choice. The enemy's Choice comes from MakeChoice, or is an empty Choice
 * while the enemy is stunned. ExecuteChoices then ticks damage over time, resolves both actions in
 * initiative order, charges stamina and refreshes the banners and bars. After three seconds
 * WaitForAnimations ends the battle, hands control back, or plays a stunned player's skipped turn.
 * Status effects live in slots that Start creates once and that are only rewritten afterwards, so
 * every method reads them by fixed indices.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;

public class BattleRunner : MonoBehaviour
{
    public PlayerCharacterStats Player;
    public EndGame endScreenCanvas;
    public CameraMover cameraMover;
    public GameObject[] Slashes;
    /// <summary>
    /// Holds the index of the last slash played; PickSlashAnimation never plays the same one twice
    /// in a row.
    /// </summary>
    private int PreviousSlashAnim;
    public Animator PoisonBanner;
    public Animator EnemyPoisonBanner;
    public Animator BurningBanner;
    public Animator EnemyBurningBanner;
    /// <summary>
    /// Parallel to Enemies, so one index picks both an enemy and its animator.
    /// </summary>
    public Animator [] EnemyAnimators;
    private Animator CurrentEnemyAnimator;
    private Enemy CurrentEnemy;
    private Enemy[] Enemies;
    private Choice EnemyChoice;
    private Choice PlayerChoice;

    /// <summary>
    /// Start fixes the slot layout: [1][0] is Poison, [1][1] is Fire and [2][0] is Stun. Row 0 is
    /// never allocated.
    /// </summary>
    private ArrayList [] PlayerActiveEffects;   // rows: 1-Debuffs, 2-Stun
    private ArrayList [] EnemyActiveEffects;    // rows: 1-Debuffs, 2-Stun
    public Button AttackButton;
    public Slider PCHealthBar;
    public Slider PCStamanaBar;
    public Slider EnemyHealthLeft;
    public Slider EnemyHealthRight;
    public ButtonControl InteractivityChanger;
    public SpellScrollView spellScrollView;
    // Start is called before the first frame update
    void Start()
    {
        void InitializePlayer()
        {
            Player = new BattleMage(100, 50, 1, 1);
        }

        void InitializePlayerStatusEffects()
        {
            PlayerActiveEffects = new ArrayList[3];
            PlayerActiveEffects[1] = new ArrayList();
            PlayerActiveEffects[1].Add(new AbilityEffect("Poison", 0, 0));
            PlayerActiveEffects[1].Add(new AbilityEffect("Fire", 0, 0));
            PlayerActiveEffects[2] = new ArrayList();
            PlayerActiveEffects[2].Add(new AbilityEffect("Stun", 0, 0));
        }

        void InitializeEnemyStatusEffects()
        {
            EnemyActiveEffects= new ArrayList[3];
            EnemyActiveEffects[1] = new ArrayList();
            EnemyActiveEffects[1].Add(new AbilityEffect("Poison", 0, 0));
            EnemyActiveEffects[1].Add(new AbilityEffect("Fire", 0, 0));
            EnemyActiveEffects[2] = new ArrayList();
            EnemyActiveEffects[2].Add(new AbilityEffect("Stun", 0, 0));
        }

        void InitializeEnemies()
        {
            // A single Kobold is created here and reused for every battle; StartBattle refills its
            // health each time.
            Enemies = new Enemy[1];
            Enemies[0] = new Kobold(30, 40, 1, 3);
            CurrentEnemy = null;
            CurrentEnemyAnimator = EnemyAnimators[0];
        }

        void InitializeOtherVariables()
        {
            PreviousSlashAnim = 0;
            PlayerChoice = null;
            EnemyChoice = null;
        }

        InitializePlayer();
        InitializePlayerStatusEffects();
        InitializeEnemies();
        InitializeEnemyStatusEffects();
        InitializeOtherVariables();

        // Needs the Player built above, and spawns one button per spell, once for the whole
        // session.
        spellScrollView.SpawnButtonsFromCharacterSpellList(Player);

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void StartBattle()
    {
        InteractivityChanger.SetButtonsToActive();
        // Integer Random.Range excludes its upper bound, so (0, 1) yields 0, the index of the only
        // enemy created in Start.
        int EnemyChosen = UnityEngine.Random.Range(0, 1);
        CurrentEnemy = Enemies[EnemyChosen];
        CurrentEnemyAnimator = EnemyAnimators[EnemyChosen];
        // The reused enemy is healed to full first, so the sliders' maxValue and value both take
        // that full health.
        CurrentEnemy.GiveMaxHealth();

        EnemyHealthLeft.maxValue = CurrentEnemy.GetHealth();
        EnemyHealthRight.maxValue = CurrentEnemy.GetHealth();

        EnemyHealthLeft.value = CurrentEnemy.GetHealth();
        EnemyHealthRight.value = CurrentEnemy.GetHealth();
    }

    public void PlayerMadeChoice(Choice playerChoice)
    {
        this.PlayerChoice = playerChoice;

        // Toggles the action buttons off for the turn; WaitForAnimations toggles them back on.
        InteractivityChanger.ChangeInteractivity();

        // A stunned enemy loses this turn. One stun turn is used up and an empty Choice stands in
        // for its move, with ability and effect type 0, no cost and no name, so nothing is applied
        // for it.
        if (((AbilityEffect)(EnemyActiveEffects[2][0])).GetEffectDuration() > 0)
        {
            ((AbilityEffect)(EnemyActiveEffects[2][0])).ReduceDuration();
            this.EnemyChoice = new Choice(0, "", 0, "", 0, 0, 0, 0, CurrentEnemy);
            this.ExecuteChoices();
        }
        else
        {
            this.NotifyEnemy();
        }
    }

    public void NotifyEnemy()
    {
        // Also called from WaitForAnimations, with an empty player Choice, to run a turn the
        // stunned player skips.
        EnemyChoice = CurrentEnemy.MakeChoice();
        ExecuteChoices();
    }

    public void ExecuteChoices()
    {
        // Initiative is finesse plus a roll of 0 to 19, and the player wins ties. For example,
        // player 1 + 12 = 13 against Kobold 3 + 10 = 13 lets the player act first.
        int PlayerInitiative = Player.GetFinesse() + UnityEngine.Random.Range(0, 20);
        int EnemyInitiative = CurrentEnemy.GetFinesse() + UnityEngine.Random.Range(0, 20);

        // Damage over time ticks before either action, so an effect applied this turn first deals
        // damage on the next turn.
        PlayerDOT();
        EnemyDOT();

        // Both attacks read the opponent's current Choice for defence, so a Shield or Dodge
        // protects even when its owner acts second. The order still matters because health stops
        // at 0 and at MaxHealth.
        if (PlayerInitiative >= EnemyInitiative)
        {
            ExecutePlayerChoice();
            ExecuteEnemyChoice();
        }
        else
        {
            ExecuteEnemyChoice();
            ExecutePlayerChoice();
        }

        // Stamina is charged after both actions; the negative costs of Shield (-5) and Dodge (-10)
        // add stamina instead.
        Player.UsedStamana(PlayerChoice.GetStamanaCost());
        CurrentEnemy.UsedStamana(EnemyChoice.GetStamanaCost());

        ActivateAnimations();

        // Only the player's death is checked here; the enemy's death is handled after the delay in
        // WaitForAnimations.
        if (Player.GetHealth() == 0)
            endScreenCanvas.ShowEndScreen();
    }

    void ActivateAnimations()
    {
        // The banners show the four damage-over-time slots after this turn's tick and any new
        // effect.
        if (((AbilityEffect)(PlayerActiveEffects[1][0])).GetEffectDuration() > 0)
            PoisonBanner.SetBool("Poisoned", true);
        else
            PoisonBanner.SetBool("Poisoned", false);

        if (((AbilityEffect)(EnemyActiveEffects[1][0])).GetEffectDuration() > 0)
            EnemyPoisonBanner.SetBool("Poisoned", true);
        else
            EnemyPoisonBanner.SetBool("Poisoned", false);

        if (((AbilityEffect)(PlayerActiveEffects[1][1])).GetEffectDuration() > 0)
            BurningBanner.SetBool("Fire", true);
        else
            BurningBanner.SetBool("Fire", false);

        if (((AbilityEffect)(EnemyActiveEffects[1][1])).GetEffectDuration() > 0)
            EnemyBurningBanner.SetBool("Fire", true);
        else
            EnemyBurningBanner.SetBool("Fire", false);

        // Animations are chosen by effect name, so the stun placeholder's empty name triggers
        // none.
        if (EnemyChoice.GetEffectName() == "BasicAttack")
            CurrentEnemyAnimator.SetTrigger("Attack");
        else if (EnemyChoice.GetEffectName() == "Dodge")
            CurrentEnemyAnimator.SetTrigger("Dodge");

        if (PlayerChoice.GetEffectName() == "BasicAttack")
            PickSlashAnimation();

        // The bars are set from the stats as they stand after both actions and the stamina charge.
        PCHealthBar.value = Player.GetHealth();
        PCStamanaBar.value = Player.GetStamana();
        EnemyHealthLeft.value = CurrentEnemy.GetHealth();
        EnemyHealthRight.value = CurrentEnemy.GetHealth();

        // The turn finishes after the animations have played, in WaitForAnimations.
        StartCoroutine(WaitForAnimations());
    }

    IEnumerator WaitForAnimations()
    {
        yield return new WaitForSeconds(3);
        // The enemy's death takes priority: the buttons are toggled back on and the battle ends.
        if (CurrentEnemy.GetHealth() == 0)
        {
            InteractivityChanger.ChangeInteractivity();
            EndBattle();
        }
        else
        {
            // A stunned player gets no input. One stun turn is used, an empty Choice stands in,
            // and NotifyEnemy runs the enemy's turn, which schedules this coroutine again. The
            // buttons stay off until the stun runs out.
            if (((AbilityEffect)(PlayerActiveEffects[2][0])).GetEffectDuration() == 0)
            {
                InteractivityChanger.ChangeInteractivity();
            }
            else
            {
                ((AbilityEffect)(PlayerActiveEffects[2][0])).ReduceDuration();
                this.PlayerChoice = new Choice(0, "", 0, "", 0, 0, 0, 0, Player);
                NotifyEnemy();
            }
        }
    }

    public void PickSlashAnimation()
    {
        // Range(0, 6) yields 0 to 5, so Slashes needs at least six entries. The draw repeats until
        // it differs from the last one, and because PreviousSlashAnim starts at 0 the first slash
        // is never index 0.
        int SlashAnim = UnityEngine.Random.Range(0, 6);
        while (SlashAnim == PreviousSlashAnim)
            SlashAnim = UnityEngine.Random.Range(0, 6);

        PreviousSlashAnim = SlashAnim;
        Slashes[SlashAnim].GetComponent<AttackAnimation>().AttackAnimStart();
    }

    private void ExecutePlayerChoice()
    {
        // Ability type 1 deals damage and type 2 heals; other types, such as Shield's 0, do
        // nothing here. The effect is applied separately, so Fireball both hits and sets Fire.
        if (PlayerChoice.GetAbilityType() == 1)
            AttackEnemy();
        else if (PlayerChoice.GetAbilityType() == 2)
            HealPlayer();

        // Effect type 1 needs no step here, because AttackPlayer reads it from PlayerChoice when
        // the enemy attacks.
        if (PlayerChoice.GetEffectType() == 2)
            AddEnemyDOTEffect();
        else if (PlayerChoice.GetEffectType() == 3)
            StunEnemy();
    }

    private void AddEnemyDOTEffect()
    {
        // Casting again overwrites the duration and power instead of stacking them; any effect
        // name other than Poison or Fire changes nothing. For example, Fireball sets Fire to 2
        // turns of 5 damage.
        if (PlayerChoice.GetEffectName() == "Poison")
        {
            ((AbilityEffect)(EnemyActiveEffects[1][0])).SetEffectDuration(PlayerChoice.GetDuration());
            ((AbilityEffect)(EnemyActiveEffects[1][0])).SetPower(PlayerChoice.GetEffectPower());
        }
        else if (PlayerChoice.GetEffectName() == "Fire")
        {
            ((AbilityEffect)(EnemyActiveEffects[1][1])).SetEffectDuration(PlayerChoice.GetDuration());
            ((AbilityEffect)(EnemyActiveEffects[1][1])).SetPower(PlayerChoice.GetEffectPower());
        }
    }

    /// <summary>
    /// Replaces any stun the enemy still has with this Choice's Duration.
    /// </summary>
    public void StunEnemy()
    {
        ((AbilityEffect)(EnemyActiveEffects[2][0])).SetEffectDuration(PlayerChoice.GetDuration());
    }

    private void AttackEnemy()
    {
        // Against a defending enemy the hit is scaled by that enemy's effect power read as a
        // percentage and then truncated. For example, Slash (10) against Kobold Dodge (5 × finesse
        // 3 = 15) deals (int)(10 × 0.15) = 1.
        if (EnemyChoice.GetEffectType() == 1)
            CurrentEnemy.DealtDamage((int)(PlayerChoice.GetPower() * (EnemyChoice.GetEffectPower() / 100.0)));
        else
            CurrentEnemy.DealtDamage(PlayerChoice.GetPower());
    }

    private void HealPlayer()
    {
        Player.Heal(PlayerChoice.GetPower());
    }

    private void EnemyDOT()
    {
        // Each active slot loses a turn and then deals its power, and its power is set to 0 when
        // it runs out. For example, Fire from Fireball (power 5, 2 turns) deals 5 on each of the
        // next two ticks.
        for (int i = 0; i < EnemyActiveEffects[1].Count; i++)
        {
            if (((AbilityEffect)(EnemyActiveEffects[1][i])).GetEffectDuration() > 0)
            {
                ((AbilityEffect)(EnemyActiveEffects[1][i])).ReduceDuration();
                CurrentEnemy.DealtDamage(((AbilityEffect)(EnemyActiveEffects[1][i])).GetPower());
                if (((AbilityEffect)(EnemyActiveEffects[1][i])).GetEffectDuration() == 0)
                    ((AbilityEffect)(EnemyActiveEffects[1][i])).SetPower(0);
            }
        }
    }

    private void ExecuteEnemyChoice()
    {
        // Dodge's ability type 3 matches neither branch; it acts only through its effect type 1 in
        // AttackEnemy.
        if (EnemyChoice.GetAbilityType() == 1)
            AttackPlayer();
        else if (EnemyChoice.GetAbilityType() == 2)
            HealEnemy();

        if (EnemyChoice.GetEffectType() == 2)
            AddPlayerDOTEffect();
        else if (EnemyChoice.GetEffectType() == 3)
            StunPlayer();
    }

    /// <summary>
    /// For example, Sickly Bolt sets Poison to 2 turns of 4 damage (4 × Kobold power 1).
    /// </summary>
    private void AddPlayerDOTEffect()
    {
        if (EnemyChoice.GetEffectName() == "Poison")
        {
            ((AbilityEffect)(PlayerActiveEffects[1][0])).SetEffectDuration(EnemyChoice.GetDuration());
            ((AbilityEffect)(PlayerActiveEffects[1][0])).SetPower(EnemyChoice.GetEffectPower());
        }
        else if (EnemyChoice.GetEffectName() == "Fire")
        {
            ((AbilityEffect)(PlayerActiveEffects[1][1])).SetEffectDuration(EnemyChoice.GetDuration());
            ((AbilityEffect)(PlayerActiveEffects[1][1])).SetPower(EnemyChoice.GetEffectPower());
        }
    }


    public void StunPlayer()
    {
        // Reuses slot [2][0], which WaitForAnimations reads, when it exists; otherwise a new Stun
        // slot is added.
        if (PlayerActiveEffects[2].Count > 0)
            ((AbilityEffect)(PlayerActiveEffects[2][0])).SetEffectDuration(EnemyChoice.GetDuration());
        else
            PlayerActiveEffects[2].Add(new AbilityEffect("Stun", EnemyChoice.GetDuration(), 0));
    }

    private void AttackPlayer()
    {
        // A defending player takes 60 plus their effect power, as a percentage of the hit,
        // truncated. For example, Sickly Bolt (8) against Shield (5 × finesse 1) deals (int)(8 ×
        // 0.65) = 5.
        if (PlayerChoice.GetEffectType() == 1)
            Player.DealtDamage((int)(EnemyChoice.GetPower() * ((60 + PlayerChoice.GetEffectPower()) / 100.0)));
        else
            Player.DealtDamage(EnemyChoice.GetPower());
    }

    private void HealEnemy()
    {
        CurrentEnemy.Heal(EnemyChoice.GetPower());
    }

    /// <summary>
    /// Works like EnemyDOT: the turn is used before the damage, and the power is set to 0 when the
    /// effect runs out.
    /// </summary>
    private void PlayerDOT()
    {
        for (int i = 0; i < PlayerActiveEffects[1].Count; i++)
        {
            if (((AbilityEffect)(PlayerActiveEffects[1][i])).GetEffectDuration() > 0)
            {
                ((AbilityEffect)(PlayerActiveEffects[1][i])).ReduceDuration();
                Player.DealtDamage(((AbilityEffect)(PlayerActiveEffects[1][i])).GetPower());
                if (((AbilityEffect)(PlayerActiveEffects[1][i])).GetEffectDuration() == 0)
                    ((AbilityEffect)(PlayerActiveEffects[1][i])).SetPower(0);
            }
        }
    }

    public PlayerCharacterStats GetPlayer()
    {
        return Player;
    }

    public void EndBattle()
    {
        // Runs the damage-over-time durations of both sides down to 0 so they don't carry into the
        // next battle. Their powers are kept, but the tick loops skip any slot with zero duration.
        for(int i = 0; i < EnemyActiveEffects[1].Count; i++)
        {
            while(((AbilityEffect)(EnemyActiveEffects[1][i])).GetEffectDuration() > 0)
            {
                ((AbilityEffect)(EnemyActiveEffects[1][i])).ReduceDuration();

            }
        }

        for (int i = 0; i < PlayerActiveEffects[1].Count; i++)
        {
            while (((AbilityEffect)(PlayerActiveEffects[1][i])).GetEffectDuration() > 0)
            {
                ((AbilityEffect)(PlayerActiveEffects[1][i])).ReduceDuration();
            }
        }

        // CameraMover then returns the view to the map room.
        this.cameraMover.EndBattle();
    }
}
