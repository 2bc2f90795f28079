/*
 * A MonoBehaviour exposing a public Show method with an empty body.
 */
using UnityEngine;

public class UnityAdsTest : MonoBehaviour
{
    public void Show()
    {
    }
}
