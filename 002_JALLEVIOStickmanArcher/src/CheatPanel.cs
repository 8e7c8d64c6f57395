/*
 * Adds 500 gold or 500 gems to the player's balances, and shows or hides its own game object.
 */
using JALLEVIO.StickmanArcher.Data;
using UnityEngine;

public class CheatPanel : MonoBehaviour
{
    public void CheatGold()
    {
        Player.Instance.Gold += 500;
    }

    public void CheatGem()
    {
        Player.Instance.Gem += 500;

    }
    public void Close()
    {
        gameObject.SetActive(false);
    }
    public void Open()
    {
        gameObject.SetActive(true);
    }
}
