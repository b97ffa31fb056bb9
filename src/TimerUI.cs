using MoreMountains.Tools;
using TMPro;
using UnityEngine;

/// <summary>
/// Counts down from the time limit once "TimerStart" is raised, shows the seconds left, and raises
/// "TimerEnd" when the time runs out.
/// </summary>
public class TimerUI : MonoBehaviour, MMEventListener<MMGameEvent>
{
    [SerializeField] private float timeLimit = 30f;
    [SerializeField] private TMP_Text timerText;
    private float timeRemaining;
    public bool timerRunning;

    void Update()
    {
        if (!timerRunning)
            return;
        timeRemaining -= Time.deltaTime;
        if (timeRemaining <= 0)
            timeRemaining = 0;
        timerText.text = timeRemaining.ToString("0.0");
        if (timeRemaining == 0)
        {
            timerRunning = false;
            MMGameEvent.Trigger("TimerEnd");
        }
    }

    public void OnMMEvent(MMGameEvent gameEvent)
    {
        if (gameEvent.EventName == "TimerStart")
        {
            timeRemaining = timeLimit;
            timerRunning = true;
        }
    }

    private void OnEnable()
    {
        this.MMEventStartListening<MMGameEvent>();
    }

    private void OnDisable()
    {
        this.MMEventStopListening<MMGameEvent>();
    }
}
