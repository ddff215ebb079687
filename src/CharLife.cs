/*
 * Empty component; TutorialScene adds one to the kill stage's point.
 */
using UnityEngine;

public class CharLife : MonoBehaviour {

}
