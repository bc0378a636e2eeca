/*
 * Shows UnityIAP's price for PriceName in this object's Text at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class IAPPrice_Btn : MonoBehaviour
{
   

    public string PriceName;
    void Start()
    {
        GetComponent<Text>().text = UnityIAP.Instance.GetPrice(PriceName);
    }
}
