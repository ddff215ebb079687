/*
 * One stage of the tutorial. While it is active, it shows its message, flashes the chosen HUD
 * elements, lends the player weapons, and turns player input into progress on the TutorialQuest
 * above it. OnEnable finds that quest with GetComponentInParent, so a point must sit under its
 * quest, and Update and the trigger both depend on that reference. OnDisable takes back the
 * flashing, the weapons and the held weapon.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.Characters.ThirdPerson;

public class TutorialPoint : MonoBehaviour {

    [SerializeField]
    private TutorialQuest.TutorialStageType _tutorialStageType;

    [SerializeField]
    GTAUIManager.UIElement[] _flashingUI = new GTAUIManager.UIElement[0];
    [SerializeField]
    private Weapon.WeaponID[] _givenWeapon = new Weapon.WeaponID[0];
    [SerializeField]
    private string _message = string.Empty;

    private TutorialQuest _tutorialQuest;
    private const string _jump = "Jump";
    private const string _fire1 = "Fire1";
    private const string _nextWeapon = "NextWeapon";
    private const string _horizontal = "Horizontal";
    private const string _vertical = "Vertical";
    private const string _mouseX = "Mouse X";
    private const string _mouseY = "Mouse Y";
    private const string _enterBtn = "Submit";
    private const string _pickUpObjectBtn = "PickUpObject";

    /// <summary>
    /// Entering the trigger adds 1.0, which alone reaches the quest's threshold for any stage type.
    /// </summary>
    private void OnTriggerEnter(Collider c)
    {
        if(c.gameObject.tag.Equals("Player"))
        {
            _tutorialQuest.AddProgress(1.0f);
        }
    }

    private void Update()
    {
        switch (_tutorialStageType)
        {
            // Stages of type other get no progress from input; they advance only through the
            // trigger or the CharLife check in OnDisable.
            case TutorialQuest.TutorialStageType.other:
                break;
            case TutorialQuest.TutorialStageType.lookAround:
                // The summed absolute mouse axes are added every frame at 1%, so the stage
                // finishes once the running total reaches 100; for example, |dx|+|dy| of 2 per
                // frame takes 50 frames.
                float value = Mathf.Abs(CrossPlatformInputManager.GetAxis(_mouseX)) + Mathf.Abs(CrossPlatformInputManager.GetAxis(_mouseY));
                _tutorialQuest.AddProgress(value * 0.01f);
                break;
            case TutorialQuest.TutorialStageType.walkAround:
                value = Mathf.Abs(CrossPlatformInputManager.GetAxis(_horizontal)) + Mathf.Abs(CrossPlatformInputManager.GetAxis(_vertical));
                _tutorialQuest.AddProgress(value * 0.01f);
                break;
            case TutorialQuest.TutorialStageType.takeGun:
                if (CrossPlatformInputManager.GetButtonDown(_nextWeapon))
                {
                    // Three presses give 1.02, which passes 1.0; two give only 0.68.
                    _tutorialQuest.AddProgress(0.34f);
                }
                break;
            case TutorialQuest.TutorialStageType.shoot:
                if (CrossPlatformInputManager.GetButtonDown(_fire1))
                {
                    // Each shot adds 0.2, so roughly five shots finish the stage.
                    _tutorialQuest.AddProgress(0.2f);
                }
                break;
            case TutorialQuest.TutorialStageType.jump:
                if (CrossPlatformInputManager.GetButtonDown(_jump))
                {
                    _tutorialQuest.AddProgress(0.34f);
                }
                break;
            default:
                break;
        }
    }

    void OnEnable()
    {
        // Relies on TutorialUI.Instance already being set; TutorialQuest instantiates the UI in
        // its Awake before it activates the first point.
        TutorialUI.Instance.SetMessage(_message);
        _tutorialQuest = GetComponentInParent<TutorialQuest>();
        foreach (GTAUIManager.UIElement element in _flashingUI)
        {
            GTAUIManager.inst.StartFlashingUIElement(element);
        }
        foreach (Weapon.WeaponID weapon in _givenWeapon)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().AddWeapon(weapon);
            // Each lent weapon comes with 999999 bullets.
            GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().AddBullets(weapon, 999999);
        }
    }

    void OnDisable()
    {
        foreach (GTAUIManager.UIElement element in _flashingUI)
        {
            GTAUIManager.inst.StopFlashingUIElement(element);
        }
        foreach (Weapon.WeaponID weapon in _givenWeapon)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().RemoveWeapon(weapon);
            // Removes 999999999 bullets, more than were added in OnEnable.
            GameObject.FindGameObjectWithTag("Player").GetComponent<Inventory>().RemoveBullets(weapon, 999999999);
        }
        // Once the lent weapons are gone, the player is switched to noWeapon.
        GameObject.FindGameObjectWithTag("Player").GetComponent<GTAThirdPersonCharacter>().TakeWeapon(Weapon.WeaponID.noWeapon);

        // When a CharLife sits on this object, disabling the point completes the current stage
        // with a full 1.0.
        if(GetComponent<CharLife>() != null)
        {
            _tutorialQuest.AddProgress(1.0f);
        }
    }

}
