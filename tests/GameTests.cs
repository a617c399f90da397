/*
 * Drives the example's scene the way a player would and checks the game's rules. Play seeds the
 * random generator, builds a Scene, settles it and clicks start. Do sends one command and then
 * runs frames until the scene is still again. GoTo plans a path through the floor's doors and
 * walks it with direction commands, attacking through any battle on the way. Assertions read state
 * through Scene's public fields and through Engine.Objects by name, and the shared static state
 * forces the tests to run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The scripts share static state (the engine's loop, Camera.main, CurrentFloor, Random).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Index d means north, east, south, west. Across and Down are the column and row steps on the
    /// floor's map, whose rows grow southward, and (d + 2) % 4 is the opposite side.
    /// </summary>
    private static readonly string[] Directions = { "north", "east", "south", "west" };
    private static readonly int[] Across = { 0, 1, 0, -1 };
    private static readonly int[] Down = { -1, 0, 1, 0 };

    /// <summary>
    /// The example's scene with a fixed seed, settled on the first floor.
    /// </summary>
    private static Scene Play(int seed = 1)
    {
        // Seeded before the Scene is built, so the floor that start generates is the same on every
        // run.
        UnityEngine.Random.InitState(seed);
        // No floor left in its lower half, so the first floor starts on the top row.
        CurrentFloor.SetCurrFloor(new Floor(1), new IntegerPair(0, 0));
        Scene scene = new Scene();
        scene.Settle();
        // Settle afterwards runs the frames until the first floor has been built and the map is
        // shown.
        Do(scene, "start");
        return scene;
    }

    private static string Do(Scene scene, string command)
    {
        // A null answer means a button was found and pressed; settling afterwards lets coroutines
        // and camera slides finish before anything is checked.
        string answer = scene.Command(command);
        scene.Settle();
        return answer;
    }

    /// <summary>
    /// Returns the earliest created match, so a repeated name such as "Exit" or "Spell" yields the
    /// first one made.
    /// </summary>
    private static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

    private static bool Shown(string name) => Scene.Visible(Find(name));

    private static Floor Floor => CurrentFloor.GetCurrFloor();

    private static float EnemyHealth(Scene scene) => scene.battleRunner.EnemyHealthLeft.value;

    /// <summary>
    /// Walks through doors to the nearest room whose map value is wanted, winning the battles on the
    /// way; the battle of the room reached, if any, is left open.
    /// </summary>
    private static void GoTo(Scene scene, Func<int, bool> wanted)
    {
        IntegerPair here = Floor.GetCurrentPosition();
        (int x, int y) start = (here.GetFirst(), here.GetSecond()), room;
        // Maps each reached room to the room it was entered from and the direction taken; the
        // start's direction of -1 ends the walk back. The map is indexed row first, [y, x].
        Dictionary<(int, int), (int x, int y, int direction)> cameFrom = new Dictionary<(int, int), (int, int, int)> { [start] = (0, 0, -1) };
        Queue<(int x, int y)> queue = new Queue<(int, int)>(new[] { start });
        // The start is never accepted even if it is wanted. If no wanted room can be reached,
        // Dequeue throws once the queue empties, which fails the test.
        while ((room = queue.Dequeue()) == start || !wanted(Floor.GetMap()[room.y, room.x]))
        {
            int[] doors = Floor.GetDoorsOfRoom(new IntegerPair(room.x, room.y));
            for (int d = 0; d < 4; d++)
                if (doors[d] == 1 && cameFrom.TryAdd((room.x + Across[d], room.y + Down[d]), (room.x, room.y, d)))
                    queue.Enqueue((room.x + Across[d], room.y + Down[d]));
        }
        List<int> path = new List<int>();
        // Walks back from the room found to the start, inserting at the front so the directions
        // end up in walking order.
        for ((int x, int y) at = room; cameFrom[at].direction >= 0; at = (cameFrom[at].x, cameFrom[at].y))
            path.Insert(0, cameFrom[at].direction);
        for (int i = 0; i < path.Count; i++)
        {
            Assert.Null(Do(scene, Directions[path[i]]));
            // Each battle on the way must be won before the next move, because Press refuses a
            // move button that is not on the screen; the last room's battle is left open for the
            // test.
            while (i < path.Count - 1 && Shown("Battle"))
                Do(scene, "attack");
        }
    }

    /// <summary>
    /// Map value 2 is the value the floor tests count as an enemy room.
    /// </summary>
    private static void GoToBattle(Scene scene) => GoTo(scene, room => room == 2);

    [Fact]
    public void StartMenuShowsTheTitleWhilePointedAtAndHidesOnStart()
    {
        UnityEngine.Random.InitState(1);
        // Play is not used here because it would press start and hide the menu that this test
        // needs.
        Scene scene = new Scene();
        scene.Settle();
        Do(scene, "hover start");
        Assert.True(Shown("Escape") && Shown("From") && Shown("Blackwell"));
        Do(scene, "leave start");
        Assert.False(Shown("Escape") || Shown("From") || Shown("Blackwell"));
        Assert.Null(Do(scene, "start"));
        Assert.False(Shown("Menu"));
        Assert.True(Shown("Map"));
    }

    [Fact]
    public void ActionButtonsHighlightWhilePointedAt()
    {
        Scene scene = Play();
        // Before any battle the Attack button exists but is hidden, so Press gives the visibility
        // message.
        Assert.Equal("attack is not on the screen.", Do(scene, "hover attack"));
        GoToBattle(scene);
        Animator highlight = Find("Attack").GetComponent<Animator>();
        Do(scene, "hover attack");
        Assert.True(highlight.flags["CursorOver"]);
        Do(scene, "leave attack");
        Assert.False(highlight.flags["CursorOver"]);
    }

    [Fact]
    public void ExitEndsTheProgram()
    {
        // Exit ends the whole process, so the built example runs as a child process fed through
        // standard input.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Scene).Assembly.Location) { RedirectStandardInput = true, RedirectStandardOutput = true };
        using Process game = Process.Start(start);
        game.StandardInput.Write("exit\nhover start\n");
        string output = game.StandardOutput.ReadToEnd();
        Assert.True(game.WaitForExit(30000));
        Assert.Equal(0, game.ExitCode);
        Assert.Contains("> exit", output);
        // The program echoes each line before running it, so a missing echo of the second line
        // shows it stopped after "exit".
        Assert.DoesNotContain("> hover start", output);
    }

    [Fact]
    public void FirstFloorIsBuiltOneSecondAfterStartFromTheFirstRow()
    {
        UnityEngine.Random.InitState(1);
        Scene scene = new Scene();
        // 50 frames at a sixtieth of a second each is under one second of engine time, so the
        // floor label has not been set yet.
        for (int frame = 0; frame < 50; frame++)
            Engine.Frame();
        Assert.Null(scene.createFloor.FloorText.text);
        scene.Settle();
        Assert.Equal("Floor 0", scene.createFloor.FloorText.text);
        int[] rooms = Floor.GetMap().Cast<int>().Where(room => room > 0).ToArray();
        Assert.Equal(4, Floor.GetSize());
        Assert.Equal(6, rooms.Length);
        // The first floor is 4 rooms a side with 6 rooms, 4 of them holding enemies.
        Assert.Equal(4, rooms.Count(room => room == 2));
        // Ten rooms cannot fit in a 3-by-3 grid of nine; nine rooms with eight enemies also
        // throws, while seven enemies succeed in the test further down.
        Assert.ThrowsAny<Exception>(() => scene.createFloor.CreateNewFloor(3, 10, 0));
        Assert.ThrowsAny<Exception>(() => scene.createFloor.CreateNewFloor(3, 9, 8));
        CurrentFloor.SetCurrFloor(new Floor(new int[2, 2], new Dictionary<IntegerPair, Room>(), new int[2, 2, 4]), new IntegerPair(1, 0));
        Assert.Equal(1, Floor.GetCurrentPosition().GetFirst());
    }

    [Fact]
    public void RoomUnderTheCameraIsDrawnWithItsDoors()
    {
        Scene scene = Play();
        Vector3Int centre = scene.rooms.WorldToCell(Camera.main.transform.position);
        UnityEngine.Tilemaps.Tile At(int x, int y) => scene.rooms.GetTile(new Vector3Int(centre.x + x, centre.y + y, centre.z));
        foreach ((int x, int y) in new[] { (3, 3), (3, -3), (-3, 3), (-3, -3) })
            Assert.Contains(At(x, y), scene.mapDrawer.Corners);
        int[] doors = Floor.GetDoorsOfRoom(Floor.GetCurrentPosition());
        Assert.Contains(1, doors);
        for (int d = 0; d < 4; d++)
        {
            // The tilemap's y rises northwards.
            int x = Across[d], y = -Down[d];
            if (doors[d] == 1)
            {
                // An open side has an empty cell 3 away, a door 6 away and an unexplored marker 9
                // away, the farthest tile Map's reach allows for.
                Assert.Null(At(3 * x, 3 * y));
                Assert.Contains(At(6 * x, 6 * y), scene.mapDrawer.Doors);
                Assert.Contains(At(9 * x, 9 * y), scene.mapDrawer.Unexplored);
            }
            else
                Assert.Contains(At(3 * x, 3 * y), scene.mapDrawer.Walls);
        }
    }

    [Fact]
    public void MovingSlidesTheCameraToTheDoorwayThenTheRoomAndDrawsIt()
    {
        Scene scene = Play(13);
        int[] doors = Floor.GetDoorsOfRoom(Floor.GetCurrentPosition());
        Assert.Equal(doors.Select(door => door == 1), scene.cameraMover.MoveButtons.Select(button => button.interactable));
        int x = Floor.GetCurrentPosition().GetFirst(), y = Floor.GetCurrentPosition().GetSecond();
        // With this seed the start room has a door to the exit room, the one room without an enemy.
        int d = Enumerable.Range(0, 4).First(d => doors[d] == 1 && Floor.GetMap()[y + Down[d], x + Across[d]] == 6);
        Vector3 start = Camera.main.transform.position;
        // Command rather than Do, so no settling happens and the frames below can record the
        // camera's path one at a time.
        Assert.Null(scene.Command(Directions[d]));
        Assert.All(scene.cameraMover.MoveButtons, button => Assert.False(button.interactable));
        List<Vector3> path = new List<Vector3>();
        for (int frame = 0; frame < 200; frame++)
        {
            Engine.Frame();
            path.Add(Camera.main.transform.position);
        }
        // The slide passes the doorway 3 units out and ends 4 units away at the next room; world y
        // is flipped against the map's rows.
        Assert.Contains(new Vector3(start.x + 3 * Across[d], start.y - 3 * Down[d], start.z), path);
        Assert.Equal(new Vector3(start.x + 4 * Across[d], start.y - 4 * Down[d], start.z), path.Last());
        Vector3Int centre = scene.rooms.WorldToCell(path.Last());
        Assert.Contains(scene.rooms.GetTile(new Vector3Int(centre.x + 3, centre.y + 3, centre.z)), scene.mapDrawer.Corners);
        // The side back to the explored start room is walled.
        Assert.Contains(scene.rooms.GetTile(new Vector3Int(centre.x - 3 * Across[d], centre.y + 3 * Down[d], centre.z)), scene.mapDrawer.Walls);
        // The exit room's value 6 becomes 5 once it has been entered.
        Assert.Equal(5, Floor.GetMap()[y + Down[d], x + Across[d]]);
    }

    [Fact]
    public void EnemyRoomOpensTheBattleWithTheEnemyAtFullHealth()
    {
        Scene scene = Play();
        GoToBattle(scene);
        Assert.False(Shown("Map"));
        Assert.True(Shown("Battle") && Shown("Arena") && Shown("Attack"));
        Assert.Equal(-30f, Camera.main.transform.position.z);
        Assert.Equal(30f, scene.battleRunner.EnemyHealthLeft.maxValue);
        Assert.Equal(30f, EnemyHealth(scene));
        Assert.Equal(30f, scene.battleRunner.EnemyHealthRight.value);
    }

    [Fact]
    public void AttackPlaysATurnAndGivesTheButtonsBackAfterTheWait()
    {
        Scene scene = Play();
        GoToBattle(scene);
        // Without settling, the turn is still under way and all three action buttons are hidden
        // until the wait ends.
        Assert.Null(scene.Command("attack"));
        Assert.False(Shown("Attack") || Shown("Spells") || Shown("Item"));
        scene.Settle();
        Assert.True(Shown("Attack") && Shown("Spells") && Shown("Item"));
        Assert.True(EnemyHealth(scene) < 30f);
        Assert.Equal(scene.battleRunner.GetPlayer().GetHealth(), scene.battleRunner.PCHealthBar.value);
        Assert.Single(scene.battleRunner.Slashes, slash => slash.GetComponent<Animator>().triggers.Contains("AttackClick"));
    }

    [Fact]
    public void SpellsAreListedCastAsTheTurnOrCancelled()
    {
        Scene scene = Play();
        GoToBattle(scene);
        Do(scene, "spells");
        Assert.True(Shown("Spell panel"));
        // Only visible "Spell" objects are read, which leaves out the inactive template.
        string[] texts = Engine.Objects.Where(o => o.name == "Spell" && Scene.Visible(o)).Select(o => o.GetComponent<Text>().text).ToArray();
        Assert.Equal(new[] { "Shield\nRegenerates 5 stamana\n\n Provides 55 % protection from damage.", "Fireball\nStamana Cost: 10\nDeals 10 damage on cast.\nDeals 5 damage per turn for 2 turns." }, texts);
        Do(scene, "cancel");
        Assert.False(Shown("Spell panel"));
        Assert.True(Shown("Attack"));
        Assert.Equal(30f, EnemyHealth(scene));
        // Cancelling spends nothing: stamina stays at 50 of 50 and the enemy at 30.
        Assert.Equal(50f, scene.battleRunner.PCStamanaBar.value);
        Do(scene, "spells");
        Assert.Null(Do(scene, "cast 2"));
        Assert.False(Shown("Spell panel"));
        Assert.True(EnemyHealth(scene) < 30f);
        // The second spell, Fireball, costs 10, so stamina goes from 50 to 40.
        Assert.Equal(40f, scene.battleRunner.PCStamanaBar.value);
        Assert.True(Find("Enemy burning").GetComponent<Animator>().flags["Fire"]);
    }

    [Fact]
    public void WinningReturnsToTheRoomClearedOfItsEnemy()
    {
        Scene scene = Play();
        GoToBattle(scene);
        // Capped at 30 attacks so that a battle that never ends fails the test instead of hanging
        // it.
        for (int turn = 0; turn < 30 && Shown("Battle"); turn++)
            Do(scene, "attack");
        Assert.True(Shown("Map"));
        Assert.False(Shown("Arena"));
        Assert.False(Floor.GetCurrentRoomHasEnemy());
        IntegerPair here = Floor.GetCurrentPosition();
        // A won room's value drops from 2 to 1.
        Assert.Equal(1, Floor.GetMap()[here.GetSecond(), here.GetFirst()]);
        Vector3Int centre = scene.rooms.WorldToCell(Camera.main.transform.position);
        Assert.Contains(scene.rooms.GetTile(new Vector3Int(centre.x - 3, centre.y - 3, centre.z)), scene.mapDrawer.Corners);
        Assert.Equal(Floor.GetDoorsOfRoom(here).Select(door => door == 1), scene.cameraMover.MoveButtons.Select(button => button.interactable));
    }

    [Fact]
    public void PlayerAtZeroHealthSeesTheEndScreen()
    {
        Scene scene = Play();
        GoToBattle(scene);
        Assert.False(Shown("End screen"));
        // 100 damage takes the player from full health of 100 to 0, and the next turn shows the
        // end screen.
        scene.battleRunner.GetPlayer().DealtDamage(100);
        Do(scene, "attack");
        Assert.True(Shown("End screen"));
    }

    [Fact]
    public void NextFloorButtonBuildsTheNextFloorFromTheNextRow()
    {
        Scene scene = Play();
        Assert.False(Shown("Floor"));
        // Values above 4 are the exit room, 6 before it is visited and 5 after.
        GoTo(scene, room => room > 4);
        Assert.True(Shown("Floor"));
        Vector3Int exit = scene.rooms.WorldToCell(Camera.main.transform.position);
        int exitRow = Floor.GetCurrentPosition().GetSecond();
        Assert.Null(Do(scene, "floor"));
        Assert.Equal("Floor 1", scene.createFloor.FloorText.text);
        Assert.False(Shown("Floor"));
        // The cell the camera stood on for the old exit is empty once the next floor is drawn.
        Assert.Null(scene.rooms.GetTile(exit));
        Assert.Equal(5, Floor.GetSize());
        Assert.Equal(8, Floor.GetMap().Cast<int>().Count(room => room > 0));
        Assert.Equal(6, Floor.GetMap().Cast<int>().Count(room => room == 2));
        // The new floor starts on its bottom row when the last was left in its lower half.
        Assert.Equal(exitRow > 2 ? 4 : 0, Floor.GetCurrentPosition().GetSecond());
        foreach (string label in new[] { "Floor 2", "Floor 3" })
        {
            // Called directly because the Floor button is hidden right after entering a floor, and
            // Press would refuse it.
            scene.cameraMover.EnterFloor();
            scene.Settle();
            Assert.Equal(label, scene.createFloor.FloorText.text);
            Assert.Equal(6, Floor.GetSize());
            // Later floors are 6 rooms a side with 11 rooms.
            Assert.Equal(11, Floor.GetMap().Cast<int>().Count(room => room > 0));
        }
    }

    /// <summary>
    /// Reads the level through a subclass; the base keeps Level protected.
    /// </summary>
    private class Mage : BattleMage
    {
        public Mage() : base(100, 50, 1, 1) { }

        public int level => Level;
    }

    [Fact]
    public void ExperienceRaisesTheLevelPastEachThresholdAndSpellsAreAdded()
    {
        Mage mage = new Mage();
        // 500 points leave level 1 and one more reaches level 2, so the first threshold is passed
        // only above 500.
        mage.AddExperience(500);
        Assert.Equal(1, mage.level);
        mage.AddExperience(1);
        Assert.Equal(2, mage.level);
        mage.AddExperience(2500);
        Assert.Equal(4, mage.level);
        mage.AddExperience(100000);
        mage.AddExperience(1);
        Assert.Equal(7, mage.level);
        // Added after the two starting spells, Shield and Fireball, and listed last.
        Choice heal = new Choice(2, "Mend", 0, "", 10, 0, 0, 5, mage);
        mage.AddSpell(heal);
        Assert.Equal(new[] { "Shield", "Fireball", "Mend" }, mage.GetSpells().Select(spell => spell.GetName()));
    }

    [Fact]
    public void EveryFloorIsConnectedWithItsCountsOneExitAndDoorsOnBothSides()
    {
        Scene scene = Play();
        // Each size, room count and enemy count is tried with 30 seeds; 3-by-3 with 9 rooms fills
        // the whole grid.
        foreach ((int size, int count, int enemies) in new[] { (4, 6, 4), (6, 11, 8), (3, 9, 7) })
            for (int seed = 0; seed < 30; seed++)
            {
                UnityEngine.Random.InitState(seed);
                scene.createFloor.CreateNewFloor(size, count, enemies);
                int[,] map = Floor.GetMap();
                Assert.Equal(count, map.Cast<int>().Count(room => room > 0));
                Assert.Equal(enemies, map.Cast<int>().Count(room => room == 2));
                Assert.Equal(1, map.Cast<int>().Count(room => room == 6));
                HashSet<(int, int)> reached = new HashSet<(int, int)>();
                Stack<(int x, int y)> open = new Stack<(int, int)>();
                open.Push((Floor.GetCurrentPosition().GetFirst(), Floor.GetCurrentPosition().GetSecond()));
                while (open.Count > 0)
                {
                    (int x, int y) = open.Pop();
                    // A room already reached is skipped, so the search stops even though every
                    // door is walked from both sides.
                    if (!reached.Add((x, y)))
                        continue;
                    int[] doors = Floor.GetDoorsOfRoom(new IntegerPair(x, y));
                    for (int d = 0; d < 4; d++)
                        if (doors[d] == 1)
                        {
                            Assert.True(map[y + Down[d], x + Across[d]] > 0);
                            // The neighbour must have the matching door on its opposite side, so
                            // every door works in both directions.
                            Assert.Equal(1, Floor.GetDoorsOfRoom(new IntegerPair(x + Across[d], y + Down[d]))[(d + 2) % 4]);
                            open.Push((x + Across[d], y + Down[d]));
                        }
                }
                // Reaching every counted room from the start shows the floor is connected.
                Assert.Equal(count, reached.Count);
            }
    }

    [Fact]
    public void KoboldChoosesByChanceStaminaAndHealth()
    {
        UnityEngine.Random.InitState(1);
        // 300 draws collect each choice the kobold can make under the given numbers.
        HashSet<string> Choices(Kobold kobold) => Enumerable.Range(0, 300).Select(i => kobold.MakeChoice().GetName()).ToHashSet();
        Assert.Equal(new[] { "Crossbow Bolt", "Dodge", "Sickly Bolt" }, Choices(new Kobold(30, 40, 1, 3)).Order());
        Assert.Equal(new[] { "Crossbow Bolt" }, Choices(new Kobold(30, 0, 1, 3)));
        Kobold hurt = new Kobold(30, 0, 1, 3);
        hurt.DealtDamage(16);
        // After 16 of its 30 health is lost, Dodge is possible even with a second argument of 0.
        Assert.Equal(new[] { "Crossbow Bolt", "Dodge" }, Choices(hurt).Order());
    }

    [Fact]
    public void ChoiceScalesWithItsCastersStats()
    {
        Entity caster = new Entity(10, 10, 3, 2);
        // With the caster built as (10, 10, 3, 2), a power of 4 reads as 12 and an effect power of
        // 5 as 10; with type 2 the effect power reads as 15.
        Assert.Equal(12, new Choice(1, "Hit", 1, "Block", 4, 5, 0, 0, caster).GetPower());
        Assert.Equal(10, new Choice(1, "Hit", 1, "Block", 4, 5, 0, 0, caster).GetEffectPower());
        Assert.Equal(15, new Choice(1, "Burn", 2, "Fire", 4, 5, 2, 0, caster).GetEffectPower());
    }

    [Fact]
    public void BlockAndDodgeReduceAHit()
    {
        Scene scene = Play();
        GoToBattle(scene);
        Animator kobold = Find("Kobold").GetComponent<Animator>();
        PlayerCharacterStats player = scene.battleRunner.GetPlayer();
        bool blocked = false, dodged = false;
        for (int turn = 0; turn < 20 && !(blocked && dodged) && Shown("Battle"); turn++)
        {
            // Poison is read before the turn, because its damage would change the health
            // difference the shield check relies on.
            bool poisoned = Find("Poison").GetComponent<Animator>().flags.GetValueOrDefault("Poisoned");
            int health = player.GetHealth();
            float enemyHealth = EnemyHealth(scene);
            // Cleared so that only triggers from this turn are seen.
            kobold.triggers.Clear();
            if (!blocked)
            {
                Do(scene, "spells");
                Do(scene, "cast 1");
                if (!poisoned && kobold.triggers.Contains("Attack"))
                {
                    // Casting spell 1, Shield, leaves a kobold hit at 2 damage.
                    Assert.Equal(2, health - player.GetHealth());
                    blocked = true;
                }
            }
            else
            {
                Do(scene, "attack");
                if (kobold.triggers.Contains("Dodge"))
                {
                    // A dodged attack takes only 1 from the enemy.
                    Assert.Equal(1f, enemyHealth - EnemyHealth(scene));
                    dodged = true;
                }
            }
        }
        Assert.True(blocked && dodged);
    }

    [Fact]
    public void FireTicksEachTurnAndIsClearedWhenTheBattleEnds()
    {
        Scene scene = Play();
        GoToBattle(scene);
        void Cast(int spell)
        {
            Do(scene, "spells");
            Do(scene, "cast " + spell);
        }
        Cast(2);
        // Fireball burns for 5 after each of the next two turns, then stops.
        foreach (float tick in new[] { 5f, 5f, 0f })
        {
            float before = EnemyHealth(scene);
            Cast(1);
            Assert.Equal(tick, before - EnemyHealth(scene));
        }
        while (Shown("Battle"))
            Cast(2);
        GoToBattle(scene);
        Cast(1);
        // In the next battle Shield leaves the new enemy at full health, so no burn carried over.
        Assert.Equal(30f, EnemyHealth(scene));
    }

    [Fact]
    public void StunCostsTheEnemyItsTurn()
    {
        Scene scene = Play(5);
        GoToBattle(scene);
        PlayerCharacterStats player = scene.battleRunner.GetPlayer();
        Animator kobold = Find("Kobold").GetComponent<Animator>();
        // The stun is handed to the battle directly, since no spell button offers it.
        scene.battleRunner.PlayerMadeChoice(new Choice(0, "Stun", 3, "Stun", 0, 0, 1, 0, player));
        scene.Settle();
        Assert.False(Find("Poison").GetComponent<Animator>().flags.GetValueOrDefault("Poisoned"));
        int health = player.GetHealth();
        kobold.triggers.Clear();
        Do(scene, "attack");
        // No kobold trigger and no lost health mean the enemy skipped its turn.
        Assert.Empty(kobold.triggers);
        Assert.Equal(health, player.GetHealth());
    }

    [Fact]
    public void HealthAndStaminaStayInTheirBounds()
    {
        Entity entity = new Entity(10, 5, 1, 1);
        entity.DealtDamage(15);
        // Damage past zero stops at 0, and healing past the maximum of 10 stops at 10.
        Assert.Equal(0, entity.GetHealth());
        entity.Heal(20);
        Assert.Equal(10, entity.GetHealth());
        entity.UsedStamana(8);
        Assert.Equal(0, entity.GetStamana());
        entity.UsedStamana(-12);
        // Using a negative amount adds stamina, and 12 passes the starting value of 5 without
        // being capped.
        Assert.Equal(12, entity.GetStamana());
    }

    [Fact]
    public void SpellButtonTextsDescribeHealingAndFreeSpells()
    {
        Scene scene = Play();
        scene.spellScrollView.SpawnButton(new Choice(2, "Mend", 0, "", 10, 0, 0, 0, scene.battleRunner.GetPlayer()));
        // The button spawned last is the last object created; a zero cost reads "No StamanaCost"
        // and a heal reads as hit points regained.
        Assert.Equal("Mend\nNo StamanaCost\nRegenerates 10 hit points on cast.\n", Engine.Objects.Last().GetComponent<Text>().text);
    }
}
