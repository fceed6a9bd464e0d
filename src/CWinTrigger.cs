/*
 * Tells the game manager to win when the player enters this trigger.
 */
using UnityEngine;

public class CWinTrigger : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.GetComponent<CPlayer>() != null)
        {
            CGameManager.Inst.Win();
        }
    }
}
