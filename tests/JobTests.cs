/*
 * xUnit tests that each build a fresh TutorialScene and drive it frame by frame. They assert the
 * tutorial's stage rules, messages, hints and lent weapons, the progress sprite, hint pulsing,
 * text repainting and collider re-enabling. Each frame is 0.02 s, so a frame count times 0.02
 * gives the seconds the scripts see; for example, 26 frames are 0.52 s, just past the 0.5 s stage
 * delay.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Hint = GTAUIManager.UIElement;
using WeaponID = Weapon.WeaponID;

// One class, so the tests run one at a time on the static engine stand-in.
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance, and so a new TutorialScene, for each test; its constructor
    /// destroys the previous test's roots, though the static Time.time keeps running.
    /// </summary>
    readonly TutorialScene scene = new TutorialScene();
    readonly Color white = new Color(1, 1, 1, 1), black = new Color(0, 0, 0, 1);

    [Fact]
    public void TutorialRunsFromItsFirstStageToItsEnd()
    {
        scene.Step();
        // After the first frame, the tutorial is expected to have lowered the pedestrian limit
        // from 30 to -10 and turned both player abilities off.
        Assert.Equal(-10, scene.generator.limit);
        Assert.False(scene.character.canFly || scene.character.CanPickUpObjects);
        scene.PlayThrough();
        Assert.True(scene.quest == null && TutorialUI.Instance == null);
        Assert.Equal(30, scene.generator.limit);
        Assert.True(scene.character.canFly && scene.character.CanPickUpObjects);
    }

    [Fact]
    public void QuestDestroyedBeforeItsEndGivesThePassengerLimitBack()
    {
        scene.Step();
        // No frame runs between Destroy and the check, so the limit must come back during the
        // destruction itself.
        Object.Destroy(scene.quest);
        Assert.Equal(30, scene.generator.limit);
    }

    void StageAfter(int frames, int stage)
    {
        scene.Step(frames);
        Assert.Equal(stage, scene.stage);
    }

    [Fact]
    public void EachStageIsDoneByItsOwnRuleAndTheNextStartsAfterTheDelay()
    {
        StageAfter(100, 0);
        scene.Hold("Mouse X", 1);
        scene.Hold("Horizontal", 2);
        Assert.Equal(2, scene.stage);
        scene.Press("NextWeapon", 2);
        // Two presses are not enough: 30 frames later the stage is still 2.
        StageAfter(30, 2);
        scene.Press("NextWeapon", 1);
        StageAfter(20, 2); // the stage delay is 0.5 s: still waiting 0.4 s after the third press
        StageAfter(6, 3);
        scene.Press("Fire1", 4);
        StageAfter(30, 3);
        scene.Press("Fire1", 1);
        // Each later stage is checked 26 frames (0.52 s) after its last input, just past the 0.5 s
        // stage delay.
        StageAfter(26, 4);
        scene.Press("Jump", 3);
        StageAfter(26, 5);
        // A collider other than the player's entering the reach point is expected to leave stage 5
        // unfinished.
        scene.points[5].gameObject.SendMessage("OnTriggerEnter", new GameObject("Thug", typeof(Collider)).GetComponent<Collider>());
        StageAfter(30, 5);
        scene.points[5].gameObject.SendMessage("OnTriggerEnter", scene.collider);
        StageAfter(26, 6);
        scene.points[6].gameObject.SetActive(false);
        scene.Step(26);
        // The final message is expected to be the localized text of the _finalMessage key that
        // TutorialScene sets.
        Assert.Equal("Tutorial complete!", TutorialUI.Instance.GetComponentsInChildren<Text>()[0].text);
    }

    [Fact]
    public void StageShowsItsMessageFlashesItsHintAndLendsItsWeapons()
    {
        scene.Step();
        scene.Hold("Mouse X", 1);
        scene.Hold("Horizontal", 2);
        scene.Step(10);
        Assert.Equal("Press Next Weapon three times to take a gun", TutorialUI.Instance.GetComponentsInChildren<Text>()[0].text);
        FlashingImage hint = scene.hints[(int)Hint.nextWeapon];
        Assert.True(hint.enabled);
        // An alpha other than 1 shows that the hint is pulsing.
        Assert.NotEqual(1, hint.GetComponent<Image>().color.a);
        Assert.Equal(new[] { WeaponID.pistol, WeaponID.rifle }, scene.inventory.weapons);
        // The rifle is lent with 999999 bullets; once the stage is done it is expected gone from
        // the inventory, with 0 bullets and nothing in hand, even though it was taken.
        Assert.Equal(999999, scene.inventory.bullets[(int)WeaponID.rifle]);
        scene.character.TakeWeapon(WeaponID.rifle);
        scene.Press("NextWeapon", 3);
        scene.StepUntil(() => scene.stage == 3);
        Assert.False(hint.enabled);
        Assert.Equal(white, hint.GetComponent<Image>().color);
        Assert.DoesNotContain(WeaponID.rifle, scene.inventory.weapons);
        Assert.Equal(0, scene.inventory.bullets[(int)WeaponID.rifle]);
        Assert.Equal(WeaponID.noWeapon, scene.character.weaponInHand);
    }

    [Fact]
    public void ProgressBarShowsTheDoneSpriteFromOneUp()
    {
        scene.Step();
        Image bar = TutorialUI.Instance.GetComponentsInChildren<Image>()[0];
        // The done sprite shows from exactly 1 up: 0.99 keeps the progressing sprite, while 1 and
        // 1.02 give the done one.
        TutorialUI.Instance.SetProgress(0.99f);
        Assert.Same(scene.progressingSprite, bar.sprite);
        TutorialUI.Instance.SetProgress(1);
        Assert.Same(scene.doneSprite, bar.sprite);
        TutorialUI.Instance.SetProgress(1.02f);
        Assert.Same(scene.doneSprite, bar.sprite);
    }

    [Fact]
    public void FlashingImagePulsesAndPutsColoursBackWhenDisabled()
    {
        scene.Step();
        FlashingImage hint = scene.hints[(int)Hint.fire];
        Text label = hint.GetComponentsInChildren<Text>()[0];
        hint.enabled = true;
        scene.Step(36); // the last FixedUpdate runs at 35 x 0.02 = 0.7 s
        // With alpha = 0.5 + cos(4.5 t) / 2 and t = 0.7, cos(3.15) is about -1, so the image and
        // label alpha are both near 0, checked to three decimals.
        Assert.Equal(0.5f + Mathf.Cos(0.7f * 4.5f) / 2, hint.GetComponent<Image>().color.a, 3);
        Assert.Equal(0.5f + Mathf.Cos(0.7f * 4.5f) / 2, label.color.a, 3);
        // Disabling the hint is expected to restore the starting colours at once, with no further
        // frame.
        hint.enabled = false;
        Assert.Equal(white, hint.GetComponent<Image>().color);
        Assert.Equal(black, label.color);
    }

    [Fact]
    public void RepaintColoursTextsOnListedPanelsAndAlwaysRepaintPrefabs()
    {
        scene.Repaint();
        // The label at x 300 lies outside its panel, and the unlisted panel has a "button" sprite,
        // so both stay white; the panel whose Image is disabled and both prefabs are still
        // painted, although the prefabs are outside the scene.
        Color paint = scene.textColor;
        // in listed panel, outside it, in unlisted panel, in disabled panel, in panel prefab, in always-repaint prefab
        Assert.Equal(new[] { paint, white, white, paint, paint, paint }, scene.texts.Select(text => text.color));
    }

    [Fact]
    public void DisabledColliderIsOnAgainAfterTheNextFrame()
    {
        scene.Step();
        // ColliderEnablerKostil, on the player, is expected to turn the collider back on within
        // one frame.
        scene.collider.enabled = false;
        scene.Step();
        Assert.True(scene.collider.enabled);
    }
}
