// Plays Unity's part: builds the scene, plays the tutorial through, then runs ColliderEnablerKostil
// and TextRepainter's Repaint, printing what the scripts did.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

var scene = new TutorialScene();
var shown = new Dictionary<string, string>();
int frame = 0;
// Prints a value only when its text differs from the last one printed under the same label, so the
// output lists changes with their times, not every frame.
void Show(string what, object value)
{
    if (!shown.TryGetValue(what, out string old) || old != value.ToString())
    {
        shown[what] = value.ToString();
        Console.WriteLine($"{Time.time:F2}s {what}: {value}");
    }
}
scene.onFrame = () =>
{
    // Frames with no live TutorialUI, such as those after the tutorial ends, skip the UI lines.
    if (TutorialUI.Instance)
    {
        Show("message", TutorialUI.Instance.GetComponentsInChildren<Text>()[0].text);
        Show("progress bar", TutorialUI.Instance.GetComponentsInChildren<Image>()[0].sprite?.name ?? "none");
    }
    Show("stage", scene.stage);
    Show("inventory", string.Join(", ", scene.inventory.weapons.Select(w => $"{w} x{scene.inventory.bullets[(int)w]}")));
    Show("weapon in hand", scene.character.weaponInHand);
    foreach (FlashingImage hint in scene.hints)
        if (!hint.enabled || frame % 10 == 0)
            Show($"hint {hint.gameObject.name}", hint.enabled ? $"flashing, alpha {hint.GetComponent<Image>().color.a:F2}" : $"image {hint.GetComponent<Image>().color}, label {hint.GetComponentsInChildren<Text>()[0].color}");
    Show("pedestrian limit", scene.generator.limit);
    Show("player can fly, can pick up", $"{scene.character.canFly}, {scene.character.CanPickUpObjects}");
    frame++;
};
scene.PlayThrough();
Console.WriteLine($"quest gone: {scene.quest == null}, tutorial UI gone: {TutorialUI.Instance == null}");

// Disabling the collider and stepping one frame shows whether ColliderEnablerKostil turns it back
// on, as the test expects.
scene.collider.enabled = false;
Console.WriteLine($"player's collider disabled: enabled = {scene.collider.enabled}");
scene.Step();
Console.WriteLine($"after a frame: enabled = {scene.collider.enabled}");

scene.Repaint();
Console.WriteLine($"Repaint with {scene.textColor}:");
foreach (Text text in scene.texts) Console.WriteLine($"  {text.gameObject.name}: {text.color}");
