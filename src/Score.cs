using System;
using UnityEngine;
using TMPro;
using UnityEngine.Events;

public class Score : MonoBehaviour
{
    [Serializable] public class WinEvent : UnityEvent<Score> {}
    /// <summary>
    /// Serializable, so onScore shows in the Inspector.
    /// </summary>
    [Serializable] public class ScoreEvent : UnityEvent<Score> {}
    
    [SerializeField] TextMeshProUGUI display; 
    [SerializeField] private int scoreToWin = 3;

    public Team.Team Team { get; set; }
    public int Value { get; private set; }

    public WinEvent onWin;
    public ScoreEvent onScore;

    public void ResetScore()
    {
        Value = 0;

        UpdateDisplay();
    }

    public void Increment()
    {
        ++Value;

        UpdateDisplay();
        GameManager.Instance.MainCamera.GetComponent<ShakeCamera>().ShakeIt();
        
        // Uses >= so onWin fires on reaching scoreToWin and again on every later goal until
        // ResetScore.
        if (Value >= scoreToWin) 
        {
            onWin.Invoke(this);
        }
    }

    private void UpdateDisplay()
    {
        display.text = Value.ToString();
    }
    
}
