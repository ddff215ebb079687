using UnityEngine;

public class BaseQuest : MonoBehaviour {

    /// <summary>
    /// Ends the quest by destroying its GameObject, children included.
    /// </summary>
    public void Completed(bool success)
    {
        Destroy(gameObject);
    }
}
