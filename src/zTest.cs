/*
 * Holds test log methods; not a MonoBehaviour, so Unity never calls Start or Update.
 */
using UnityEngine;

public class zTest
{

    private GameObject dd;
    void Start()
    {
        Debug.Log("zTest");
    }
    void Update()
    {
    }
    public void Fun()
    {
        Debug.Log("zTest Fun");
    }

}
