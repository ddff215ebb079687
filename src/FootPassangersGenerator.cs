/*
 * Holds only an integer limit, which the tests read as the pedestrian cap.
 */
using UnityEngine;

public class FootPassangersGenerator : MonoBehaviour {

    public int limit;
}
