/*
 * MonoBehaviour component whose Awake hook does nothing.
 */
using UnityEngine;

public class DataCommonController : MonoBehaviour
{
    void Awake ()
    {

    }
}
