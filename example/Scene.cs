// Plays the part of the Unity engine and of its editor-made scene, which are not in the project:
// builds the scene's objects, wires the scripts' public fields, runs the engine's loop from the
// stand-in in stubs/, turns a player's commands into clicks and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// Holds the built objects together with two lookup lists, clicks and hovers, that tie each button
/// object to the action a command fires. Command matches a word against the button names in those
/// lists, Press keeps only the visible and clickable matches and fires the first, and Screen walks
/// Engine.Objects as a parent tree to print what is active.
/// </summary>
public class Scene
{
    public readonly CameraMover cameraMover;
    public readonly CreateFloor createFloor;
    public readonly MapDrawer mapDrawer;
    public readonly BattleRunner battleRunner;
    public readonly SpellScrollView spellScrollView;
    public readonly Tilemap rooms;
    /// <summary>
    /// The inactive button that spell buttons are cloned from; Command leaves it out when numbering
    /// spells, so "cast 1" reaches the first real spell.
    /// </summary>
    private readonly GameObject spellTemplate;
    /// <summary>
    /// Names may repeat, as with the two "Exit" buttons on the menu and the end screen, so the
    /// order of adding decides which visible, clickable match Press fires.
    /// </summary>
    private readonly List<(GameObject button, Action click)> clicks = new List<(GameObject, Action)>();
    private readonly List<(GameObject button, Action enter, Action leave)> hovers = new List<(GameObject, Action, Action)>();

    public Scene()
    {
        // Must run before any object is made, because every GameObject adds itself to
        // Engine.Objects; without it objects from an earlier Scene in the same process would still
        // be printed and matched by commands.
        Engine.NewScene();
        GameObject camera = Make("Camera");
        // The Camera constructor sets Camera.main, which Settle and Map read, so this object must
        // exist before either runs.
        camera.AddComponent<Camera>();
        cameraMover = camera.AddComponent<CameraMover>();
        GameObject game = Make("Game");
        createFloor = game.AddComponent<CreateFloor>();
        mapDrawer = game.AddComponent<MapDrawer>();
        battleRunner = game.AddComponent<BattleRunner>();
        // A cell is a third of a unit, so the camera's 4-unit step between rooms is 12 cells.
        rooms = Make("Rooms").AddComponent<Tilemap>();
        rooms.cellSize = new Vector3(1f / 3f, 1f / 3f, 1f);

        GameObject menu = Make("Menu");
        StartButton start = MakeButton("Start", menu).AddComponent<StartButton>();
        start.animator = start.gameObject.AddComponent<Animator>();
        start.Canvase = menu;
        start.Escape = Make("Escape", menu);
        start.From = Make("From", menu);
        start.Blackwell = Make("Blackwell", menu);
        // The button is named "Start", so the command "start" lowercases to the same name and
        // fires StartGame.
        clicks.Add((start.gameObject, start.StartGame));
        hovers.Add((start.gameObject, start.MouseOver, start.MouseOff));
        ExitButton(menu);

        GameObject map = Make("Map");
        Text floorText = Make("Floor label", map).AddComponent<Text>();
        // The order is north, east, south, west, the same index as the clicks wired below and as
        // the door arrays the tests compare with these buttons' interactable flags.
        Button[] moveButtons = new[] { "North", "East", "South", "West" }.Select(name => MakeButton(name, map).GetComponent<Button>()).ToArray();
        GameObject floorButton = MakeButton("Floor", map);
        clicks.Add((moveButtons[0].gameObject, cameraMover.MoveNorth));
        clicks.Add((moveButtons[1].gameObject, cameraMover.MoveEast));
        clicks.Add((moveButtons[2].gameObject, cameraMover.MoveSouth));
        clicks.Add((moveButtons[3].gameObject, cameraMover.MoveWest));
        clicks.Add((floorButton, cameraMover.EnterFloor));

        GameObject battle = Make("Battle");
        ButtonControl buttonControl = battle.AddComponent<ButtonControl>();
        buttonControl.attack = ActionButton("Attack", battle);
        // Named "Spells", so the command that opens the list is "spells", not "spell".
        buttonControl.spell = ActionButton("Spells", battle);
        buttonControl.item = ActionButton("Item", battle);
        MakeAttack makeAttack = buttonControl.attack.AddComponent<MakeAttack>();
        makeAttack.battleRunner = battleRunner;
        clicks.Add((buttonControl.attack, makeAttack.Attack));
        OpenSpellList openSpellList = buttonControl.spell.AddComponent<OpenSpellList>();
        clicks.Add((buttonControl.spell, openSpellList.OpenList));
        // A top-level object: the kobold and the six slashes are made under it, and it is given to
        // cameraMover as BattleParent1.
        GameObject arena = Make("Arena");

        GameObject panel = Make("Spell panel");
        spellScrollView = panel.AddComponent<SpellScrollView>();
        spellTemplate = MakeButton("Spell", Make("Content", panel));
        SpellButton spellButton = spellTemplate.AddComponent<SpellButton>();
        spellButton.ButtonText = spellTemplate.AddComponent<Text>();
        spellButton.spellScrollView = spellScrollView;
        // Deactivated so that the template itself is never printed and never passes Press's
        // visibility check.
        spellTemplate.SetActive(false);
        // Cancel hands null to ButtonClicked; the tests show it closes the panel without spending
        // stamina or hurting the enemy.
        clicks.Add((MakeButton("Cancel", panel), () => spellScrollView.ButtonClicked(null)));
        openSpellList.SpellUI = panel;
        spellScrollView.battleRunner = battleRunner;
        spellScrollView.SpellButtonPrefab = spellTemplate;
        spellScrollView.canvas = panel;
        spellScrollView.SpellUI = panel;
        spellScrollView.buttonControl = buttonControl;

        GameObject end = Make("End screen");
        EndGame endGame = end.AddComponent<EndGame>();
        endGame.canvas = end;
        // A second "Exit", under the end screen; Press fires whichever one is on the screen.
        ExitButton(end);

        cameraMover.BattleCanvas = battle;
        cameraMover.BattleParent1 = arena;
        cameraMover.MapCanvas = map;
        cameraMover.FloorButton = floorButton;
        cameraMover.createFloor = createFloor;
        cameraMover.battleRunner = battleRunner;
        cameraMover.mapDrawer = mapDrawer;
        cameraMover.MoveButtons = moveButtons;

        createFloor.drawer = mapDrawer;
        createFloor.cameraMover = cameraMover;
        createFloor.FloorText = floorText;

        mapDrawer.RoomMap = rooms;
        // Each array holds distinct tiles that all carry the same one-character name, and Map
        // prints that name, so the name is the tile's character on the map.
        mapDrawer.Corners = Tiles("+", 8);
        mapDrawer.Walls = Tiles("-", 4);
        mapDrawer.Doors = Tiles("D", 8);
        mapDrawer.Unexplored = Tiles("?", 4);
        mapDrawer.Exits = Tiles("E", 4);
        mapDrawer.GPSForDrawing = camera;
        mapDrawer.exit = floorButton;

        battleRunner.endScreenCanvas = endGame;
        battleRunner.cameraMover = cameraMover;
        battleRunner.InteractivityChanger = buttonControl;
        battleRunner.spellScrollView = spellScrollView;
        battleRunner.AttackButton = buttonControl.attack.GetComponent<Button>();
        // Health starts at 100 of 100 and stamina at 50 of 50; the enemy bars start at 1, and the
        // tests expect 30 once a battle opens.
        battleRunner.PCHealthBar = Bar("Health", battle, 100f);
        battleRunner.PCStamanaBar = Bar("Stamina", battle, 50f);
        battleRunner.EnemyHealthLeft = Bar("Enemy health left", battle, 1f);
        battleRunner.EnemyHealthRight = Bar("Enemy health right", battle, 1f);
        battleRunner.PoisonBanner = Make("Poison", battle).AddComponent<Animator>();
        battleRunner.EnemyPoisonBanner = Make("Enemy poison", battle).AddComponent<Animator>();
        battleRunner.BurningBanner = Make("Burning", battle).AddComponent<Animator>();
        battleRunner.EnemyBurningBanner = Make("Enemy burning", battle).AddComponent<Animator>();
        battleRunner.EnemyAnimators = new[] { Make("Kobold", arena).AddComponent<Animator>() };
        // Six slash objects, each with its own animator; the attack test expects exactly one of
        // them to be triggered per attack.
        battleRunner.Slashes = new GameObject[6];
        for (int i = 0; i < 6; i++)
        {
            AttackAnimation slash = Make("Slash " + (i + 1), arena).AddComponent<AttackAnimation>();
            slash.animator = slash.gameObject.AddComponent<Animator>();
            battleRunner.Slashes[i] = slash.gameObject;
        }
    }

    /// <summary>
    /// The new object registers itself in Engine.Objects, so creation order is the order Screen
    /// prints siblings and the order "cast" counts spell buttons.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null)
    {
        GameObject made = new GameObject(name);
        if (parent != null)
            made.transform.SetParent(parent.transform);
        return made;
    }

    private static GameObject MakeButton(string name, GameObject parent)
    {
        GameObject button = Make(name, parent);
        button.AddComponent<Button>();
        return button;
    }

    private void ExitButton(GameObject parent)
    {
        ExitGame exit = MakeButton("Exit", parent).AddComponent<ExitGame>();
        clicks.Add((exit.gameObject, exit.Exit));
    }

    private GameObject ActionButton(string name, GameObject parent)
    {
        CursorOnButton cursor = MakeButton(name, parent).AddComponent<CursorOnButton>();
        cursor.animator = cursor.gameObject.AddComponent<Animator>();
        hovers.Add((cursor.gameObject, cursor.PointerEnter, cursor.PointerExit));
        return cursor.gameObject;
    }

    /// <summary>
    /// maxValue is set before value because Slider clamps value to between 0 and maxValue; setting
    /// 100 first against the default maximum of 1 would store 1.
    /// </summary>
    private static Slider Bar(string name, GameObject parent, float max)
    {
        Slider bar = Make(name, parent).AddComponent<Slider>();
        bar.maxValue = max;
        bar.value = max;
        return bar;
    }

    private static Tile[] Tiles(string symbol, int count)
    {
        // A new Tile for each index, so the tests can check which array a drawn tile came from
        // with Contains.
        return Enumerable.Range(0, count).Select(i => new Tile { name = symbol }).ToArray();
    }

    /// <summary>
    /// Runs frames until the scene settles: no coroutine waiting and the camera still.
    /// </summary>
    public void Settle()
    {
        // The position is read before each frame, so the loop stops after the first frame that
        // leaves no coroutine waiting and does not move the camera; it always runs at least one
        // frame.
        Vector3 before;
        do
        {
            before = Camera.main.transform.position;
            Engine.Frame();
        }
        while (Engine.Waiting || Camera.main.transform.position != before);
    }

    /// <summary>
    /// Returns what the player is told when the command does nothing, or null.
    /// </summary>
    public string Command(string command)
    {
        // Lowercases and drops repeated spaces, so "  Hover   Start " becomes the two words
        // "hover" and "start".
        string[] words = command.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // The same hover entry serves both words: "hover" picks its enter action and "leave" its
        // leave action.
        if (words.Length == 2 && (words[0] == "hover" || words[0] == "leave"))
            return Press(words[1], hovers.Where(h => h.button.name.ToLowerInvariant() == words[1])
                .Select(h => (h.button, words[0] == "hover" ? h.enter : h.leave)).ToList());
        // Counts spell buttons in creation order: "cast 2" skips one and takes one. Skip ignores a
        // negative count, so the Take guard makes "cast 0" or "cast -1" find nothing and answer
        // "There is no spell 0." instead of taking the first button.
        if (words.Length == 2 && words[0] == "cast" && int.TryParse(words[1], out int number))
            return Press("spell " + number, Engine.Objects.Select(o => o.GetComponent<SpellButton>())
                .Where(s => s != null && s.gameObject != spellTemplate).Skip(number - 1).Take(number > 0 ? 1 : 0)
                .Select(s => (s.gameObject, (Action)s.SpellButtonClick)).ToList());
        // Any other single word is looked up among the clicks by button name.
        if (words.Length == 1)
            return Press(words[0], clicks.Where(c => c.button.name.ToLowerInvariant() == words[0]).ToList());
        return "Unknown command: " + command;
    }

    /// <summary>
    /// Checks in order for existence, visibility and clickability, each with its own message. For
    /// example, "attack" while the map is showing finds the button but answers "attack is not on
    /// the screen.".
    /// </summary>
    private static string Press(string name, List<(GameObject button, Action action)> targets)
    {
        if (targets.Count == 0)
            return "There is no " + name + ".";
        targets = targets.Where(t => Visible(t.button)).ToList();
        if (targets.Count == 0)
            return name + " is not on the screen.";
        targets = targets.Where(t => t.button.GetComponent<Button>().interactable).ToList();
        if (targets.Count == 0)
            return name + " can't be clicked now.";
        // Only the first survivor fires, so a name shared by several visible, clickable buttons
        // triggers one action.
        targets[0].action();
        return null;
    }

    /// <summary>
    /// An object counts as shown only if it and every ancestor are active; any inactive parent
    /// hides its whole subtree.
    /// </summary>
    public static bool Visible(GameObject shown)
    {
        for (Transform t = shown.transform; t != null; t = t.parent)
            if (!t.gameObject.activeSelf)
                return false;
        return true;
    }

    /// <summary>
    /// Each visible object with its text, bar, whether it can be clicked, its animator's flags and
    /// the triggers fired since the last screen; then the drawn rooms.
    /// </summary>
    public string Screen()
    {
        // Show prints one line per active object, indented two spaces per level, and does not
        // descend into inactive objects, so a hidden panel hides its children too.
        StringBuilder screen = new StringBuilder();
        void Show(GameObject shown, string indent)
        {
            if (!shown.activeSelf)
                return;
            screen.Append(indent).Append(shown.name);
            Text text = shown.GetComponent<Text>();
            if (text != null)
                screen.Append(" \"").Append(text.text?.TrimEnd().Replace("\n", " / ")).Append('"');
            Slider bar = shown.GetComponent<Slider>();
            if (bar != null)
                screen.Append(' ').Append(bar.value).Append('/').Append(bar.maxValue);
            Button button = shown.GetComponent<Button>();
            if (button != null)
                screen.Append(button.interactable ? " [click]" : " [disabled]");
            Animator animator = shown.GetComponent<Animator>();
            if (animator != null)
                foreach (string shownState in animator.flags.Where(f => f.Value).Select(f => f.Key).Concat(animator.triggers.Select(t => t + "!")))
                    screen.Append(' ').Append(shownState);
            screen.AppendLine();
            foreach (GameObject child in Engine.Objects.Where(o => o.transform.parent == shown.transform))
                Show(child, indent + "  ");
        }
        foreach (GameObject root in Engine.Objects.Where(o => o.transform.parent == null))
            Show(root, "");
        // Clearing here means each call shows only the triggers fired since the previous call.
        foreach (Animator animator in Engine.Objects.Select(o => o.GetComponent<Animator>()).Where(a => a != null))
            animator.triggers.Clear();
        // The rooms are added only while the map canvas and all its ancestors are active, so
        // nothing is drawn during a battle.
        if (Visible(cameraMover.MapCanvas))
            screen.Append(Map());
        return screen.ToString();
    }

    /// <summary>
    /// The drawn tiles, one character each: DrawRoom puts them 3 cells apart, so every third cell
    /// is read. @ marks the camera.
    /// </summary>
    private string Map()
    {
        // CameraMover starts each floor at (100, 0.25, -30); the farthest tile of a floor of 6 rooms
        // a side is 5 rooms of 12 cells and a marker's 9 cells away from there.
        const int Reach = 69;
        // Cell of the floor's starting point; with cells a third of a unit, y 0.25 falls in row 0.
        Vector3Int start = rooms.WorldToCell(new Vector3(100f, 0.25f, -30f));
        Vector3Int camera = rooms.WorldToCell(Camera.main.transform.position);
        List<string> lines = new List<string>();
        // Rows run from the top because the tilemap's y rises northward. Stepping by 3 across
        // twice the reach of 69 gives 47 rows of 47 characters each.
        for (int y = start.y + Reach; y >= start.y - Reach; y -= 3)
        {
            StringBuilder line = new StringBuilder();
            for (int x = start.x - Reach; x <= start.x + Reach; x += 3)
            {
                Vector3Int cell = new Vector3Int(x, y, start.z);
                Tile tile = rooms.GetTile(cell);
                // The camera mark replaces whatever tile lies under it.
                if (cell == camera)
                    line.Append('@');
                else if (tile == null)
                    line.Append(' ');
                else if (tile.name == "-" && rooms.GetTransformMatrix(cell).rotation.eulerAngles.z % 180f != 0f)
                    line.Append('|');
                else
                    line.Append(tile.name);
            }
            lines.Add(line.ToString());
        }
        // Drops the blank rows above and below the drawing but keeps blank rows inside it.
        lines = lines.SkipWhile(string.IsNullOrWhiteSpace).Reverse().SkipWhile(string.IsNullOrWhiteSpace).Reverse().ToList();
        // The smallest indent among the rows; a blank row has the full width as its indent and so
        // never lowers it. With no rows left, the margin is 0.
        int margin = lines.Select(l => l.Length - l.TrimStart().Length).DefaultIfEmpty(0).Min();
        return string.Concat(lines.Select(l => l.Substring(margin).TrimEnd() + "\n"));
    }
}
