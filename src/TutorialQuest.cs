/*
 * Runs the tutorial as an ordered series of TutorialPoint stages. Awake spawns the tutorial UI,
 * leaves only the first point active, and saves and overrides the passenger limit and two player
 * abilities. Points feed AddProgress. Once the total reaches 1, GoNext runs after _stageDelay and
 * either swaps to the next point or, after the last one, shows _finalMessage and calls Complete
 * after _completeDelay. Complete reports success to a BaseQuest found on this object or a parent.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class TutorialQuest : MonoBehaviour {

    public enum TutorialStageType{other, lookAround, walkAround, takeGun, shoot, jump}

    [SerializeField]
    private GameObject _TutorialUI;
    private GameObject _TutorialInstance;

    [SerializeField]
    private TutorialPoint[] _tutorialPoints = new TutorialPoint[0];
    [SerializeField]
    private string _finalMessage = string.Empty;

    /// <summary>
    /// Index into _tutorialPoints of the point that is currently active.
    /// </summary>
    private int _currentStage;
    private float _progress;
    [SerializeField]
    private float _stageDelay;
    [SerializeField]
    private float _completeDelay;

    private int _passangersCount;

    private bool _canFlyDefaultValue;
    private bool _canPickUpObjectsDefaultValue;

    private void Awake()
    {
        _TutorialInstance = Instantiate(_TutorialUI);
        for (int i = 0; i < _tutorialPoints.Length; ++i)
        {
            // Activating the first point here runs its OnEnable, so its message, flashing and
            // weapons start as soon as the quest wakes.
            if(i == 0)
            {
                _tutorialPoints[i].gameObject.SetActive(true);
            }
            else
            {
                _tutorialPoints[i].gameObject.SetActive(false);
            }
        }

        // The generator limit is saved and set to a negative value while the tutorial runs.
        // OnDestroy restores it. This requires exactly one FootPassangersGenerator in the scene.
        _passangersCount = FindObjectOfType<FootPassangersGenerator>().limit;
        FindObjectOfType<FootPassangersGenerator>().limit = -10;

        if(GameObject.FindGameObjectWithTag("Player") != null)
        {
            _canFlyDefaultValue = GameObject.FindGameObjectWithTag("Player").GetComponent<GTAThirdPersonCharacter>().canFly;
            _canPickUpObjectsDefaultValue = GameObject.FindGameObjectWithTag("Player").GetComponent<GTAThirdPersonCharacter>().CanPickUpObjects;
            GameObject.FindGameObjectWithTag("Player").GetComponent<GTAThirdPersonCharacter>().canFly = false;
            GameObject.FindGameObjectWithTag("Player").GetComponent<GTAThirdPersonCharacter>().CanPickUpObjects = false;
        }
    }

    void GoNext()
    {
        if (_currentStage < _tutorialPoints.Length - 1) 
        {
            // Progress is reset before the switch so the next stage starts its bar at 0.
            _progress = 0;
            TutorialUI.Instance.SetProgress(_progress);
            // Disabling the old point runs its OnDisable, which takes back its weapons and
            // flashing, before the next point's OnEnable runs.
            _tutorialPoints[_currentStage].gameObject.SetActive(false);
            _tutorialPoints[_currentStage + 1].gameObject.SetActive(true);
            _currentStage++;
        }
        else
        {
            TutorialUI.Instance.SetMessage(_finalMessage);
            Invoke("Complete", _completeDelay);
        }
    }

    public void AddProgress(float amount)
    {
        _progress += amount;
        TutorialUI.Instance.SetProgress(_progress);
        // The IsInvoking guard keeps a second GoNext from being queued during the delay. For
        // example, a shot that lifts progress from 1.0 to 1.2 while the call is pending still
        // advances only one stage.
        if (_progress >= 1.0f && !IsInvoking("GoNext") )
        {
            Invoke("GoNext", _stageDelay);
        }
    }

    void Complete()
    {
        // GetComponentInParent also checks this GameObject itself.
        GetComponentInParent<BaseQuest>().Completed(true);
    }

    /// <summary>
    /// Player abilities and the passenger limit are restored here and not in Complete, so they come
    /// back even if the quest is destroyed before it finishes.
    /// </summary>
    void OnDestroy()
    {
        if (GameObject.FindGameObjectWithTag("Player") != null)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<GTAThirdPersonCharacter>().canFly = _canFlyDefaultValue;
            GameObject.FindGameObjectWithTag("Player").GetComponent<GTAThirdPersonCharacter>().CanPickUpObjects = _canPickUpObjectsDefaultValue;
        }
        if (FindObjectOfType<FootPassangersGenerator>() != null)
        {
            FindObjectOfType<FootPassangersGenerator>().limit = _passangersCount;
        }
        // Unity's bool conversion is false when the instance is missing or already destroyed.
        if (_TutorialInstance)
        {
            Destroy(_TutorialInstance);
        }
    }
}
