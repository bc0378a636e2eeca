/*
 * Runs the boost shop and the gold store panel. Fireball and Limit boosts cost 6 gold and Paddle
 * 3; buying sets its PlayerPrefs flag to 1, deducts the gold and shows the button's first child as
 * a mark, while pressing an active boost clears the flag and refunds the same amount. GameManager
 * reads these flags when a level starts and clears them once applied, so a boost is only spent by
 * playing. Too little gold opens the store panel instead, and Buy passes gold packs on to
 * UnityIAP.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour
{
    [SerializeField] GameObject _IapStore;
    [SerializeField] GameObject fireballBoost;
    [SerializeField] GameObject paddleBoost;
    [SerializeField] GameObject movesBoost;
    /// <summary>
    /// Copy of the gold total kept beside the stored value; UpdateGold changes both.
    /// </summary>
    int _gold;
    // Start is called before the first frame update
    void Start()
    {
        // Restores each button's mark from the saved flags, since a boost bought earlier stays
        // active until a level uses it.
        _gold = PlayerPrefs.GetInt("Gold");
        if(PlayerPrefs.GetInt("Fireball") == 1)
        {
            fireballBoost.transform.GetChild(0).gameObject.SetActive(true);
        }
        if (PlayerPrefs.GetInt("Paddle") == 1)
        {
            paddleBoost.transform.GetChild(0).gameObject.SetActive(true);
        }
        if (PlayerPrefs.GetInt("Limit") == 1)
        {
            movesBoost.transform.GetChild(0).gameObject.SetActive(true);
        }
    }
    public void OpenCloseIAP() // IAP is In-App-Purchase
    {
        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlaySound();
        }
        if (_IapStore.active)
        {
            _IapStore.SetActive(false);
        }
        else
        {
            _IapStore.SetActive(true);
        }
    }
    /// <summary>
    /// Maps a price label to the matching UnityIAP purchase; any other string does nothing.
    /// </summary>
    public void Buy(string price) // IF you wanna buy gold just writing that code
    {
        switch (price)
        {
            case "12":
                UnityIAP.Instance.Buy12Gold();
                break;
            case "39":
                UnityIAP.Instance.Buy39Gold();
                break;
            case "125":
                UnityIAP.Instance.Buy125Gold();
                break;
            case "250":
                UnityIAP.Instance.Buy250Gold();
                break;
            case "720":
                UnityIAP.Instance.Buy720Gold();
                break;
        }
    }
    public void BuyFireball(GameObject btn)
    {
        // Toggle: with the flag at 0 this buys, otherwise it undoes the purchase and refunds 6
        // gold.
        if (PlayerPrefs.GetInt("Fireball") == 0)
        {
            // The balance check reads the stored gold, not _gold.
            if (PlayerPrefs.GetInt("Gold") >= 6)
            {
                // play sound
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlayBuyBoost();
                }
                btn.transform.GetChild(0).gameObject.SetActive(true);
                PlayerPrefs.SetInt("Fireball", 1);
                UpdateGold(-6);
                if (CP_Manager.Instance != null)
                {
                    CP_Manager.Instance.PostBoosterClick("Fireball");
                }
                print("Ball buy");
            }
            else
            {
                _IapStore.SetActive(true);
            }
        }
        else
        {
            
            btn.transform.GetChild(0).gameObject.SetActive(false);
            PlayerPrefs.SetInt("Fireball", 0);
            UpdateGold(6);
        }
    }
    public void BuyPaddle(GameObject btn)
    {
        if (PlayerPrefs.GetInt("Paddle") == 0)
        {
            if (PlayerPrefs.GetInt("Gold") >= 3)
            {
                // play sound
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlayBuyBoost();
                }
                btn.transform.GetChild(0).gameObject.SetActive(true);
                PlayerPrefs.SetInt("Paddle", 1);
                UpdateGold(-3);
                if (CP_Manager.Instance != null)
                {
                    CP_Manager.Instance.PostBoosterClick("Paddle");
                }
            }
            else
            {
                _IapStore.SetActive(true);
            }
        }
        else
        {

            btn.transform.GetChild(0).gameObject.SetActive(false);
            PlayerPrefs.SetInt("Paddle", 0);
            UpdateGold(3);
        }
    }
    public void BuyLimits(GameObject btn)
    {
        if (PlayerPrefs.GetInt("Limit") == 0)
        {
            if (PlayerPrefs.GetInt("Gold") >= 6)
            {
                // play sound
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlayBuyBoost();
                }
                btn.transform.GetChild(0).gameObject.SetActive(true);
                PlayerPrefs.SetInt("Limit", 1);
                UpdateGold(-6);
                if (CP_Manager.Instance != null)
                {
                    CP_Manager.Instance.PostBoosterClick("Limit");
                }
            }
            else
            {
                _IapStore.SetActive(true);
            }
        }
        else
        {

            btn.transform.GetChild(0).gameObject.SetActive(false);
            PlayerPrefs.SetInt("Limit", 0);
            UpdateGold(6);
        }
    }

    /// <summary>
    /// Adds sum to the stored gold and to _gold, so negative values spend; no lower bound is
    /// applied here, so callers check the balance first.
    /// </summary>
    public void UpdateGold(int sum)
    {
        PlayerPrefs.SetInt("Gold", PlayerPrefs.GetInt("Gold") + sum);
        _gold += sum;
    }
}
