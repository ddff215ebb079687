/*
 * Builds the tutorial scene in code on the engine in stubs: the tagged player, the pedestrian
 * generator, one HUD hint per control, a TutorialUI prefab, a quest holding seven tutorial points,
 * and a canvas for TextRepainter. Private serialized fields are written through reflection, as
 * scene loading would write them. Step runs one engine frame and then onFrame. Press, Hold and
 * StepUntil feed input through CrossPlatformInputManager and loop Step until a stage or condition
 * is reached, capped at 500 frames. PlayThrough chains these calls in stage order. The engine
 * state is static, so building a new scene destroys the roots of the one before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using Stage = TutorialQuest.TutorialStageType;
using Hint = GTAUIManager.UIElement;
using WeaponID = Weapon.WeaponID;

/// <summary>
/// What a Unity scene file would hold, built in code, with serialized fields set as the engine's
/// loading sets them; building it destroys the scene before. Also the player's input, frame by frame.
/// </summary>
public class TutorialScene
{
    public GameObject player, quest, panelPrefab, alwaysRepaintPrefab;
    public Inventory inventory;
    public GTAThirdPersonCharacter character;
    public Collider collider;
    public FootPassangersGenerator generator;
    public FlashingImage[] hints;
    public TutorialQuest tutorial;
    public TutorialPoint[] points;
    public TextRepainter repainter;
    public Text[] texts;
    public Sprite progressingSprite = new Sprite { name = "progressing" }, doneSprite = new Sprite { name = "done" };
    public Color textColor = new Color(1, 0.8f, 0, 1);
    /// <summary>
    /// Called after each frame that Step runs; Program sets it to print what changed.
    /// </summary>
    public Action onFrame = () => { };

    public TutorialScene()
    {
        // Roots left from an earlier scene, such as the previous test's, are destroyed in reverse
        // root order, so scripts and Find calls see only what follows.
        foreach (GameObject root in SceneManager.GetSceneAt(0).GetRootGameObjects().Reverse()) UnityEngine.Object.Destroy(root);
        player = new GameObject("Player", typeof(Inventory), typeof(GTAThirdPersonCharacter), typeof(Collider), typeof(ColliderEnablerKostil)) { tag = "Player" };
        inventory = player.GetComponent<Inventory>();
        character = player.GetComponent<GTAThirdPersonCharacter>();
        // These starting values, with limit 30 below, are what the tests expect back once the
        // tutorial ends; after the first frame they expect limit -10 and both flags false.
        character.canFly = character.CanPickUpObjects = true;
        collider = player.GetComponent<Collider>();
        generator = new GameObject("Pedestrians", typeof(FootPassangersGenerator)).GetComponent<FootPassangersGenerator>();
        generator.limit = 30;

        GameObject hud = UI("HUD", null, typeof(GTAUIManager));
        // One hint per UIElement name in enum order, so hints[(int)Hint.fire] is the fire hint,
        // matching GTAUIManager's indexing of _flashingImages by (int)element.
        hints = Enum.GetNames(typeof(Hint)).Select(name => UI(name, hud, typeof(Image), typeof(FlashingImage)).GetComponent<FlashingImage>()).ToArray();
        foreach (FlashingImage hint in hints)
        {
            hint.enabled = false;
            // Hints start disabled with black labels, so the tests can see the colours put back
            // afterwards: white image, black label.
            UI("label", hint.gameObject, typeof(Text)).GetComponent<Text>().color = new Color(0, 0, 0, 1);
        }
        Set(hud.GetComponent<GTAUIManager>(), "_flashingImages", hints);

        // As a prefab it is outside the scene, so its TutorialUI never wakes; only a copy made by
        // Instantiate does, and the remapping there points the copied _tutorialMessage and
        // _progressImage at the copy's own children.
        GameObject tutorialUI = Engine.Prefab(UI("TutorialUI", null, typeof(TutorialUI)));
        TutorialUI ui = tutorialUI.GetComponent<TutorialUI>();
        Set(ui, "_tutorialMessage", UI("message", tutorialUI, typeof(Text)).GetComponent<Text>());
        Set(ui, "_progressImage", UI("progress", tutorialUI, typeof(Image)).GetComponent<Image>());
        Set(ui, "_progressingSprite", progressingSprite);
        Set(ui, "_doneSprite", doneSprite);

        quest = new GameObject("Quest", typeof(BaseQuest));
        // Parented under Quest, so destroying Quest also destroys the tutorial and all its points.
        tutorial = new GameObject("Tutorial", typeof(TutorialQuest)).GetComponent<TutorialQuest>();
        tutorial.transform.SetParent(quest.transform);
        // Points are in stage order: the tests treat a point's index as the _currentStage value
        // while it runs, so points[5] is reached at stage 5. Each message string is both the
        // object's name and its text key.
        points = new[] {
            Point(Stage.lookAround, "tutorial_look", new[] { Hint.look }, new WeaponID[0]),
            Point(Stage.walkAround, "tutorial_walk", new[] { Hint.move }, new WeaponID[0]),
            Point(Stage.takeGun, "tutorial_gun", new[] { Hint.nextWeapon }, new[] { WeaponID.pistol, WeaponID.rifle }),
            Point(Stage.shoot, "tutorial_shoot", new[] { Hint.fire }, new[] { WeaponID.pistol }),
            Point(Stage.jump, "tutorial_jump", new[] { Hint.jump }, new WeaponID[0]),
            Point(Stage.other, "tutorial_reach", new Hint[0], new WeaponID[0]),
            Point(Stage.other, "tutorial_kill", new Hint[0], new WeaponID[0], typeof(CharLife)) };
        Set(tutorial, "_TutorialUI", tutorialUI);
        Set(tutorial, "_tutorialPoints", points);
        Set(tutorial, "_finalMessage", "tutorial_done");
        // At 0.02 s a frame, 0.5 s is 25 frames and 1 s is 50.
        Set(tutorial, "_stageDelay", 0.5f);
        Set(tutorial, "_completeDelay", 1f);

        // For TextRepainter: texts are 100 x 20, panels 200 x 200, the canvas 800 x 600.
        GameObject canvas = UI("Canvas", null, typeof(TextRepainter));
        canvas.GetComponent<RectTransform>().rect = new Rect(-400, -300, 800, 600);
        GameObject listed = Panel("listed panel", canvas, "panel");
        GameObject disabled = Panel("panel with disabled image", listed, "panel");
        disabled.GetComponent<Image>().enabled = false;
        panelPrefab = Engine.Prefab(Panel("panel prefab", null, "panel"));
        alwaysRepaintPrefab = Engine.Prefab(Panel("always-repaint prefab", null, "button"));
        // Each label spans 100 wide around its x: the one at x = 300 covers 250 to 350, outside
        // its panel's -100 to 100, so the test expects it left white.
        texts = new[] {
            Label("in listed panel", listed, 0), Label("outside listed panel", listed, 300),
            Label("in unlisted panel", Panel("unlisted panel", canvas, "button"), 0), Label("in disabled panel", disabled, 0),
            Label("in panel prefab", panelPrefab, 0), Label("in always-repaint prefab", alwaysRepaintPrefab, 0) };
        repainter = canvas.GetComponent<TextRepainter>();
        Set(repainter, "_textColor", textColor);
        // Only the "panel" sprite name is listed, so the unlisted panel, which has a "button"
        // sprite, is expected to leave its label white.
        Set(repainter, "_spritePanelNames", new List<string> { "panel" });
        Set(repainter, "_prefabPanelList", new List<GameObject> { panelPrefab });
        Set(repainter, "_alwaysRepaintPrefabList", new List<GameObject> { alwaysRepaintPrefab });
    }

    TutorialPoint Point(Stage type, string message, Hint[] flashing, WeaponID[] weapons, params Type[] types)
    {
        // TutorialPoint comes first in the type list, so GetComponent<TutorialPoint> returns it;
        // extra types such as CharLife follow it.
        var point = new GameObject(message, types.Prepend(typeof(TutorialPoint)).ToArray()).GetComponent<TutorialPoint>();
        point.transform.SetParent(tutorial.transform);
        Set(point, "_tutorialStageType", type);
        Set(point, "_message", message);
        Set(point, "_flashingUI", flashing);
        return Set(point, "_givenWeapon", weapons);
    }

    static GameObject UI(string name, GameObject parent, params Type[] types)
    {
        var ui = new GameObject(name, types.Prepend(typeof(RectTransform)).ToArray());
        // With no parent, SetParent(null) removes the root entry that the constructor added and
        // then adds it back, so the object is listed once.
        ui.transform.SetParent(parent?.transform);
        return ui;
    }

    static GameObject Panel(string name, GameObject parent, string sprite)
    {
        GameObject panel = UI(name, parent, typeof(Image));
        panel.GetComponent<Image>().sprite = new Sprite { name = sprite };
        panel.GetComponent<RectTransform>().rect = new Rect(-100, -100, 200, 200);
        return panel;
    }

    static Text Label(string name, GameObject parent, float x)
    {
        GameObject label = UI(name, parent, typeof(Text));
        label.transform.localPosition = new Vector3 { x = x };
        label.GetComponent<RectTransform>().rect = new Rect(-50, -10, 100, 20);
        return label.GetComponent<Text>();
    }

    /// <summary>
    /// Finds fields of the runtime type, private ones included, but not private fields of a base
    /// class; such a field, or a misspelt name, gives null, and Set and Get then throw
    /// NullReferenceException.
    /// </summary>
    static FieldInfo Field(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

    public static T Set<T>(T target, string field, object value)
    {
        Field(target, field).SetValue(target, value);
        return target;
    }

    public static object Get(object target, string field) => Field(target, field).GetValue(target);

    public int stage => (int)Get(tutorial, "_currentStage");

    public void Step(int frames = 1)
    {
        for (int i = 0; i < frames; ++i)
        {
            Engine.Step();
            onFrame();
        }
    }

    /// <summary>
    /// Each press gets its own frame: CrossPlatformInputManager stamps the press with the current
    /// Time.time, and GetButtonDown sees it only during the Step that follows, before time moves
    /// on.
    /// </summary>
    public void Press(string button, int times)
    {
        for (int i = 0; i < times; ++i)
        {
            CrossPlatformInputManager.SetButtonDown(button);
            Step();
        }
    }

    /// <summary>
    /// Holds the axis at 1 until the given stage has started, for at most 500 frames.
    /// </summary>
    public void Hold(string axis, int untilStage)
    {
        CrossPlatformInputManager.SetAxis(axis, 1);
        for (int i = 0; i < 500 && stage < untilStage; ++i) Step();
        // The axis goes back to 0 even when the 500-frame cap ends the loop first.
        CrossPlatformInputManager.SetAxis(axis, 0);
    }

    public void StepUntil(Func<bool> done)
    {
        // Stops after 500 frames (10 s) even if done never holds; the caller then carries on with
        // no error.
        for (int i = 0; i < 500 && !done(); ++i) Step();
    }

    /// <summary>
    /// Runs TextRepainter's Repaint as the editor does, by its context menu item.
    /// </summary>
    public void Repaint() => typeof(TextRepainter).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
        .First(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == "Repaint").Invoke(repainter, null);

    /// <summary>
    /// Plays every stage as a player would, then waits until the quest is gone.
    /// </summary>
    public void PlayThrough()
    {
        // The first frame wakes the scene's scripts and runs their Start.
        Step();
        Hold("Mouse X", 1);
        Hold("Horizontal", 2);
        // Three NextWeapon presses, each after putting a weapon in hand; with pistol and rifle
        // lent, that is pistol, rifle, pistol. The modulo needs at least one lent weapon once
        // stage 2 has started.
        for (int i = 0; i < 3; ++i)
        {
            // The game's own weapon switch, which is not part of these scripts.
            character.TakeWeapon(inventory.weapons[i % inventory.weapons.Count]);
            Press("NextWeapon", 1);
        }
        StepUntil(() => stage == 3);
        // Five presses, because the test shows that four are not enough.
        Press("Fire1", 5);
        StepUntil(() => stage == 4);
        Press("Jump", 3);
        StepUntil(() => stage == 5);
        // Plays the physics trigger: the player's own collider enters the reach point; the test
        // shows that another collider does not count.
        points[5].gameObject.SendMessage("OnTriggerEnter", collider);
        StepUntil(() => stage == 6);
        points[6].gameObject.SetActive(false); // the thug's death
        StepUntil(() => !quest);
    }
}
