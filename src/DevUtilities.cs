/*
 * Turns off vsync and caps the frame rate at 120 on start.
 */
using UnityEngine;

public class DevUtilities : MonoBehaviour
{
    void Start()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 120;
    }
}
