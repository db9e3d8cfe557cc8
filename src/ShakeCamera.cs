using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    [SerializeField] private float amplitude = 0.3f;
    [SerializeField] private float duration = 0.4f;

    /// <summary>
    /// The shake curve ends where it began, so the camera is back in place afterwards.
    /// </summary>
    public void ShakeIt()
    {
        LeanTween.moveX(gameObject, transform.position.x + amplitude, duration).setEaseShake();
    }
}
