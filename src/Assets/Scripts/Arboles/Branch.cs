/*
 * Empty component whose Start and Update hooks run but do nothing.
 */
using UnityEngine;

public class Branch : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
