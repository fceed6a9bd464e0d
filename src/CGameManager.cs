/*
 * Runs a level. Start places the player on m_StartNode, fades a full-screen tint from opaque to
 * clear over m_StartTime, and then sets the player moving. Alpha writes into a 1x1 texture that
 * OnGUI stretches over the screen while m_TintScreen is set. The death and win coroutines reuse
 * that texture to fade in while slowing Time.timeScale to zero, then reload the scene or record
 * progress and load scene 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class CGameManager : MonoBehaviour
{
    [SerializeField]
    private UnityEvent m_OnDie;

    [SerializeField]
    private Color m_ScreenColor;

    [SerializeField]
    private float m_DeathTransitionTime = 4;

    [SerializeField]
    private float m_StartTime = 2f;

    [SerializeField]
    private CNode m_StartNode;

    [SerializeField]
    private Color m_WinScreenColor = Color.white;

    private CPlayer m_Player;
    public CPlayer Player { get { return m_Player; } }
    public delegate bool ObstructFunction();

    /// <summary>
    /// Subscribers return true to block player input; see InputObstructed.
    /// </summary>
    public event ObstructFunction inputObstruction;

    public float lineWidth = 1;

    public Material lineMaterial;

    public int nodeStepsPerUnit = 4;

    static private CGameManager m_Inst;
    /// <summary>
    /// Awake sets this; the lookup covers callers that run before that Awake.
    /// </summary>
    static public CGameManager Inst
    {
        get
        {
            if (m_Inst == null)
                m_Inst = FindObjectOfType<CGameManager>();
            return m_Inst;
        }
    }

    private Texture2D m_ScreenTexture;
    /// <summary>
    /// Overwrites only the alpha of m_ScreenColor, so a colour assigned earlier, as in
    /// WinCoroutine, keeps its hue.
    /// </summary>
    float Alpha
    {
        set
        {
            if (m_ScreenTexture == null)
                m_ScreenTexture = new Texture2D(1, 1);
            m_ScreenColor.a = value;
            m_ScreenTexture.SetPixel(0, 0, m_ScreenColor);
            m_ScreenTexture.Apply();
        }
    }
    bool m_TintScreen;

    enum State { Starting, Playing, Pause }
    State m_State;
    /// <summary>
    /// Counts unscaled seconds from scene start; SetState never resets it, and only the Starting
    /// fade reads it.
    /// </summary>
    float m_StateTime;

	void Awake()
    {
        m_Inst = this;
	}

    private void Start()
    {
        m_Player = FindObjectOfType<CPlayer>();
        // The player must be placed and waiting before Starting begins the fade, since Update
        // later calls StartMoving on it.
        Player.Starting(m_StartNode);
        SetState(State.Starting);
    }

    public void GetKey(int id)
    {
        Player.GetKey(id);
    }

    void SetState(State aState)
    {
        m_State = aState;

        switch (m_State)
        {
            case State.Starting:
                Time.timeScale = 1.0f;
                m_TintScreen = true;
                Alpha = 1;
                break;
            case State.Playing:
                Time.timeScale = 1.0f;
                break;
            case State.Pause:
                // Scaled time stops, but Update keeps counting m_StateTime through unscaled time.
                Time.timeScale = 0.0f;
                break;
        }
    }

    void Update()
    {
        switch(m_State)
        {
            case State.Starting:
                // Alpha falls linearly: with m_StartTime 2, after 0.5 s it is 1 - 0.25 = 0.75.
                if (m_StateTime <= m_StartTime)
                    Alpha = 1 - m_StateTime / m_StartTime;
                else
                {
                    m_TintScreen = false;
                    SetState(State.Playing);
                    Player.StartMoving();
                    return;
                }
                break;
            case State.Playing:
                break;
            case State.Pause:
                break;
        }
        m_StateTime += Time.unscaledDeltaTime;
    }

    public void SetPause(bool aPause)
    {
        if (aPause)
            SetState(State.Pause);
        else
            SetState(State.Playing);
    }

    public bool InputObstructed()
    {
        if(inputObstruction != null)
            return inputObstruction.Invoke();
        return false;
    }

    public void Die()
    {
        m_OnDie.Invoke();
        StartCoroutine(DieCoroutine());
    }

    IEnumerator DieCoroutine()
    {
        float time = 0;
        m_TintScreen = true;

        // With m_DeathTransitionTime 4, at 1 s alpha is 0.25 and timeScale 0.75; unscaled time
        // keeps the loop advancing as timeScale nears zero.
        while (time <= m_DeathTransitionTime)
        {
            Alpha = time / m_DeathTransitionTime;
            Time.timeScale = Mathf.Lerp(1, 0, time / m_DeathTransitionTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }

        // timeScale is left near zero here; the reloaded scene's Start calls SetState(Starting),
        // which sets it back to 1.
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

    void OnGUI()
    {
        if (m_TintScreen)
        {
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_ScreenTexture);
        }
    }

    public void Win()
    {
        StartCoroutine(WinCoroutine());
    }

    IEnumerator WinCoroutine()
    {
        float time = 0;
        m_TintScreen = true;
        m_ScreenColor = m_WinScreenColor;

        while (time <= m_DeathTransitionTime)
        {
            Alpha = time / m_DeathTransitionTime;
            Time.timeScale = Mathf.Lerp(1, 0, time / m_DeathTransitionTime);
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        // Restored here because the fade left it near zero before scene 0 is loaded.
        Time.timeScale = 1;

        // Unlocked level becomes the one just played unless a later one is already unlocked;
        // currentLevel is one-based as set by the menu.
        CSaveGame.Inst.level = Mathf.Max(CSaveGame.Inst.level, CSaveGame.Inst.currentLevel);
        CSaveGame.Save();
        SceneManager.LoadSceneAsync(0);
    }
}
