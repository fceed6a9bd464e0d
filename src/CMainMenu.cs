/*
 * Unlocks level buttons from the saved progress and records which level was chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class CMainMenu : MonoBehaviour
{
    [SerializeField]
    private string[] m_Levels;
    [SerializeField]
    private Button[] m_LevelButtons;

    // Use this for initialization
    void Start()
    {
        // A saved level of 2 enables buttons 0 to 2; the second loop disables the rest.
        for (int i = 0; i < Mathf.Min(CSaveGame.Inst.level + 1, m_Levels.Length); i++)
        {
            m_LevelButtons[i].interactable = true;
        }
        for (int i = CSaveGame.Inst.level + 1; i < m_LevelButtons.Length; i++)
        {
            m_LevelButtons[i].interactable = false;
        }
    }

    public void LoadLevel(int aLevel)
    {
        // Stored one-based: choosing button 0 stores 1, so winning that level raises the saved
        // level to 1 and unlocks button 1.
        CSaveGame.Inst.currentLevel = aLevel + 1;
        SceneManager.LoadSceneAsync(m_Levels[aLevel]);
    }
}
