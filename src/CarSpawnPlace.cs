using UnityEngine;

public class CarSpawnPlace : MonoBehaviour {

    public CarSpawnPlace()
    {

    }
}
