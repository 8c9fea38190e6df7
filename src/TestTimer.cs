/*
 * Empty MonoBehaviour: Start and TimerCallBack contain no code.
 */
using UnityEngine;

// For Test
public class TestTimer: MonoBehaviour
{
    void Start()
    {
    }

    void TimerCallBack(float dt)
    {
    }
}
